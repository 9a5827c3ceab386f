/*
 * Shows a timed title-logo effect parented under the EffectManager, drawn in the render order of
 * the "PanelLeader" panel inside the title window. OnCreate finds the top window, the title
 * window, the panel, the EffectManager and the loading window, and only then calls base.OnCreate.
 * Each update ends the effect at once if the loading window is showing. Otherwise it reapplies the
 * render queue and ends the effect once 1.4 seconds have passed since lapse. Ending it clears
 * alive and deactivates the object.
 */
using UnityEngine;

public class UIEffectTitleLogo01 : EffectTime
{
    const string PanelNameLeader = "PanelLeader";
    const float StartTimePersent = 0.65f;
    UIPanel panel = null;
    LoadingWnd loadingWnd = null;

    public UIEffectTitleLogo01()
        : base()
    {
    }

    protected override void SetType()
    {
        type = Type.UITitleLogo01;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    /// <summary>
    /// Effect length in seconds; UpdateTime compares it with Time.time minus lapse.
    /// </summary>
    protected override float GetLength()
    {
        return 1.4f;
    }

    protected override void OnCreate()
    {
        TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");

        if (topWnd == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        TitleWnd titleWnd = topWnd.FindChild(WndType.Title) as TitleWnd;

        if (titleWnd == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        // The panel is taken from the title window, not from the transform passed as argument 0.
        panel = UtilManager.Instance.GetChild<UIPanel>(PanelNameLeader, titleWnd.transform);

        if (panel == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        EffectManager effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");

        if (effectManager == null)
        {
            CLog.Instance.ErrorLog(4);
            return;
        }

        // Reparenting comes before the loading-window lookup. If that lookup fails, base.OnCreate
        // is skipped, and OnUpdate returns early because loadingWnd is null.
        transform.parent = effectManager.transform;

        loadingWnd = topWnd.Find(WndType.Loading) as LoadingWnd;

        if (loadingWnd == null)
        {
            CLog.Instance.ErrorLog(5);
            return;
        }
        
        // Reached only after every lookup has succeeded.
        base.OnCreate();
    }

    protected override void OnUpdate()
    {
        if (loadingWnd == null)
        {
            return;
        }

        // A visible loading window ends the effect straight away, before the timer runs out.
        if (loadingWnd.IsShow() == true)
        {
            Destroy();
            return;
        }

        UpdateRenderQueue();
        UpdateTime();
    }

    void Destroy()
    {
        // Clears the inherited alive flag and only deactivates the GameObject; this method does
        // not destroy it.
        alive = false;

        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }

    void UpdateRenderQueue()
    {
        if (panel == null)
        {
            return;
        }

        MeshRenderer[] subMeshs = transform.GetComponentsInChildren<MeshRenderer>();

        if (subMeshs == null)
        {
            return;
        }

        foreach (MeshRenderer subMesh in subMeshs)
        {
            // Only MeshRenderer materials are set to the panel's starting render queue.
            subMesh.material.renderQueue = panel.startingRenderQueue;
        }
    }

    void UpdateTime()
    {
        // For example, with lapse at 10.0, Time.time 11.0 gives 1.0, which is below 1.4, so the
        // effect keeps running; at 11.4 the difference reaches 1.4 and Destroy runs.
        if ((Time.time - lapse) < GetLength())
        {
            return;
        }

        Destroy();
    }
}
