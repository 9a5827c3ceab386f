/*
 * Places a title effect directly under a window transform that must itself carry the UIPanel. It
 * sits at a fixed local offset with a scale of 450. After placement, the panel is handed to the
 * UIParticleRenderQueueChange found in the effect's own hierarchy. OnUpdate sets plain
 * MeshRenderer materials, not skinned ones, to the panel's starting render queue.
 */
using UnityEngine;

public class UIEffectTitle : Effect
{
    const float StretchScale = 450.0f;
    Transform parentTransform = null;
    UIPanel panel = null;
    /// <summary>
    /// Fixed local offset inside the parent, used here in place of centring at the origin.
    /// </summary>
    Vector3 position = new Vector3(23.12f, -97.2f, -100.0f);

    public UIEffectTitle()
        : base()
    {
    }

    protected override void SetType()
    {
        type = Type.UITitle;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        // GetComponent checks only the parent object itself, not its children.
        panel = parentTransform.GetComponent<UIPanel>();

        if (panel == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // Placement happens before the particle lookup, so a missing UIParticleRenderQueueChange
        // still leaves the effect positioned and scaled.
        transform.parent = parentTransform;
        transform.localPosition = position;
        transform.localScale = Vector3.one * StretchScale;

        UIParticleRenderQueueChange uiParticleRenderQueueChange = GetComponentInChildren<UIParticleRenderQueueChange>();

        if (uiParticleRenderQueueChange == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }
        uiParticleRenderQueueChange.OnInit(panel);
    }

    protected override void OnUpdate()
    {
        if (panel == null)
        {
            return;
        }

        // Only MeshRenderer components are updated here, so skinned meshes under this effect keep
        // their own queue.
        MeshRenderer[] subMeshs = transform.GetComponentsInChildren<MeshRenderer>();

        if (subMeshs == null)
        {
            return;
        }

        foreach (MeshRenderer subMesh in subMeshs)
        {
            subMesh.material.renderQueue = panel.startingRenderQueue;
        }
    }
}
