/*
 * Attaches a 3D NPC effect under the "PostNPC" widget of the window passed as argument 0. It keeps
 * the NPC's skinned meshes in the render order of the window's "Panel" UIPanel. OnCreate finds the
 * panel, then the widget, and then reparents, centres and scales the effect. OnUpdate applies the
 * panel's starting render queue to every skinned mesh material again.
 */
using UnityEngine;

public class UIEffectPostNPC : Effect
{
    const string PanelNamePanel = "Panel";
    const string WigetName = "PostNPC";
    const float StretchScale = 380.0f;
    UIPanel panel = null;
    Transform parentTransform = null;

    public UIEffectPostNPC()
        : base()
    {
    }

    protected override void SetType()
    {
        type = Type.UIPostNPC;
    }

    protected override void SetArguments()
    {
        // With "as", parentTransform is null when argument 0 is not a Transform, and OnCreate
        // checks for that before anything else.
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        if (parentTransform == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        panel = UtilManager.Instance.GetChild<UIPanel>(PanelNamePanel, parentTransform);

        if (panel == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        // The field is overwritten with the widget, so from here on it no longer refers to the
        // window that was passed in.
        parentTransform = parentTransform.FindChild(WigetName);

        if (parentTransform == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        transform.parent = parentTransform;
        transform.localPosition = Vector3.zero;
        // Uniform scale of 380 on every axis; for example, a one-unit mesh becomes 380 units wide
        // in the widget's local space.
        transform.localScale = Vector3.one * StretchScale;
    }

    protected override void OnUpdate()
    {
        if (panel == null)
        {
            return;
        }

        SkinnedMeshRenderer[] subMeshs = transform.GetComponentsInChildren<SkinnedMeshRenderer>();

        if (subMeshs == null)
        {
            return;
        }

        foreach (SkinnedMeshRenderer subMesh in subMeshs)
        {
            // The queue is reassigned on every update, so the meshes follow the panel's starting
            // render queue if that value changes.
            subMesh.material.renderQueue = panel.startingRenderQueue;
        }
    }
}
