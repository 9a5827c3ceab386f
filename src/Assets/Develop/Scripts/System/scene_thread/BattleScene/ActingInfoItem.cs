/*
 * Shows up to three small icons for a unit's move, attack and skill actions. Init must run first:
 * it finds child UISprites named after the Sprite enum and hides them. SetSprite then reveals each
 * icon the unit's Ability and Skill components allow, tints it white when that action's check
 * passes and dark gray otherwise, and slides visible icons left to close the gaps left by hidden
 * ones.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 유닛 행동정보 표시 : 표식전용
/// </summary>
public class ActingInfoItem : MonoBehaviour
{
  private enum Sprite
  {
    SpriteMove = 0,
    SpriteAttack = 1,
    SpriteSkill = 2
  }

  private const string SpriteNameGray = "Gray";

  private const float PositionX = 23f;

  /// <summary>
  /// Filled by Init in Move, Attack, Skill order; SetSprite refuses to run unless all three entries
  /// are present.
  /// </summary>
  private Dictionary<Sprite, UISprite> sprites = new Dictionary<Sprite, UISprite>();
  /// <summary>
  /// Tint for a shown icon whose action check fails.
  /// </summary>
  private Color colorMyBlack = new Color(0.35f, 0.35f, 0.35f);

  public ActingInfoItem()
  {

  }

  public void Init()
  {
    sprites.Clear();

    var _uiSpriteMove = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(Sprite.SpriteMove.ToString(), this.transform);
    if (null == _uiSpriteMove)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.LABEL_MOVE);
      // Returning here leaves the later sprites unregistered and skips the hide loop at the end.
      return;
    }
    sprites.Add(Sprite.SpriteMove, _uiSpriteMove);

    var _uiSpriteAttack = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(Sprite.SpriteAttack.ToString(), this.transform);
    if (null == _uiSpriteAttack)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.LABEL_ATTACK);
      return;
    }
    sprites.Add(Sprite.SpriteAttack, _uiSpriteAttack);

    var _uiSpriteSkill = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(Sprite.SpriteSkill.ToString(), this.transform);
    if (null == _uiSpriteSkill)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.LABEL_SKILL);
      return;
    }
    sprites.Add(Sprite.SpriteSkill, _uiSpriteSkill);

    foreach (var item in sprites)
    {
      item.Value.gameObject.SetActive(false);
    }
  }

  public void SetSprite(Identifier identifer)
  {
    if (
      null == identifer
      || false == sprites.ContainsKey(Sprite.SpriteMove)
      || false == sprites.ContainsKey(Sprite.SpriteAttack)
      || false == sprites.ContainsKey(Sprite.SpriteSkill)
    )
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.PARAMETER1);
      return;
    }

    var _theAbility = identifer.GetComponent<Ability>();
    if (null == _theAbility)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.PARAMETER2);
      return;
    }

    if (_theAbility.Attack > 0)
    {
      SetSpriteActingIcon(Sprite.SpriteAttack, _theAbility.Acting.IsActingType(AbilityActing.ActingType.Attack));
    }

    if (_theAbility.Move > 0)
    {
      SetSpriteActingIcon(Sprite.SpriteMove, _theAbility.Acting.IsActingType(AbilityActing.ActingType.Move));
    }

    var _theSkill = identifer.GetComponent<Skill>();
    if (null != _theSkill)
    {
      // The skill icon appears whenever a Skill component exists, even if it is gray.
      SetSpriteActingIcon(Sprite.SpriteSkill, IsSkillActivation(_theSkill));
    }

    // 실제 표시 위치 조정
    float _theIndex = 0;
    // Each visible icon moves left by PositionX times the number of hidden icons met before it.
    // For example, with Move hidden, Attack and Skill both shift 23 left, and with Move and Attack
    // hidden, Skill shifts 46. The shift adds to the current local position.
    foreach (var current in sprites)
    {
      if (false == current.Value.gameObject.activeSelf)
      {
        _theIndex++;
        continue;
      }

      current.Value.transform.localPosition += Vector3.left * PositionX * _theIndex;
    }
  }

  private void SetSpriteActingIcon(Sprite sprite, bool active)
  {
    if (false == sprites.ContainsKey(sprite))
    {
      MonoSingleton<CLog>.Instance.ErrorLog();
      return;
    }

    // This only ever activates the icon; the bool chooses the tint, not the visibility.
    sprites[sprite].gameObject.SetActive(true);
    sprites[sprite].color = active ? Color.white : colorMyBlack;
  }

  private bool IsSkillActivation(Skill skill)
  {
    // Passive skills always show gray, whatever CanUse would say.
    if (skill.TheState == Skill.State.Passive)
    {
      return false;
    }

    return skill.CanUse();
  }
}
