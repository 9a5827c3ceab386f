/*
 * Extracts a zip archive into the archive's own directory one small step per call, so the work can
 * be spread over many frames or loop passes. Start records the path and arms the state machine,
 * and the caller then calls Process repeatedly until IsEnd returns true. Each Process call runs a
 * single state: open the archive, open the next entry and its output file, copy one 8192-byte
 * buffer, close the entry, or close the archive. The archive stream, entry enumerator and
 * per-entry streams live in fields so they carry over between calls, and OnEntryEvent reports each
 * file's uncompressed size as it opens.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Core;
using UnityEngine;

public class SequenceUnZip 
{
	/// <summary>
	/// Steps of one run; EntryClose loops back to EntryOpen until the enumerator is exhausted,
	/// which leads to ZipClose and then End.
	/// </summary>
	private enum State
	{
		ZipOpen		= 0,
		EntryOpen   = 1,
		EntryExtract= 2,
		EntryClose  = 3,
		ZipClose 	= 4,
		End         = 5
	}
	/// <summary>
	/// Starts at End so the first Start call is accepted.
	/// </summary>
	private State        state = State.End;
	private string       fileFullName = string.Empty;
	/// <summary>
	/// Reused copy buffer; one EntryExtract call moves at most this many bytes.
	/// </summary>
	private byte[]	     buffers = new byte[8192];

	private FileStream        fileStream;
	private ZipFile           zipFile;
	private ZipEntry          zipEntry;
	private Stream            zipEntryStream;
	private FileStream        fileWriteStream;

	private IEnumerator       zipEntryEnumerator;
	/// <summary>
	/// Byte count of the latest single read, not a running total: reset to 0 when an entry opens
	/// and 0 again after its final read.
	/// </summary>
	private int			      entryReadSize;

	public int EntryReadSize
	{
		get{return this.entryReadSize;}
		set{this.entryReadSize = value;}
	}
	
    /// <summary>
    /// Receives the entry's uncompressed size cast to int.
    /// </summary>
    public delegate void DelegateHandler(int entryExtractSize);
	public event DelegateHandler OnEntryEvent;
	
    /// <summary>
    /// Accepted only while idle (End); otherwise returns false and the current run is left alone.
    /// No file is touched here; the archive opens on the first Process call.
    /// </summary>
    public bool Start(string theFileFullName)
	{
		if(state == State.End)
		{
			state        = State.ZipOpen;
			fileFullName = theFileFullName;
			
			return true;
		}

		return false;
	}
	
    public bool IsEnd()
	{
		if(state == State.End)
		{
			return true;
		}

		return false;
	}
	
    /// <summary>
    /// Runs exactly one step and returns that step's result; in the End state it does nothing and
    /// returns true. A failed open normally leaves the state at End, because UnZipOpen resets
    /// through UnZipClose first, while a failure in a later step leaves the state unchanged so the
    /// next call repeats that step.
    /// </summary>
    public bool Process()
	{
		switch(state)
		{
		case State.ZipOpen:
			if(!UnZipOpen())
			{
				return false;
			}
			break;
		case State.EntryOpen:
			if(!EntryOpen())
			{
				return false;
			}
			break;
		case State.EntryExtract:
			if(!EntryExtract())
			{
				return false;
			}
			break;
		case State.EntryClose:
			if(!EntryClose())
			{
				return false;
			}
			break;
		case State.ZipClose:
			if(!UnZipClose())
			{
				return false;
			}
			break;
		}

		return true;
	}
	
    private bool UnZipOpen()
	{
		try
		{
			// Releases anything left from an earlier run; the state only becomes EntryOpen after
			// the archive really opens, so a missing or unreadable file leaves the object idle.
			if(!UnZipClose())
			{
				return false;
			}
			
			if (!File.Exists(fileFullName)) 
			{
				Debug.LogError(this.GetType ().Name + ":" + MethodBase.GetCurrentMethod ().Name + ":Error Not Exists " + fileFullName);

				return false;
			}
			
			fileStream = File.OpenRead(fileFullName);
			zipFile    = new ZipFile(fileStream);
			
			// Kept in a field so each EntryOpen call advances it by exactly one entry.
			zipEntryEnumerator = zipFile.GetEnumerator();

			state = State.EntryOpen;
		}
		catch(System.Exception e)
		{
			Debug.LogError(this.GetType ().Name + ":" + MethodBase.GetCurrentMethod ().Name + ":" + e.Message.ToString () + ":" + fileFullName);

			return false;
		}

		return true;
	}
	
    /// <summary>
    /// Directories, names without a file part and entries that would land outside the archive's
    /// folder return true without changing state, so the next call just moves on to the following
    /// entry.
    /// </summary>
    private bool EntryOpen()
	{
		try
		{
			if(null == this.zipFile)
			{
				return false;
			}
			
			if(null == this.fileStream)
			{
				return false;
			}
			
			if(null == this.zipEntryEnumerator)
			{
				return false;
			}
			
			// No entries left: the next step closes the archive.
			if(!this.zipEntryEnumerator.MoveNext())
			{
				state = State.ZipClose;
				
				return true;
			}
            
			this.zipEntry = (ZipEntry)this.zipEntryEnumerator.Current;
			if(null == this.zipEntry)
			{
				return false;
			}
			
			if(!this.zipEntry.IsFile)
			{
				return true;
			}

			this.zipEntry.AESKeySize = 0;
			
			string pathName = System.IO.Path.GetDirectoryName(this.zipEntry.Name);
			string fileName = System.IO.Path.GetFileName(this.zipEntry.Name);
			if (string.IsNullOrEmpty(fileName))
			{
				return true;
			}
			
			// Output root is the archive's directory plus '/', e.g. archive /d/pack.zip with entry
			// a/b.txt writes /d/a/b.txt.
			string writePath = System.IO.Path.GetDirectoryName(this.fileFullName);
			writePath += "/";
			
			// Checked before any directory or file is created for the entry.
			if (!IsInsideFolder(writePath, this.zipEntry.Name))
			{
				Debug.LogError(this.GetType ().Name + ":" + MethodBase.GetCurrentMethod ().Name + ":Error Entry Outside Folder " + this.zipEntry.Name);

				return true;
			}
			
			if (!string.IsNullOrEmpty(writePath + pathName)) 
			{
				System.IO.Directory.CreateDirectory(writePath + pathName);
			}
			
			// An existing file of the same name is deleted and recreated, so extraction
			// overwrites.
			File.Delete(writePath + this.zipEntry.Name);
			this.fileWriteStream = File.Create(writePath + this.zipEntry.Name);
			
			this.zipEntryStream = zipFile.GetInputStream(this.zipEntry);
			if(null == this.zipEntryStream)
			{
				this.fileWriteStream.Close();
				
				return false;
			}
			
			// Reset before the event so a listener reading EntryReadSize sees no count left from
			// the previous entry.
			this.entryReadSize = 0;
			this.OnEntryEvent((int)this.zipEntry.Size);
			
			this.state = State.EntryExtract;
		}
		catch(System.Exception e)
		{
			Debug.LogError(this.GetType ().Name + ":" + MethodBase.GetCurrentMethod ().Name + ":" + e.Message.ToString () + ":" + fileFullName);

			return false;
		}
		
		return true;
	}
	
    /// <summary>
    /// The output stream stays open across calls; a read of 0 marks the end of the entry and hands
    /// over to EntryClose.
    /// </summary>
    private bool EntryExtract()
	{
		try
		{
			if(null == zipEntryStream)
			{
				return false;
			}
			
			if(null == fileWriteStream)
			{
				return false;
			}
			
			int readSize = this.zipEntryStream.Read(this.buffers, 0, this.buffers.Length);
			this.entryReadSize = readSize;
			
			if(readSize > 0)
			{
				this.fileWriteStream.Write(this.buffers, 0, readSize);
			}
            else
			{
				state = State.EntryClose;
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError(this.GetType ().Name + ":" + MethodBase.GetCurrentMethod ().Name + ":" + e.Message.ToString () + ":" + fileFullName);

			return false;
		}

		return true;
	}
	
    /// <summary>
    /// The fields are set back to null so the next entry starts from a clean pair of streams.
    /// </summary>
    private bool EntryClose()
	{
		try
		{
			if(null == this.zipEntryStream)
			{
				return false;
			}
			
			if(null == this.fileWriteStream)
			{
				return false;
			}
			
			this.fileWriteStream.Flush ();
			this.fileWriteStream.Close();
			this.zipEntryStream.Close();

			this.fileWriteStream = null;
			this.zipEntryStream  = null;

			state = State.EntryOpen;
		}
		catch(System.Exception e)
		{
			Debug.LogError(this.GetType ().Name + ":" + MethodBase.GetCurrentMethod ().Name + ":" + e.Message.ToString () + ":" + fileFullName);

			return false;
		}

		return true;
	}

	/// <summary>
	/// Resolves both paths and requires the target to start with the base folder, e.g. folder /d/
	/// with entry a/b.txt gives /d/a/b.txt (inside) but ../x.txt gives /x.txt (outside).
	/// </summary>
	private static bool IsInsideFolder(string folderPath, string entryPath)
	{
		string basePath = Path.GetFullPath(folderPath);
		// The trailing separator stops a sibling such as /data2/x from matching base /data.
		if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
		{
			basePath += Path.DirectorySeparatorChar;
		}
		string targetPath = Path.GetFullPath(Path.Combine(folderPath, entryPath));
		return targetPath.StartsWith(basePath, System.StringComparison.Ordinal);
	}

    /// <summary>
    /// Tolerates null fields, so it serves both as the reset before opening and as the final step.
    /// </summary>
    private bool UnZipClose()
	{
		try
		{
			if(null != zipFile)
			{
				// Makes Close also close the underlying file stream.
				zipFile.IsStreamOwner = true;
				zipFile.Close();
			}

			if(null != fileStream)
			{
				fileStream.Close();
			}

			zipFile     = null;
			fileStream  = null;
			zipEntryEnumerator = null;

			state = State.End;
		}
		catch(System.Exception e)
		{
			Debug.LogError(this.GetType ().Name + ":" + MethodBase.GetCurrentMethod ().Name + ":" + e.Message.ToString () + ":" + fileFullName);

			return false;
		}

		return true;
	}
}
