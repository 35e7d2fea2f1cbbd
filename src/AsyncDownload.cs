/*
 * Download request records; pdDOWNASYNC adds a file name and a progress callback given current and
 * total lengths.
 */
using UnityEngine.SceneManagement;
using UnityEngine;




public delegate float funcDownloadAsyncStatus(string fname, long currentLength, long totalLength);


public struct pdDOWNASYNC
{
	public string	fileUrl;
	public string	fileName;
	public string	savePath;
	public funcDownloadAsyncStatus asyncFunc;
}


public struct pdDOWNLOAD
{
	public string	fileUrl;
	public string	savePath;
}
