/*
 * Attaches a selection highlight to a skill button at the button's local origin and sets its
 * direct child meshes to the Overlay queue (4000) once, at creation.
 */
using UnityEngine;

public class UIEffectGameSkillButtonSelected : Effect
{
    private const int Overlay = 4000;
    private Transform parentTransform;

    protected override void SetType() {
        type = Type.UIGameSkillButtonSelected;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        // With no argument transform, the effect is left unparented and its materials are not
        // touched.
        if (parentTransform == null)
        {
            return;
        }
        
        transform.parent = parentTransform;
        transform.localPosition = Vector3.zero;

        foreach(Transform child in transform)
        {
            MeshRenderer myRenderer = child.GetComponent<MeshRenderer>();
            if (myRenderer == null)
            {
                // A child without a MeshRenderer is logged and ends the loop, so later children
                // keep their original queue.
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }
            myRenderer.material.renderQueue = Overlay;
        }
    }
}
