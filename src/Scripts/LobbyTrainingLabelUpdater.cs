using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the lobby tutorial's speech text one character at a time on an NGUI UILabel, stepping
/// through the lines chosen for the current tutorial Step. Callers must call Init once, then Do to
/// start a step, then SetNext to advance.
/// </summary>
public class LobbyTrainingLabelUpdater : MonoBehaviour
{
    /// <summary>
    /// Each value other than None names a tutorial moment and is a key in textTypes. None has no
    /// entry, so Do(None) logs an error and changes nothing.
    /// </summary>
    public enum Step
    {
        None = 0,
        Stage01Begin,//スカイドームに入る前のチュートリアルの指示の文章
        Stage01End,//スカイドームに入った後の文章
        Stage02End,//偵察モードの後の文章

        ReceiveCrown01,//クラウンを受けとる前の文章
        ReceiveCrown02,//クラウンを受けとった後の文章

        ReceiveDefaultDeck,//デフォルトのデッキを受けとる
        InduceAI01,//AI戦行く前の導入文章

        Quest01,//クエストに行く前の文章
        Quest02,//クエストに移行中の文章
        Quest03,//クエストから帰ってきて、スキップ報酬を受けとった後の文章

        Shop01,//ショップに行く前の文章
        Shop02,//ショップから帰ってきて、購入したものを受けとる前の文章

        MyCard01,//MyCardに行く前の文章
        MyCard02,//MyCardから帰ってきて、MyCardから1枚抜いた後の文章
        MyCard03,//MyCardの絞り込みでブロンズを押した後の文章
        MyCard04,//カードをタップした後の文章
        MyCard05,//リタイア処理が終わり、相性ランクが上がった後の文章
        MyCard06,//MyCard戻り後の文章
        MyCard07,//スキップ報酬受け取り後の文章

        InduceAI02GameBefore,//ゲーム開始時の文章
        InduceAI02GameAfter,//コイン投げ、クリック促し文章

        Challenge01,//チャレンジに行く前の文章
        Challenge02,//チャレンジに行った後の文章
        Challenge03,//チャレンジに入った後の文章

        Story01,//ストーリー第1ブックに入った時の文章
        Story02,//ストーリー第1チャプターに入った時の文章
        Story03,//ストーリー第1チャプターで戦う前の文章
        Story04,//ストーリー第1チャプターで報酬ページが開かれた後の文章

        Rank,//ランク昇格報酬を取った後の文章
        Roulette,//ルーレットに入った後の文章
    }

    private const string GameObjectNameLabel = "Label";
    private const string GameObjectNameLabelName = "LabelName";
    /// <summary>
    /// Seconds between revealed characters. Update reveals at most one character per call, so at 60
    /// fps this gives about 25 characters a second, and below 25 fps the reveal is slower.
    /// </summary>
    private const float Interval = 0.04f;

    /// <summary>
    /// Step whose text list is being shown. It starts as None, which has no entry, so IsEnd returns
    /// false until Do sets a real step.
    /// </summary>
    private Step step;
    /// <summary>
    /// Time.time of the last reveal, compared against Interval in Update.
    /// </summary>
    private float lapse;
    /// <summary>
    /// Maps each step to its lines in display order. A TextType may sit in several lists, as
    /// AddInfos41 ends three of them.
    /// </summary>
    private Dictionary<Step, List<TextType>> textTypes = new Dictionary<Step, List<TextType>>();
    /// <summary>
    /// Reveal position in the label text with colorText removed. Characters before it are shown
    /// plainly; colorText is inserted here.
    /// </summary>
    private int indexString;
    /// <summary>
    /// Position in the current step's list of the line now on the label. It equals the list's Count
    /// once every line has been passed.
    /// </summary>
    private int index;
    /// <summary>
    /// Colour tag moved through the text to mark the reveal point. Everything after it is drawn in
    /// this tag's colour, which is how the unrevealed part is kept apart.
    /// </summary>
    private string colorText = "[ffffff00]";

    private UILabel label;
    private UILabel labelName;

    /// <summary>
    /// Must run once before Do. A second call would make Dictionary.Add throw on the duplicate keys
    /// filled by AddInfos.
    /// </summary>
    public void Init()
    {
        label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameLabel, this.transform);
        labelName = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameLabelName, this.transform);
        AddInfos();
    }

    /// <summary>
    /// Fills textTypes. The order of Add calls per step is the order SetNext walks through the
    /// lines.
    /// </summary>
    private void AddInfos()
    {
        textTypes.Add(Step.Stage01Begin, new List<TextType>());
        textTypes[Step.Stage01Begin].Add(TextType.LobbyTrainingLabelUpdater_AddInfos41);

        textTypes.Add(Step.Stage01End, new List<TextType>());
        textTypes[Step.Stage01End].Add(TextType.LobbyTrainingLabelUpdater_AddInfos35);
        textTypes[Step.Stage01End].Add(TextType.LobbyTrainingLabelUpdater_AddInfos36);
        textTypes[Step.Stage01End].Add(TextType.LobbyTrainingLabelUpdater_AddInfos37);
        textTypes[Step.Stage01End].Add(TextType.LobbyTrainingLabelUpdater_AddInfos41);

        textTypes.Add(Step.Stage02End, new List<TextType>());
        textTypes[Step.Stage02End].Add(TextType.LobbyTrainingLabelUpdater_AddInfos38);
        textTypes[Step.Stage02End].Add(TextType.LobbyTrainingLabelUpdater_AddInfos39);
        textTypes[Step.Stage02End].Add(TextType.LobbyTrainingLabelUpdater_AddInfos40);

        textTypes[Step.Stage02End].Add(TextType.LobbyTrainingLabelUpdater_AddInfos41);

        textTypes.Add(Step.ReceiveCrown01, new List<TextType>());
        textTypes[Step.ReceiveCrown01].Add(TextType.LobbyTrainingLabelUpdater_AddInfos01);

        textTypes.Add(Step.ReceiveCrown02, new List<TextType>());
        textTypes[Step.ReceiveCrown02].Add(TextType.LobbyTrainingLabelUpdater_AddInfos02);

        textTypes.Add(Step.ReceiveDefaultDeck, new List<TextType>());
        textTypes[Step.ReceiveDefaultDeck].Add(TextType.LobbyTrainingLabelUpdater_AddInfos03);
        textTypes[Step.ReceiveDefaultDeck].Add(TextType.LobbyTrainingLabelUpdater_AddInfos04);

        textTypes.Add(Step.InduceAI01, new List<TextType>());
        textTypes[Step.InduceAI01].Add(TextType.LobbyTrainingLabelUpdater_AddInfos42);

        textTypes.Add(Step.Quest01, new List<TextType>());
        textTypes[Step.Quest01].Add(TextType.LobbyTrainingLabelUpdater_AddInfos05);
        textTypes[Step.Quest01].Add(TextType.LobbyTrainingLabelUpdater_AddInfos06);

        textTypes.Add(Step.Quest02, new List<TextType>());
        textTypes[Step.Quest02].Add(TextType.LobbyTrainingLabelUpdater_AddInfos07);

        textTypes.Add(Step.Quest03, new List<TextType>());
        textTypes[Step.Quest03].Add(TextType.LobbyTrainingLabelUpdater_AddInfos08);

        textTypes.Add(Step.MyCard01, new List<TextType>());
        textTypes[Step.MyCard01].Add(TextType.LobbyTrainingLabelUpdater_AddInfos09);
        textTypes[Step.MyCard01].Add(TextType.LobbyTrainingLabelUpdater_AddInfos10);

        textTypes.Add(Step.MyCard02, new List<TextType>());
        textTypes[Step.MyCard02].Add(TextType.LobbyTrainingLabelUpdater_AddInfos11);
        textTypes[Step.MyCard02].Add(TextType.LobbyTrainingLabelUpdater_AddInfos12);

        textTypes.Add(Step.MyCard03, new List<TextType>());
        textTypes[Step.MyCard03].Add(TextType.LobbyTrainingLabelUpdater_AddInfos13);
        textTypes[Step.MyCard03].Add(TextType.LobbyTrainingLabelUpdater_AddInfos14);
        textTypes[Step.MyCard03].Add(TextType.LobbyTrainingLabelUpdater_AddInfos15);

        textTypes.Add(Step.MyCard04, new List<TextType>());
        textTypes[Step.MyCard04].Add(TextType.LobbyTrainingLabelUpdater_AddInfos16);

        textTypes.Add(Step.MyCard05, new List<TextType>());
        textTypes[Step.MyCard05].Add(TextType.LobbyTrainingLabelUpdater_AddInfos17);

        textTypes.Add(Step.MyCard06, new List<TextType>());
        textTypes[Step.MyCard06].Add(TextType.LobbyTrainingLabelUpdater_AddInfos43);

        textTypes.Add(Step.MyCard07, new List<TextType>());
        textTypes[Step.MyCard07].Add(TextType.LobbyTrainingLabelUpdater_AddInfos18);
        textTypes[Step.MyCard07].Add(TextType.LobbyTrainingLabelUpdater_AddInfos19);

        textTypes.Add(Step.Shop01, new List<TextType>());
        textTypes[Step.Shop01].Add(TextType.LobbyTrainingLabelUpdater_AddInfos20);
        textTypes[Step.Shop01].Add(TextType.LobbyTrainingLabelUpdater_AddInfos21);
        textTypes[Step.Shop01].Add(TextType.LobbyTrainingLabelUpdater_AddInfos22);

        textTypes.Add(Step.Shop02, new List<TextType>());
        textTypes[Step.Shop02].Add(TextType.LobbyTrainingLabelUpdater_AddInfos23);
        textTypes[Step.Shop02].Add(TextType.LobbyTrainingLabelUpdater_AddInfos24);

        textTypes.Add(Step.InduceAI02GameBefore, new List<TextType>());
        textTypes[Step.InduceAI02GameBefore].Add(TextType.LobbyTrainingLabelUpdater_AddInfos44);

        textTypes.Add(Step.InduceAI02GameAfter, new List<TextType>());
        textTypes[Step.InduceAI02GameAfter].Add(TextType.LobbyTrainingLabelUpdater_AddInfos45);
        textTypes[Step.InduceAI02GameAfter].Add(TextType.LobbyTrainingLabelUpdater_AddInfos46);

        textTypes.Add(Step.Challenge01, new List<TextType>());
        textTypes[Step.Challenge01].Add(TextType.LobbyTrainingLabelUpdater_AddInfos47);
        textTypes[Step.Challenge01].Add(TextType.LobbyTrainingLabelUpdater_AddInfos48);
        textTypes[Step.Challenge01].Add(TextType.LobbyTrainingLabelUpdater_AddInfos49);

        textTypes.Add(Step.Challenge02, new List<TextType>());
        textTypes[Step.Challenge02].Add(TextType.LobbyTrainingLabelUpdater_AddInfos50);
        textTypes[Step.Challenge02].Add(TextType.LobbyTrainingLabelUpdater_AddInfos51);
        textTypes[Step.Challenge02].Add(TextType.LobbyTrainingLabelUpdater_AddInfos52);

        textTypes.Add(Step.Challenge03, new List<TextType>());
        textTypes[Step.Challenge03].Add(TextType.LobbyTrainingLabelUpdater_AddInfos53);

        textTypes.Add(Step.Story01, new List<TextType>());
        textTypes[Step.Story01].Add(TextType.LobbyTrainingLabelUpdater_AddInfos54);
        textTypes[Step.Story01].Add(TextType.LobbyTrainingLabelUpdater_AddInfos55);

        textTypes.Add(Step.Story02, new List<TextType>());
        textTypes[Step.Story02].Add(TextType.LobbyTrainingLabelUpdater_AddInfos57);

        textTypes.Add(Step.Story03, new List<TextType>());
        textTypes[Step.Story03].Add(TextType.LobbyTrainingLabelUpdater_AddInfos56);

        textTypes.Add(Step.Story04, new List<TextType>());
        textTypes[Step.Story04].Add(TextType.LobbyTrainingLabelUpdater_AddInfos58);

        textTypes.Add(Step.Rank, new List<TextType>());
        textTypes[Step.Rank].Add(TextType.LobbyTrainingLabelUpdater_AddInfos27);
        textTypes[Step.Rank].Add(TextType.LobbyTrainingLabelUpdater_AddInfos28);
        textTypes[Step.Rank].Add(TextType.LobbyTrainingLabelUpdater_AddInfos29);
        textTypes[Step.Rank].Add(TextType.LobbyTrainingLabelUpdater_AddInfos30);

        textTypes.Add(Step.Roulette, new List<TextType>());
        textTypes[Step.Roulette].Add(TextType.LobbyTrainingLabelUpdater_AddInfos31);
        textTypes[Step.Roulette].Add(TextType.LobbyTrainingLabelUpdater_AddInfos32);
        textTypes[Step.Roulette].Add(TextType.LobbyTrainingLabelUpdater_AddInfos33);
        textTypes[Step.Roulette].Add(TextType.LobbyTrainingLabelUpdater_AddInfos34);
    }

    /// <summary>
    /// Sets the speaker label from a TextType. It logs an error and stops if the "LabelName" child
    /// was not found by Init.
    /// </summary>
    public void SetNPCName(TextType theTextType)
    {
        if (labelName == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

        labelName.text = MonoSingleton<TextManager>.Instance.GetValue(theTextType);
    }

    /// <summary>
    /// Starts a step from its first line with nothing revealed yet. Update then reveals it
    /// character by character while the object is active.
    /// </summary>
    public void Do(Step theStep)
    {
        // Rejects steps with no text list, including None and any call made before Init filled the
        // table.
        if (!textTypes.ContainsKey(theStep)) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

        step = theStep;
        index = 0;

        // SetLabelComment and SetLabel write the same thing. Each puts the current line on the
        // label with colorText prepended, so the line starts fully hidden.
        SetLabelComment();

        this.SetLabel();
        // Activating the object is what lets Unity call Update, which drives the reveal.
        this.gameObject.SetActive(true);
        indexString = 0;
        // Resets the timer, so the first character appears one Interval after this call.
        lapse = Time.time;
    }

    /// <summary>
    /// Returns quietly instead of throwing when the label is missing or index has run past the
    /// list.
    /// </summary>
    private void SetLabelComment()
    {
        if (label == null) { return; }
        if (!textTypes.ContainsKey(step)) { return; }
        List<TextType> _theTextTypes = textTypes[step];
        if (_theTextTypes.Count <= index) { return; }

        label.text = MonoSingleton<TextManager>.Instance.GetValue(_theTextTypes[index]);
        label.text = label.text.Insert(0, colorText);
    }

    private void SetLabel()
    {
        if (label == null) { return; }
        if (!textTypes.ContainsKey(step)) { return; }
        List<TextType> _theTextTypes = textTypes[step];
        if (_theTextTypes.Count <= index) { return; }

        label.text = MonoSingleton<TextManager>.Instance.GetValue(_theTextTypes[index]);
        label.text = label.text.Insert(0, colorText);
    }

    /// <summary>
    /// Per-frame typewriter driver. It reveals one more character once Interval seconds have passed
    /// since the last reveal.
    /// </summary>
    private void Update()
    {
        if (label == null) { return; }
        // While colorText is in the label, Length minus its length is the plain text length. So
        // this stops once indexString has reached the end of the line.
        if (label.text.Length - colorText.Length <= indexString) { return; }
        if (IsEnd()) { return; }

        if (Interval > (Time.time - lapse)) { return; }

        lapse = Time.time;
        ShowOneText();
    }

    /// <summary>
    /// Moves the colour tag forward by one visible character. When the end is reached, the tag is
    /// removed for good, so the whole line shows plainly.
    /// </summary>
    private void ShowOneText()
    {
        if (label == null) { return; }
        // Strips the tag first, so indexString counts positions in the plain text.
        label.text = label.text.Replace(colorText, string.Empty);
        if (label.text.Length <= indexString) { return; }

        // A markup span is skipped in one step rather than shown character by character. For
        // "ab[ff0000]cd[-]e" with indexString 2, IndexOf finds "[-]" at 12. That gives 14, then 15
        // after the increment, so the tag lands before 'e' and "cd" appears at once.
        if (label.text[indexString].Equals('['))
        {
            indexString = label.text.IndexOf("[-]", indexString) + 2;
        }
        indexString++;

        // At the end, the tag is left out, which also makes Update's length check stop further
        // reveals.
        if (label.text.Length <= indexString) { return; }

        label.text = label.text.Insert(indexString, colorText);
    }

    /// <summary>
    /// Called on a tap. If the current line is still being revealed, it shows all of it. Otherwise
    /// it moves on to the next line of the step.
    /// </summary>
    public void SetNext()
    {
        if (label == null) { return; }
        if (IsEnd()) { return; }

        // Plain length while the tag is present. After a full reveal the tag is gone, so this
        // comes out 10 short and the test below is false.
        int tmp = label.text.Length - colorText.Length;
        if (tmp > indexString)
        {
            indexString = tmp;
            ShowOneText();
            return;
        }

        indexString = 0;
        // Past the last line, SetLabel leaves the label as it is and IsEnd turns true. So further
        // SetNext calls and Update do nothing until Do starts another step.
        index++;
        SetLabel();
    }

    /// <summary>
    /// True only when the step has a list and index has gone past its last line. Unknown steps
    /// count as not ended.
    /// </summary>
    public bool IsEnd()
    {
        if (!textTypes.ContainsKey(step)) { return false; }
        List<TextType> _theTextTypes = textTypes[step];
        if (_theTextTypes.Count > index) { return false; }
        else { return true; }
    }
}
