/*
 * Variant of the enlarged card view for the rotation shop. It registers under its own window type
 * and subscribes OnClickShow to RotationShopWnd.OnClickEvent.
 */
using UnityEngine;

public class RotationShopShowBigWnd : HighRankDeckShowBigWnd
{
    public override void SetType()
    {
        wndType = WndType.RotationShopShowBig;
    }

    protected override void SetOnclickEvent()
    {
        RotationShopWnd rotationShopWnd = parentWnd.GetComponent<RotationShopWnd>();
        if (rotationShopWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        rotationShopWnd.OnClickEvent += new RotationShopWnd.DelegateHandler(OnClickShow);
    }
}
