/*
 * Holds pending unit deaths keyed by unit id, each with an item type, an item map index and the
 * time it was added. If Remove has not taken an id out within Length (10) seconds, FixedUpdate
 * forces the death. It logs the id, calls DieUnit, plays the Dead effect and creates the recorded
 * item unless the type is None. Init must find all three managers; while any of them is null,
 * FixedUpdate does nothing and entries stay pending. Expired ids are gathered first and removed
 * after the loop, because a Dictionary cannot change while it is being enumerated.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitDieManager : MonoBehaviour
{
    private const float Length = 10.0f;

    private UnitManager unitManager = null;
    private ItemManager itemManager = null;
    private EffectManager effectManager = null;

    private Dictionary<int, Info> infos = new Dictionary<int, Info>();
    private List<int> removes = new List<int>();

    public void Init()
    {
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
        if (itemManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    /// <summary>
    /// theItemType is an Identifier.Type value passed as an int, and None means no item is dropped.
    /// A duplicate id is logged and ignored.
    /// </summary>
    public void Add(int theId, int theItemType, int theItemMapIndex)
    {
        if (infos.ContainsKey(theId))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        infos.Add(theId, new Info(theItemType, theItemMapIndex));
    }

    public bool Have(int theId)
    {
        return infos.ContainsKey(theId);
    }

    public void Remove(int theId)
    {
        if (!infos.ContainsKey(theId))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        infos.Remove(theId);
    }

    /// <summary>
    /// Drops every pending death without acting on any of them.
    /// </summary>
    public void Clear()
    {
        infos.Clear();
    }

    private void FixedUpdate()
    {
        if (infos.Count == 0)
        {
            return;
        }

        if (unitManager == null || itemManager == null || effectManager == null)
        {
            return;
        }

        removes.Clear();
        foreach (KeyValuePair<int, Info> pair in infos)
        {
            ProcessTime(pair.Key, pair.Value);
        }
        if (removes.Count == 0)
        {
            return;
        }

        foreach (int remove in removes)
        {
            Remove(remove);
        }
    }

    private void ProcessTime(int theId, Info theInfo)
    {
        if (Time.time - theInfo.Lapse < Length)
        {
            return;
        }

        // The id is marked for removal before the lookup, so an id whose unit no longer exists is
        // dropped without any other action.
        removes.Add(theId);

        Identifier identifier = unitManager.Id.Find(theId);
        if (identifier == null)
        {
            return;
        }

        MonoSingleton<CLog>.Instance.ErrorLog(theId.ToString());

        unitManager.DieUnit(identifier.Id);
        effectManager.Create(Effect.Type.Dead, identifier.transform);
        if (theInfo.ItemType == Identifier.Type.None)
        {
            return;
        }

        // The item is created at the map index recorded in Add, not at the unit's position.
        itemManager.Create(theInfo.ItemType, theInfo.ItemMapIndex);
    }

    private class Info
    {
        private Identifier.Type itemType = Identifier.Type.None;
        private int itemMapIndex = -1;
        private float lapse = 0.0f;

        public Info(int theItemType, int theItemMapIndex)
        {
            itemType = (Identifier.Type)theItemType;
            itemMapIndex = theItemMapIndex;

            lapse = Time.time;
        }

        public Identifier.Type ItemType
        {
            get { return itemType; }
        }

        public int ItemMapIndex
        {
            get { return itemMapIndex; }
        }

        public float Lapse
        {
            get { return lapse; }
        }
    }
}
