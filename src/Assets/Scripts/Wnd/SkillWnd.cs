/*
 * Shows the skill of the player's own unit that is on the field: its icon, its name, a charge
 * slider with a turn or energy count, and a toggle button plus a cancel button. ShowUI filters
 * identifiers and then calls SetButton, which branches into a passive or an active layout. OnInit
 * looks up the scene managers in a fixed order and stops at the first one missing. CreateEffects
 * needs the slider and effect manager from OnInit, so it must run after it. A skill click raises
 * OnClickEvent with the toggle's new selection state. A cancel click raises OnClickEventCancel and
 * sends a skill-cancel packet for the current unit.
 */
using UnityEngine;

using System;
using System.Text;
using System.Collections.Generic;

public class SkillWnd : Wnd
{
    /// <summary>
    /// Receives the same bool that IsClickedToggleValue uses to show or hide the selection effect.
    /// </summary>
    public delegate void DelegateHandler(bool toggle);
    public event DelegateHandler OnClickEvent;
    public delegate void DelegateHandlerCancel();
    public event DelegateHandlerCancel OnClickEventCancel;

    private const string ButtonNameSkill = "ButtonSkill";
    private const string ButtonNameSkillCancel = "ButtonSkillCancel";
    private const string SpriteNameSkill = "SpriteSkill";
    private const string SpriteNameGameSkillButtonSelected02 = "GameSkillButtonSelected02";
    private const string SpriteNameSkillIconPrefix = "SkillIcon";
    private const string SkillNameWall = "Wall";

    public enum Label
    {
        LabelSkillTime = 0,
        LabelSkill,
        LabelUsing,
    }
    /// <summary>
    /// Label values are bound to child labels by Attach in OnInit.
    /// </summary>
    private LabelManager<SkillWnd.Label> labelManager = new LabelManager<SkillWnd.Label>();

    public enum Sprite
    {
        SpriteSkillIcon = 0,
        SpriteActive,
        SpritePassive,
    }
    /// <summary>
    /// Filled by AddSprite, which stops at the first missing child, so the map may be partial;
    /// readers check ContainsKey before indexing.
    /// </summary>
    private Dictionary<SkillWnd.Sprite, UISprite> sprites = new Dictionary<SkillWnd.Sprite, UISprite>();

    private UIButton button = null;
    private UIButton buttonCancel = null;
    private UIToggle toggle = null;
    private Selector selector = null;
    private UISlider slider = null;
    private SendActionManager sendActionManager = null;

    private Effect effectSelected = null;
    private EffectManager effectManager = null;

    private AtlasManager atlasManager = null;
    private CardInfoManager cardInfoManager = null;

    private StringBuilder stringBuilder = new StringBuilder();

    public override void SetType()
    {
        wndType = WndType.Skill;
    }

    protected override void OnInit()
    {
        button = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameSkill, transform);
        buttonCancel = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameSkillCancel, transform);
        // Read from the same child as button, so the button and the toggle sit on one object.
        toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(ButtonNameSkill, transform);

        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        selector = MonoSingleton<UtilManager>.Instance.FindComponent<Selector>("Selector");
        if (selector == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>("AtlasManager");
        if (atlasManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if (cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        // Runs only if every manager lookup above succeeded.
        InitUILabelSetter();

        AddSprite();

        labelManager.Attach(transform);

        // Fetched last, so slider stays null if any lookup or step above returned early;
        // CreateEffects and SetButton then log and do nothing.
        slider = MonoSingleton<UtilManager>.Instance.GetChild<UISlider>(SpriteNameSkill, transform);
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);

        uiLabelSetter.AddLabelPathAndTextType("LabelUsing", TextType.SkillWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("ButtonSkillCancel/LabelSkillCancel", TextType.SkillWnd_InitUILabelSetter02);

        uiLabelSetter.SetUILabelText();
    }

    private void AddSprite()
    {
        sprites.Clear();

        // Each sprite is found by a child whose name equals the enum member's name.
        UISprite sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SkillWnd.Sprite.SpriteSkillIcon.ToString(), transform);
        if (sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        sprites.Add(SkillWnd.Sprite.SpriteSkillIcon, sprite);

        sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SkillWnd.Sprite.SpriteActive.ToString(), transform);
        if (sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        sprites.Add(SkillWnd.Sprite.SpriteActive, sprite);

        sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SkillWnd.Sprite.SpritePassive.ToString(), transform);
        if (sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        sprites.Add(SkillWnd.Sprite.SpritePassive, sprite);
    }

    public void CreateEffects()
    {
        if (effectManager == null || slider == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // The effect is parented to the slider, so showing or hiding the slider carries the effect
        // with it.
        effectSelected = effectManager.Create(Effect.Type.UIGameSkillButtonSelected, slider.transform, null, true, true);
        if (effectSelected == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        effectSelected.transform.localScale = new Vector3(460f, 460f, 460f);
        // Starts hidden; IsClickedToggleValue turns it on when the skill is selected.
        effectSelected.gameObject.SetActive(false);
    }

	public override void OnClick(string buttonName, GameObject gameObject)
	{
        if (selector == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (buttonName.Equals(ButtonNameSkill))
        {
            // While an aimer attack is running, the toggle is forced back to true and the click
            // makes no sound and raises no event.
            if (selector.IsAimerAttackConducting() == true)
            {
                toggle.value = true;
                return;
            }

            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameSkillButton, 0);

            // Passes the negation of the toggle's current value, the same value that decides
            // whether the selection effect shows.
            OnClickEvent(IsClickedToggleValue());
        }
        else if (buttonName.Equals(ButtonNameSkillCancel))
        {
            // Listeners are told first, then the cancel button is hidden, then the server request
            // goes out.
            OnClickEventCancel();
            SetButtonCancel(false);
            Send();
        }        
	}

    private void Send()
    {        
        if (sendActionManager == null)
        {
            return;
        }
                
        int unit = selector.GetCurrentUnit();
        // A unit id of 0 is treated as no unit, so nothing is sent.
        if (unit == 0)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The argument must be added before Do sends the packet.
        sendActionManager.AddArgument(unit);
        sendActionManager.Do(ClientPacketID.ClientSkillCancel);
    }

	protected override void OnHide()
	{
        // Passing null clears every part of the button and disables it; the skill icon is left as
        // it was.
        SetButton(null);
        SetButtonCancel(false);
	}

    private bool IsClickedToggleValue()
    {
        if (effectSelected == null || toggle == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }

        effectSelected.gameObject.SetActive(toggle.value == false);
        return toggle.value == false;
    }

    private void SetButton(Skill skill)
    {
        // If any part is missing, nothing changes at all, not even for a null skill.
        if (button == null || slider == null || labelManager == null || effectSelected == null || !sprites.ContainsKey(SkillWnd.Sprite.SpritePassive) || !sprites.ContainsKey(SkillWnd.Sprite.SpriteActive))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (skill == null)
        {
            button.isEnabled = false;

            SetToggle(false);
            labelManager.SetLabel(Label.LabelSkill, string.Empty);
            labelManager.SetLabel(Label.LabelSkillTime, string.Empty);
            labelManager.SetActive(Label.LabelUsing, false);
            slider.gameObject.SetActive(false);
            effectSelected.gameObject.SetActive(false);
            sprites[SkillWnd.Sprite.SpritePassive].gameObject.SetActive(false);
            sprites[SkillWnd.Sprite.SpriteActive].gameObject.SetActive(false);
            return;
        }

        if (skill.TheState.Equals(Skill.State.Passive) == true)
        {
            SetPassiveSkill(skill);
        }
        else
        {
            // An active skill's button is enabled only when CanUse returns true.
            SetActiveSkill(skill, skill.CanUse());
        }
        
        // The name is set after the passive or active branch, because SetPassiveSkill can return
        // early.
        labelManager.SetLabel(Label.LabelSkill, skill.GetName());
    }

    private void SetPassiveSkill(Skill skill)
    {
        button.isEnabled = false;

        float remainTurn = skill.RemainTurn();
        if (remainTurn > 0)
        {
            // Shows how much of the passive's duration has elapsed. For example, TheTurn 3 with 2
            // turns remaining gives 1 - 3/(2+3) = 0.4. remainTurn is a float, so the division is
            // not integer division.
            slider.value = 1 - (skill.TheTurn / (remainTurn + skill.TheTurn));
            labelManager.SetLabel(Label.LabelSkillTime, remainTurn.ToString());
            if (skill.ThePassiveState.Equals(Skill.PassiveState.Change) == true)
            {
                // The Change state hides the slider; EnermyChange and every other state show it.
                slider.gameObject.SetActive(false);
            }
            else if (skill.ThePassiveState.Equals(Skill.PassiveState.EnermyChange) == true)
            {
                slider.gameObject.SetActive(true);
            }
            else
            {
                slider.gameObject.SetActive(true);
            }
        }
        else
        {
            labelManager.SetLabel(Label.LabelSkillTime, string.Empty);
            // A disposable passive with remainTurn of -1 or less shows a full slider and the
            // "using" label.
            if (skill.ThePassiveState.Equals(Skill.PassiveState.Disposable) == true && remainTurn <= -1)
            {
                slider.gameObject.SetActive(true);
                slider.value = 1;
                labelManager.SetActive(Label.LabelUsing, true);
                // This early return leaves the passive and active state sprites as they were.
                return;
            }
            else
            {
                slider.gameObject.SetActive(false);
                labelManager.SetActive(Label.LabelUsing, false);
            }
        }

        // Reached in every case except the disposable one above; marks the skill as passive.
        sprites[SkillWnd.Sprite.SpritePassive].gameObject.SetActive(true);
        sprites[SkillWnd.Sprite.SpriteActive].gameObject.SetActive(false);
    }

    private void SetActiveSkill(Skill skill, bool active)
    {
        button.isEnabled = active;

        effectSelected.gameObject.SetActive(false);
        slider.gameObject.SetActive(true);

        if (active == true)
        {
            // An empty slider and a blank count mean the skill is ready.
            slider.value = 0;
            labelManager.SetLabel(Label.LabelSkillTime, string.Empty);
        }
        else
        {
            // Equals ShortageEnergy / MaxEnergy. For example, MaxEnergy 10 and shortage 4 give 1 -
            // 6/10 = 0.4, and the label reads "4". The float cast keeps the division from
            // truncating to 0.
            slider.value = 1 - ((skill.MaxEnergy - skill.ShortageEnergy()) / (float)skill.MaxEnergy);
            labelManager.SetLabel(Label.LabelSkillTime, skill.ShortageEnergy().ToString());

            // A skill that cannot be used is deselected.
            SetToggle(false);
        }

        sprites[SkillWnd.Sprite.SpritePassive].gameObject.SetActive(false);
        sprites[SkillWnd.Sprite.SpriteActive].gameObject.SetActive(true);
    }

    private void SetToggle(bool theToggle)
    {
        if (toggle == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        toggle.value = theToggle;
    }

    public void SetButtonCancel(bool active)
    {
        buttonCancel.gameObject.SetActive(active);
        
        // Every tween under the cancel button restarts from its beginning. Unity's default
        // GetComponentsInChildren skips inactive objects, so after hiding, the array is empty.
        UITweener[] uiTweeners = buttonCancel.GetComponentsInChildren<UITweener>();
        if (uiTweeners != null)
        {
            foreach (UITweener uiTweener in uiTweeners)
            {
                uiTweener.ResetToBeginning();
                uiTweener.PlayForward();
            }
        }
    }

    public void ShowUI(Identifier identifier)
    {
        if (identifier == null)
        {
            return;
        }

        // Only units are accepted; rejected identifiers return without hiding a window already
        // shown.
        if (identifier.TheKind != Identifier.Kind.Unit)
        {
            return;
        }

        if (identifier.TheTeam != Identifier.Team.My)
        {
            return;
        }

        if (identifier.TheState != Identifier.State.Field)
        {
            return;
        }

        // Show runs before the icon and button are filled in.
        Show();

        SetSkillIcon(identifier);

        Skill skill = identifier.GetComponent<Skill>();
        SetButton(skill);

        if (skill != null && skill.IsStateStay() == true)
        {
            // The cancel button is only ever shown here, for a skill whose IsStateStay is true; it
            // is not hidden otherwise.
            SetButtonCancel(true);
        }
        
        // The toggle always ends deselected, whatever SetButton did.
        SetToggle(false);
    }


    private void SetSkillIcon(Identifier identifier)
    {
        if (identifier == null || cardInfoManager == null || !sprites.ContainsKey(SkillWnd.Sprite.SpriteSkillIcon))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        Ability ability = cardInfoManager.GetAbility(identifier.TheType);
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        UIAtlas atlas = LoadAtlas(ability.SkillIcon);
        if (atlas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // The shared builder is cleared before reuse.
        stringBuilder.Length = 0;

        // The atlas is assigned before the sprite names are checked, so it stays changed even when
        // the icon ends up hidden.
        sprites[SkillWnd.Sprite.SpriteSkillIcon].atlas = atlas;

        // Tries "SkillIcon" plus the unit type first. If the atlas has no sprite by that name, it
        // falls back to "SkillIcon" plus the ability's TheSkillIconType.
        stringBuilder.Append(SkillWnd.SpriteNameSkillIconPrefix + identifier.TheType);
        if (atlas.GetSprite(stringBuilder.ToString()) == null)
        {
            stringBuilder.Length = 0;
            stringBuilder.Append(SkillWnd.SpriteNameSkillIconPrefix + ability.TheSkillIconType);

            if (atlas.GetSprite(stringBuilder.ToString()) == null)
            {
                // If neither name exists, the icon is hidden and keeps its old sprite name.
                sprites[SkillWnd.Sprite.SpriteSkillIcon].gameObject.SetActive(false);
                return;
            }
        }
        sprites[SkillWnd.Sprite.SpriteSkillIcon].gameObject.SetActive(true);
        // stringBuilder holds whichever name matched.
        sprites[SkillWnd.Sprite.SpriteSkillIcon].spriteName = stringBuilder.ToString();
    }

    private UIAtlas LoadAtlas(int skillIcon)
    {
        if (atlasManager == null)
        {
            return null;
        }

        // The ability's integer SkillIcon is cast directly to an AtlasType member.
        GameObject atlasContainer = atlasManager.Load((AtlasManager.AtlasType)skillIcon, true);
        if (atlasContainer == null)
        {
            // A failed load returns null without logging; SetSkillIcon logs it with code 3.
            return null;
        }

        UIAtlas atlas = atlasContainer.GetComponent<UIAtlas>();
        if (atlas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return atlas;
    }
}
