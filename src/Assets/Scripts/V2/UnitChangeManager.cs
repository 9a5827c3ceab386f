/*
 * Tracks unit ids with the time each was added, and FixedUpdate logs and drops any id still held
 * after Length (10) seconds. Remove drops an id before that happens, and Have reports whether an
 * id is still pending. Expired ids are collected in removes and taken out after the loop, because
 * changing a Dictionary while enumerating it throws.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitChangeManager : MonoBehaviour
{
    private const float Length = 10.0f;

    private Dictionary<int, Info> infos = new Dictionary<int, Info>();
    private List<int> removes = new List<int>();

    public void Init()
    {
        infos.Clear();
    }

    /// <summary>
    /// A duplicate id is logged and ignored, which keeps the first timestamp.
    /// </summary>
    public void Add(int theId)
    {
        if (infos.ContainsKey(theId))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        infos.Add(theId, new Info(theId));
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

    private void FixedUpdate()
    {
        if (infos.Count == 0)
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

    /// <summary>
    /// For example, an id added at Time.time 3.0 expires at the first FixedUpdate where Time.time
    /// is at least 13.0.
    /// </summary>
    private void ProcessTime(int theId, Info theInfo)
    {
        if (Time.time - theInfo.Lapse < Length)
        {
            return;
        }

        removes.Add(theId);

        MonoSingleton<CLog>.Instance.ErrorLog(theId.ToString());
    }

    private class Info
    {
        private float lapse = 0.0f;
        private int id = -1;

        public Info(int theId)
        {
            id = theId;

            lapse = Time.time;
        }

        public int Id
        {
            get { return id; }
        }

        public float Lapse
        {
            get { return lapse; }
            set { lapse = value; }
        }
    }
}
