/*
 * Places a tier-up effect under the EffectManager at a given transform's position and removes it
 * once the window it belongs to closes. OnInit looks up the StageManager, the game result window
 * and the roulette window. OnCreate reparents, positions and scales the effect by stage type. Each
 * OnUpdate checks both windows and rewrites the render queue. In a Game stage the effect lives
 * while the result window shows; in a Lobby stage it lives while the roulette window shows.
 */
using UnityEngine;

public class UIEffectGameResultTierUp : Effect
{
    /// <summary>
    /// Uniform scale used in a Game stage; any other stage uses StretchScaleRoulette.
    /// </summary>
    protected float StretchScale = 0.3f;
    private float StretchScaleRoulette = 1f;
    private Transform parentTransform;
    private StageManager stageManager;
    private ResultWnd resultWnd;
    private RouletteWnd rouletteWnd;

    /// <summary>
    /// Each lookup failure logs its own code (1 to 4) and returns, leaving the later fields null; a
    /// Process method whose window is null does nothing.
    /// </summary>
    protected override void OnInit()
    {
        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if (stageManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        if ((topWnd.FindChild(WndType.Game) as GameWnd) == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        resultWnd = (topWnd.FindChild(WndType.Game) as GameWnd).TheResultWnd;
        rouletteWnd = topWnd.FindChild(WndType.Roulette) as RouletteWnd;
        if (rouletteWnd == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
    }

    protected override void SetType()
    {
        type = Type.UIGameResultTierUp;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        EffectManager effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null || parentTransform == null || stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        transform.parent = effectManager.transform;
        // The argument transform's world position is written as the local offset under the
        // EffectManager.
        transform.localPosition = parentTransform.position;
        // For example, a Game stage gives a scale of (0.3, 0.3, 0.3), while Lobby or any other
        // stage gives (1, 1, 1).
        if (stageManager.TheType == Stage.Type.Game)
        {
            transform.localScale = Vector3.one * StretchScale;
        }
        else
        {
            transform.localScale = Vector3.one * StretchScaleRoulette;
        }
    }

    protected override void OnUpdate()
    {
        ProcessResult();
        ProcessRoulette();
        ProcessRenderQueue();
    }

    protected void ProcessResult()
    {
        if (resultWnd == null || stageManager == null) return;
        // Only a Game stage ties the effect to the result window; in a Lobby stage ProcessRoulette
        // decides instead.
        if (stageManager.TheType != Stage.Type.Game) return;
        if (resultWnd.IsShow()) return;
        alive = false;
        if (gameObject != null) gameObject.SetActive(false);
    }

    protected void ProcessRoulette()
    {
        if (rouletteWnd == null || stageManager == null) return;
        if (stageManager.TheType != Stage.Type.Lobby) return;
        if (rouletteWnd.IsShow()) return;
        alive = false;
        if (gameObject != null) gameObject.SetActive(false);
    }

    protected void ProcessRenderQueue()
    {
        MeshRenderer[] meshRenderers = transform.GetComponentsInChildren<MeshRenderer>();
        if (meshRenderers == null) return;

        foreach (MeshRenderer t in meshRenderers)
        {
            // 4000 is Unity's Overlay queue value. Reading .material gives each renderer its own
            // material instance, and the queue is reapplied every frame.
            t.material.renderQueue = 4000;
        }

    }
}
