/*
 * Places a win-streak effect at a given transform's world position under the EffectManager, holds
 * it at the overlay render queue and disables it when the result window hides. Unlike the other
 * result effects, the result window lookup and particle initialisation happen in OnCreate, after
 * reparenting. So a failed lookup leaves the effect placed but with no result window to poll.
 */
using UnityEngine;

public class UIEffectGameResultWinStreak : Effect
{
    private Transform parentTransform;
    private ResultWnd resultWnd;

    protected override void SetType()
    {
        type = Type.UIGameResultWinStreak;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        EffectManager effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        transform.parent = effectManager.transform;
        // Copying the world position keeps the effect in place after reparenting to the
        // EffectManager.
        transform.position = parentTransform.position;
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        if ((topWnd.FindChild(WndType.Game) as GameWnd) == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        // If any lookup above fails, the particle components below are not initialised either.
        resultWnd = (topWnd.FindChild(WndType.Game) as GameWnd).TheResultWnd;


        UIParticleRenderQueueChange[] particles =
            GetComponentsInChildren<UIParticleRenderQueueChange>();

        foreach (UIParticleRenderQueueChange p in particles)
        {
            p.OnInit(null);
        }
    }

    protected override void OnUpdate()
    {
        ProcessResult();
        ProcessRenderQueue();
    }

    private void ProcessResult()
    {
        if (resultWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        if (resultWnd.IsShow()) return;
        alive = false;
        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }

    private void ProcessRenderQueue()
    {
        MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer m in meshRenderers)
        {
            // 4000, Unity's Overlay queue, is forced every frame on each MeshRenderer in the whole
            // hierarchy, this object's own included.
            m.material.renderQueue = 4000;
        }

    }
}
