/*
 * Attaches a 3D NPC under the "NPC" child of the window passed as argument 0. The UIPanel is
 * looked up under that same name. OnCreate checks the argument, finds the panel and the child,
 * reparents, centres and scales the effect to 380, and then applies the render queue at once.
 * OnUpdate reapplies the queue through the same helper.
 */
using UnityEngine;

public class UIEffectRouletteNPC : Effect
{
    const string UIName = "NPC";
    const float StretchScale = 380.0f;
    UIPanel panel = null;
    Transform parentTransform = null;

    public UIEffectRouletteNPC()
        : base()
    {
    }

    protected override void SetType()
    {
        type = Type.UIRouletteNPC;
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

        // The name "NPC" is used both here and in FindChild below, so the effect ends up under the
        // object whose panel it follows.
        panel = UtilManager.Instance.GetChild<UIPanel>(UIName, parentTransform);

        if (panel == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        parentTransform = parentTransform.FindChild(UIName);

        if (parentTransform == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        transform.parent = parentTransform;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one * StretchScale;

        // Applies the queue right away so the meshes draw in the panel's order from the moment of
        // creation, not only after the first update.
        UpdateRenderQueue();
    }

    /// <summary>
    /// Shared by OnCreate and OnUpdate; it does nothing until a panel has been found.
    /// </summary>
    void UpdateRenderQueue()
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
            // Every skinned mesh under the effect gets the panel's starting render queue.
            subMesh.material.renderQueue = panel.startingRenderQueue;
        }
    }

    protected override void OnUpdate()
    {
        UpdateRenderQueue();
    }
}
