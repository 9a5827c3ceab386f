/*
 * Places a deck-full effect at a fixed local offset and non-uniform scale under a given transform.
 * Each frame it gives its child meshes the render queue of the DeckEditWnd/PanelEtc panel inside
 * MyCardWnd.
 */
using UnityEngine;

public class UIEffectMyCardDeckFull : Effect
{
    private const string PanelCardName = "DeckEditWnd/PanelEtc";

    private Transform parentTransform;
    private UIPanel panel;
    private Vector3 scale = new Vector3(379.4f, 402.75f, 1f);
    private Vector3 position = new Vector3(-9.4f, -57.1f, 1f);
	
	protected override void SetType() { type = Type.UIMyCardDeckFull; }
	
	protected override void SetArguments()
	{
		parentTransform = GetArgument(0) as Transform;
	}
	
	protected override void OnCreate() 
	{
        // Both lookups must succeed before parenting; otherwise the effect is left unplaced and
        // OnUpdate does nothing.
        MyCardWnd myCardWnd = MonoSingleton<UtilManager>.Instance.FindComponent<MyCardWnd>();
        if (myCardWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelCardName, myCardWnd.transform);
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        transform.parent = parentTransform;
        transform.localPosition = position;
        transform.localScale = scale;
    }

    protected override void OnUpdate()
    {
        if (panel == null)
        {
            return;
        }
        // Only direct children are visited, and the first one without a MeshRenderer stops the
        // pass, so children after it keep their queue.
        foreach (Transform child in transform)
        {
            MeshRenderer meshRenderer = child.GetComponent<MeshRenderer>();
            if (meshRenderer == null)
            {
                return;
            }
            meshRenderer.material.renderQueue = panel.startingRenderQueue;
        }
    }
}
