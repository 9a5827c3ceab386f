/*
 * Downloads the named update info archive from cdn into updateInfoPath, copying the response
 * through the owner's shared buffer. It then unzips the archive with ZipManager and deletes it,
 * leaving the .txt that the parsing stage reads. The method returns false when cdn is empty, when
 * either the archive or the unzipped text is missing afterwards, or when anything throws.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
//---------------------------------
//Name: UpdateMakerDownloadUpdateInfo
//Desc: for download new updateinfo from server.
//---------------------------------
public class UpdateMakerDownloadUpdateInfo
{
	UpdateMaker owner = null;															//update maker.
	
	// Constructor.
	public UpdateMakerDownloadUpdateInfo()
	{
	}
	
	// Init.
	public void Init(UpdateMaker theOwner)
	{
		owner = theOwner;
	}
	
	// Download new updateinfofile from server.
	public bool Do(string newPatchInfoName)
	{
		try
		{
			if(string.IsNullOrEmpty(owner.TheXmlAdmin.cdn))
				return false;

			string updateFile = owner.TheXmlAdmin.cdn + newPatchInfoName;
			owner.TheRequest = (HttpWebRequest)WebRequest.Create(updateFile);					//file download.
			owner.TheResponse = (HttpWebResponse)owner.TheRequest.GetResponse();
			owner.TheStream = owner.TheResponse.GetResponseStream();

			string fileName = owner.TheXmlAdmin.updateInfoPath + newPatchInfoName;
			// File.Delete does not throw when the file is absent, so a stale copy is removed if
			// present.
			File.Delete(fileName);
			FileStream fileStream = new FileStream(fileName, FileMode.Create);
			int readByteCount = 0;

			do
			{
				// Read returns 0 only at the end of the stream, and only the count actually read
				// is written. For example, 10000 bytes arrive as 4096 + 4096 + 1808.
				readByteCount = owner.TheStream.Read(owner.TheBuffers, 0, owner.TheBuffers.Length);
				
				if (readByteCount > 0)
				{
					fileStream.Write(owner.TheBuffers, 0, readByteCount);
				}
			}while (readByteCount > 0);
			
			fileStream.Flush();
			fileStream.Close();
			owner.TheStream.Close();
			owner.TheStream = null;
			owner.TheResponse.Close();
			owner.TheResponse = null;
			owner.TheRequest = null;
			
			if (File.Exists(fileName) == false)                                  //fail open file.
			{
				Debug.LogError(GetType().Name + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name + " : Fail DownlaodFile : " + fileName);
				return false;
			}
			
			//-------------update------------------
			ZipManager zipManager = new ZipManager();
			// The check below relies on the unzip leaving a .txt with the same base name in the
			// same folder.
			zipManager.UnZip(fileName);

			string unZipFileName = Path.ChangeExtension(fileName, ".txt");
			if (File.Exists(unZipFileName) == false)                                  //fail open file.
			{
				Debug.LogError(GetType().Name + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name + " : Fail UnZipFile : " + unZipFileName);
				return false;
			}

			// The archive is deleted only after the extracted text is confirmed to exist.
			File.Delete(fileName);
		}
		catch (Exception ex)
		{
			if (owner.TheStream != null)
			{
				owner.TheStream.Close();
				owner.TheStream = null;
			}
			
			if (owner.TheResponse != null)
			{
				owner.TheResponse.Close();
				owner.TheResponse = null;
			}
			
			owner.TheRequest = null;
			
			Debug.Log(ex.Message);
			return false;
		}
		
		Debug.Log("Completed DownloadUpdateInfo.");
		return true;
	}
}
