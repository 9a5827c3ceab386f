/*
 * Pairs an id with a sort point. The static Sort method is a comparison that orders entries by
 * ascending sort point and treats a null on either side as equal.
 */
using UnityEngine;

public class PainSharingTargetInfo {

    private int id;
    private int sortPoint;

    public PainSharingTargetInfo(int theID, int theSortPoint) {
        id = theID;
        sortPoint = theSortPoint;
    }

    public int Id {
        get {
            return id;
        }
    }

    public int SortPoint {
        get {
            return sortPoint;
        }
    }

    public static int Sort(PainSharingTargetInfo s1, PainSharingTargetInfo s2) {

        if ((null == s1) || (null == s2)) { return 0; }

        if (s1.SortPoint > s2.SortPoint) { return 1; }
        if (s1.SortPoint < s2.SortPoint) { return -1; }

        return 0;
    }
}
