/*
 * Holds a player's received presents, up to Max (2000), each keyed by a unique nonzero id. Add
 * rejects a full list, a zero id, type or quantity, and a duplicate id. Remove deletes by id and
 * does nothing for an unknown id. GetDatas returns the list object itself, so callers see later
 * changes.
 */
using System;
using System.Collections.Generic;

public class Present
{
    public const int Max = 2000;

    private List<PresentData> datas = new List<PresentData>();

    public Present()
    {

    }

    public bool Add(int theId, string theSendNickname, int theType, int theSubType, int theQuantity, int theTextType, DateTime thelimitDate)
    {

        if (datas.Count >= Max)
        {
            return false;
        }

        if (theId == 0)
        {
            return false;
        }

        if (theType == 0)
        {
            return false;
        }

        if (theQuantity == 0)
        {
            return false;
        }

        var wData = datas.Find(x => x.Id == theId);
        if (wData != null)
        {
            return false;
        }

        datas.Add(new PresentData(theId, theSendNickname, theType, theSubType, theQuantity, theTextType, thelimitDate));

        return true;
    }

    public IList<PresentData> GetDatas()
    {
        return datas;
    }

    public void Remove(int id)
    {
        var wData = datas.Find(x => x.Id == id);

        if(wData == null)
        {
            return;
        }

        datas.Remove(wData);
    }
}
