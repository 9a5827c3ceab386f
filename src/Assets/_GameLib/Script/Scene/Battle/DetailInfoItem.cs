/*
 * Fills one unit detail entry with text lines, each a label and icon: the first line uses this
 * object's own label and sprite, and later lines are clones of this object parented to it and
 * raised by lineSize per line. Init must run first to find the icon, label and background
 * children. SetDetailUnitInfo writes skill energy shortage or passive turns, a death countdown,
 * then one line per buff, and lineNum counts the lines to place each clone. SetDetailItemInfo
 * writes a single line of given text instead.
 */
using UnityEngine;
using System.Text;

public class DetailInfoItem : MonoBehaviour
{
    #region Definition

    const string SpriteNameBuff = "GameIconBuffWhite";
    const string SpriteNameCoolTime = "GameIconCoolTimeWhite";
    const string SpriteNameDuration = "GameIconDurationWhite";
    const string SpriteNameIcon = "SpriteIcon";
    const string SpriteNameBack = "SpriteBack";
    const string labelNameBuff = "LabelBuff";

    /// <summary>
    /// Buffs whose type name contains this text get no line.
    /// </summary>
    const string BuffExceptName = "Conductor";

    /// <summary>
    /// Vertical distance between lines in local units.
    /// </summary>
    const float lineSize = 23.1f;

    #endregion

    #region Variable
    
    Color colorRed = new Color(223f / 255f, 61f/255f, 59f/255f);
    Color colorGreen = new Color(48f / 255f, 235f / 255f, 0 / 255f);
    
    UISprite sprite;
    UISprite spriteBack;
    UILabel label;
	StringBuilder stringBuilder = new StringBuilder();
	
	/// <summary>
	/// Lines written so far; a clone's label sits lineSize times this value above this item's
	/// label.
	/// </summary>
	int lineNum = 0;
	/// <summary>
	/// When true, SetSkill does not move the label down and the background stays visible even if no
	/// text was written.
	/// </summary>
	bool isActingIcon = false;

    #endregion

    #region Interface Method
    
    public UISprite TheSprite
    {
        get
        {
            return sprite;
        }
    }

    public UILabel TheLabel
    {
        get
        {
            return label;
        }
    }
    
    /// <summary>
    /// active sets the background's visibility; clones pass false so they show no background of
    /// their own.
    /// </summary>
    public void Init(bool active, bool isActing)
    {
		sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameIcon, transform);
        if (null == sprite)
        {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(labelNameBuff, transform);
		if (null == label)
        {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		spriteBack = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameBack, transform);
		if (null == spriteBack)
        {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		label.gameObject.SetActive(false);
        sprite.gameObject.SetActive(false);
        spriteBack.gameObject.SetActive(active);
        isActingIcon = isActing;
    }
    
    public void SetDetailUnitInfo(Identifier identifier)
    {
        if (null == identifier || null == label || null == sprite)
        {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		// Clears text left from an earlier call before the skill and buff lines are built.
		stringBuilder.Length = 0;

        SetSkill(identifier);
        SetBuff(identifier);

        // The builder is only non-empty when at least one line's text was written, because each
        // line resets and refills it.
        if (0 == stringBuilder.Length && isActingIcon != true) // 스킬이 쿨타임이 돌지 않을 경우 back에 검정박스가 남는것을 방지해준다.
            spriteBack.gameObject.SetActive(false);
    }

    void SetSkill(Identifier identifier)
    {
        if (isActingIcon != true)
        {
            // Moves by one line on every call, not once.
            label.transform.localPosition += Vector3.down * lineSize; // 첫라인에 스킬 쿨타임이 돌지 않을 경우 AttackToken, Passive에 글씨가 겹쳐보이는 것을 방지해준다.
        }
        Skill skill = identifier.GetComponent<Skill>();
        if (null == skill)
        {
			return;
		}
		
		// An energy shortage takes precedence; the passive-turn line is shown only when the
		// shortage is 0.
		if (0 != skill.ShortageEnergy())
        {
			stringBuilder.AppendFormat(MonoSingleton<TextManager>.Instance.GetValue(TextType.DetailInfoItem_SetSkill), skill.ShortageEnergy());
			SetLabelAndSprite(stringBuilder.ToString(), SpriteNameCoolTime, Color.white);
			lineNum++;
		}
		else if(skill.TheState == Skill.State.Passive && skill.RemainTurn() > 0)
        {
			// Returning here also skips the death countdown below.
			if(skill.ThePassiveState == Skill.PassiveState.EnermyChange) return;
			stringBuilder.AppendFormat(MonoSingleton<TextManager>.Instance.GetValue(TextType.DetailInfoItem_SetSkill), skill.RemainTurn());

            if (skill.ThePassiveState == Skill.PassiveState.Change)
            {
                SetLabelAndSprite(stringBuilder.ToString(), SpriteNameBuff, colorGreen);
            }
            else
            {
                SetLabelAndSprite(stringBuilder.ToString(), SpriteNameCoolTime, Color.white);
            }
			
            lineNum++;
		}

        // The death countdown always goes into a clone, even when it is the only line.
        if (skill.DieRemainTurn() > 0)
        {
			stringBuilder.Length = 0;
			stringBuilder.AppendFormat(MonoSingleton<TextManager>.Instance.GetValue(TextType.DetailInfoItem_SetSkill), skill.DieRemainTurn());
			CopyGameObject(stringBuilder.ToString(), SpriteNameDuration, colorRed);
			lineNum++;
        }
    }
	
	/// <summary>
	/// Instantiate copies this object together with clones already added, so nested DetailInfoItem
	/// children are destroyed at once to leave a single row before it is used.
	/// </summary>
	void CopyGameObject(string text, string spriteName, Color color)
    {
		GameObject clone = Instantiate<GameObject>(gameObject);
		if (null == clone)
        {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		foreach (DetailInfoItem nested in clone.GetComponentsInChildren<DetailInfoItem>(true))
		{
			if (null != nested && nested.gameObject != clone)
			{
				DestroyImmediate(nested.gameObject);
			}
		}
		
		// Parenting to this item makes the clone's local zero this item's position.
		clone.transform.parent = transform;
		clone.transform.localPosition = Vector3.zero;
		
		DetailInfoItem addDetailInfoItem = clone.GetComponent<DetailInfoItem>();
		if (null == addDetailInfoItem)
        {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		addDetailInfoItem.Init(false, isActingIcon);
		addDetailInfoItem.SetLabelAndSprite(text, spriteName, color);
		// Example: with lineNum 2 the clone's label sits 46.2 above this item's label.
		addDetailInfoItem.TheLabel.transform.localPosition = label.transform.localPosition + (Vector3.up * lineSize * lineNum);
	}
	
	void SetBuff(Identifier identifier)
    {
        Buff[] buffs = identifier.GetComponents<Buff>();
        if (null != buffs)
        {
            foreach (Buff buff in buffs)
            {
				if(buff.TheType.ToString().Contains(BuffExceptName))
				{
					continue;
				}

				stringBuilder.Length = 0;
                stringBuilder.AppendFormat(MonoSingleton<TextManager>.Instance.GetValue(TextType.DetailInfoItem_SetSkill), buff.Live);
				
				Color color = Color.white;
				string spriteName = string.Empty;
				// Types strictly between FastStart and RangeHighlight get the white duration icon;
				// all others get the buff icon, green below Defense_Down and red from it on, so
				// the result follows the enum's order.
				if((int)Buff.Type.FastStart < (int)buff.TheType && (int)buff.TheType < (int)Buff.Type.RangeHighlight)
				{
					spriteName = SpriteNameDuration;
				}
				else
				{
					spriteName = SpriteNameBuff;
                    color = (int)buff.TheType < (int)Buff.Type.Defense_Down ? colorGreen : colorRed;
				}

				// The first line uses this item's own label; later lines go into clones.
				if(0 == lineNum)
                {
                    SetLabelAndSprite(stringBuilder.ToString(), spriteName, color);
				}
				else
                {
					CopyGameObject(stringBuilder.ToString(), spriteName, color);
				}
				
                lineNum++;
            }
        }
    }
    #endregion
    /// <summary>
    /// The label and icon share the same colour and both become visible.
    /// </summary>
    public void SetLabelAndSprite(string text, string spriteName, Color color)
    {
        if(null == label || null == sprite)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        label.text = text;
        label.color = color;
        sprite.spriteName = spriteName;
        sprite.color = color;
        label.gameObject.SetActive(true);
        sprite.gameObject.SetActive(true);
    }

    /// <summary>
    /// Uses the duration icon in white and moves the label down one line on each call.
    /// </summary>
    public void SetDetailItemInfo(string text)
    {
        if (null == label || null == sprite)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
       SetLabelAndSprite(text, SpriteNameDuration, Color.white);
       label.transform.localPosition += Vector3.down * lineSize;

    }
}
