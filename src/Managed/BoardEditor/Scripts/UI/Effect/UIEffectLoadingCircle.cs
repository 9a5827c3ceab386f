/*
 * Parents a loading-circle effect to a transform at a fixed local offset and keeps its meshes at
 * the render queue of that transform's UIPanel.
 */
using UnityEngine;

public class UIEffectLoadingCircle : Effect
{
    private UIPanel panel;
    private Transform parentTransform;
    
    protected override void SetType()
    {
        type = Type.UILoadingCircle;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        transform.parent = parentTransform;
        // parentTransform must be non-null here. A missing UIPanel is logged, but placement still
        // goes ahead, and UpdateRenderQueue then does nothing.
        panel = parentTransform.GetComponent<UIPanel>();
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
        }
        // Set after parenting, so (-2, 294, 0) is relative to the parent.
        transform.localPosition = new Vector3(-2f, 294f);
    }

    protected override void OnUpdate()
    {
        UpdateRenderQueue();
    }

    private void UpdateRenderQueue()
    {
        if (panel == null)
        {
            return;
        }

        MeshRenderer[] meshRenderers = transform.GetComponentsInChildren<MeshRenderer>();
        if (meshRenderers == null)
        {
            return;
        }

        foreach (MeshRenderer t in meshRenderers)
        {
            // Applied every frame to every MeshRenderer under the effect, so later changes to the
            // panel's queue are picked up.
            t.material.renderQueue = panel.startingRenderQueue;
        }

    }

}
