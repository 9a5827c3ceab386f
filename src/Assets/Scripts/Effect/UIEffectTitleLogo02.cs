/*
 * Shows a timed title-logo effect parented under the EffectManager. Its mesh materials are forced
 * to a fixed render queue of 4000 instead of following a UIPanel. OnCreate finds the
 * EffectManager, the top window and the loading window, and only then calls base.OnCreate. Each
 * update ends the effect if the loading window is showing; otherwise it reapplies the queue and
 * lets the base class update run.
 */
using UnityEngine;

public class UIEffectTitleLogo02 : EffectTime
{
    /// <summary>
    /// Fixed queue that matches Unity's Overlay render queue value, so the meshes do not depend on
    /// any panel's order.
    /// </summary>
    const int OverLay = 4000;
    LoadingWnd loadingWnd = null;

    public UIEffectTitleLogo02()
        : base()
    {
    }

    protected override void SetType()
    {
        type = Type.UITitleLogo02;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    /// <summary>
    /// Effect length in seconds reported to EffectTime.
    /// </summary>
    protected override float GetLength()
    {
        return 1.4f;
    }

    protected override void OnCreate()
    {
        EffectManager effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");

        if (effectManager == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }
        // Parented before the window lookups, so it stays under the EffectManager even if those
        // lookups fail.
        transform.parent = effectManager.transform;

        TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");

        if (topWnd == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        loadingWnd = topWnd.Find(WndType.Loading) as LoadingWnd;

        if (loadingWnd == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        base.OnCreate();
    }

    protected override void OnUpdate()
    {
        if (loadingWnd == null)
        {
            return;
        }

        // Ends the effect the same way as UIEffectTitleLogo01: it clears alive and deactivates the
        // object without destroying it.
        if (loadingWnd.IsShow() == true)
        {
            alive = false;

            if (gameObject != null)
            {
                gameObject.SetActive(false);
            }
            return;
        }

        MeshRenderer[] subMeshs = transform.GetComponentsInChildren<MeshRenderer>();

        if (subMeshs == null)
        {
            return;
        }

        foreach (MeshRenderer subMesh in subMeshs)
        {
            subMesh.material.renderQueue = OverLay;
        }

        // The base update runs only after the loading-window check and the queue assignment, and
        // never while the loading window is visible.
        base.OnUpdate();
    }
}
