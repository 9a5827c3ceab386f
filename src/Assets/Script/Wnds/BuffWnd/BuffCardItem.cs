/*
 * Builds one buff card. Init looks up child labels and sprites by their enum member names and
 * caches them in the two dictionaries. SetLabelAndSprite then writes one Buff's turn text, colour,
 * explanation and icon into those widgets. The shared stringBuilder first holds the formatted turn
 * text and is then reused for the icon sprite name that SetSpriteIcon reads. Init must run before
 * SetLabelAndSprite, which logs and returns if the entries it checks are missing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class BuffCardItem : MonoBehaviour
{
    /// <summary>
    /// Member names double as child object names, because Init finds each child by calling ToString
    /// on the member, so renaming a member means renaming the matching child. LabelMAX is only the
    /// loop bound.
    /// </summary>
    private enum Label
    {
        LabelBuff = 0,
        LabelTurn,
        LabelAttackIcon,
        LabelMoveIcon,
        LabelMAX,
    }

    /// <summary>
    /// Looked up by member name like Label; SpriteMAX is only the loop bound.
    /// </summary>
    private enum Sprite
    {
        SpriteIcon = 0,
        SpriteBuff,
        SpriteMagicIcon,
        SpriteMAX,
    }

    private const string SpriteNameSkillIconPrefix = "SkillIcon";
    private const string SpriteNameDuration = "GameIconDurationWhite";
    /// <summary>
    /// Outside the duration range, buff types whose integer value is below this are tinted green
    /// and all others red.
    /// </summary>
    private const int RedColorTypeStart = 33;
    /// <summary>
    /// Stays null if Init could not find it; LoadAtlas then returns null and no icon is set.
    /// </summary>
    private AtlasManager atlasManager;
    private Dictionary<Label, UILabel> labels = new Dictionary<Label, UILabel>();
    private Dictionary<Sprite, UISprite> sprites = new Dictionary<Sprite, UISprite>();
    private Color colorRed = new Color(0.8745f, 0.2392f, 0.2313f);
    private Color colorGreen = new Color(0.1882f, 0.9216f, 0.0f);
    /// <summary>
    /// Reused buffer: it holds the turn text first, then the sprite name that SetSpriteIcon reads.
    /// </summary>
    private StringBuilder stringBuilder = new StringBuilder();

    /// <summary>
    /// Both dictionaries are cleared first so that a repeated Init does not throw on duplicate keys
    /// in Add.
    /// </summary>
    public void Init()
    {
        labels.Clear();
        sprites.Clear();

        for (int i = 0; i < (int)Label.LabelMAX; i++)
        {
            var labelBuff = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(((Label)i).ToString(), transform);

            // Stops at the first missing child, so later labels and all sprites stay uncached.
            if (labelBuff == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(1);
                return;
            }

            labels.Add((Label)i, labelBuff);

            // The attack and move icon labels start hidden; SetLabelAndSprite turns on at most one
            // of them.
            if ((int)Label.LabelAttackIcon <= i)
                labels[(Label)i].gameObject.SetActive(false);
        }

        for (int i = 0; i < (int)Sprite.SpriteMAX; i++)
        {
            var iconBuff = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(((Sprite)i).ToString(), transform);

            if (iconBuff == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }

            sprites.Add((Sprite)i, iconBuff);
        }

        // Both icon sprites start hidden; SetSpriteIcon activates whichever one receives a sprite
        // name.
        sprites[Sprite.SpriteIcon].gameObject.SetActive(false);
        sprites[Sprite.SpriteMagicIcon].gameObject.SetActive(false);
        atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>("AtlasManager");

        if (atlasManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    /// <summary>
    /// Types strictly between ChangeStatusHit and StatusLimitMax switch SpriteBuff to the duration
    /// sprite and keep white. Other types keep their sprite and are coloured by RedColorTypeStart:
    /// a type value of 12 gives green and 40 gives red.
    /// </summary>
    public void SetLabelAndSprite(Buff buff, Identifier identifier)
    {
        if (buff == null ||
            identifier == null ||
            labels.ContainsKey(Label.LabelTurn) == false ||
            labels.ContainsKey(Label.LabelTurn) == false ||
            labels.ContainsKey(Label.LabelBuff) == false ||
            labels.ContainsKey(Label.LabelAttackIcon) == false ||
            labels.ContainsKey(Label.LabelMoveIcon) == false ||
            sprites.ContainsKey(Sprite.SpriteBuff) == false ||
            sprites.ContainsKey(Sprite.SpriteIcon) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Clearing Length reuses the buffer; the localized format receives buff.Live as its only
        // argument.
        stringBuilder.Length = 0;
        stringBuilder.AppendFormat(MonoSingleton<TextManager>.Instance.GetValue(TextType.DetailInfoItem_SetSkill), buff.Live);
        Color theColor = Color.white;

        if ((int)Buff.Type.ChangeStatusHit < (int)buff.TheType &&
            (int)buff.TheType < (int)Buff.Type.StatusLimitMax)
        {
            sprites[Sprite.SpriteBuff].spriteName = SpriteNameDuration;
        }
        else
        {
            theColor = ((int)buff.TheType < RedColorTypeStart) ? colorGreen : colorRed;
        }

        labels[Label.LabelTurn].color = theColor;
        sprites[Sprite.SpriteBuff].color = theColor;
        labels[Label.LabelTurn].text = stringBuilder.ToString();
        labels[Label.LabelBuff].text = buff.GetExplanation();

        // Item attack and move buffs only reveal their icon label. Every other type loads the
        // atlas selected by TheSkillIcon and sets a sprite from it.
        if (buff.TheType == Buff.Type.ItemAttack)
        {
            labels[Label.LabelAttackIcon].gameObject.SetActive(true);
        }
        else if (buff.TheType == Buff.Type.ItemMove)
        {
            labels[Label.LabelMoveIcon].gameObject.SetActive(true);
        }
        else
        {
            UIAtlas atlasIcon = LoadAtlas(buff.TheSkillIcon);

            if (atlasIcon == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }

            // The turn text has already been copied into the label, so the buffer can be cleared
            // and reused for the sprite name.
            stringBuilder.Length = 0;

            // If the atlas holds a sprite named exactly after the buff type, that name goes to the
            // magic icon. Otherwise SpriteIcon gets "SkillIcon" plus the identifier type, or plus
            // the buff type when the identifier type is None.
            if (atlasIcon.GetSprite(buff.TheType.ToString()) != null)
            {
                stringBuilder.Append(buff.TheType);
                SetSpriteIcon(Sprite.SpriteMagicIcon, atlasIcon);
            }
            else
            {
                if (buff.TheIdentifierType != Identifier.Type.None)
                {
                    stringBuilder.Append(SpriteNameSkillIconPrefix + buff.TheIdentifierType);
                }
                else
                {
                    stringBuilder.Append(SpriteNameSkillIconPrefix + buff.TheType);
                }

                SetSpriteIcon(Sprite.SpriteIcon, atlasIcon);
            }
        }
    }

    /// <summary>
    /// Casts the int to AtlasManager.AtlasType and loads that prefab. Returns null when the
    /// manager, the prefab or its UIAtlas is missing, logging only in the last case.
    /// </summary>
    private UIAtlas LoadAtlas(int skillIcon)
    {
        if (atlasManager == null)
        {
            return null;
        }

        GameObject atlasPrefab = atlasManager.Load((AtlasManager.AtlasType)skillIcon, true);

        if (atlasPrefab == null)
        {
            return null;
        }

        UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();

        if (atlas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return atlas;
    }

    /// <summary>
    /// Takes the sprite name from stringBuilder, so callers fill the buffer just before calling.
    /// The widget is activated before its atlas and name are assigned.
    /// </summary>
    private void SetSpriteIcon(Sprite spriteName, UIAtlas atlas)
    {
        if (sprites.ContainsKey(spriteName) == false ||
            atlas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        sprites[spriteName].gameObject.SetActive(true);
        sprites[spriteName].atlas = atlas;
        sprites[spriteName].spriteName = stringBuilder.ToString();
    }
}
