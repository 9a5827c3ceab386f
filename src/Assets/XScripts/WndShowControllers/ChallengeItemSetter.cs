/*
 * Paints the challenge stage items, the connecting lines and the stage detail box for the
 * challenge windows, which call Init once and then pass in their own transforms and numbers. An
 * item's state comes from comparing its 1-based index with the current stage: later items are
 * locked and unclickable, the current one is open, and earlier ones show a crown. The crown's
 * active state later decides whether the detail box shows a reward or a clear mark. The item
 * number written into the box is what GetIndex reads back when OK is pressed. Gold amounts come
 * from ChallengeManager, keyed by absolute challenge level.
 */
using UnityEngine;
using Protocol;

/// <summary>
/// Wnd클래스 파일이 너무 길어져서, 나누어야 할 필요가 있음. 챌린지 Item을 처리하는 부분을 처리하려고 만들었다.
/// </summary>
public class ChallengeItemSetter
{
    private const string GameObjectNameCrown = "SpriteCrown";
    private const string GameObjectNameLock = "SpriteLock";
    private const string GameObjectNameBalloone = "SpriteBalloone";
    private const string GameObjectNameSummon = "SpriteSummon";
    private const string GameObjectNameReward = "Reward";
    private const string GameObjectNameNumber = "LabelNumber";
    private const string GameObjectNameTitle = "LabelTitle";
    private const string GameObjectNameHint = "LabelHint";
    private const string GameObjectNameClear = "LabelClear";
    private const string GameObjectNameLabelReward = "Reward/LabelReward";
    private const string GameObjectNameSpriteReward = "Reward/SpriteReward";
    private const string GameObjectNameBallooneReward = "SpriteBalloone/SpriteBallooneReward";
    private const string SpriteNameGold = "CommonGold";

    /// <summary>
    /// Set in Init; while it is null, balloon and message box setup do nothing.
    /// </summary>
    private ChallengeManager challengeManager;

    public ChallengeItemSetter()
    {

    }

    public void Init()
    {
        challengeManager = MonoSingleton<UtilManager>.Instance.FindComponent<ChallengeManager>(TagManager.ChallengeManager);
        if (challengeManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
    }

    public void SetItem(int index, Transform theTransform, int stage, int stageStartLevel)
    {
        // Example with stage 4: index 5 is locked and gray, index 4 is current with the balloon
        // shown, and index 2 is cleared with its crown shown.
        if (index > stage)
        {
            SetActive(GameObjectNameCrown, theTransform, false);
            SetActive(GameObjectNameLock, theTransform, true);
            SetActive(GameObjectNameBalloone, theTransform, true);
            SetBalloone(GameObjectNameBalloone, theTransform, stageStartLevel + index);
            SetButtonColor(Color.gray, theTransform);
            SetLabelColor(GameObjectNameNumber, theTransform, Color.gray);
            SetSpriteColor(GameObjectNameSummon, theTransform, Color.gray);
            // Disabling the collider keeps a locked item from receiving clicks.
            SetCollider(theTransform, false);
        }
        else if (index == stage)
        {
            SetActive(GameObjectNameCrown, theTransform, false);
            SetActive(GameObjectNameLock, theTransform, false);
            SetActive(GameObjectNameBalloone, theTransform, true);
            SetBalloone(GameObjectNameBalloone, theTransform, stageStartLevel + index);
            SetButtonColor(new Color(0.243f, 0.42f, 0.584f), theTransform);
            SetLabelColor(GameObjectNameNumber, theTransform, new Color(0.34f, 0.81f, 1f));
            SetSpriteColor(GameObjectNameSummon, theTransform, Color.white);
            SetCollider(theTransform, true);
        }
        else
        {
            // Cleared state: the crown is turned on and the balloon hidden; SetMessageBox later
            // checks this crown to pick the clear mark.
            SetActive(GameObjectNameCrown, theTransform, true);
            SetActive(GameObjectNameLock, theTransform, false);
            SetActive(GameObjectNameBalloone, theTransform, false);
            SetBalloone(GameObjectNameBalloone, theTransform, stageStartLevel + index);
            SetButtonColor(new Color(0.243f, 0.42f, 0.584f), theTransform);
            SetLabelColor(GameObjectNameNumber, theTransform, new Color(0.34f, 0.81f, 1f));
            SetSpriteColor(GameObjectNameSummon, theTransform, Color.white);
            SetCollider(theTransform, true);
        }
    }

    private void SetActive(string child, Transform theTransform, bool active)
    {
        Transform dummy = theTransform.FindChild(child);
        if (dummy == null) { return; }
        dummy.gameObject.SetActive(active);
    }

    private void SetBalloone(string child, Transform theTransform, int stageLevel)
    {
        if (challengeManager == null) { return; }
        int gold = challengeManager.GetGold((Challenge.ChallengeLevel)stageLevel);
        // A zero amount leaves the balloon's reward sprite unchanged.
        if (gold != 0)
        {
            SetSprite(theTransform, ChallengeItemSetter.GameObjectNameBallooneReward, ChallengeItemSetter.SpriteNameGold);
        }
    }

    private void SetButtonColor(Color color, Transform theTransform)
    {
        UIButton btn = theTransform.GetComponent<UIButton>();
        if (btn == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
        // All four states get the same color, so hovering or pressing does not change the item's
        // look.
        btn.defaultColor = color;
        btn.disabledColor = color;
        btn.hover = color;
        btn.pressed = color;
        btn.UpdateColor(true);
    }

    private void SetLabelColor(string name, Transform theTransform, Color color)
    {
        UILabel label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(name, theTransform);
        if (label == null) { return; }
        label.color = color;
    }

    private void SetSpriteColor(string name, Transform theTransform, Color color)
    {
        UISprite sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(name, theTransform);
        if (sprite == null) { return; }
        sprite.color = color;
    }

    private void SetCollider(Transform theTransform, bool enable)
    {
        if (theTransform == null) { return; }
        BoxCollider bc = theTransform.GetComponent<BoxCollider>();
        if (bc == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
        bc.enabled = enable;
    }

    public void SetMessageBox(GameObject theGameObject, Transform theTransform, string explanation, int chapterLevel)
    {
        if (challengeManager == null) { return; }
        // The number comes from the clicked item's LabelNumber and is written into the box's
        // LabelNumber, where GetIndex reads it again for the OK button.
        int index = GetIndex(theGameObject);
        SetLabel(theTransform, GameObjectNameNumber, index.ToString());
        SetLabel(theTransform, GameObjectNameTitle, MonoSingleton<TextManager>.Instance.GetValue(TextType.GameChallengeWnd_InitUILabelSetter02));

        // Builds the enum name from the prefix and a zero-padded index, e.g. prefix
        // ChallengeBeginningWnd_OnClick and index 3 give ChallengeBeginningWnd_OnClick03.
        string key = string.Format(explanation + "{0:00}", (int)index);
        // An undefined name logs and stops here, leaving the reward and clear parts as the
        // previous click left them.
        if (!System.Enum.IsDefined(typeof(TextType), key)) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
        TextType textType = (TextType)System.Enum.Parse(typeof(TextType), key);
        SetLabel(theTransform, GameObjectNameHint, MonoSingleton<TextManager>.Instance.GetValue(textType));

        UISprite crown = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameCrown, theGameObject.transform);
        // A shown crown means SetItem painted this stage as cleared, so the reward part is
        // replaced by the clear mark.
        if (crown.gameObject.activeInHierarchy)
        {
            SetActive(GameObjectNameReward, theTransform, false);
            SetActive(GameObjectNameClear, theTransform, true);
        }
        else
        {
            // chapterLevel receives the window's stage start level, so item 3 in the intermediate
            // window looks up level 103.
            int gold = challengeManager.GetGold((Challenge.ChallengeLevel)(index + chapterLevel));
            // With zero gold, the reward label and sprite keep their earlier values, but the
            // reward part is still shown.
            if (gold != 0)
            {
                SetLabel(theTransform, GameObjectNameLabelReward, gold.ToString());
                SetSprite(theTransform, GameObjectNameSpriteReward, SpriteNameGold);
            }
            SetActive(GameObjectNameReward, theTransform, true);
            SetActive(GameObjectNameClear, theTransform, false);
        }
    }   

    public int GetIndex(GameObject theGameObject)
    {
        UILabel number = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameNumber, theGameObject.transform);
        // Returns zero when the label is missing; non-numeric text makes Convert.ToInt32 throw a
        // FormatException.
        if (number == null) { return 0; }
        return System.Convert.ToInt32(number.text);
    }

    private void SetLabel(Transform theTransform, string name, string text)
    {
        UILabel label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(name, theTransform);
        if (label == null) { return; }
        label.text = text;
    }

    private void SetSprite(Transform theTransform, string child, string spriteName)
    {
        UISprite sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(child, theTransform);
        if (sprite == null) { return; }
        sprite.spriteName = spriteName;
    }
    
    public void SetLine(int index, Transform theTransform, int level)
    {
        UISprite sprite = theTransform.GetComponent<UISprite>();
        if (sprite == null) { return; }
        // A line is lit when its index is at most the level; the windows number lines from 2, so
        // each line is lit once its next stage is reached.
        if (index <= level)
        {
            sprite.color = new Color(0.18f, 0.294f, 0.384f);
        }
        else
        {
            sprite.color = Color.gray;
        }
    }
}
