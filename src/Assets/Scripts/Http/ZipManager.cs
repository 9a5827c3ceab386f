/*
 * Runs synchronous zip jobs with SharpZipLib: packing every .jb file under a folder into a
 * numbered series of archives, packing a single file, extracting an archive next to itself, and
 * listing an archive's file names and sizes. ZipFolder and ZipFile both write entries through
 * ZipItem, which streams a file in 8192-byte chunks; UnZip and ZipInfo both walk the entries under
 * a 100000-entry guard. Each public method catches every exception, logs it and returns false
 * instead of throwing. The StringBuilder field is shared by ZipFolder and ZipInfo and cleared
 * before each use.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public class ZipManager
{
	private StringBuilder stringBuilder = new StringBuilder();
	public const int BufferSize = 8192;
    /// <summary>
    /// Deflate compression level on the 0 to 9 scale taken by SetLevel.
    /// </summary>
    private const int Level = 6;
	public const int AESKeySize = 0;
	private const int SplitSize  = 10000000;

	/// <summary>
	/// outPath must end with a separator, because its last character is dropped to find the folder
	/// name: "/out/pack/" gives "pack", so archives are "/out/pack/pack.1.jp",
	/// "/out/pack/pack.2.jp" and so on. Returns false once archives 1 to 99 are written and files
	/// still remain.
	/// </summary>
	public bool ZipFolder (string outPath, string folderName) 
	{
		try 
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(folderName);
			// Collects only *.jb files, searching all subdirectories.
			FileInfo[] fileInfos = directoryInfo.GetFiles("*.jb", SearchOption.AllDirectories);
			int zipIndex = 0;
			
			// Archive numbers run from 1 to 99, since the bound is exclusive.
			int splitIndex = 100;
			string folderFullName = string.Empty;
			for(int i=1; i<splitIndex; i++)
			{
				this.stringBuilder.Length = 0;
				this.stringBuilder.Append(outPath);
				folderFullName = outPath.Remove(outPath.Length - 1);
				this.stringBuilder.Append(System.IO.Path.GetFileName(folderFullName));
				this.stringBuilder.Append(".");
				this.stringBuilder.Append(i.ToString());
				this.stringBuilder.Append(".jp");
				
				// Deleting first means an archive left from an earlier run with the same number is
				// replaced.
				File.Delete(this.stringBuilder.ToString());
				FileStream zipFileStream = File.Create(this.stringBuilder.ToString());
				ZipOutputStream zipOutputStream = new ZipOutputStream(zipFileStream);
				zipOutputStream.SetLevel(ZipManager.Level);
				zipOutputStream.UseZip64 = UseZip64.Off;


				int zipEntryCount = 0;
                while (zipIndex < fileInfos.Length) 
                {
					zipEntryCount++;
					
					if(zipEntryCount > 100000)
					{
						Debug.LogError("Error Zip Entry Over 100000");
						break;
					}
					
	                FileInfo entry = fileInfos [zipIndex];
	                // A file that fails stops this archive without advancing zipIndex, so the next
	                // archive starts again with the same file.
	                if (!ZipItem(zipOutputStream, entry, folderName)) 
	                {
						break;
	                }
                    zipIndex++;
					
					if(zipOutputStream.Length >= SplitSize)
					{
						break;
					}
                }
                
				zipOutputStream.IsStreamOwner = true;
				zipOutputStream.Close();
				zipFileStream.Close();
				
				// Every file has been written; no further archive is made.
				if(zipIndex >= fileInfos.Length)
				{
					break;
				}
				
				// The 99th archive is closed and files still remain.
				if(i == (splitIndex - 1))
				{
					Debug.LogError(this.GetType ().Name + ":" + System.Reflection.MethodBase.GetCurrentMethod ().Name + "Error Max Zip Files.");
					
					return false;
				}
			}
		} 
		catch (Exception e) 
		{
			Debug.LogError(this.GetType ().Name + ":" + System.Reflection.MethodBase.GetCurrentMethod ().Name + ":" + e.Message.ToString ());

			return false;
		}

		return true;
	}

	/// <summary>
	/// Writes one file as an entry named by its path after folderName, e.g. folder "/src/data" and
	/// file "/src/data/a/b.jb" give "/a/b.jb", which CleanName turns into the relative name
	/// "a/b.jb". Returns false for a null file or on any exception.
	/// </summary>
	private bool ZipItem (ZipOutputStream zipStream, FileInfo fileInfo, string folderName) 
	{
		try 
		{
            if (null == fileInfo)
            {
				return false;
            }
			
			string entryName = fileInfo.FullName.Substring(folderName.Length);
			entryName = ZipEntry.CleanName (entryName);
            ZipEntry newEntry = new ZipEntry(entryName);
            // Date and size are set before PutNextEntry, which writes the entry header.
            newEntry.DateTime = fileInfo.LastWriteTime;
            newEntry.AESKeySize = ZipManager.AESKeySize;
            newEntry.Size = fileInfo.Length;

            zipStream.PutNextEntry(newEntry);

			byte[] buffer = new byte[ZipManager.BufferSize];
            using (FileStream readStream = File.OpenRead(fileInfo.FullName))
            {
				int readCount = 0;
				int byteRead = 0;
				
                do 
                {
					readCount++;
					// Caps the copy at 100000 reads, 819,200,000 bytes at 8192 per read; past that
					// the loop logs, stops, and the entry is closed with what was written so far.
					if(readCount > 100000)
					{
						Debug.LogError("Error Zip Write Over 100000");
						break;
					}
					
                    byteRead = readStream.Read (buffer, 0, buffer.Length);
                    if (byteRead > 0) 
                    {
                        zipStream.Write (buffer, 0, byteRead);
                    }
                } while (byteRead > 0);
            }
			
			zipStream.CloseEntry();
        } 
		catch (Exception e) 
		{
			Debug.LogError(this.GetType ().Name + ":" + System.Reflection.MethodBase.GetCurrentMethod ().Name + ":" + e.Message.ToString ());

			return false;
		}

		return true;
	}

	/// <summary>
	/// The entry name is the source's full path with the length of the archive's directory cut off,
	/// so the source is expected to lie under that directory: zip "/d/x.zip" and source
	/// "/d/sub/f.txt" give entry "sub/f.txt".
	/// </summary>
	public bool ZipFile (string sourceFullName, string zipFullName)
	{
		try
		{
			File.Delete(zipFullName);
			FileStream zipFileStream = File.Create(zipFullName);
			ZipOutputStream zipOutputStream = new ZipOutputStream(zipFileStream);
			zipOutputStream.SetLevel(ZipManager.Level);
			zipOutputStream.UseZip64 = UseZip64.Off;

			string folderName = Path.GetDirectoryName(zipFullName);
			FileInfo fileInfo = new FileInfo(sourceFullName);
			// The archive is closed whether or not zipping succeeded; the result is checked only
			// afterwards.
			bool itemZipped = this.ZipItem (zipOutputStream, fileInfo, folderName);
            
			zipOutputStream.IsStreamOwner = true;
			zipOutputStream.Close();
			zipFileStream.Close();

			if (!itemZipped)
			{
				return false;
			}
		}
		catch (Exception e) 
		{
			Debug.LogError(this.GetType ().Name + ":" + System.Reflection.MethodBase.GetCurrentMethod ().Name + ":" + e.Message.ToString ());

			return false;
		}

		return true;
	}

	/// <summary>
	/// Extracts every file entry in one call into the archive's directory, following the same rules
	/// as the step-by-step extractor: directories and name-less entries are skipped, entries
	/// outside the folder are logged and skipped, and existing files are overwritten. Exceptions
	/// are logged with Debug.Log and give false.
	/// </summary>
	public bool UnZip (string fileFullName)
	{
		try
		{
			if (!File.Exists (fileFullName)) 
			{
				Debug.LogError(this.GetType ().Name + ":" + System.Reflection.MethodBase.GetCurrentMethod ().Name + ":Error Not Exists " + fileFullName);
				
				return false;
			}
			
			FileStream fileStream = File.OpenRead(fileFullName);
			ZipFile zipFile = new ZipFile(fileStream);
			
			string writePath = System.IO.Path.GetDirectoryName(fileFullName);
			writePath += "/";
			
			int zipEntryCount = 0;
			foreach (ZipEntry zipEntry in zipFile) 
			{
				zipEntryCount++;
				
				if(zipEntryCount > 100000)
				{
					Debug.LogError(this.GetType ().Name + ":" + System.Reflection.MethodBase.GetCurrentMethod ().Name + ": Over Loop 100000");
					break;
				}
				
				if(!zipEntry.IsFile)
				{
					continue;
				}

				zipEntry.AESKeySize = ZipManager.AESKeySize;
				
				string pathName = System.IO.Path.GetDirectoryName(zipEntry.Name);
				string fileName = System.IO.Path.GetFileName(zipEntry.Name);
				if (string.IsNullOrEmpty(fileName))
				{
					continue;
				}
				
				if (!IsInsideFolder(writePath, zipEntry.Name))
				{
					Debug.LogError(this.GetType ().Name + ":" + System.Reflection.MethodBase.GetCurrentMethod ().Name + ":Error Entry Outside Folder " + zipEntry.Name);
					continue;
				}
				
				if (!string.IsNullOrEmpty(writePath + pathName)) 
				{
					System.IO.Directory.CreateDirectory(writePath + pathName);
				}
				
				File.Delete(writePath + zipEntry.Name);
				FileStream writeStream = File.Create(writePath + zipEntry.Name);
				
				byte[] buffer = new byte[ZipManager.BufferSize];
				int byteRead = 0;
				
				int readCount = 0;
				Stream entryStream = zipFile.GetInputStream(zipEntry);
				if(null == entryStream)
				{
					continue;
				}
				
				do
				{
					byteRead = entryStream.Read(buffer, 0, buffer.Length);
					if(byteRead > 0)
					{
						writeStream.Write(buffer, 0, byteRead);
					}
					
					readCount++;
					// Same 100000-read cap as ZipItem, about 819 MB per entry at 8192 bytes a
					// read.
					if(readCount > 100000)
					{
						Debug.LogError(this.GetType ().Name + ":" + System.Reflection.MethodBase.GetCurrentMethod ().Name + ": Over Do Loop 100000");
						break;
					}
				}while(byteRead > 0);
				
				writeStream.Flush ();
				writeStream.Close();
				entryStream.Close ();
			}
			
			// Makes Close also close the underlying file stream.
			zipFile.IsStreamOwner = true;
			zipFile.Close();
			fileStream.Close();
		}
        catch (Exception e) 
		{
			UnityEngine.Debug.Log(this.GetType ().Name + ":" + System.Reflection.MethodBase.GetCurrentMethod ().Name + ":" + e.Message.ToString ());

			return false;
		}

		return true;
	}

	/// <summary>
	/// Same containment check as the step-by-step extractor: folder /d/ with entry ../x.txt
	/// resolves to /x.txt, outside /d/, so it is rejected.
	/// </summary>
	private static bool IsInsideFolder(string folderPath, string entryPath)
	{
		string basePath = Path.GetFullPath(folderPath);
		if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
		{
			basePath += Path.DirectorySeparatorChar;
		}
		string targetPath = Path.GetFullPath(Path.Combine(folderPath, entryPath));
		return targetPath.StartsWith(basePath, StringComparison.Ordinal);
	}

	/// <summary>
	/// Fills returnSize with the archive's byte length and extractSize with the sum of the file
	/// entries' uncompressed sizes, and appends each file name with '\\' turned into '/'. The list
	/// must be non-null and is appended to, not cleared. Example: entries "a\\b.txt" of 100 bytes
	/// and "c.txt" of 50 give extractSize 150 and names "a/b.txt", "c.txt".
	/// </summary>
	public bool ZipInfo (string readFullName, ref int returnSize, ref int extractSize, ref List<string> ReturnFileNames)
	{
		try
		{
			if (!File.Exists (readFullName)) 
			{
				Debug.LogError(this.GetType ().Name + ":" + System.Reflection.MethodBase.GetCurrentMethod ().Name + ":Error Not Exists " + readFullName);
				
				return false;
			}
			
			FileStream fileStream = File.OpenRead(readFullName);
			ZipFile zipFile = new ZipFile(fileStream);

			extractSize = 0;
			int zipEntryCount = 0;
			foreach (ZipEntry zipEntry in zipFile) 
			{
				zipEntryCount++;
				
				if(zipEntryCount > 100000)
				{
					Debug.LogError(this.GetType ().Name + ":" + System.Reflection.MethodBase.GetCurrentMethod ().Name + ": Over Loop 100000");
					break;
				}
				
				if(!zipEntry.IsFile)
				{
					continue;
				}

				zipEntry.AESKeySize = ZipManager.AESKeySize;
				
				// Added before the name check, so a file entry skipped for lacking a file name
				// still counts toward extractSize.
				extractSize = extractSize + (int)zipEntry.Size;
				string fileName = System.IO.Path.GetFileName(zipEntry.Name);
				if (string.IsNullOrEmpty(fileName))
				{
					continue;
				}
				this.stringBuilder.Length = 0;
				this.stringBuilder.Append(zipEntry.Name);
				this.stringBuilder.Replace('\\', '/');
				ReturnFileNames.Add(this.stringBuilder.ToString());
			}
			
			returnSize = (int)fileStream.Length;
			zipFile.IsStreamOwner = true;
			zipFile.Close();
			fileStream.Close();
		}
        catch (Exception e) 
		{
			UnityEngine.Debug.Log(this.GetType ().Name + ":" + System.Reflection.MethodBase.GetCurrentMethod ().Name + ":" + e.Message.ToString ());

			return false;
		}

		return true;
	}
}
