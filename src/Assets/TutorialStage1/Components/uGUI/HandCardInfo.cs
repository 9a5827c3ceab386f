/*
 * Per-card data attached to hand cards (id, sort key and live flag), plus a comparison that orders
 * card transforms by that sort key.
 */
using UnityEngine;

public class HandCardInfo : MonoBehaviour
{
    private int id;

    public int Id
    {
        get { return id; }
        set { id = value; }
    }

    private int sortPoint;

    public int SortPoint
    {
        get { return sortPoint; }
        set { sortPoint = value; }
    }

    private bool live;

    public bool Live
    {
        get { return live; }
        set { live = value; }
    }

    // 소팅 기준 : 작은 값이 왼쪽
    public static int AscendingSort(Transform s1, Transform s2)
    {
        // Usable as a Comparison<Transform> for List.Sort, with the smaller key first. If either
        // transform lacks HandCardInfo, the error is logged and the pair counts as equal.
        HandCardInfo info1 = s1.GetComponent<HandCardInfo>();
        if (null == info1)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return 0;
        }

        HandCardInfo info2 = s2.GetComponent<HandCardInfo>();
        if (null == info2)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return 0;
        }

        if (info1.sortPoint > info2.sortPoint)
        {
            return 1;
        }
        else if (info1.sortPoint < info2.sortPoint)
        {
            return -1;
        }

        return 0;
    }
}
