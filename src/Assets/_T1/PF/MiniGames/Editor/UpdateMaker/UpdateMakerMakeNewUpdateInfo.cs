/*
 * Rebuilds newUpdateInfos from the upload folder in two passes. The first pass creates one row for
 * each .jb file, holding its relative path, its CRC32 in hex and its size in bytes. The second
 * pass reads each .jp archive's entry list and sizes with ZipManager.ZipInfo. It then tags every
 * row whose path matches an entry with a folder name and pack name taken from the archive's file
 * name, plus the entry count, packed size and extracted size. The method fails only when no .jb
 * file is found.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

//---------------------------------
//Name: UpdateMakerMakeNewUpdateInfo
//Desc: for making new updateinfo.
//---------------------------------
public class UpdateMakerMakeNewUpdateInfo
{
	UpdateMaker owner = null;															//update maker.
	
	// Constructor.
	public UpdateMakerMakeNewUpdateInfo()
	{
	}
	
	// Init.
	public void Init(UpdateMaker theOwner)
	{
		owner = theOwner;
	}
	
	
	// Make new updateinfo data.
	public bool Do()
	{
		// clear before data.
		foreach (UpdateInfo patchInfo in owner.TheNewUpdateInfos)
		{
			if (patchInfo == null)
			{
				continue;
			}
			
			patchInfo.items.Clear();
		}
		
		owner.TheNewUpdateInfos.Clear();
		
		DirectoryInfo uploadDirInfo = new DirectoryInfo(owner.TheXmlAdmin.uploadPath);
		// Files are collected from every subfolder, not just the top level.
		FileInfo[] fileInfos = uploadDirInfo.GetFiles("*", SearchOption.AllDirectories);
		
		// One CRC32 instance is reused for every file; Sum is read right after each ComputeHash.
		CRC32 crcHash = new CRC32();
		StringBuilder fileNameBuilder = new StringBuilder();

		// first progress
		// make new data.
		foreach (FileInfo fileInfo in fileInfos)
		{
			if (fileInfo == null)
			{
				continue;
			}
			
			if (fileInfo.Extension.Equals(".jb") == false)
			{
				continue;
			}
			
			UpdateInfo patchInfo = new UpdateInfo();
			
			fileNameBuilder.Length = 0;
			fileNameBuilder.Append(fileInfo.FullName);
			fileNameBuilder.Replace("\\", "/");
			fileNameBuilder.Remove(0, owner.TheXmlAdmin.uploadPath.Length + 1);

			string fileNameStr = fileNameBuilder.ToString();
			int index = fileNameStr.IndexOf("/");
			fileNameBuilder.Remove(0, index + 1);
			
			patchInfo.items.Add(UpdateInfo.Index.FilePathName, fileNameBuilder.ToString());
			
			//compare file name.
			foreach (UpdateInfo orgPatchInfo in owner.TheNewUpdateInfos)
			{
				if (orgPatchInfo == null)
				{
					continue;
				}
				
				if (orgPatchInfo.items[UpdateInfo.Index.FilePathName].Equals(fileNameBuilder.ToString()) == true) //same file then remove file.
				{
					orgPatchInfo.items.Clear();
					owner.TheNewUpdateInfos.Remove(orgPatchInfo);
					
					break;
				}
			}
			
			// for crc hash.
			FileStream fileStream = fileInfo.OpenRead();
			crcHash.ComputeHash(fileStream);
			fileStream.Close();

			// The "X" format gives uppercase hex without leading zeros; for example, 0x0A1B
			// becomes "A1B".
			string crcStr = crcHash.Sum.ToString("X");
			patchInfo.items.Add(UpdateInfo.Index.FileCRC, crcStr);

			string fileSizeStr = fileInfo.Length.ToString();
			patchInfo.items.Add(UpdateInfo.Index.FileSize, fileSizeStr);
			
			owner.TheNewUpdateInfos.Add(patchInfo);
		}
		
		//error.
		if (owner.TheNewUpdateInfos.Count == 0)
		{
			Debug.LogError(GetType().Name + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name + " : Count == 0");
			return false;
		}
		
		// second progress
		// attach data.
		ZipManager zipManager = new ZipManager();
		List<string> fileNameList = new List<string>();
		
		int zipLength = 0;
		int extractLength = 0;
		
		string folderName = string.Empty;
		string packName = string.Empty;
		char[] splitElements = {'.'};
		
		// make new data.
		foreach (FileInfo fileInfo in fileInfos)
		{
			if (fileInfo == null)
			{
				continue;
			}
			
			if (fileInfo.Extension.Equals(".jp") == false)
			{
				continue;
			}
			
			fileNameList.Clear();
			zipLength = 0;
			extractLength = 0;
			folderName = string.Empty;
			packName = string.Empty;
			
			// Fills the packed size, extracted size and entry names by ref. The reset just above
			// keeps values from the previous archive from carrying over.
			zipManager.ZipInfo(fileInfo.FullName, ref zipLength, ref extractLength, ref fileNameList);
			
			if (fileNameList.Count == 0)
			{
				Debug.LogError(GetType().Name + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name + " : Zip Count == 0");
				continue;
			}
			
			// For example, "a.b.c.jp" splits into a, b, c and jp, giving folderName "a.b" and
			// packName "c". A name with only two parts leaves packName empty.
			string[] names = fileInfo.Name.Split(splitElements);
			
			for (int j = 0; j < names.Length; ++j)
			{
				if (j == 0 || j == 1)
				{
					folderName += names[j];
					
					if (j == 0)
					{
						folderName += ".";
					}
				}
				else if (j == 2)
				{
					packName = names[j];
				}
			}
			
			foreach (string fileName in fileNameList)
			{
				if (fileName == null)
				{
					continue;
				}
				
				foreach (UpdateInfo patchInfo in owner.TheNewUpdateInfos)
				{
					if (patchInfo == null)
					{
						continue;
					}
					
					// Entry names must equal the relative paths built in the first pass character
					// for character, or no row is tagged.
					if (patchInfo.items[UpdateInfo.Index.FilePathName].Equals(fileName) == true)
					{
						patchInfo.items[UpdateInfo.Index.FolderName] = folderName;
						patchInfo.items[UpdateInfo.Index.PackName] = packName;
						patchInfo.items[UpdateInfo.Index.PackInFileNumber] = fileNameList.Count.ToString();
						patchInfo.items[UpdateInfo.Index.PackSize] = zipLength.ToString();
						patchInfo.items[UpdateInfo.Index.ExtractSize] = extractLength.ToString();
						break;
					}
				}
			}
		}
		
		Debug.Log("Completed MakeNewPatchInfo.");
		return true;
	}
}
