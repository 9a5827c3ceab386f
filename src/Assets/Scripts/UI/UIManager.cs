using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;



/// <summary>
///   <para>Wnd 들을 관리한다.</para>
/// </summary>
public class UIManager : MonoBehaviour
{
    // 단일 Wnd(MessageWnd 등)는 TopWnd 에 추가하도록 한다.
    private TopWnd topWnd = null;
 
    private AssetBundleLoader assetBundleLoader = null;

    // 메모리 할당을 최소화하기 위해 미리 만들어둔다.
    private StringBuilder stringBuilder = new StringBuilder();

    // 관리대상 Wnd 들.
    private Dictionary<WndType, Wnd> wnds = new Dictionary<WndType, Wnd>();

    /// <summary>
    ///   <para>UIManager 를 초기화한다.</para>
    /// </summary>
    public void Init()
    {
        // Init stops at the first missing object, and Clear is then not run.
        assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // TopWnd 오브젝트를 찾는다.
        topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 모든 Wnd 리소스 제거.
        Clear();
    }

    /// <summary>
    ///   <para>모든 Wnd 리소스 제거.</para>
    /// </summary>
    public void Clear()
    {
        // ToList copies the keys so entries can be removed while iterating.
        foreach (WndType key in wnds.Keys.ToList())
        {
            Destroy(wnds[key].gameObject);
            wnds.Remove(key);
        }
    }

    /// <summary>
    ///   <para>Wnd 를 생성한다.</para>
    /// </summary>
    /// <param name="type">생성할 WndType.</param>
    public Wnd Create(WndType type)
    {
        // Create only works after Init has succeeded.
        if (assetBundleLoader == null || topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return null;
        }

        // Only one Wnd is kept per type. A second Create for the same type returns null until
        // Clear is called.
        if (wnds.ContainsKey(type))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return null;
        }

        // 메모리 할당을 최소화하기 위해 미리 만들어둔 장치에 담을 준비를 한다.
        stringBuilder.Length = 0;
        // A WndType named Message yields the path "u/MessageWnd".
        stringBuilder.Append("u/");
        stringBuilder.Append(type.ToString());
        stringBuilder.Append("Wnd");

        // Resources 의 Prefab 을 가져온다.
        GameObject theGameObject = assetBundleLoader.LoadGameObject(null, stringBuilder.ToString(), false);
        if (theGameObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return null;
        }

        // Reparenting keeps the world scale, so the local scale is reset to one under TopWnd. The
        // window is created inactive and the caller shows it.
        theGameObject.transform.parent = topWnd.transform;
        theGameObject.transform.localScale = Vector3.one;
        theGameObject.SetActive(false);

        Wnd wnd = theGameObject.GetComponent<Wnd>();
        if (wnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return null;
        }

        wnd.SetAnchorToUIRoot();

        wnds.Add(type, wnd);

        return wnd;
    }
}
