/*
 * Fills a rank table with the rating range of each rank step, read from the rank XML. Init
 * resolves the asset loader, loads the XML and binds the label manager to the point child.
 * SetRankPoint then writes one "low - high" label per step from neighbouring rating points, and a
 * final open-ended label for the top step. One StringBuilder is reused for every label, so each
 * write clears it first.
 */
using UnityEngine;

using System.Text;

public class RankTableSetter : MonoBehaviour
{
    /// <summary>
    /// The declared order matters: SetRankPoint steps through these values with ++ from
    /// LabelBronze2 up to, but not including, LabelMillenniumStar3.
    /// </summary>
    private enum RankPoint
    { 
        LabelBronze,
        LabelBronze2,
        LabelBronze3,
        LabelSilver,
        LabelSilver2,
        LabelSilver3,
        LabelGold,
        LabelGold2,
        LabelGold3,
        LabelPlatinum,
        LabelPlatinum2,
        LabelPlatinum3,
        LabelDiamond,
        LabelDiamond2,
        LabelDiamond3,
        LabelMillenniumStar,
        LabelMillenniumStar2,
        LabelMillenniumStar3,
    }
    private const string TransformNameRankLabel = "TransformRankLabel";
    private const string TransformNameRankPoint = "TransformRankPoint";

    private const string xmlName = "x/r/xrank";

    private const string RatingFromat = "{0} - {1}";
    private const string MaxRatingFormat = "{0} +         ";

    private XmlRank xml;

    private StringBuilder stringbuildier = new StringBuilder();
    
    private LabelManager<RankPoint>  labelPointManager = new LabelManager<RankPoint>();    

    /// <summary>
    /// Each missing piece logs its own code and stops, so no labels are set.
    /// </summary>
    public void Init()
    {
        AssetBundleLoader assetBundleLoader = MonoSingleton<UtilManager>.Instance.
            FindComponent<AssetBundleLoader>("AssetBundleLoader");

        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        xml = assetBundleLoader.LoadXml<XmlRank>(xmlName);

        if (xml == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return;
        }

        Transform theTransform = transform.FindChild(TransformNameRankPoint);

        if (theTransform == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);

            return;
        }

        labelPointManager.Attach(theTransform);

        SetRankPoint();
    }
    private void SetRankPoint()
    {
        if (xml == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        // index and nextIndex always differ by one, so each step shows the range between two
        // neighbouring rating points. With points {100, 200, 300}, Bronze shows "0 - 100", Bronze2
        // "100 - 200" and Bronze3 "200 - 300".
        int index = 0;

        int nextIndex = 1;

        // Reads the first rating point, so the XML must hold at least one.
        SetPointLabel(RankPoint.LabelBronze, 0,
            xml.ratingPoints[index]);

        for (RankPoint theType = RankPoint.LabelBronze2;
            theType < RankPoint.LabelMillenniumStar3; ++theType)
        {
            // Stops early when the XML has fewer points than steps. index is then left on the last
            // point, which the open-ended label uses.
            if (xml.ratingPoints.Count <= nextIndex)
                break;

            SetPointLabel(theType, xml.ratingPoints[index],
                xml.ratingPoints[nextIndex]);

            ++index;
            ++nextIndex;
        }

        stringbuildier.Length = 0;

        // The top step starts one above the last shown point, e.g. a last point of 300 gives "301
        // +".
        stringbuildier.AppendFormat(MaxRatingFormat,
            xml.ratingPoints[index] + 1);

        labelPointManager.SetLabel(RankPoint.LabelMillenniumStar3,
            stringbuildier.ToString());
    }
    private void SetPointLabel(RankPoint type, int number, int nextNumber = 0)
    {
        if (labelPointManager == null)
        {
            return;
        }

        stringbuildier.Length = 0;

        stringbuildier.AppendFormat(RatingFromat, number, nextNumber);

        labelPointManager.SetLabel(type, stringbuildier.ToString());
    }
}
