/*
 * Shows a second win effect on the result screen, lined up horizontally with a given transform,
 * and keeps its meshes at that transform's UIPanel render queue. OnInit finds the result window,
 * and OnCreate reparents the effect to the EffectManager, positions it and captures the panel.
 * Each OnUpdate first disables the effect once the result window hides. It then copies the panel's
 * startingRenderQueue onto every child MeshRenderer material.
 */
using UnityEngine;

public class UIEffectGameResultWin02 : Effect
{
    private const float positionY = 6.2f;
    private UIPanel panel;
    private Transform parentTransform;
    private ResultWnd resultWnd;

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
        resultWnd = (topWnd.FindChild(WndType.Game) as GameWnd).TheResultWnd;
    }

    protected override void SetType()
    {
        type = Type.UIGameResultWin02;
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
        // Only x follows the argument transform; y is fixed at positionY and z at 0, all in world
        // space. For example, a parent at x = -1.5 puts the effect at (-1.5, 6.2, 0).
        transform.position = new Vector3(parentTransform.position.x, positionY, 0f);
        // The panel must be on the argument transform; without it, ProcessRenderQueue logs every
        // frame and leaves the materials unchanged.
        panel = parentTransform.GetComponent<UIPanel>();
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    protected override void OnUpdate()
    {
        ProcessResult();
        // This runs even in the frame where ProcessResult has just cleared alive.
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
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        MeshRenderer[] meshRenderers = transform.GetComponentsInChildren<MeshRenderer>();
        if (meshRenderers == null)
        {
            return;
        }

        foreach (MeshRenderer t in meshRenderers)
        {
            // Matching the NGUI panel's startingRenderQueue each frame keeps the effect in the
            // panel's draw order, even if that order moves while the effect is shown.
            t.material.renderQueue = panel.startingRenderQueue;
        }

    }
}
