/// <summary>
/// Outcome of a download: Success, or a failure either downloading or loading from cache.
/// </summary>
public enum DownloadResult
{
    Success,
    FailedToDownload,
    FailedToLoadFromCache
}
