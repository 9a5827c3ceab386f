/*
 * Mirrors the upload folder to the FTP server. It first creates every subfolder remotely, then
 * uploads each .jp, .jb and prepare_update.txt file to updateFTP plus the file's path relative to
 * the upload folder, logging each upload to the owner's log file. The first failed upload stops
 * the method with false; results from folder creation are not checked.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;

//---------------------------------
//Name: UpdateMakerUploadFiles
//Desc: for uploading files.
//---------------------------------
public class UpdateMakerUploadFiles
{
	UpdateMaker owner = null;															//update maker.
	
	// Constructor.
	public UpdateMakerUploadFiles()
	{
	}
	
	// Init.
	public void Init(UpdateMaker theOwner)
	{
		owner = theOwner;
	}
	
	// Uplaod files.
	public bool Do()
	{
		DirectoryInfo uploadDirInfo = new DirectoryInfo(owner.TheXmlAdmin.uploadPath);
		FileInfo[] fileInfos = uploadDirInfo.GetFiles("*", SearchOption.AllDirectories);
		FTPManager ftpManager = new FTPManager();                                           //ftp manager
		StringBuilder fileNameBuilder = new StringBuilder();

		// make new directory to relative path.
		DirectoryInfo[] ds = uploadDirInfo.GetDirectories("*", SearchOption.AllDirectories);
		foreach (DirectoryInfo d in ds)
		{
			if(d == null)
				continue;
			
			fileNameBuilder.Length = 0;
			fileNameBuilder.Append(owner.TheXmlAdmin.updateFTP);
			fileNameBuilder.Append(d.FullName.Remove(0, owner.TheXmlAdmin.uploadPath.Length));
			fileNameBuilder.Replace('\\', '/');

			ftpManager.CreateFolder(fileNameBuilder.ToString(), owner.TheXmlAdmin.ftpUserName, owner.TheXmlAdmin.ftpuserPassword);
		}

		foreach (FileInfo fileInfo in fileInfos)
		{
			if (fileInfo == null)
			{
				continue;
			}
			
			// All other files, including the plain .txt update info, are skipped.
			if (fileInfo.Extension.Equals(".jp") == false && fileInfo.Extension.Equals(".jb") == false && fileInfo.Name.Equals("prepare_update.txt") == false)
			{
				continue;
			}
			
			fileNameBuilder.Length = 0;
			fileNameBuilder.Append(owner.TheXmlAdmin.updateFTP);
			fileNameBuilder.Append(fileInfo.FullName.Remove(0, owner.TheXmlAdmin.uploadPath.Length));
			fileNameBuilder.Replace('\\', '/');
			
			if (ftpManager.Upload(fileNameBuilder.ToString(), owner.TheXmlAdmin.ftpUserName, owner.TheXmlAdmin.ftpuserPassword, fileInfo) == false)
			{
				// Files uploaded before the failure stay on the server.
				return false;
			}

			// Each log line has the form "Upload :" followed by the remote path, a colon, the byte
			// size and CRLF.
			MonoSingleton<FileAccessor>.Instance.writeStringToFile("Upload :" + fileNameBuilder.ToString() + ":" + fileInfo.Length + "\r\n", owner.TheLogFileName, FileMode.Append);
		}
		
		Debug.Log("Completed UploadFiles.");
		return true;
	}
}
