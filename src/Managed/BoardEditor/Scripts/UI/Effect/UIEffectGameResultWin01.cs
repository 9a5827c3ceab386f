/*
 * Places a win effect for the game result screen under the EffectManager and disables it when the
 * result window stops showing. OnInit finds the result window through the top and game windows and
 * initialises each UIParticleRenderQueueChange in the children. OnCreate reparents the effect to
 * the EffectManager, fixes its world position, looks up the UIPanel on the argument transform and
 * puts direct child meshes into the overlay queue once. OnUpdate then polls the result window
 * every frame.
 */
using UnityEngine;

public class UIEffectGameResultWin01 : Effect
{
    private const float PositionY = 0.1f;
    private Transform parentTransform;
    private ResultWnd resultWnd;
    private UIPanel panel;

    protected override void OnInit()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        if ((topWnd.FindChild(WndType.Game) as GameWnd) == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // Kept for OnUpdate to poll; if either lookup above failed it stays null, and
        // ProcessResult logs on every frame.
        resultWnd = (topWnd.FindChild(WndType.Game) as GameWnd).TheResultWnd;

        UIParticleRenderQueueChange[] particles =
            GetComponentsInChildren<UIParticleRenderQueueChange>();

        foreach (UIParticleRenderQueueChange p in particles)
        {
            // Passing null gives the particle component no panel, unlike the hero rarity effect,
            // which passes its UIPanel.
            p.OnInit(null);
        }

    }

    protected override void SetType()
    {
        type = Type.UIGameResultWin01;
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
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        transform.parent = effectManager.transform;
        // A fixed world position that ignores the argument transform; z is 0 from the two-argument
        // Vector3 constructor.
        transform.position = new Vector3(0f, 6.09f);
        // The UIPanel must sit on the argument transform itself; a missing one is logged and ends
        // OnCreate before the render queues are set.
        panel = parentTransform.GetComponent<UIPanel>();
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // Only direct children are visited, and children without a MeshRenderer are skipped; the
        // queue is set once here, not per frame.
        foreach (Transform child in transform)
        {
            MeshRenderer meshRenderer = child.GetComponent<MeshRenderer>();
            if (meshRenderer == null)
            {
                continue;
            }
            
            meshRenderer.material.renderQueue = 4000;
        }
    }

    protected override void OnUpdate()
    {
        ProcessResult();
    }

    private void ProcessResult()
    {
        if (resultWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        if (resultWnd.IsShow())
        {
            return;
        }
        alive = false;
        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }

}
