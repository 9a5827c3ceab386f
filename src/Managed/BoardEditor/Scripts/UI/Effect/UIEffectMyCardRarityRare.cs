/*
 * Places a rarity effect on a card in the pack-opening window. Each frame it matches its direct
 * child meshes to the render queue of that window's PanelEffect UIPanel. OnCreate parents,
 * positions and scales first, so placement happens even when the window or panel lookup fails.
 * panel is protected so subclasses can reuse it.
 */
using UnityEngine;

public class UIEffectMyCardRarityRare : Effect
{
    protected const float StretchScale = 400f;
    protected const string Panelname = "PanelEffect";

    protected UIPanel panel;
    protected Transform parentTransform;
    /// <summary>
    /// Local offset, zero here; protected so a subclass can change it before calling base OnCreate.
    /// </summary>
    protected Vector3 position = new Vector3(0f, 0f, 0f);
    
    protected override void SetType()
    {
        type = Type.UIMyCardRarityRare;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        transform.parent = parentTransform;
        transform.localPosition = position;
        // Set after parenting, so 400 is a uniform local scale relative to the card.
        transform.localScale = Vector3.one * StretchScale;

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        PackOpenWnd packOpenWnd = topWnd.FindChild(WndType.PackOpen) as PackOpenWnd;
        if (packOpenWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(Panelname, packOpenWnd.transform);
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    protected override void OnUpdate()
    {
        if (panel == null)
        {
            return;
        }
        
        // The first direct child without a MeshRenderer ends the pass for this frame.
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
