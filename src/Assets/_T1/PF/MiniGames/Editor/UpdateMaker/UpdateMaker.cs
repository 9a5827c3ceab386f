/*
 * Packages and publishes an update as a state machine that moves one stage forward on each call to
 * Process. The constructor links every stage object back to this instance. Each stage then reads
 * and writes shared state through the public properties: the two row lists, the HTTP request,
 * response and stream slots, the read buffer and the log file name. The stages run in this order:
 * fetch the prepare file to learn the update info name, download and unzip that file, parse it
 * into rows, zip the upload subfolders, build rows from the upload folder, merge them, write the
 * new update info and prepare file, upload over FTP, and finally empty the upload folder. A
 * failing stage goes through FailEnd, which empties the upload folder and the lists and jumps
 * straight to StateEnd.
 */
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

//---------------------------------
//Name: UpdateMaker
//Desc: Update Manager.
//---------------------------------
public class UpdateMaker
{
    /// <summary>
    /// The members are listed in the order Process steps through them. StateEnd is terminal,
    /// because no branch of Process handles it, so further calls do nothing.
    /// </summary>
    public enum State
    {
        StateStart,								//prepare state
        StateDownloadPrepare,					//update prepare state
        StateDownloadUpdateInfo,				//download new pathinfo state
        StateParsingUpdateInfo,					//parsing pathinfo state
        StateZipSplitFiles,						//zip split files state
        StateMakeNewUpdateInfo,					//make new updateinfo state
        StateCombineUpdateInfo,					// combine updateinfo state
        StateWriteUpdateInfo,					//write updateinfo state
        StateUploadFiles,						//upload all file state
        StateClear,								//clear file state
        StatePrepareEnd,						//prepare end state
        StateEnd,								//end state
    };

    private XmlAdmin xmlAdmin;							// xml admin.
    /// <summary>
    /// An enum field starts at 0, which is StateStart, so a new instance begins at the first step.
    /// </summary>
    private State state;								// update state.

    /// <summary>
    /// Holds the rows parsed from the downloaded update info. After the combine stage it holds the
    /// merged rows, which the write stage serialises.
    /// </summary>
    private List<UpdateInfo> updateInfos = new List<UpdateInfo>();					// update file list
    /// <summary>
    /// Holds the rows built from the files in the upload folder. The combine stage merges them into
    /// updateInfos and then empties this list.
    /// </summary>
    private List<UpdateInfo> newUpdateInfos = new List<UpdateInfo>();				// update file list
    /// <summary>
    /// Filled by ref in the download-prepare step, then used by the download step and the parsing
    /// step.
    /// </summary>
    private string updateInfoName = string.Empty;									//new pathinfo name
    private const int BufferSize = 4096;                                            //const 4096 size
    /// <summary>
    /// Shared by the download stage, which reuses it to copy the HTTP response to disk 4096 bytes
    /// at a time.
    /// </summary>
    private byte[] buffers = new byte[BufferSize];									//file read buffer
    /// <summary>
    /// The upload stage appends one line per uploaded file to this file. It stays empty unless a
    /// caller sets TheLogFileName.
    /// </summary>
    private string logFileName = string.Empty;

    /// <summary>
    /// Each stage object keeps a back reference to this instance. That reference is only set when
    /// the constructor calls its Init.
    /// </summary>
    UpdateMakerDownloadPrepare downloadPrepare = new UpdateMakerDownloadPrepare();						//download prepare
    UpdateMakerDownloadUpdateInfo downloadUpdateInfo = new UpdateMakerDownloadUpdateInfo();				//download updateinfo
    UpdateMakerParsingUpdateInfo parsingUpdateInfo = new UpdateMakerParsingUpdateInfo();				//parsing updateinfo
    UpdateMakerZipSplitFiles zipSplitFiles = new UpdateMakerZipSplitFiles();							//zip split files
    UpdateMakerMakeNewUpdateInfo makeNewUpdateInfo = new UpdateMakerMakeNewUpdateInfo();				//make new updateinfo
    UpdateMakerCombineUpdateInfo combineUpdateInfo = new UpdateMakerCombineUpdateInfo();				//combine updateiofo
    UpdateMakerWriteUpdateInfo writeUpdateInfo = new UpdateMakerWriteUpdateInfo();						//write updateinfo
    UpdateMakerUploadFiles uploadFiles = new UpdateMakerUploadFiles();									//upload files

    /// <summary>
    /// These slots are shared with the download stages so that their catch blocks can close
    /// whatever was opened. They are reset to null after each transfer.
    /// </summary>
    private HttpWebRequest request = null;                                          //http web request
    private HttpWebResponse response = null;                                        //http web response
    private Stream stream = null;                                                   //http stream

    //Constructor
    public UpdateMaker(XmlAdmin theXmlAdmin)
    {
        xmlAdmin = theXmlAdmin;

        // Every Do dereferences its owner, so these Init calls must run before the first Process
        // call.
        downloadPrepare.Init(this);
        downloadUpdateInfo.Init(this);
        parsingUpdateInfo.Init(this);
        zipSplitFiles.Init(this);
        makeNewUpdateInfo.Init(this);
        combineUpdateInfo.Init(this);
        writeUpdateInfo.Init(this);
        uploadFiles.Init(this);
    }

    public int UpdateInfoCount
    {
        get { return updateInfos.Count; }
    }

    public bool IsEnd
    {
        get { return state == State.StateEnd; }
    }

    public bool IsEndUpdateInfo
    {
        // True only between the successful parsing step and the next Process call, that is, once
        // the first three network and parse stages have succeeded.
        get { return state == State.StateZipSplitFiles; }
    }

    public XmlAdmin TheXmlAdmin
    {
        get { return xmlAdmin; }
    }

    public HttpWebRequest TheRequest
    {
        get { return request; }
        set { request = value; }
    }

    public HttpWebResponse TheResponse
    {
        get { return response; }
        set { response = value; }
    }

    public Stream TheStream
    {
        get { return stream; }
        set { stream = value; }
    }

    public byte[] TheBuffers
    {
        get { return buffers; }
        set { buffers = value; }
    }

    public List<UpdateInfo> TheUpdateInfos
    {
        get { return updateInfos; }
        set { updateInfos = value; }
    }
    
    public List<UpdateInfo> TheNewUpdateInfos
    {
        get { return newUpdateInfos; }
        set { newUpdateInfos = value; }
    }


    public string TheLogFileName
    {
        get { return logFileName; }
        set { logFileName = value; }
    }

    public UpdateInfo GetPatchInfo(int index)
    {
        // Out-of-range indexes return null instead of throwing. For example, with 3 rows, both
        // index 3 and index -1 give null.
        if (index >= updateInfos.Count || index < 0)
        {
            return null;
        }

        return updateInfos[index];
    }

    // Update Process.
    public void Process()
    {
        // Each call runs exactly one stage. On success it advances the state; on failure it calls
        // FailEnd and returns before the advance. Callers must keep calling until IsEnd is true.
        if (state == State.StateStart)
        {
            state = State.StateDownloadPrepare;
            Debug.Log("Start Patch......................");
        }
        else if (state == State.StateDownloadPrepare)
        {
            // The size reported by the prepare file is read here but not used by any later step.
            int patchInfoSize = 0;
            if (downloadPrepare.Do(ref updateInfoName, ref patchInfoSize) == false)
            {
                FailEnd("Fail DownloadPrepare");
                return;
            }

            state = State.StateDownloadUpdateInfo;
        }
        else if (state == State.StateDownloadUpdateInfo)
        {
            if (downloadUpdateInfo.Do(updateInfoName) == false)
            {
                FailEnd("Fail DownloadUpdateInfo");
                return;
            }

            state = State.StateParsingUpdateInfo;
        }
        else if (state == State.StateParsingUpdateInfo)
        {
            // The download step unzips its archive into a .txt with the same base name in
            // updateInfoPath. For example, a name ending in ".jp" maps to the same name ending in
            // ".txt" in that folder.
            string fileName = xmlAdmin.updateInfoPath + Path.ChangeExtension(updateInfoName, ".txt");
            if (parsingUpdateInfo.Do(fileName) == false)
            {
                FailEnd("Fail ParsingPatchInfo");
                return;
            }

            state = State.StateZipSplitFiles;
        }
        else if (state == State.StateZipSplitFiles)
        {
            if (zipSplitFiles.Do() == false)
            {
                FailEnd("Fail ZipSplitFiles");
                return;
            }

            state = State.StateMakeNewUpdateInfo;
        }
        else if (state == State.StateMakeNewUpdateInfo)
        {
            if (makeNewUpdateInfo.Do() == false)
            {
                FailEnd("Fail MakeNewPatchInfo");
                return;
            }

            state = State.StateCombineUpdateInfo;
        }
        else if (state == State.StateCombineUpdateInfo)
        {
            if (combineUpdateInfo.Do() == false)
            {
                FailEnd("Fail CombinePatchInfo");
                return;
            }

            state = State.StateWriteUpdateInfo;
        }
        else if (state == State.StateWriteUpdateInfo)
        {
            if (writeUpdateInfo.Do() == false)
            {
                FailEnd("Fail WritePatchInfo");
                return;
            }

            state = State.StateUploadFiles;
        }
        else if (state == State.StateUploadFiles)
        {
            if (uploadFiles.Do() == false)
            {
                FailEnd("Fail UploadFiles");
                return;
            }

            state = State.StateClear;
        }
        else if (state == State.StateClear)
        {
            // The recursive delete followed by a recreate leaves an empty upload folder for the
            // next run.
            Directory.Delete(xmlAdmin.uploadPath, true);
            Directory.CreateDirectory(xmlAdmin.uploadPath);

            Clear();

            // The next call only logs completion before reaching StateEnd, so a successful run
            // needs one more Process call than the number of stages.
            state = State.StatePrepareEnd;
            Debug.Log("Completed DeleteFiles.");
        }
        else if (state == State.StatePrepareEnd)
        {
            Debug.Log("Completed Patch....................");
            state = State.StateEnd;
        }
    }

    // Clear all datatable.
    public void Clear()
    {
        // Each row's items are cleared before the list itself is emptied.
        foreach (UpdateInfo patchInfo in updateInfos)
        {
            if (patchInfo == null)
            {
                return;
            }

            patchInfo.items.Clear();
        }

        updateInfos.Clear();

        foreach (UpdateInfo patchInfo in newUpdateInfos)
        {
            if (patchInfo == null)
            {
                return;
            }

            patchInfo.items.Clear();
        }

        newUpdateInfos.Clear();
    }

    // fail end.
    private void FailEnd(string log)
    {
        // Does the same cleanup as StateClear but logs an error and skips StatePrepareEnd, so
        // IsEnd becomes true immediately after a failure.
        Directory.Delete(xmlAdmin.uploadPath, true);
        Directory.CreateDirectory(xmlAdmin.uploadPath);

        Clear();

        Debug.LogError(log);
        state = State.StateEnd;
    }

    //download prepare.
    public bool DownloadPrepare(ref string returnUpdateInfoName, ref int returnUpdateInfoSize)
    {
        // Runs the stage directly without touching state, so the pipeline's progress is
        // unaffected.
        return downloadPrepare.Do(ref returnUpdateInfoName, ref returnUpdateInfoSize);
    }

    // parsing patchinfo.
    public bool ParsingUpdateInfo(string fileName)
    {
        return parsingUpdateInfo.Do(fileName);
    }
}
