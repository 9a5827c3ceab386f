/*
 * Drives a typewriter-style speech label for the training tutorial. Init caches the name label,
 * the body label and the game window, then AddInfos maps each Step to an ordered list of text
 * keys. Do starts a step at its first line. Update then reveals that line one character per
 * Interval by moving the colorText marker rightward through the label text. SetNext, driven by
 * taps, either finishes the current line at once or moves to the next, and IsEnd reports when the
 * step's lines are used up. Certain characters spawn sprite icons during the reveal, which are
 * destroyed on each line change, and Stage02_05 also builds a skill card per line.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameTrainingTutorialLabelUpdater : MonoBehaviour
{
    /// <summary>
    /// Only steps registered in AddInfos are usable. Do rejects any other value, and None has no
    /// entry, so IsEnd stays false while step is None.
    /// </summary>
    public enum Step
    {
        None = 0,                       // None
        Stage01_01,                     // Stage01_01
        Stage01_02,                     // Stage01_02
        Stage01_03,                     // Stage01_03
        Stage01_04,                     // Stage01_04
        Stage01_05,                     // Stage01_05
        Stage01_06,                     // Stage01_06
        Stage01_07,                     // Stage01_07
        Stage01_08,                     // Stage01_08

        Stage02_01,                     // Stage02_01
        Stage02_02,                     // Stage02_02
        Stage02_03,                     // Stage02_03
        Stage02_04,                     // Stage02_04
        Stage02_05,                     // Stage02_05

        Stage03_01,                     // Stage03_01
        Stage03_02,                     // Stage03_02
        Stage03_03,                     // Stage03_03

        TutorialBeginning,              // TutorialBeginning
        TutorialSelectWarrior,          // TutorialSelectWarrior
        TutorialSelectArcher,           // TutorialSelectArcher
        TutorialSelectUFO,              // TutorialSelectUFO
    }

    private const string GameObjectNameLabelName = "LabelName";
    private const string GameObjectNameLabel = "Label";
    private const string GameObjectNameLabelTitle = "LabelTitle";
    private const string GameObjectNameLabelExplanation = "LabelExplanation";
    private const string GameObjectNameActive = "Active";
    private const string GameObjectNamePassive = "Passive";
    /// <summary>
    /// Seconds between revealed characters, so at most about 25 characters per second. Update
    /// reveals no more than one per frame, so slow frames lower that rate.
    /// </summary>
    private const float Interval = 0.04f;

    private Step step = Step.None;
    /// <summary>
    /// Time.time of the last reveal. Do resets it, so the first character waits a full Interval.
    /// </summary>
    private float lapse = 0.0f;
    /// <summary>
    /// Reveal position in the label's text with the marker removed. It is also where the marker is
    /// re-inserted, so characters before it are shown and the rest are not.
    /// </summary>
    private int indexString = 0;
    /// <summary>
    /// Which entry of the current step's list is on screen. SetNext increments it, and it equals
    /// the list's Count once the step is over.
    /// </summary>
    private int index = 0;
    private UILabel labelName = null;
    private UILabel label = null;
    private GameWnd gameWnd = null;
    /// <summary>
    /// Filled once by AddInfos. Init returns before AddInfos when TopWnd or GameWnd is missing, so
    /// the map then stays empty and every Do call logs an error.
    /// </summary>
    private Dictionary<Step, List<TextType>> textTypes = new Dictionary<Step, List<TextType>>();
    /// <summary>
    /// NGUI color tag inserted into label.text at the reveal position; characters after it take its
    /// color, so moving it rightward reveals the text. Its length is subtracted wherever the plain
    /// text length is needed.
    /// </summary>
    private string colorText = "[ffffff00]";
    /// <summary>
    /// Icons spawned for the current line. DestroyIcons empties this list when SetNext moves to the
    /// next line.
    /// </summary>
    private List<GameObject> icons = new List<GameObject>();

    //////////////////////////////////////////////////////////////////////////
    ////////////////////////* Custom public methods *///////////////////////
    //////////////////////////////////////////////////////////////////////////
    public void Init()
    {
        // A missing name label makes SetNPCName log an error. A missing body label turns Update,
        // SetNext and SetLabelComment into no-ops.
        labelName = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameLabelName, transform);
        label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameLabel, transform);
        TopWnd theTopWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (theTopWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        // The game window supplies TheGameTrainingTutorialWnd, which creates icons and skill
        // cards. ShowOneText does nothing while gameWnd is null.
        gameWnd = theTopWnd.FindChild(WndType.Game) as GameWnd;
        if(gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        AddInfos();
    }

    public void SetNPCName(TextType theTextType)
    {
        if(labelName == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        labelName.text = MonoSingleton<TextManager>.Instance.GetValue(theTextType);
    }

    //////////////////////////////////////////////////////////////////////////
    /////////////////////////* Custom private methods *////////////////////////
    //////////////////////////////////////////////////////////////////////////
    void AddInfos()
    {
        // Each list's order is the order in which SetNext shows the lines. Dictionary.Add throws
        // on a duplicate key, so AddInfos may run only once per instance.
        textTypes.Add(Step.Stage01_01, new List<TextType>());
        textTypes[Step.Stage01_01].Add(TextType.GameTrainingLabelUpdater_AddInfos01);
        textTypes.Add(Step.Stage01_02, new List<TextType>());
        textTypes[Step.Stage01_02].Add(TextType.GameTrainingLabelUpdater_AddInfos02);
        textTypes[Step.Stage01_02].Add(TextType.GameTrainingLabelUpdater_AddInfos03);
        textTypes.Add(Step.Stage01_03, new List<TextType>());
        textTypes[Step.Stage01_03].Add(TextType.GameTrainingLabelUpdater_AddInfos04);
        textTypes[Step.Stage01_03].Add(TextType.GameTrainingLabelUpdater_AddInfos05);
        textTypes.Add(Step.Stage01_04, new List<TextType>());
        textTypes[Step.Stage01_04].Add(TextType.GameTrainingLabelUpdater_AddInfos06);
        textTypes[Step.Stage01_04].Add(TextType.GameTrainingLabelUpdater_AddInfos07);
        textTypes.Add(Step.Stage01_05, new List<TextType>());
        textTypes[Step.Stage01_05].Add(TextType.GameTrainingLabelUpdater_AddInfos08);
        textTypes.Add(Step.Stage01_06, new List<TextType>());
        textTypes[Step.Stage01_06].Add(TextType.GameTrainingLabelUpdater_AddInfos09);
        textTypes[Step.Stage01_06].Add(TextType.GameTrainingLabelUpdater_AddInfos10);
        textTypes.Add(Step.Stage01_07, new List<TextType>());
        textTypes[Step.Stage01_07].Add(TextType.GameTrainingLabelUpdater_AddInfos11);
        textTypes.Add(Step.Stage01_08, new List<TextType>());
        textTypes[Step.Stage01_08].Add(TextType.GameTrainingLabelUpdater_AddInfos12);

        textTypes.Add(Step.Stage02_01, new List<TextType>());
        textTypes[Step.Stage02_01].Add(TextType.GameTrainingLabelUpdater_AddInfos13);
        textTypes[Step.Stage02_01].Add(TextType.GameTrainingLabelUpdater_AddInfos14);
        textTypes.Add(Step.Stage02_02, new List<TextType>());
        textTypes[Step.Stage02_02].Add(TextType.GameTrainingLabelUpdater_AddInfos15);
        textTypes.Add(Step.Stage02_03, new List<TextType>());
        textTypes[Step.Stage02_03].Add(TextType.GameTrainingLabelUpdater_AddInfos16);
        textTypes[Step.Stage02_03].Add(TextType.GameTrainingLabelUpdater_AddInfos17);
        textTypes.Add(Step.Stage02_04, new List<TextType>());
        textTypes[Step.Stage02_04].Add(TextType.GameTrainingLabelUpdater_AddInfos18);
        textTypes[Step.Stage02_04].Add(TextType.GameTrainingLabelUpdater_AddInfos19);
        textTypes.Add(Step.Stage02_05, new List<TextType>());
        // Stage02_05 has three lines. SetSkillItem shows a card for the first two and an empty
        // panel for the third.
        textTypes[Step.Stage02_05].Add(TextType.GameTrainingLabelUpdater_AddInfos20);
        textTypes[Step.Stage02_05].Add(TextType.GameTrainingLabelUpdater_AddInfos21);
        textTypes[Step.Stage02_05].Add(TextType.GameTrainingLabelUpdater_AddInfos22);

        textTypes.Add(Step.Stage03_01, new List<TextType>());
        textTypes[Step.Stage03_01].Add(TextType.GameTrainingLabelUpdater_AddInfos23);
        textTypes[Step.Stage03_01].Add(TextType.GameTrainingLabelUpdater_AddInfos24);
        textTypes.Add(Step.Stage03_02, new List<TextType>());
        textTypes[Step.Stage03_02].Add(TextType.GameTrainingLabelUpdater_AddInfos25);
        textTypes[Step.Stage03_02].Add(TextType.GameTrainingLabelUpdater_AddInfos26);
        textTypes.Add(Step.Stage03_03, new List<TextType>());
        textTypes[Step.Stage03_03].Add(TextType.GameTrainingLabelUpdater_AddInfos27);
        textTypes[Step.Stage03_03].Add(TextType.GameTrainingLabelUpdater_AddInfos28);

        textTypes.Add(Step.TutorialBeginning, new List<TextType>());
        textTypes[Step.TutorialBeginning].Add(TextType.GameTrainingLabelUpdater_AddInfos29);
        textTypes[Step.TutorialBeginning].Add(TextType.GameTrainingLabelUpdater_AddInfos30);
        textTypes[Step.TutorialBeginning].Add(TextType.GameTrainingLabelUpdater_AddInfos31);
        textTypes[Step.TutorialBeginning].Add(TextType.GameTrainingLabelUpdater_AddInfos32);
        textTypes.Add(Step.TutorialSelectWarrior, new List<TextType>());
        textTypes[Step.TutorialSelectWarrior].Add(TextType.GameTrainingLabelUpdater_AddInfos33);
        textTypes.Add(Step.TutorialSelectArcher, new List<TextType>());
        textTypes[Step.TutorialSelectArcher].Add(TextType.GameTrainingLabelUpdater_AddInfos34);
        textTypes.Add(Step.TutorialSelectUFO, new List<TextType>());
        textTypes[Step.TutorialSelectUFO].Add(TextType.GameTrainingLabelUpdater_AddInfos35);
    }

    /// <summary>
    /// Restarts the given step from its first line. SetLabelComment runs before SetActive, so the
    /// label already holds the new hidden text when the object becomes visible. SetSkillItem needs
    /// step and index set first.
    /// </summary>
    public void Do(Step theStep)
    {
        if(textTypes.ContainsKey(theStep) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        step = theStep;
        index = 0;
        SetLabelComment();
        gameObject.SetActive(true);
        indexString = 0;
        SetSkillItem();
        lapse = Time.time;
    }

    /// <summary>
    /// Loads entry index of the current step and prefixes the marker, so the whole line starts
    /// hidden. When index is past the end, the label keeps its previous text.
    /// </summary>
    void SetLabelComment()
    {
        if(label == null)
        {
            return;
        }
        if(textTypes.ContainsKey(step) == false)
        {
            return;
        }
        List<TextType> theTextTypes = textTypes[step];
        if(theTextTypes.Count <= index)
        {
            return;
        }
        label.text = MonoSingleton<TextManager>.Instance.GetValue(theTextTypes[index]);
        label.text = label.text.Insert(0, colorText);
    }

    void SetSkillItem()
    {
        if(gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null)
        {
            return;
        }
        if(step != Step.Stage02_05)
        {
            return;
        }
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();
        if(index == 0)
        {
            CreateSkillItem(true, false, TextType.GameTrainingLabelUpdater_SetSkillItem01, TextType.GameTrainingLabelUpdater_SetSkillItem02);
        }
        else if(index == 1)
        {
            CreateSkillItem(false, true, TextType.GameTrainingLabelUpdater_SetSkillItem03, TextType.GameTrainingLabelUpdater_SetSkillItem04);
        }
    }

    /// <summary>
    /// Builds one skill card at a fixed local position. The two flags choose which of the Active
    /// and Passive child objects is visible.
    /// </summary>
    void CreateSkillItem(bool active, bool passive, TextType textTypeTitle, TextType textTypeExplanation)
    {
        GameObject theSkillItem = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.SkillItem);
        if(theSkillItem == null)
        {
            return;
        }
        theSkillItem.transform.localPosition = new Vector2(250.0f, 50.0f);
        SetActive(GameObjectNameActive, theSkillItem.transform, active);
        SetActive(GameObjectNamePassive, theSkillItem.transform, passive);
        SetLabel(GameObjectNameLabelTitle, theSkillItem.transform, textTypeTitle);
        SetLabel(GameObjectNameLabelExplanation, theSkillItem.transform, textTypeExplanation);
    }

    void SetActive(string name, Transform theTransform, bool active)
    {
        // Looks up a child by name under the card. A missing child is skipped quietly, as is a
        // missing label in SetLabel.
        Transform theChild = theTransform.FindChild(name);
        if(theChild == null)
        {
            return;
        }
        theChild.gameObject.SetActive(active);
    }

    void SetLabel(string name, Transform theTransform, TextType theTextType)
    {
        UILabel theLabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(name, theTransform);
        if(theLabel == null)
        {
            return;
        }
        theLabel.text = MonoSingleton<TextManager>.Instance.GetValue(theTextType);
    }

    /// <summary>
    /// The first check stops once the reveal position has reached the plain text length. The second
    /// limits reveals to one per Interval.
    /// </summary>
    void Update()
    {
        if(label == null)
        {
            return;
        }
        // Example: a 40-character line with the marker inserted has Length 50, so revealing stops
        // once indexString reaches 40.
        if(label.text.Length - colorText.Length <= indexString)
        {
            return;
        }
        if(Time.time - lapse < Interval)
        {
            return;
        }
        lapse = Time.time;
        ShowOneText();
    }

    /// <summary>
    /// Advances the reveal by one character, or by a whole bracketed span. It strips the marker,
    /// checks the character at indexString, moves past it and re-inserts the marker after it.
    /// </summary>
    void ShowOneText()
    {
        if(label == null || gameWnd == null)
        {
            return;
        }
        // The marker is removed first so that indexString refers to the plain text. The early
        // return below leaves the line fully shown with no marker.
        label.text = label.text.Replace(colorText, string.Empty);
        if(label.text.Length <= indexString)
        {
            return;
        }
        if(label.text[indexString].Equals('<') || label.text[indexString].Equals('&'))
        {
            if(MonoSingleton<TextManager>.Instance.TheLanguageType == TextManager.LanguageType.Korean)
            {
                if(step == Step.Stage01_04 && index == 1 && indexString > 30)
                {
                    CreateIcon("GameCardMove", new Vector2(-130.0f, -270.0f));
                }
                if(step == Step.Stage01_06 && index == 0 && indexString < 20)
                {
                    CreateIcon("GameCardSword", new Vector2(-100.0f, -250.0f));
                }
                if(step == Step.Stage01_06 && index == 0 && indexString > 20)
                {
                    CreateIcon("GameUnitAbilityHeart", new Vector2(-345.0f, -290.0f));
                }
                if(step == Step.Stage02_04 && index == 0 && indexString > 55)
                {
                    CreateIcon("GameCardBow", new Vector2(-350.0f, -289.0f));
                }
            }
            else
            {
                if(step == Step.Stage01_04 && index == 1 && indexString > 20)
                {
                    CreateIcon("GameCardMove", new Vector2(360.0f, -270.0f));
                }
                if(step == Step.Stage01_06 && index == 0 && indexString < 60)
                {
                    CreateIcon("GameCardSword", new Vector2(205.0f, -250.0f));
                }
                if(step == Step.Stage01_06 && index == 0 && indexString > 80)
                {
                    CreateIcon("GameUnitAbilityHeart", new Vector2(-205.0f, -290.0f));
                }
                if(step == Step.Stage02_04 && index == 0 && indexString > 121)
                {
                    CreateIcon("GameCardBow", new Vector2(-252.0f, -289.0f));
                }
            }
        }
        // A '[' starts an inline tag span, which is revealed at once. indexString jumps to the
        // second character of the next "[-]", and the increment below moves just past it. Example:
        // '[' at 5 and "[-]" at 20 give 22, then 23.
        if(label.text[indexString].Equals('['))
        {
            indexString = label.text.IndexOf("[-]", indexString) + 2;
        }
        indexString++;
        // On the last character the marker is not put back, so the label ends as plain text.
        // Update then stops, because Length minus the marker length is below indexString.
        if(label.text.Length <= indexString)
        {
            return;
        }
        label.text = label.text.Insert(indexString, colorText);
    }

    /// <summary>
    /// Spawns one icon prefab through the tutorial window at a local position and sets its sprite.
    /// The icon is tracked so DestroyIcons can remove it on the next line.
    /// </summary>
    void CreateIcon(string spriteName, Vector2 thePosition)
    {
        GameObject theIcon = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.Icon);
        if(theIcon == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        theIcon.transform.localPosition = thePosition;
        UISprite theUISprite = theIcon.GetComponent<UISprite>();
        if(theUISprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        theUISprite.spriteName = spriteName;
        icons.Add(theIcon);
    }

    /// <summary>
    /// Handles a tap. While the line is still revealing, it shows the rest at once; otherwise it
    /// moves to the next line. Nothing happens once IsEnd is true.
    /// </summary>
    public void SetNext()
    {
        if(label == null)
        {
            return;
        }
        if(IsEnd())
        {
            return;
        }
        // Plain text length while the marker is present. Once a line is complete the marker is
        // gone, so this is smaller than indexString and the else branch runs.
        int theMaxIndex = label.text.Length - colorText.Length;
        if(indexString < theMaxIndex)
        {
            indexString = theMaxIndex;
            // With indexString at the plain length, ShowOneText only strips the marker and
            // returns, leaving the whole line visible.
            ShowOneText();
            // Skipping bypasses the per-character triggers, so the icons for this step and line
            // are created here without the position thresholds.
            if(MonoSingleton<TextManager>.Instance.TheLanguageType == TextManager.LanguageType.Korean)
            {
                if(step == Step.Stage01_04 && index == 1)
                {
                    CreateIcon("GameCardMove", new Vector2(-130.0f, -270.0f));
                }
                if(step == Step.Stage01_06 && index == 0)
                {
                    CreateIcon("GameCardSword", new Vector2(-100.0f, -250.0f));
                }
                if(step == Step.Stage01_06 && index == 0)
                {
                    CreateIcon("GameUnitAbilityHeart", new Vector2(-345.0f, -290.0f));
                }
                if(step == Step.Stage02_04 && index == 0)
                {
                    CreateIcon("GameCardBow", new Vector2(-350.0f, -289.0f));
                }
            }
            else
            {
                if(step == Step.Stage01_04 && index == 1)
                {
                    CreateIcon("GameCardMove", new Vector2(360.0f, -270.0f));
                }
                if(step == Step.Stage01_06 && index == 0)
                {
                    CreateIcon("GameCardSword", new Vector2(205.0f, -250.0f));
                }
                if(step == Step.Stage01_06 && index == 0)
                {
                    CreateIcon("GameUnitAbilityHeart", new Vector2(-205.0f, -290.0f));
                }
                if(step == Step.Stage02_04 && index == 0)
                {
                    CreateIcon("GameCardBow", new Vector2(-250.0f, -289.0f));
                }
            }
        }
        else
        {
            // Resets the reveal, loads the next line, clears this line's icons and refreshes the
            // skill card. After the last line, index equals Count and IsEnd becomes true.
            indexString = 0;
            index++;
            SetLabelComment();
            DestroyIcons();
            SetSkillItem();
        }
    }

    /// <summary>
    /// True only when step is registered and index has passed its last entry. An unregistered step,
    /// including None, reports false.
    /// </summary>
    public bool IsEnd()
    {
        if(textTypes.ContainsKey(step) == false)
        {
            return false;
        }
        List<TextType> theTextTypes = textTypes[step];
        if(theTextTypes.Count <= index)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame. Clear drops the references so the list is
    /// ready for the next line.
    /// </summary>
    void DestroyIcons()
    {
        if(icons.Count == 0)
        {
            return;
        }
        foreach(GameObject icon in icons)
        {
            Destroy(icon);
        }
        icons.Clear();
    }
}
