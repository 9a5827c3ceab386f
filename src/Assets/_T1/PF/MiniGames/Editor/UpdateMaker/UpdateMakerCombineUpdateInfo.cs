/*
 * Merges the rows built from the upload folder into the rows parsed from the downloaded update
 * info, matching on FilePathName. A matched original row takes the new values through Set, and the
 * new row is dropped. Unmatched new rows are appended as fresh copies, then the new list is
 * emptied and the merged list is sorted by UpdateInfo's own ordering.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

//---------------------------------
//Name: UpdateMakerCombineUpdateInfo
//Desc: for combine updateinfo.
//---------------------------------
public class UpdateMakerCombineUpdateInfo
{
	UpdateMaker owner = null;															//update maker.

	// Constructor.
	public UpdateMakerCombineUpdateInfo()
	{
	}
	
	// Init.
	public void Init(UpdateMaker theOwner)
	{
		owner = theOwner;
	}
	
	// Combine updateinfo.
	public bool Do()
	{
		// compare same data.
		foreach (UpdateInfo orgPatchInfo in owner.TheUpdateInfos)
		{
			if (orgPatchInfo == null)
			{
				continue;
			}
			
			foreach (UpdateInfo newPatchInfo in owner.TheNewUpdateInfos)
			{
				if (newPatchInfo == null)
				{
					continue;
				}
				
				if (orgPatchInfo.items[UpdateInfo.Index.FilePathName].Equals(newPatchInfo.items[UpdateInfo.Index.FilePathName]) == true)
				{
					// The path of the original row stays the same; the other fields come from the
					// new row.
					orgPatchInfo.Set(newPatchInfo);		// new data apply to original updateinfo.

					newPatchInfo.items.Clear();
					// Removing from the list being enumerated is only possible because the break
					// right after it leaves the inner foreach before its enumerator advances.
					owner.TheNewUpdateInfos.Remove(newPatchInfo);
					break;
				}
			}
		}
		
		// add new data.
		foreach (UpdateInfo newPatchInfo in owner.TheNewUpdateInfos)
		{
			if (newPatchInfo == null)
			{
				continue;
			}

			// The row is copied into a new UpdateInfo because the source rows have their items
			// cleared just below.
			UpdateInfo patchInfo = new UpdateInfo();
			patchInfo.Add(newPatchInfo);
			owner.TheUpdateInfos.Add(patchInfo);
		}
		
		foreach (UpdateInfo newPatchInfo in owner.TheNewUpdateInfos)
		{
			if (newPatchInfo == null)
			{
				continue;
			}
			
			newPatchInfo.items.Clear();
		}
		
		owner.TheNewUpdateInfos.Clear();

		owner.TheUpdateInfos.Sort();
		
		Debug.Log("Completed CombineUpdateInfo.");
		return true;
	}
}
