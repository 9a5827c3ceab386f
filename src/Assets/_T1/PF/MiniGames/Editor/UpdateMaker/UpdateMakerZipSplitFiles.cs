using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

//---------------------------------
//Name: UpdateMakerZipSplitFiles
//Desc: for zip and split files under directory.
//---------------------------------
public class UpdateMakerZipSplitFiles
{
	UpdateMaker owner = null;															//update maker.
	
	// Constructor.
	public UpdateMakerZipSplitFiles()
	{
	}
	
	// Init.
	public void Init(UpdateMaker theOwner)
	{
		owner = theOwner;
	}
	
	// Zip split files.
	public bool Do()
	{
		ZipManager zipManager = new ZipManager();
		
		// make directory file list.
		DirectoryInfo directoryInfo = new DirectoryInfo(owner.TheXmlAdmin.uploadPath);
		// Only direct subfolders are zipped. Files lying directly in the upload folder are not.
		DirectoryInfo[] childDirInfo = directoryInfo.GetDirectories();
		
		// With no subfolder there is nothing to pack, so the run fails.
		if (childDirInfo.Length == 0)
		{
			Debug.LogError(GetType().Name + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name + " : Directory Length == 0");
			return false;
		}
		
		StringBuilder fileNameBuilder = new StringBuilder();
		
		// zip & split to files.
		foreach (DirectoryInfo child in childDirInfo)
		{
			if(child == null)
				continue;
			
			fileNameBuilder.Length = 0;
			fileNameBuilder.Append(child.FullName);						//add directory name.
			fileNameBuilder.Append("/");								//add path mark.
			// The path uses '/' and ends with one. The same string is passed as both arguments to
			// ZipFolder.
			fileNameBuilder.Replace('\\', '/');							//replace mark.
			
			// One failing folder stops the step. Archives already made remain until FailEnd wipes
			// the folder.
			if (zipManager.ZipFolder(fileNameBuilder.ToString(), fileNameBuilder.ToString()) == false)
			{
				return false;
			}
		}
		
		Debug.Log("Completed ZipSplitFiles.");
		return true;
	}
}
