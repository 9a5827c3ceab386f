/*
 * Runs the reveal animation of one card in the pack-opening window. OnInit places the card, finds
 * the effect manager, its card component and the pack-open and report windows, then AddDictionary
 * maps the object's TweenScale components to InitScale and MoveScale in component order. InitScale
 * grows the card from zero after a delay staggered by its child number. When it finishes,
 * PlayTweenPositionAndScale clears the report grid, plays a sound and starts MoveScale, which
 * shrinks the card to its resting size. The card whose child number equals the pack's Max shows
 * the OK button; rarity adds an effect and, for single-card Korean packs, a spoken line.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// PackOpenWnd 에서 뒤집히는 카드.
/// </summary>
public class MyCardItemBack : MonoBehaviour
{
    private const float defaultDuration = 0.2f;
    /// <summary>
    /// Start delay of InitScale is ScaleDelay plus InitDelay per child number: child number 3 waits
    /// 2.6 + 0.3 × 3 = 3.5 seconds.
    /// </summary>
    private const float ScaleDelay = 2.6f;
    private const float InitDelay = 0.3f;

    public enum TweenScaleName
    {
        InitScale,
        MoveScale,
        MAX,
    }

    private float scaleValue = 1f;
    /// <summary>
    /// Resting size reached by MoveScale, further multiplied by scaleValue.
    /// </summary>
    private Vector3 originalScale = new Vector3(0.8f, 0.8f, 0.8f);//원래 크기
    private bool isFragment;
    private int childNumber;

    /// <summary>
    /// Filled by AddDictionary; the tween callbacks look their tweens up here.
    /// </summary>
    private Dictionary<TweenScaleName, TweenScale> tweenScale = new Dictionary<TweenScaleName, TweenScale>();

    private EffectManager effectManager;
    private PackOpenWnd packOpenWnd;
    private ReportWnd reportWnd;
    private CardItem cardItem;
    private Identifier.Type type;

    public bool IsFragment { get { return isFragment; } set { isFragment = value; } }
    public int TheRarity { get { return (int)cardItem.TheRarity; } }
    public Identifier.Type TheType { get { return type; } }


    #region 초기화

    /// <summary>
    /// Each failed lookup logs a numbered error and returns before AddDictionary, so no tween is
    /// set up or played and later fields stay unset.
    /// </summary>
    public void OnInit(Vector3 position, float theScaleValue = 1.0f, int theChildNumber = 1)
    {
        transform.localPosition = position;

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        cardItem = GetComponent<CardItem>();
        if (cardItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        packOpenWnd = topWnd.FindChild(WndType.PackOpen) as PackOpenWnd;
        if (packOpenWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        reportWnd = topWnd.FindChild(WndType.Report) as ReportWnd;
        if (reportWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        type = cardItem.TheType;


        scaleValue = theScaleValue;
        childNumber = theChildNumber;

        AddDictionary(theChildNumber);
    }

    /// <summary>
    /// Takes the first MAX (two) TweenScale components in GetComponents order, the first as
    /// InitScale and the second as MoveScale. Clearing first lets a second OnInit run without
    /// duplicate-key errors.
    /// </summary>
    private void AddDictionary(float theChildNumber)
    {
        tweenScale.Clear();
        TweenScale[] components = GetComponents<TweenScale>();

        for (int i = 0; i < (int)TweenScaleName.MAX; ++i)
        {
            if (components[i] == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(1);
                return;
            }

            tweenScale.Add((TweenScaleName)i, components[i]);
        }

        // With scaleValue 1.5, InitScale grows from zero to 1.5 in 0.2 s, and MoveScale goes from
        // 1.5 down to 0.8 × 1.5 = 1.2 in 0.4 s.
        SetTweenScaleOption(TweenScaleName.InitScale, Vector3.zero, Vector3.one * scaleValue, defaultDuration, ScaleDelay + InitDelay * theChildNumber);
        SetTweenScaleOption(TweenScaleName.MoveScale, Vector3.one * scaleValue, originalScale * scaleValue, 0.4f);

        if (!tweenScale.ContainsKey(TweenScaleName.InitScale) || cardItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // The end of InitScale starts MoveScale; ResetToBeginning before PlayForward restarts from
        // zero even if the tween has already played.
        tweenScale[TweenScaleName.InitScale].SetOnFinished(PlayTweenPositionAndScale);
        tweenScale[TweenScaleName.InitScale].ResetToBeginning();
        tweenScale[TweenScaleName.InitScale].PlayForward();

        CreateEffect();
    }

    /// <summary>
    /// Attaches an effect matching the card's rarity; Common and None get no effect.
    /// </summary>
    private void CreateEffect()
    {
        if (cardItem == null || effectManager == null)
        {
            return;
        }
        if (cardItem.TheRarity.Equals(Ability.Rarity.Common) || cardItem.TheRarity.Equals(Ability.Rarity.None))
        {
            return;
        }

        if (cardItem.TheRarity.Equals(Ability.Rarity.Rare))
        {
            effectManager.Create(Effect.Type.UIMyCardRarityRare, cardItem.transform, null, true, true);
        }
        if (cardItem.TheRarity.Equals(Ability.Rarity.Hero))
        {
            effectManager.Create(Effect.Type.UIMyCardRarityHero, cardItem.transform, null, true, true);
        }
        if (cardItem.TheRarity.Equals(Ability.Rarity.Legend))
        {
            effectManager.Create(Effect.Type.UIMyCardRarityLegend, cardItem.transform, null, true, true);
        }
    }

    /// <summary>
    /// Disables the tween so it waits for an explicit PlayForward rather than starting on its own.
    /// </summary>
    void SetTweenScaleOption(TweenScaleName number, Vector3 from, Vector3 to, float duration, float delay = 0)
    {
        if (!tweenScale.ContainsKey(number))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        tweenScale[number].from = from;
        tweenScale[number].to = to;
        tweenScale[number].duration = duration;
        tweenScale[number].delay = delay;
        tweenScale[number].enabled = false;
    }

    /// <summary>
    /// Runs when InitScale finishes.
    /// </summary>
    private void PlayTweenPositionAndScale()
    {
        if (!tweenScale.ContainsKey(TweenScaleName.MoveScale) || reportWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The report grid's children are cleared each time a card finishes growing.
        reportWnd.DestroyGridChilds();

        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardInCard, 0);

        tweenScale[TweenScaleName.MoveScale].SetOnFinished(ShowButtonOK);
        tweenScale[TweenScaleName.MoveScale].PlayForward();

        PlaySound();
    }

    /// <summary>
    /// Only the card whose child number equals packOpenWnd.Max shows the button: with Max 5, the
    /// fifth card's MoveScale end shows it.
    /// </summary>
    private void ShowButtonOK()
    {
        if (packOpenWnd == null || childNumber != packOpenWnd.Max)
        {
            return;
        }

        packOpenWnd.ShowButtonOk(true);
    }

    /// <summary>
    /// Speech plays only when the pack holds exactly one card, the language is Korean and the
    /// rarity is Rare, Hero or Legend.
    /// </summary>
    private void PlaySound()
    {
        if (cardItem == null || packOpenWnd == null || packOpenWnd.Max != 1)
        {
            return;
        }

        if (MonoSingleton<TextManager>.Instance.TheLanguageType != TextManager.LanguageType.Korean)
        {
            return;
        }

        if (cardItem.TheRarity.Equals(Ability.Rarity.Common) || cardItem.TheRarity.Equals(Ability.Rarity.None))
        {
            return;
        }

        if (cardItem.TheRarity.Equals(Ability.Rarity.Rare))
        {
            // The sound name is built by appending TheLanguage to the base speech name and parsing
            // it back into the enum; Enum.Parse throws if no member has that name.
            MonoSingleton<SoundManager>.Instance.Play((Sound.Type)System.Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechRarity01.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage), 0);
        }
        if (cardItem.TheRarity.Equals(Ability.Rarity.Hero))
        {
            MonoSingleton<SoundManager>.Instance.Play((Sound.Type)System.Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechRarity02.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage), 0);
        }
        if (cardItem.TheRarity.Equals(Ability.Rarity.Legend))
        {
            MonoSingleton<SoundManager>.Instance.Play((Sound.Type)System.Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechRarity03.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage), 0);
        }
    }

    #endregion 초기화
}
