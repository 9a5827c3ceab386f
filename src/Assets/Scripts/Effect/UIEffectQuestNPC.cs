/*
 * Attaches a 3D NPC effect under the "QuestNPC" widget of the window passed as argument 0. It
 * finds a UIPanel, first at a fixed path and otherwise anywhere below the window. It gives that
 * panel to the UIParticleRenderQueueChange in the effect's own hierarchy and then reparents,
 * centres and scales the effect. OnUpdate keeps every skinned mesh material at the panel's
 * starting render queue.
 */
using UnityEngine;

public class UIEffectQuestNPC : Effect
{
    const string PanelNamePanel = "QuestNPC/Panel";
    const string WigetName = "QuestNPC";
    const float StretchScale = 380.0f;
    UIPanel panel = null;
    Transform parentTransform = null;

    public UIEffectQuestNPC()
        : base()
    {
    }

    protected override void SetType()
    {
        type = Type.UIQuestNPC;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        if (parentTransform == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // The fixed "QuestNPC/Panel" path is tried first. If that child is missing or has no
        // UIPanel, the first UIPanel found anywhere under the window is used.
        Transform temp = parentTransform.FindChild(PanelNamePanel);

        if (temp != null)
        {
            panel = temp.GetComponent<UIPanel>();
        }

        if (panel == null)
        {
            panel = parentTransform.GetComponentInChildren<UIPanel>();
        }

        if (panel == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        // The field is replaced by the widget transform, so the window reference is no longer held
        // after this line.
        parentTransform = parentTransform.FindChild(WigetName);

        if (parentTransform == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        // This search covers the effect's own children, not the window. The particle component
        // gets the panel, and OnUpdate handles the skinned meshes.
        UIParticleRenderQueueChange uiParticleRenderQueueChange = GetComponentInChildren<UIParticleRenderQueueChange>();

        if(uiParticleRenderQueueChange == null)
        {
            CLog.Instance.ErrorLog(4);
            return;
        }
        // Runs before reparenting; if the component was missing, OnCreate has already returned and
        // the effect is never moved under the widget.
        uiParticleRenderQueueChange.OnInit(panel);

        transform.parent = parentTransform;
        transform.localPosition = Vector3.zero;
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
            // Reapplied every update so the meshes keep drawing in the panel's order.
            subMesh.material.renderQueue = panel.startingRenderQueue;
        }
    }
}
