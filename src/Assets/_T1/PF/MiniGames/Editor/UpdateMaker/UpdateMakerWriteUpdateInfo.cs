/*
 * Serialises the merged rows into update.<FolderName>.txt in the upload folder and zips that file
 * to a .jp. It then writes prepare_update.txt beside it, holding the archive name and size in the
 * bracketed form that the download-prepare stage parses on the next run. The plain text file is
 * deleted afterwards.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

//---------------------------------
//Name: UpdateMakerWriteUpdateInfo
//Desc: for writing updateinfo file.
//---------------------------------
public class UpdateMakerWriteUpdateInfo
{
	UpdateMaker owner = null;															//update maker.
	
	// Constructor.
	public UpdateMakerWriteUpdateInfo()
	{
	}
	
	// Init.
	public void Init(UpdateMaker theOwner)
	{
		owner = theOwner;
	}
	
	// Write updateinfo file.
	public bool Do()
	{
		// An empty list fails here; otherwise the last row would not exist.
		if (owner.TheUpdateInfos.Count == 0)
		{
			Debug.LogError(GetType().Name + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name + " : Count == 0");
			return false;
		}
		
		// The last row after the combine stage's sort supplies FolderName for the file name. For
		// example, FolderName "a.b" gives uploadPath + "/update.a.b.txt".
		UpdateInfo lastPatchInfo = owner.TheUpdateInfos[owner.TheUpdateInfos.Count - 1];

		StringBuilder fileNameBuilder = new StringBuilder();
		fileNameBuilder.Append(owner.TheXmlAdmin.uploadPath);
		fileNameBuilder.Append("/");
		fileNameBuilder.Append("update.");
		fileNameBuilder.Append(lastPatchInfo.items[UpdateInfo.Index.FolderName]);
		fileNameBuilder.Append(".txt");

		if (File.Exists(fileNameBuilder.ToString()) == true)
		{
			File.Delete(fileNameBuilder.ToString());
		}

		StringBuilder logBuilder = new StringBuilder();
		foreach (UpdateInfo patchInfo in owner.TheUpdateInfos)
		{
			if (patchInfo == null)
			{
				continue;
			}
			
			// Each row becomes exactly eight fields, Index 0 to 7, in the form
			// "[f0|f1|...|f7]\r\n". This is the same order the parsing stage reads back by
			// position.
			for (int i = 0; i < 8; ++i)
			{
				if (i == 0)
				{
					logBuilder.Append("[");
				}

				logBuilder.Append(patchInfo.items[(UpdateInfo.Index)i]);

				if (i == 7)
				{
					logBuilder.Append("]");
				}
				else
				{
					logBuilder.Append("|");
				}
			}

			logBuilder.Append("\r\n");
		}

		// FileMode.Create replaces any existing content.
		MonoSingleton<FileAccessor>.Instance.writeStringToFile(logBuilder.ToString(), fileNameBuilder.ToString(), FileMode.Create);

		// error!! - no file.
		if (File.Exists(fileNameBuilder.ToString()) == false)
		{
			Debug.LogError(GetType().Name + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name + " : Fail Create File :" + fileNameBuilder.ToString());
			return false;
		}
		
		// For example, "update.a.b.txt" becomes "update.a.b.jp"; only the last extension is
		// changed.
		string newFileName = Path.ChangeExtension(fileNameBuilder.ToString(), ".jp");
		ZipManager zipManager = new ZipManager();
		
		if (zipManager.ZipFile(fileNameBuilder.ToString(), newFileName) == false)
		{
			Debug.LogError(GetType().Name + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name + " : Fail Create File :" + newFileName);
			return false;
		}

		FileInfo fileInfo = new FileInfo(newFileName);

		logBuilder.Length = 0;
		// Produces, for example, "[update.a.b.jp|5120]": the archive's file name and its size in
		// bytes, which DownloadPrepare splits back into a name and a size.
		logBuilder.Append("[");
		logBuilder.Append(Path.GetFileName(newFileName));
		logBuilder.Append("|");
		logBuilder.Append(fileInfo.Length.ToString());
		logBuilder.Append("]");

		// The prepare file sits in the same folder as the archive, under the exact name that
		// DownloadPrepare requests and the upload filter lets through.
		string fileName = Path.GetDirectoryName(fileNameBuilder.ToString()) + "/prepare_update.txt";
		File.Delete(fileName);

		MonoSingleton<FileAccessor>.Instance.writeStringToFile(logBuilder.ToString(), fileName, FileMode.Create);
		// Only the zipped copy of the update info is kept.
		File.Delete(fileNameBuilder.ToString());

		Debug.Log("Completed WriteUpdateInfo.");
		return true;
	}
}
