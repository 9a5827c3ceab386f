using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ping level Wnd.
/// </summary>
public class PingLevelWnd : Wnd
{
    // The standard latency.
    private const int StandardLatency = 100;
    // The sprite name of my.
    private const string SpriteNameMy = "SpriteMy";
    // The sprite name of opponent.
    private const string SpriteNameOpponent = "SpriteOpponent";
    // The prefix of sprite level name.
    private const string SpriteNameLevelPrefix = "GamePing{0}";
    // A type.
    public enum Type
    {
        My,                     // My.
        Opponent,               // Opponent.
    }
    // Sprites.
    private Dictionary<Type, UISprite> sprites = new Dictionary<Type, UISprite>();
    /// <summary>
    /// Set a window type.
    /// </summary>
    public override void SetType()
    {
        wndType = WndType.PingLevel;
    }
    /// <summary>
    /// OnInit message.
    /// </summary>
    protected override void OnInit()
    {
        // Add throws if OnInit runs twice on one instance. A null lookup result is stored anyway,
        // and Do checks for it.
        sprites.Add(Type.My, MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameMy, transform));
        sprites.Add(Type.Opponent, MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameOpponent, transform));
    }
    /// <summary>
    /// Called when show.
    /// </summary>
    protected override void OnShow()
    {
        // Each show starts both icons at the lowest level.
        Do(0f, Type.My);
        Do(0f, Type.Opponent);
    }
    /// <summary>
    /// A trigger function.
    /// </summary>
    /// <param name="latency">A latency.</param>
    /// <param name="theType">A type.</param>
    public void Do(float latency, Type theType)
    {
        // The cast truncates. For example, 0 to 199 gives 0 or 1 and then level 1, 250 gives 2,
        // and 300 and above clamp to 3. A negative latency also becomes 1.
        int level = (int)(latency / StandardLatency);

        // 1 is minimum value.
        if (level <= 0)
        {
            level = 1;
        }
        // 3 is maximum value.
        else if (level > 3)
        {
            level = 3;
        }

        if (sprites.ContainsKey(theType) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        if (sprites[theType] == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // "00" pads the level to two digits, so level 2 gives "GamePing02".
        sprites[theType].spriteName = string.Format(SpriteNameLevelPrefix, level.ToString("00"));
    }
}
