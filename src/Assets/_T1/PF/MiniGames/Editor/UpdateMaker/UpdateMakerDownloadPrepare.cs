/*
 * Fetches prepare_update.txt from the configured url and extracts the update info name and size
 * from its bracketed, pipe-separated body. The owner's shared request, response and stream slots
 * are used so that the catch block can close whatever was opened. The method returns false,
 * without changing either ref value, when url is empty or any step throws.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
//---------------------------------
//Name: UpdateMakerDownloadPrepare
//Desc:　Check DownloadPrepare.
//---------------------------------
public class UpdateMakerDownloadPrepare
{
	UpdateMaker owner = null;															//update maker.
	
	// Constructor.
	public UpdateMakerDownloadPrepare()
	{
	}
	
	// Init
	public void Init(UpdateMaker theOwner)
	{
		owner = theOwner;
	}
	
	// Download prepare file.
	public bool Do(ref string returnUpdateInfoName, ref int returnUpdateInfoSize)
	{
		try
		{
			// Returns false without logging anything.
			if(string.IsNullOrEmpty(owner.TheXmlAdmin.url))
				return false;

			// The url is concatenated directly, so it must end with the path separator.
			owner.TheRequest = (HttpWebRequest)WebRequest.Create(owner.TheXmlAdmin.url + "prepare_update.txt");									//file download.
			owner.TheResponse = (HttpWebResponse)owner.TheRequest.GetResponse();
			owner.TheStream = owner.TheResponse.GetResponseStream();
			StreamReader streamReader = new StreamReader(owner.TheStream);
			string returnData = streamReader.ReadToEnd();

			streamReader.Close();
			owner.TheStream.Close();
			owner.TheStream = null;
			owner.TheResponse.Close();
			owner.TheResponse = null;
			owner.TheRequest = null;

			// For example, "[update.a.jp|1234]" becomes "update.a.jp|1234]" and then
			// "update.a.jp|1234". With no "[", IndexOf gives -1 and nothing is removed. With no
			// "]", Remove(-1) throws, and the catch returns false.
			returnData = returnData.Remove(0, returnData.IndexOf("[") + 1);
			returnData = returnData.Remove(returnData.IndexOf("]"));
			char[] splitFromElements = {'|'};
			string[] ps = returnData.Split(splitFromElements);
			
			// Only the first two fields are used; any extra fields are ignored. A single field
			// leaves the size unchanged, and a size that is not a number makes Convert.ToInt32
			// throw, which the catch turns into a false return.
			for (int j = 0; j < ps.Length; j++)
			{
				if (j == 0)
				{
					returnUpdateInfoName = ps[j];
				}
				else if (j == 1)
				{
					returnUpdateInfoSize = Convert.ToInt32(ps[j]);
				}
			}
		}
		catch(Exception ex)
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
		
		Debug.Log("Completed DownloadPrepare.");	
		return true;
	}
}
