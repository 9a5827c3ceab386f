/*
 * Attaches a 3D effect under the "QuestNPC" widget of the window passed as argument 0. It uses the
 * first UIPanel found below that window for render order. OnCreate reparents, centres and scales
 * the effect to 380. OnUpdate sets each skinned mesh material to the panel's starting render
 * queue.
 */
using UnityEngine;

public class UIEffectZenon : Effect
{

    const string WigetName = "QuestNPC";
    const float StretchScale = 380.0f;
    UIPanel panel = null;
    Transform parentTransform = null;

    public UIEffectZenon()
        : base()
    {
    }

    protected override void SetType()
    {
        type = Type.UIZenon;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        // Takes the first UIPanel anywhere under the window; the order of the hierarchy decides
        // which one that is.
        panel = parentTransform.GetComponentInChildren<UIPanel>();

        if (panel == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // From here the field refers to the widget, and the window reference is dropped.
        parentTransform = parentTransform.FindChild(WigetName);

        if (parentTransform == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        transform.parent = parentTransform;
        transform.localPosition = Vector3.zero;
        // Scale 380 on every axis, so a one-unit mesh spans 380 local units.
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
            // Reapplied on each update so the meshes keep the panel's starting render queue.
            subMesh.material.renderQueue = panel.startingRenderQueue;
        }
    }
}
