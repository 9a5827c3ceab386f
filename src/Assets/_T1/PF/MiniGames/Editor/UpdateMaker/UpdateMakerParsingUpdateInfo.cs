/*
 * Reads the unzipped update info text and replaces the owner's rows with one row per bracketed
 * record, then deletes the text file. Fields are split on '|' and stored by position under
 * UpdateInfo.Index values.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
//---------------------------------
//Name: UpdateMakerParsingUpdateInfo
//Desc: for parsing downloaded updateinfo.
//---------------------------------
public class UpdateMakerParsingUpdateInfo
{
	UpdateMaker owner = null;															//update maker.
	
	// Constructor.
	public UpdateMakerParsingUpdateInfo()
	{
	}
	
	// Init.
	public void Init(UpdateMaker theOwner)
	{
		owner = theOwner;
	}
	
	// Parsing updateinfo.
	public bool Do(string fileName)
	{
		string data = MonoSingleton<FileAccessor>.Instance.readStringFromFile(fileName);
		// On empty or missing data, the existing rows and the file are both left as they were.
		if (string.IsNullOrEmpty(data))
		{
			Debug.LogError(GetType().Name + ":" + System.Reflection.MethodInfo.GetCurrentMethod().Name + " : Data == null. " + fileName);
			return false;
		}


		foreach (UpdateInfo patchInfo in owner.TheUpdateInfos)
		{
			if (patchInfo == null)
			{
				continue;
			}
			
			patchInfo.items.Clear();
		}
		
		owner.TheUpdateInfos.Clear();
		
		char[] splitElementMarks = {'['};
		// For example, "[a|1]\r\n[b|2]" splits into "", "a|1]\r\n" and "b|2]". The empty first
		// piece, and any piece with no "]" or with "]" as its first character, is skipped below.
		string[] oneLine = data.Split(splitElementMarks);

		foreach (string line in oneLine)
		{
			int idx = line.IndexOf("]");
			if (idx <= 0)
			{
				continue;
			}
			
			string oneLineString = line.Remove(idx);
			
			UpdateInfo patchInfo = new UpdateInfo();

			char[] splitElements = {'|'};
			string[] subElements = oneLineString.Split(splitElements);

			for (int i = 0; i < subElements.Length; ++i)
			{
				// The i-th field is stored under key (Index)i, so field order in the file must
				// follow the Index order that the write stage uses.
				patchInfo.items.Add((UpdateInfo.Index)i, subElements[i]);
			}
			
			owner.TheUpdateInfos.Add(patchInfo);
		}
		
		File.Delete(fileName);
		Debug.Log("Completed ParsingPatchInfo.");
		return true;
	}
}
