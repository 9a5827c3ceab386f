/*
 * Places a title effect directly under a window transform that carries the UIPanel. It sits at a
 * fixed local offset, scaled to 400. OnUpdate keeps its skinned meshes at the panel's starting
 * render queue. The fields are protected so a subclass can reuse OnCreate with its own position.
 */
using UnityEngine;

public class UIEffectTitleLeaderManTallBeginner : Effect
{
    protected const float StretchScale = 400.0f;
    protected UIPanel panel = null;
    protected Transform parentTransform = null;
    /// <summary>
    /// Not const, so a subclass can replace it before OnCreate copies it into localPosition.
    /// </summary>
    protected Vector3 position = new Vector3(30.0f, -221.0f, 500f);

    public UIEffectTitleLeaderManTallBeginner()
        : base()
    {
    }

    protected override void SetType()
    {
        type = Type.UITitleLeaderManTallBeginner;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        // Looks only at the parent object itself; a panel on a child is not found.
        panel = parentTransform.GetComponent<UIPanel>();

        if (panel == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        transform.parent = parentTransform;
        transform.localPosition = position;
        // Scale 400 on every axis, so a one-unit mesh spans 400 local units.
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
            // Reapplied each update so the meshes follow the panel's starting render queue.
            subMesh.material.renderQueue = panel.startingRenderQueue;
        }
    }
}
