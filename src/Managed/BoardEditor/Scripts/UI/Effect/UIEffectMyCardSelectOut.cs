/*
 * Centres a card deselection effect on the argument transform, sets direct child meshes to the
 * Overlay queue (4000) once, then applies a fixed non-uniform local scale.
 */
using UnityEngine;

public class UIEffectMyCardSelectOut : Effect
{
    private const int Overlay = 4000;
    private Transform parentTransform;

    protected override void SetType()
    {
        type = Type.UIMyCardSelectOut;
    }
    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        transform.parent = parentTransform;
        transform.localPosition = Vector3.zero;

        foreach (Transform child in transform)
        {
            MeshRenderer myRenderer = child.GetComponent<MeshRenderer>();
            if (myRenderer == null)
            {
                // Children without a MeshRenderer are skipped, and the loop carries on with the
                // rest.
                continue;
            }
            myRenderer.material.renderQueue = Overlay;
        }
        // Applied after parenting, so these per-axis values are local to the parent.
        transform.localScale = new Vector3(457f, 518f, 386f);
    }
}
