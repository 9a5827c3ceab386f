/*
 * Holds one download entry: a patch URL, the file's path name and its size. Clear returns every
 * field to its empty default so the instance can be reused.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class DownloadInfo
{
	#region 변수

	public string patchURL = string.Empty;
	public string filePathName = string.Empty;
	public int fileSize = 0;

	#endregion

	#region 함수

	public DownloadInfo()
	{
	}

	public DownloadInfo(string newPatchURL, string newFilePathName, int newFileSize)
	{
		patchURL = newPatchURL;
		filePathName = newFilePathName;
		fileSize = newFileSize;
	}

	public void Clear()
	{
		patchURL = string.Empty;
		filePathName = string.Empty;
		fileSize = 0;
	}

	#endregion
}
