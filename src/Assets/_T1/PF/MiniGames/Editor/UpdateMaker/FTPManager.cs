/*
 * Each call builds a new FtpWebRequest with its own credentials, so nothing is kept between calls.
 * CreateFolder only logs failures, while Upload streams the file and returns false on any
 * exception.
 */
using System;
using System.IO;
using System.Net;
using UnityEngine;

//---------------------------------
//Name: FTPManager
//Desc: makes folders and uploads files on the patch FTP server.
//---------------------------------
public class FTPManager
{
	private const int BufferSize = 4096;

	// Make a folder. An existing folder is not an error.
	public void CreateFolder(string url, string userName, string password)
	{
		try
		{
			FtpWebRequest request = (FtpWebRequest)WebRequest.Create(url);
			request.Method = WebRequestMethods.Ftp.MakeDirectory;
			request.Credentials = new NetworkCredential(userName, password);
			// The response is requested only so the command is sent; disposing it closes the
			// connection.
			using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
			{
			}
		}
		catch (WebException ex)
		{
			// Only WebException is caught here, so other exceptions reach the caller.
			Debug.Log("CreateFolder " + url + " : " + ex.Message);
		}
	}

	// Upload a file.
	public bool Upload(string url, string userName, string password, FileInfo fileInfo)
	{
		try
		{
			FtpWebRequest request = (FtpWebRequest)WebRequest.Create(url);
			request.Method = WebRequestMethods.Ftp.UploadFile;
			request.Credentials = new NetworkCredential(userName, password);
			request.UseBinary = true;
			// The length is set from the file size before any body bytes are written.
			request.ContentLength = fileInfo.Length;

			byte[] buffer = new byte[BufferSize];
			using (FileStream fileStream = fileInfo.OpenRead())
			using (Stream requestStream = request.GetRequestStream())
			{
				int read;
				// Copies in chunks of BufferSize: a 10,000-byte file goes out as 4096, 4096 and
				// 1808 bytes.
				while ((read = fileStream.Read(buffer, 0, buffer.Length)) > 0)
					requestStream.Write(buffer, 0, read);
			}
			// Asking for the response after the request stream is closed completes the upload, and
			// server errors surface here as exceptions.
			using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
			{
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("Upload " + url + " : " + ex.Message);
			return false;
		}

		return true;
	}
}
