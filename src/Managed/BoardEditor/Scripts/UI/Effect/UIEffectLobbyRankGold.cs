/*
 * Shows a rank effect in the lobby, parented to a given transform, and keeps its meshes at the
 * render queue of the player-info panel under the lobby window. OnCreate finds the lobby window,
 * then the UIPanel at PanelCardName beneath it. Only after both lookups does it parent, position
 * and scale the effect. A subclass can replace position before calling base OnCreate.
 */
using UnityEngine;

public class UIEffectLobbyRankGold : Effect
{
    protected const float StretchScale = 300f;
    protected const string PanelCardName = "PlayerInfoWnd/PanelEtc";

    private UIPanel panel;
    protected Transform parentTransform;
    /// <summary>
    /// Local offset applied in OnCreate; protected so a subclass can overwrite it first.
    /// </summary>
    protected Vector3 position = new Vector3(-8f, 1f, 0f);
    
    protected override void SetType()
    {
        type = Type.UILobbyRankGold;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        LobbyWnd lobbyWnd = topWnd.Find(WndType.Lobby) as LobbyWnd;
        if (lobbyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // Any failed lookup returns before the transform is touched, so the effect stays where it
        // was spawned and OnUpdate does nothing.
        panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelCardName, lobbyWnd.transform);
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        transform.parent = parentTransform;
        transform.localPosition = position;
        // The scale is set after parenting, so 300 is relative to the parent on all three axes.
        transform.localScale = Vector3.one * StretchScale;
    }

    protected override void OnUpdate()
    {
        if (panel == null)
        {
            return;
        }

        MeshRenderer[] meshRenderers = transform.GetComponentsInChildren<MeshRenderer>();
        if (meshRenderers == null)
        {
            return;
        }

        foreach (MeshRenderer t in meshRenderers)
        {
            t.material.renderQueue = panel.startingRenderQueue;
        }
    }
}
