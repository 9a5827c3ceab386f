/*
 * Shows prologue and ending dialogue as typed-out text. Init caches the name and text labels, the
 * two speaker sprites, the NPC panel and two tweens. Do takes a list of lines, shows the first
 * with its speakers, name and directing effect, and resets the reveal state. Update then reveals
 * one more character every Interval seconds by moving a hidden color tag forward through the label
 * text. SetNext either finishes the current line or moves to the next one, and IsEnd reports when
 * every line has been passed. Do, Update and SetNext share index, indexString and lapse, and they
 * do nothing useful until Init has filled the references.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrologAndEndingUpdater : MonoBehaviour
{
    //--------------------------------------------------------------------------------
    // 定数.
    //--------------------------------------------------------------------------------
    private const string GameObjectNameLabelName = "LabelName";
    private const string GameObjectNameLabel = "Label";
    private const string GameObjectNameSpriteLeft = "SpriteLeft";
    private const string GameObjectNameSpriteRight = "SpriteRight";
    private const string GameObjectNamePanelNPC = "PanelNPC";
    private const string GameObjectNameDirecting = "PanelDirecting/Sprite";
    /// <summary>
    /// Minimum seconds between two revealed characters, compared with Time.time minus lapse. At
    /// 0.04 this gives about 25 characters per second.
    /// </summary>
    private const float Interval = 0.04f;   // ラベルのセリフを表示するタイミングの間隔.


    //--------------------------------------------------------------------------------
    // メンバー変数.
    //--------------------------------------------------------------------------------
    private float lapse = 0.0f;             // ラベルのセリフを表示するタイミングの経過時間.
    /// <summary>
    /// Position in the tag-free label text where colorText is inserted. Characters before it are
    /// visible, and the rest are drawn in the tag's color.
    /// </summary>
    private int indexString = 0;            // ラベルのセリフを表示するインデックス.
    /// <summary>
    /// Current entry in info. When it reaches info.Count, IsEnd returns true and the per-line
    /// methods leave the display unchanged.
    /// </summary>
    private int index = 0;                  // 台詞のインデックス.
    private Color color = new Color(0.337f, 0.576f, 0.910f);    // 名前の色.
    /// <summary>
    /// NGUI color tag put in front of the unrevealed part of the text. In NGUI's [RRGGBBAA] form
    /// the last pair is alpha, and 00 here makes the text after it invisible.
    /// </summary>
    private string colorText = "[ffffff00]";                    // セリフの色.
    private UILabel labelName;                                  // 名前を表示するラベル.
    private UILabel label;                                      // セリフを表示するラベル.
    private UISprite spriteLeft;                                // 左側のNPCや主人公を表示するスプライト.
    private UISprite spriteRight;                               // 右側のNPCや主人公を表示するスプライト.
    private UIPanel panelNPC;                                   // NPCの立ち絵を表示するパネル.
    private List<TrainingProlog.TextInfo> info = null;          // セリフのリスト.
    private UserManager userManager = null;                 　　// ユーザーのマネージャー.
    private Effect effectNPCLeft = null;                        // 左側のNPCか主人公のエフェクト.
    private Effect effectNPCRight = null;                       // 右側のNPCか主人公のエフェクト.
    private TweenAlpha tweenAlpha = null;                       // ダイレクティング用の画像の透明度を切り替える.
    private TweenPosition tweenPosition = null;                 // セリフのレイヤーの座標移動.
    /// <summary>
    /// Loads the speaker sprites and creates their effects under panelNPC, which is passed to it at
    /// the end of Init.
    /// </summary>
    PrologAndEndingSpriteAndEffectSetter setter = new PrologAndEndingSpriteAndEffectSetter();


    //--------------------------------------------------------------------------------
    // メンバー関数.
    //--------------------------------------------------------------------------------
    /// <summary>
    /// 初期化.
    /// </summary>
    /// <returns>void</returns>
    public void Init()
    {
        // Each failed lookup logs its own code and returns, leaving later fields null. The other
        // methods check those fields and then do nothing.
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        TopWnd topWindow = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWindow == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        PrologAndEndingSpeechWnd theWindow = topWindow.Find(WndType.PrologAndEndingSpeech) as PrologAndEndingSpeechWnd;
        if (theWindow == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        tweenPosition = theWindow.GetComponent<TweenPosition>();
        if (tweenPosition == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        // Without a parent, Init returns before any child lookup, so the labels and sprites stay
        // null and Reset, Update and SetNext skip their work.
        if (transform.parent == null)
        {
            return;
        }

        // The directing sprite's alpha tween is searched under the speech window, while the labels
        // and sprites below are searched under this object.
        tweenAlpha = MonoSingleton<UtilManager>.Instance.GetChild<TweenAlpha>(GameObjectNameDirecting, theWindow.transform);
        labelName = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameLabelName, transform);
        label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameLabel, transform);
        spriteLeft = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameSpriteLeft, transform);
        spriteRight = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameSpriteRight, transform);
        panelNPC = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelNPC, transform);
        setter.Init(panelNPC);
    }


    /// <summary>
    /// 状態をリセットする.
    /// </summary>
    /// <returns>void</returns>
    public void Reset()
    {
        if (label == null || labelName == null || spriteLeft == null || spriteRight == null || panelNPC == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        label.text = string.Empty;
        labelName.text = string.Empty;
        spriteLeft.gameObject.SetActive(false);
        spriteRight.gameObject.SetActive(false);

        // Destroys the children of each direct child of panelNPC and keeps the direct children
        // themselves, which clears the previous speakers.
        foreach (Transform child in panelNPC.transform)
        {
            NGUITools.DestroyChildren(child);
        }
    }


    /// <summary>
    /// セリフを更新する.
    /// </summary>
    /// <param name="theInfo">セリフの情報.</param>
    /// <returns>void</returns>
    public void Do(List<TrainingProlog.TextInfo> theInfo)
    {
        // An empty list is rejected because the methods below read entry 0.
        if (tweenAlpha == null || theInfo == null || theInfo.Count == 0 || tweenPosition == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Keeps a reference to the caller's list, not a copy, so later changes to that list affect
        // what Update and SetNext read.
        info = theInfo;
        index = 0;
        SetLabelComment();
        ChangeSpriteAndName();
        gameObject.SetActive(true);

        // Hides the directing sprite left over from a previous scene. PlayDirecting turns it back
        // on for a FadeIn or FadeOut line.
        tweenAlpha.gameObject.SetActive(false);

        indexString = 0;
        // With lapse at 0, Time.time minus lapse already exceeds Interval, so the first character
        // appears on the next Update.
        lapse = 0f;

        // Stops any running shake and recenters the window before the first line's directing
        // starts.
        tweenPosition.enabled = false;
        tweenPosition.transform.localPosition = Vector3.zero;

        PlayDirecting();
    }


    /// <summary>
    /// セリフを再セットする.
    /// </summary>
    /// <returns>void</returns>
    private void SetLabelComment()
    {
        if (label == null || userManager == null || info == null)
        {
            return;
        }

        if (info.Count <= index)
        {
            return;
        }

        // These text types have a format placeholder that is filled with the player's own account
        // name. All other types are used as they are.
        if (info[index].type == TextType.TrainingProlog01_AddInfos01
            || info[index].type == TextType.TrainingProlog01_AddInfos11
            || info[index].type == TextType.TrainingProlog02_AddInfos04
            || info[index].type == TextType.TrainingProlog03_AddInfos05
            || info[index].type == TextType.TrainingProlog05_AddInfos04
            || info[index].type == TextType.TrainingProlog07_AddInfos03
            || info[index].type == TextType.TrainingEnding03_AddInfos02
            || info[index].type == TextType.TrainingEnding05_AddInfos04
            || info[index].type == TextType.TrainingEnding06_AddInfos04
            || info[index].type == TextType.TrainingEnding08_AddInfos07
            || info[index].type == TextType.TrainingEnding08_AddInfos22
        )
        {
            label.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(info[index].type), userManager.GetName(userManager.MyAccount));
        }
        else
        {
            label.text = MonoSingleton<TextManager>.Instance.GetValue(info[index].type);
        }

        // Puts the hidden tag at position 0 so the whole line starts invisible. ShowOneText then
        // moves it forward.
        label.text = label.text.Insert(0, colorText);
    }


    /// <summary>
    /// スプライト、名前を変更する.
    /// </summary>
    /// <returns>void</returns>
    private void ChangeSpriteAndName()
    {
        if (info == null)
        {
            return;
        }

        if (info.Count <= index)
        {
            return;
        }

        // The speaking side is drawn white and the other side gray. Both keeps both white. Any
        // other value makes the name color fully transparent, which hides the name.
        if (info[index].directionSpeecher == TrainingProlog.DirectionSpeecher.Left)
        {
            SetSpriteAndText(Color.white, Color.gray, color, info[index]);
        }
        else if (info[index].directionSpeecher == TrainingProlog.DirectionSpeecher.Right)
        {
            SetSpriteAndText(Color.gray, Color.white, color, info[index]);
        }
        else if (info[index].directionSpeecher == TrainingProlog.DirectionSpeecher.Both)
        {
            SetSpriteAndText(Color.white, Color.white, color, info[index]);
        }
        else
        {
            SetSpriteAndText(Color.white, Color.white, new Color(1f, 1f, 1f, 0f), info[index]);
        }
    }


    /// <summary>
    /// スプライトを決める.
    /// </summary>
    /// <param name="theColorLeft">左側のスプライトの色.</param>
    /// <param name="theColorRight">右側のスプライトの色.</param>
    /// <param name="textInfo">セリフの情報.</param>
    /// <returns>void</returns>
    private void SetSpriteAndText(Color theColorLeft, Color theColorRight, Color theColorLabel, TrainingProlog.TextInfo textInfo)
    {
        if (spriteLeft == null || spriteRight == null || labelName == null || userManager == null)
        {
            return;
        }

        spriteLeft.color = theColorLeft;
        spriteRight.color = theColorRight;
        labelName.color = theColorLabel;

        // The effect tint is half the sprite color, with alpha reset to 1. For example, white
        // becomes (0.5, 0.5, 0.5) and gray becomes (0.25, 0.25, 0.25).
        theColorLeft = new Color(theColorLeft.r / 2f, theColorLeft.g / 2f, theColorLeft.b / 2f);
        setter.SetSprite(spriteLeft, textInfo.leftSpriteName, Vector3.zero);
        // The old effect is cleared before a new one is made. Both calls take the field by ref, so
        // the setter can replace the stored effect.
        setter.ClearEffect(ref effectNPCLeft, textInfo.leftSpriteName);
        setter.CreateEffect(ref effectNPCLeft, textInfo.leftSpriteName, setter.ComputeEffectPosition(textInfo.leftSpriteName, true), Vector3.zero, theColorLeft);

        theColorRight = new Color(theColorRight.r / 2f, theColorRight.g / 2f, theColorRight.b / 2f);
        // The right speaker uses a 180° turn about the Y axis, which mirrors it relative to the
        // left one.
        setter.SetSprite(spriteRight, textInfo.rightSpriteName, new Vector3(0f, 180f, 0f));
        setter.ClearEffect(ref effectNPCRight, textInfo.rightSpriteName);
        setter.CreateEffect(ref effectNPCRight, textInfo.rightSpriteName, setter.ComputeEffectPosition(textInfo.rightSpriteName, false), new Vector3(0f, 180f, 0f), theColorRight);

        labelName.text = MonoSingleton<TextManager>.Instance.GetValue(textInfo.typeName);
        // A placeholder in the name text means the speaker is the player. The name then gets the
        // player's name and a green color, which overrides the color set above.
        if (labelName.text.Contains("{0}"))
        {
            labelName.color = new Color(66.0f / 255.0f, 191.0f / 255.0f, 53.0f / 255.0f);
            labelName.text = string.Format(labelName.text, userManager.GetName(userManager.MyAccount));
        }

        // Keeps the label's distance from center and only changes the sign of x. For example, x =
        // -200 becomes 200 for Right. Every other speaker direction uses the left side.
        if (textInfo.directionSpeecher == TrainingProlog.DirectionSpeecher.Right)
        {
            SetLabelPosition(new Vector3(Mathf.Abs(labelName.transform.localPosition.x), labelName.transform.localPosition.y, labelName.transform.localPosition.z), NGUIText.Alignment.Right);
        }
        else
        {
            SetLabelPosition(new Vector3(-Mathf.Abs(labelName.transform.localPosition.x), labelName.transform.localPosition.y, labelName.transform.localPosition.z), NGUIText.Alignment.Left);
        }
    }


    /// <summary>
    /// ラベルを設定する.
    /// </summary>
    /// <param name="thePosition">座標.</param>
    /// <param name="alignment">文字の整列方法.</param>
    /// <returns>void</returns>
    private void SetLabelPosition(Vector3 thePosition, NGUIText.Alignment alignment)
    {
        labelName.transform.localPosition = thePosition;
        labelName.alignment = alignment;
    }


    /// <summary>
    /// 演出.
    /// </summary>
    /// <returns>void</returns>
    private void PlayDirecting()
    {
        if (info == null || tweenAlpha == null || tweenPosition == null)
        {
            return;
        }

        if (info.Count <= index)
        {
            return;
        }

        if (info[index].directing == TrainingProlog.Directing.None)
        {
            return;
        }

        // Shake moves the whole window with the position tween. FadeIn and FadeOut play the alpha
        // tween forward or in reverse.
        if (info[index].directing == TrainingProlog.Directing.Shake)
        {
            SetTween(tweenPosition, true);
        }
        else if (info[index].directing == TrainingProlog.Directing.FadeIn)
        {
            SetTween(tweenAlpha, true);
        }
        else if (info[index].directing == TrainingProlog.Directing.FadeOut)
        {
            SetTween(tweenAlpha, false);
        }
    }


    /// <summary>
    /// 演出を開始.
    /// </summary>
    /// <param name="tween">UITweener.</param>
    /// <param name="fadeIn">フェードインなら真.</param>
    /// <returns>void</returns>
    private void SetTween(UITweener tween, bool fadeIn)
    {
        // Activation is needed because Do hides the directing sprite's object.
        tween.gameObject.SetActive(true);

        if (fadeIn)
        {
            // Setting the factor before playing makes every effect start from the same end, 0 for
            // forward and 1 for reverse, even if a previous run stopped halfway.
            tween.tweenFactor = 0.0f;
            tween.PlayForward();
        }
        else
        {
            tween.tweenFactor = 1.0f;
            tween.PlayReverse();
        }
    }


    /// <summary>
    /// Update.
    /// </summary>
    private void Update()
    {
        if (label == null)
        {
            return;
        }

        // When a fade line's tween has stopped, the next entry starts on its own. Only its text is
        // set; sprites, name and directing are left as they were.
        if (IsFadeInOutEnd())
        {
            indexString = 0;
            index++;
            SetLabelComment();
            return;
        }

        // The line is fully shown once the reveal position reaches the text length without the
        // tag.
        if (label.text.Length - colorText.Length <= indexString)
        {
            return;
        }

        if ((Time.time - lapse) < Interval)
        {
            return;
        }

        // No character is revealed while a fade is still playing.
        if (IsFadeInOutPlay())
        {
            return;
        }

        lapse = Time.time;
        ShowOneText();
    }


    /// <summary>
    /// フェードイン、フェードアウト演出中なら真.
    /// </summary>
    /// <returns>フェードイン、フェードアウト演出中なら真.</returns>
    private bool IsFadeInOutPlay()
    {
        if (info == null || tweenAlpha == null)
        {
            return false;
        }

        if (info.Count <= index)
        {
            return false;
        }

        if (info[index].directing == TrainingProlog.Directing.FadeIn || info[index].directing == TrainingProlog.Directing.FadeOut)
        {
            // The enabled flag of an NGUI tweener works as the "playing" flag, because it turns
            // itself off when the tween finishes.
            if (tweenAlpha.enabled)
            {
                return true;
            }
            return false;
        }

        return false;
    }


    /// <summary>
    /// フェードイン、フェードアウト演出が終了したなら真.
    /// </summary>
    /// <returns>フェードイン、フェードアウト演出が終了したなら真.</returns>
    private bool IsFadeInOutEnd()
    {
        if (info == null || tweenAlpha == null)
        {
            return false;
        }

        if (info.Count <= index)
        {
            return false;
        }

        // Only FadeIn and FadeOut lines can end on their own. Every other directing value waits
        // for SetNext.
        if (info[index].directing != TrainingProlog.Directing.FadeIn && info[index].directing != TrainingProlog.Directing.FadeOut)
        {
            return false;
        }

        if (tweenAlpha.enabled)
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// セリフを１文字表示.
    /// </summary>
    /// <returns>void</returns>
    private void ShowOneText()
    {
        if (label == null)
        {
            return;
        }
        // The tag is taken out first and put back one step further on, so there is only ever one
        // tag in the text.
        label.text = label.text.Replace(colorText, string.Empty);

        if (label.text.Length <= indexString)
        {
            return;
        }

        // When the next character opens NGUI markup, the reveal jumps past the closing "[-]" so
        // markup is never shown half done. For "ab[ff0000]cd[-]e" at position 2, IndexOf gives 12,
        // plus 2 is 14, and the increment gives 15, so "cd" appears at once.
        if (label.text[indexString].Equals('['))
        {
            indexString = label.text.IndexOf("[-]", indexString) + 2;
        }
        indexString++;

        // At the end of the text the tag is not put back, which leaves the whole line visible.
        if (label.text.Length <= indexString)
        {
            return;
        }

        label.text = label.text.Insert(indexString, colorText);
    }


    /// <summary>
    /// 次の台詞にもっていく.
    /// </summary>
    /// <returns>void</returns>
    public void SetNext()
    {
        if (label == null || tweenPosition == null)
        {
            return;
        }

        if (IsEnd())
        {
            return;
        }

        // Taps are ignored while a fade is playing.
        if (IsFadeInOutPlay())
        {
            return;
        }

        // The first tap on a line that is still typing sets the reveal position to the full
        // length. ShowOneText then removes the tag and returns without putting it back, so the
        // whole line appears. Only a later tap moves to the next line.
        int labelLength = label.text.Length - colorText.Length;
        if (labelLength > indexString)
        {
            indexString = labelLength;
            ShowOneText();
            return;
        }

        indexString = 0;
        index++;
        SetLabelComment();
        ChangeSpriteAndName();
        PlayDirecting();

        // Recenters the window in case a shake left it moved.
        tweenPosition.transform.localPosition = Vector3.zero;
    }


    /// <summary>
    /// 全ての台詞が表示されたら真.
    /// </summary>
    /// <returns>全ての台詞が表示されたら真.</returns>
    public bool IsEnd()
    {
        // Returns false before Do has been called, so a caller cannot mistake "not started" for
        // "finished".
        if (info == null)
        {
            return false;
        }

        if (info.Count > index)
        {
            return false;
        }

        return true;
    }
}
