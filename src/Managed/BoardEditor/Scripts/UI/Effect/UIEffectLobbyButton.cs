/*
 * Attaches a lobby button effect at the button's local origin. Each frame it sets its direct child
 * meshes to the render queue of a UIPanel found on the button or below it.
 */
using UnityEngine;

public class UIEffectLobbyButton : Effect 
{
    private Transform parentTransform;
    private UIPanel panel;

    protected override void SetType()
    {
        type = Type.UILobbyButton;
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
    
        transform.parent = parentTransform;
        transform.localPosition = Vector3.zero;

        // GetComponentInChildren checks the button first, then its descendants, which now include
        // this effect.
        panel = parentTransform.GetComponentInChildren<UIPanel>();
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected override void OnUpdate()
    {
        // Without a panel, the meshes keep whatever queue their materials already had.
        if (panel == null)
        {
            return;
        }

        foreach(Transform child in transform)
        {
            MeshRenderer myRenderer = child.GetComponent<MeshRenderer>();
            if (myRenderer == null)
            {
                // Children without a MeshRenderer are skipped, and the loop goes on to the next
                // one.
                continue;
            }        
            myRenderer.material.renderQueue = panel.startingRenderQueue;
        }
    }
}
