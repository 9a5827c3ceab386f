/*
 * Holds one record of up to eight string fields keyed by Index position, from folder name through
 * file size. It can copy fields from another record and be sorted. Sorting places records with all
 * eight fields in order of folder name, pack name and file path.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UpdateInfo : IComparable
{
    public enum Index
    {
        FolderName = 0,
        PackName = 1,
        PackInFileNumber = 2,
        PackSize = 3, // binary byte
        ExtractSize = 4,
        FilePathName = 5,
        FileCRC = 6,
        FileSize = 7,
        Max = 8
    }

    public Dictionary<Index, string> items = new Dictionary<Index, string>();

    //-----------------------------------------------------
    // Functions
    //-----------------------------------------------------

    public void Set(UpdateInfo info)
    {
        // Only positions this record already counts are overwritten, so an empty record stays
        // empty; Add is what inserts keys.
        for (int index = 0; index < items.Count; index++)
        {
            if (index >= info.items.Count)
                break;
            if (index >= (int)Index.Max)
                break;
            items[(Index)index] = info.items[(Index)index];
        }
    }

    public void Add(UpdateInfo info)
    {
        for (int index = 0; index < info.items.Count; index++)
        {
            if (index >= (int)Index.Max)
                break;
            // Dictionary.Add throws if the key exists. Both copy loops read keys 0, 1, 2 in turn
            // and expect the source to hold them without gaps.
            items.Add((Index)index, info.items[(Index)index]);
        }
    }

    /// <summary>
    /// Arguments to string.Compare are swapped, so its sign is flipped back and complete records
    /// sort ascending. A record with fewer than eight fields sorts after the others: an incomplete
    /// obj returns -1.
    /// </summary>
    int IComparable.CompareTo(object obj)
    {
        UpdateInfo info = (UpdateInfo)obj;
        if (info.items.Count < (int)Index.Max)
            return -1;
        if (items.Count < (int)Index.Max)
            return 1;

        Index[] check = { Index.FolderName, Index.PackName, Index.FilePathName };
        for (int index = 0; index < check.Length; index++)
        {
            int i = string.Compare(info.items[check[index]], items[check[index]]);
            if (i > 0)
                return -1;
            if (i < 0)
                return 1;
        }
        return 0;
    }
};
