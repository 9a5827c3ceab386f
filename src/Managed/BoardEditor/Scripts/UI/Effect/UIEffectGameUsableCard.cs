/*
 * Marks a usable card by parenting an effect to it with the card's rotation. Each frame it copies
 * the draw order of the nearest UIPanel at or above the effect onto the effect's first
 * MeshRenderer. The panel search starts from the effect after reparenting, so it walks up through
 * the card's own ancestors.
 */
using UnityEngine;

public class UIEffectGameUsableCard : Effect
{
    private MeshRenderer meshRenderer;
    private UIPanel panel;
    private Transform parentTransform;

    protected override void SetType()
    {
        type = Type.UIGameUsableCard;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        if (parentTransform == null)
        {
            return;
        }

        // Only the first MeshRenderer found is tracked; any others keep their queue.
        meshRenderer = GetComponentInChildren<MeshRenderer>();
        if (meshRenderer == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        transform.parent = parentTransform;
        transform.localPosition = Vector3.zero;
        // eulerAngles is world rotation, so this leaves the effect with zero rotation relative to
        // the card.
        transform.eulerAngles = parentTransform.eulerAngles;

        panel = FindPanelByParent(transform);
    }

    /// <summary>
    /// Checks the given transform, then each ancestor in turn, and returns null after passing the
    /// root.
    /// </summary>
    private UIPanel FindPanelByParent(Transform theTransform)
    {
        if (theTransform == null)
        {
            return null;
        }
        UIPanel temp = theTransform.GetComponent<UIPanel>();
        if (temp != null)
        {
            return temp;
        }
        return FindPanelByParent(theTransform.parent);
    }
    
    protected override void OnUpdate()
    {
        if (meshRenderer == null || panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        meshRenderer.material.renderQueue = panel.startingRenderQueue;
    }
}
