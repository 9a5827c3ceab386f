/*
 * Each frame, sets the particle material's render queue to its panel's startingRenderQueue, so the
 * particles sort with that UI panel, or to Overlay when there is no panel. OnDisable and OnDestroy
 * put originalRenderQueue back.
 */
using UnityEngine;

/// <summary>
///   <para>UI 패널 RenderQueue 값에 맞춰 파티클을 그린다.</para>
/// </summary>
public class UIParticleRenderQueueChange : MonoBehaviour
{
    // RenderQueue 변경에 참고로하는 Panel.
    private UIPanel panel = null;

    // 파티클 Material.
    public Material material = null;

    // Panel 이 없는 경우 그려지는 위치.
    private int Overlay = 4000;
    /// <summary>
    /// Render queue written back to the material when this component is disabled or destroyed.
    /// </summary>
    public int originalRenderQueue = 3000;

    /// <summary>
    ///   <para>초기화.</para>
    /// </summary>
    /// <param name="uiPanel">Panel.</param>
    public void OnInit(UIPanel uiPanel = null)
    {
        if (material == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // A null argument leaves any earlier panel in place rather than clearing it.
        if (uiPanel != null)
        {
            panel = uiPanel;
        }
    }

    /// <summary>
    ///   <para>크기를 설정한다.</para>
    /// </summary>
    public void SetScale(Vector3 scale)
    {
        if (transform == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        transform.localScale = scale;
    }

    /// <summary>
    ///   <para>위치를 설정한다.</para>
    /// </summary>
    public void SetPosition(Vector3 position)
    {
        if (transform == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        transform.position = position;
    }

    void Update()
    {
        if (material == null)
        {
            return;
        }

        if (panel != null)
        {
            // Copied every frame, so a change to the panel's render queue is followed on the next
            // Update.
            material.renderQueue = panel.startingRenderQueue;
        }
        else if (panel == null)
        {
            material.renderQueue = Overlay;
        }
    }

    /// <summary>
    /// Called from both OnDisable and OnDestroy, so the material keeps originalRenderQueue once
    /// this component stops updating it.
    /// </summary>
    private void ChangeOriginalRenderQueue()
    {
        if (material != null)
        {
            material.renderQueue = originalRenderQueue;
        }
    }

    private void OnDisable()
    {
        ChangeOriginalRenderQueue();
    }

    private void OnDestroy()
    {
        ChangeOriginalRenderQueue();
    }
}
