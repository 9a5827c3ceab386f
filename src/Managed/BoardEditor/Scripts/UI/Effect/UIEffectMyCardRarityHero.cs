/*
 * Rare-card effect that also hands the UIPanel found by base OnCreate to the child particle
 * component. Each frame it updates every MeshRenderer in the hierarchy, not only the direct
 * children.
 */
using UnityEngine;

public class UIEffectMyCardRarityHero : UIEffectMyCardRarityRare
{
    protected override void SetType()
    {
        type = Type.UIMyCardRarityHero;
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        UIParticleRenderQueueChange particle = GetComponentInChildren<UIParticleRenderQueueChange>();
        if (particle == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // If the panel lookup in base OnCreate failed, the particle is left uninitialised.
        if (panel == null)
        {
            return;
        }
        particle.OnInit(panel);
    }

    protected override void OnUpdate()
    {
        if (panel == null)
        {
            return;
        }
        // This replaces the base per-frame pass, so a child without a MeshRenderer does not stop
        // the update here.
        MeshRenderer[] meshRenderers = transform.GetComponentsInChildren<MeshRenderer>();
        if (meshRenderers == null)
        {
            return;
        }

        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            meshRenderer.material.renderQueue = panel.startingRenderQueue;
        }

    }
}
