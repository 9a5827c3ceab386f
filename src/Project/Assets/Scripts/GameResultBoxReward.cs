/*
 * Sets up a result reward icon that plays a two-stage scale animation and then shows a gold or gem
 * amount label. Init must run first. It caches the sprite, the position tween and the gem child,
 * and maps the object's TweenScale components to the Base and Bounce stages. It then chains them
 * so that Base finishing starts Bounce, and Bounce finishing calls the label method for the reward
 * type. For gems it also swaps the reward sprite to a shop atlas image and shifts the tween path.
 * The amount stored by Init is read later by those finish callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameResultBoxReward : MonoBehaviour
{
    public enum ResultType
    {
        Gem,
        Gold,
    }

    private enum ScaleName
    {
        Base,
        Bounce,
    }

    private const string LabelNameGem      = "LabelGem";
    private const string LabelNameGems     = "LabelGems";
    private const string LabelNameGemPoint = "LabelGemPoint";
    private const string LabelNameGoldPoint = "LabelGoldPoint";

    private const string SpriteNameShopGem = "ShopGem02";
    private const string SpriteNameGem     = "SpriteGem";

    /// <summary>
    /// Amount written by the label callbacks. It is set near the end of Init, so an early return
    /// leaves it at its previous value, which is zero on first use.
    /// </summary>
    private float value;

    private UISprite                            spriteReward        = null;
    private UISprite                            spriteGem           = null;
    private TweenPosition                       tweenPosition       = null;
    /// <summary>
    /// Keyed by component order: the first TweenScale on the object becomes Base and the second
    /// becomes Bounce.
    /// </summary>
    private Dictionary<ScaleName, TweenScale>   tweenScales         = new Dictionary<ScaleName, TweenScale>();
    private UILabelSetter                       uiLabelSetter       = new UILabelSetter();

    public void Init(ResultType type, int theValue)
    {
        spriteReward = GetComponent<UISprite>();
        if (spriteReward == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        tweenPosition = GetComponent<TweenPosition>();
        if (tweenPosition == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return;
        }

        // Gem rewards travel a path 23 units to the right of the configured one; both ends shift,
        // so the travel distance is unchanged.
        if (type == ResultType.Gem)
        {
            tweenPosition.from += Vector3.right * 23f;
            tweenPosition.to   += Vector3.right * 23f;
        }

        spriteGem = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameGem, transform);
        if (spriteGem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);

            return;
        }

        TweenScale[] theTweenScales = GetComponents<TweenScale>();
        if (theTweenScales == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);

            return;
        }

        // Cleared so that a repeated Init does not add duplicate keys, which Dictionary.Add
        // rejects.
        tweenScales.Clear();

        for (int i = 0; i < theTweenScales.Length; ++i)
        {
            tweenScales.Add((ScaleName)i, theTweenScales[i]);
        }

        // With fewer than two TweenScale components no chaining is set up, so the label never
        // appears and, for gems, the sprite is not swapped.
        if (tweenScales.ContainsKey(ScaleName.Base) && tweenScales.ContainsKey(ScaleName.Bounce))
        {
            tweenScales[ScaleName.Base].SetOnFinished(tweenScales[ScaleName.Bounce].PlayForward);
        
            if (type == ResultType.Gold)
            {
                tweenScales[ScaleName.Bounce].SetOnFinished(ActiveLabelGold);
            }
            else if (type == ResultType.Gem)
            {
                SetSpriteGem();

                tweenScales[ScaleName.Bounce].SetOnFinished(ActiveLabelGems);
            }
        }

        this.value = theValue;

        InitUILabelSetter();
    }

    private void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);

        uiLabelSetter.AddLabelPathAndTextType("LabelGem/LabelGems",  TextType.GoldResultBoxReward_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("LabelGoldPoint/LabelGold",  TextType.RankTableSetter_SetRankName03);

        uiLabelSetter.SetUILabelText();
    }

    /// <summary>
    /// Callback for the end of the Bounce tween on gold rewards. The amount is written before the
    /// label is activated, so it never shows stale text.
    /// </summary>
    private void ActiveLabelGold()
    {
        UILabel theLabelGoldPoint = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameGoldPoint, transform);
        if (theLabelGoldPoint == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        theLabelGoldPoint.text = this.value.ToString();
        theLabelGoldPoint.gameObject.SetActive(true);
    }

    /// <summary>
    /// Switches the reward sprite to the gem image in the shop atlas and shows the gem child;
    /// MakePixelPerfect resizes the sprite to the new image's native size. A missing atlas object
    /// returns without logging and leaves the original sprite.
    /// </summary>
    private void SetSpriteGem()
    {
        if (spriteGem == null || spriteReward == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        AtlasManager theAtlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>("AtlasManager");
        if (theAtlasManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return;
        }

        GameObject theAtlasObject = theAtlasManager.Load(AtlasManager.AtlasType.ShopAtlas, true);
        if (theAtlasObject == null)
        {
            return;
        }

        UIAtlas theAtlas = theAtlasObject.GetComponent<UIAtlas>();
        if (theAtlas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);

            return;
        }

        spriteGem.gameObject.SetActive(true);
        spriteReward.TheAtlasType = AtlasManager.AtlasType.ShopAtlas;
        spriteReward.atlas        = theAtlas;
        spriteReward.spriteName = SpriteNameShopGem;
        spriteReward.MakePixelPerfect();
    }

    /// <summary>
    /// Callback for the end of Bounce on gem rewards. All three labels must exist before anything
    /// is shown.
    /// </summary>
    private void ActiveLabelGems()
    {
        UILabel theLabelGem = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameGem, transform);
        if (theLabelGem == null)
        {
            return;
        }

        UILabel theLabelGemPoint = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameGemPoint, theLabelGem.transform);
        if (theLabelGemPoint == null)
        {
            return;
        }

        UILabel theLabelGems = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameGems, theLabelGem.transform);
        if (theLabelGems == null)
        {
            return;
        }
        
        theLabelGem.gameObject.SetActive(true);

        theLabelGemPoint.text = this.value.ToString();

        // Each digit after the first pushes LabelGems right by one font size and pulls the whole
        // LabelGem group left by 17.5. For 250 the loop runs twice, moving LabelGems 2 × fontSize
        // right and LabelGem 35 left. The offsets are added to the current positions rather than
        // set.
        for (int i = 0; i < theLabelGemPoint.text.Length - 1; i++)
        {
            theLabelGems.transform.localPosition += Vector3.right * theLabelGemPoint.fontSize;
            theLabelGem.transform.localPosition += Vector3.left * 17.5f;
        }
    }
}
