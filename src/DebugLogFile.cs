/*
 * Init subscribes one instance to Application.logMessageReceived, and only once. OnLog buffers
 * timestamped lines under a lock, and Send dumps the same buffer under that lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// 로그를 모아 두었다가 오류 보고(Send) 때 persistentDataPath 에 파일로 남깁니다.
public class DebugLogFile
{
	const int MaxLines = 1000;

	public static DebugLogFile instance { get; private set; }

	readonly List<string> lines = new List<string>();

	public static void Init()
	{
		if (null == instance)
		{
			instance = new DebugLogFile();
			Application.logMessageReceived += instance.OnLog;
		}
	}

	void OnLog(string condition, string stackTrace, LogType type)
	{
		lock (lines)
		{
			lines.Add(string.Format("{0:HH:mm:ss} [{1}] {2}", DateTime.Now, type, condition));
			// Only errors, asserts and exceptions also keep their stack trace, as an extra line.
			if (LogType.Log != type && LogType.Warning != type)
			{
				lines.Add(stackTrace);
			}
			// Drops the oldest lines first: an error entry that brings the count to 1002 removes
			// the first 2.
			if (lines.Count > MaxLines)
			{
				lines.RemoveRange(0, lines.Count - MaxLines);
			}
		}
	}

	// 파일 경로를 receiver 의 functionName 으로 돌려줍니다.
	public void Send(GameObject receiver, string functionName)
	{
		string path = Path.Combine(Application.persistentDataPath, string.Format("ErrorReport_{0:yyyyMMdd_HHmmss}.txt", DateTime.Now));
		lock (lines)
		{
			File.WriteAllLines(path, lines);
		}

		if (null != receiver && false == string.IsNullOrEmpty(functionName))
		{
			receiver.SendMessage(functionName, path);
		}
	}
}
