using UnityEngine;

/// <summary>
/// A setter of prologue and ending sprite and effect.
/// </summary>
public class PrologAndEndingSpriteAndEffectSetter
{
    // A panel of NPC.
    private UIPanel panelNPC;
    // An EffectManager.
    private EffectManager effectManager;
    /// <summary>
    /// Initialize.
    /// </summary>
    /// <param name="thePanelNPC">Panel of NPC.</param>
    public void  Init(UIPanel thePanelNPC)
    {
        // If the lookup fails, panelNPC also stays null, and CreateEffect then does nothing.
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        panelNPC = thePanelNPC;
    }
    /// <summary>
    /// Set a sprite.
    /// </summary>
    /// <param name="sprite">Sprite to set.</param>
    /// <param name="spriteName">Sprite's name.</param>
    /// <param name="theEularAngles">Euler Angles.</param>
    public void SetSprite(UISprite sprite, string spriteName, Vector3 theEularAngles)
    {
        // The character has nothing.
        if (spriteName.Equals(string.Empty) == true)
        {
            // spriteName must not be null, or Equals above throws.
            sprite.gameObject.SetActive(false);
        }
        else
        {
            // Not an effect.
            if (spriteName.Contains("UI") == false)
            {
                // Player.
                sprite.spriteName = spriteName;
                // Effect bugs : Because do not initialize the effect 'transform.localEulerAngles' to 0, 0, 0.
                sprite.transform.localEulerAngles = theEularAngles;
                sprite.MakePixelPerfect();
                // Set after MakePixelPerfect, which resets the scale in NGUI.
                sprite.transform.localScale = new Vector2(1.2f, 1.2f);
                sprite.gameObject.SetActive(true);
            }
            else
            {
                // Hide the sprite.
                sprite.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Clear a effect.
    /// </summary>
    /// <param name="effect">Effect to clear.</param>
    /// <param name="spriteName">Destroy the effect.</param>
    public void ClearEffect(ref Effect effect, string spriteName)
    {
        if (effect == null)
        {
            return;
        }
        // Effect names keep the current effect. It is destroyed only when the new name is not an
        // effect.
        if (spriteName.Contains("UI") == true)
        {
            return;
        }
        Object.Destroy(effect.gameObject);
    }
    /// <summary>
    /// Compute the effect position.
    /// </summary>
    /// <param name="spriteName">The sprite name.</param>
    /// <param name="left">The left side. False is right.</param>
    /// <returns>The position.</returns>
    public Vector2 ComputeEffectPosition(string spriteName, bool left)
    {
        // Fixed screen spots per character on the left or right side. Any other name gets (0, 0).
        if (spriteName.Equals("UIQuestNPC") == true)
        {
            if (left == true)
            {
                return new Vector2(20f, 40f);
            }
            else
            {
                return new Vector2(840f, 40f);
            }
        }

        if (spriteName.Equals("UIRouletteNPC") == true)
        {
            if (left == true)
            {
                return new Vector2(0f, 70f);
            }
            else
            {
                return new Vector2(890f, 70f);
            }
        }

        if (spriteName.Equals("UIWalter") == true)
        {
            if (left == true)
            {
                return new Vector2(90f, 50f);
            }
            else
            {
                return new Vector2(770f, 50f);
            }
        }

        if (spriteName.Equals("UIRobin") == true)
        {
            if (left == true)
            {
                return new Vector2(90f, 50f);
            }
            else
            {
                return new Vector2(780f, 50f);
            }
        }

        if (spriteName.Equals("UIZenon") == true)
        {
            if (left == true)
            {
                return new Vector2(0f, 50f);
            }
            else
            {
                return new Vector2(860f, 50f);
            }
        }
        return Vector2.zero;
    }
    /// <summary>
    /// Create effect.
    /// </summary>
    /// <param name="effect">Effect to create.</param>
    /// <param name="spriteName">Effect show or hide.</param>
    /// <param name="thePosition">Effect center position.</param>
    /// <param name="theEularAngles">Euler angles.</param>
    /// <param name="theColor">The effect color.</param>
    public void CreateEffect(ref Effect effect, string spriteName, Vector3 thePosition, Vector3 theEularAngles, Color theColor)
    {
        if (effectManager == null || panelNPC == null)
        {
            return;
        }
        // Effect is none.
        if (spriteName.Contains("UI") == false)
        {
            return;
        }
        // Enum.Parse throws ArgumentException when a "UI" name has no matching Effect.Type member.
        Effect.Type theType = (Effect.Type)System.Enum.Parse(typeof(Effect.Type), spriteName);
        if (effect != null)
        {
            // Compare a effect type.
            if (effect.TheType == theType)
            {
                // The same effect type is kept and only recolored, so its position and angles are
                // not applied again.
                SetEffectColor(ref effect, theColor);
                return;
            }
            // Destroy the last effect.
            Object.Destroy(effect.gameObject);
        }
        // The ref is replaced, so the caller ends up holding the new instance under panelNPC.
        effect = effectManager.Create(theType, panelNPC.transform, null, true, true);
        if (effect == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        effect.transform.localPosition = thePosition;
        effect.transform.localEulerAngles = theEularAngles;
    }
    /// <summary>
    /// Set a effect of color.
    /// </summary>
    /// <param name="effect">A effect.</param>
    /// <param name="theColor">A color to set.</param>
    private void SetEffectColor(ref Effect effect, Color theColor)
    {
        SkinnedMeshRenderer skinnedMeshRenderer = effect.GetComponentInChildren<SkinnedMeshRenderer>();
        if (skinnedMeshRenderer == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // Renderer.material gives this renderer its own material copy, so the tint affects only
        // this effect.
        skinnedMeshRenderer.material.SetColor("_TintColor", theColor);
    }
}
