/*
 * Delegate that reports progress for an ID and answers through a bool callback.
 */
using System;


namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);
}
