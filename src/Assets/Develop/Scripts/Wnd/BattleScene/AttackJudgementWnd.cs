/*
 * Spawns floating battle numbers over units and removes them as their animations finish.
 * CreateLabel picks a layout from the label kind and value, then instantiates the matching prefab
 * under this window at the screen spot of a world position. It records each spawned object with
 * its label kind in indicators. Each OnUpdate reads every recorded object's layer-0 animator time,
 * starts a reverse alpha tween near the end and destroys the object once the animation completes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 공격시 표시되는 정보
/// </summary>
public class AttackJudgementWnd : Wnd
{
  /// <summary>
  /// Pairs a spawned object with its label kind. The kind's name is also the child path used to
  /// find that object's UILabel, Animator and TweenAlpha.
  /// </summary>
  public class IndicatorInfo
  {
    private GameObject theGameObject;
    private Label theLabel;

    public IndicatorInfo()
    {
    }

    public GameObject TheGameObject
    {
      set
      {
        theGameObject = value;
      }
      get
      {
        return theGameObject;
      }
    }

    public Label TheLabel
    {
      set
      {
        theLabel = value;
      }
      get
      {
        return theLabel;
      }
    }
  }

  public enum Label
  {
    LabelDamage = 0,
    LabelHealth = 1,
    LabelAttack = 2,
    LabelMove = 3,
    LabelNegative = 4
  }

  private const float OffsetX = 30f;

  private Camera uiCamera;
  /// <summary>
  /// Live indicators, appended by CreateLabel and removed one per frame at most by
  /// DestroyIndicator.
  /// </summary>
  private List<IndicatorInfo> indicators = new List<IndicatorInfo>();

  public AttackJudgementWnd()
  {
  }

  public override void SetType()
  {
    wndType = WndType.AttackJudgement;
  }

  protected override void OnInit()
  {
    AttachCamera();
  }

  private void AttachCamera()
  {
    uiCamera = MonoSingleton<UtilManager>.Instance.FindComponent<Camera>("UICamera");
    if (null == uiCamera)
    {
      MonoSingleton<CLog>.Instance.ErrorLog();
      return;
    }
  }

  public void CreateLabel(Label currentLabel, Vector3 targetPosition, int damage, string text, float spacing = 0.0f)
  {
    // Damage labels show the bare number and ignore text.
    if (currentLabel == Label.LabelDamage)
    {
      CreateLabel(currentLabel, targetPosition, damage.ToString(), spacing);
      return;
    }

    // 음수가 아니면 텍스트와 수치 표시
    if (damage > -1)
    {
      // For example, text "+" with damage 3 shows "+3".
      CreateLabel(currentLabel, targetPosition, text + damage.ToString(), spacing);
      return;
    }

    // 아이콘과 감산
    if (damage < 1)
    {
      // Negative values go here, showing the kind's icon label next to a separate negative number.
      CreateIconAndNegativeLabel(currentLabel, targetPosition, damage, spacing);
      return;
    }

    MonoSingleton<CLog>.Instance.ErrorLog();
  }

  private IndicatorInfo CreateLabel(Label currentLabel, Vector3 targetPosition, string text, float spacing)
  {
    // GetIndex gives each kind the same integer as its enum value and -1 for anything else, so the
    // prefab order must follow the enum order.
    var _theLabel = GetPrefab(GetIndex(currentLabel));
    if (null == _theLabel)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.PARAMETER1);
      return null;
    }

    var _theGameObject = NGUITools.AddChild(gameObject, _theLabel);
    if (null == _theGameObject) return null;

    // 좌표 계산
    _theGameObject.transform.position = ComputeUIPosition(targetPosition);

    var _theUILabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(currentLabel.ToString(), _theGameObject.transform);
    if (null == _theUILabel)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.PARAMETER2);
      Destroy(_theGameObject);
      return null;
    }
    _theUILabel.text = text;
    // Stacks labels vertically, with spacing counted in label heights: a label 30 units tall with
    // spacing 1.5 rises 45 local units.
    _theGameObject.transform.localPosition += Vector3.up * _theUILabel.height * spacing;

    IndicatorInfo _indicator = new IndicatorInfo();
    _indicator.TheGameObject = _theGameObject;
    _indicator.TheLabel = currentLabel;

    MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(_theGameObject.transform);
    // Only fully built labels are registered, so a failed spawn never reaches OnUpdate.
    indicators.Add(_indicator);

    return _indicator;
  }

  private int GetIndex(Label currentLabel)
  {
    if (currentLabel == Label.LabelDamage)
    {
      return 0;
    }
    else if (currentLabel == Label.LabelHealth)
    {
      return 1;
    }
    else if (currentLabel == Label.LabelAttack)
    {
      return 2;
    }
    else if (currentLabel == Label.LabelMove)
    {
      return 3;
    }
    else if (currentLabel == Label.LabelNegative)
    {
      return 4;
    }

    return -1;
  }

  private Vector3 ComputeUIPosition(Vector3 targetPosition)
  {
    // Projects through the main camera to screen pixels, then back into the UI camera's world
    // space. The Vector2 casts drop depth, so the label sits at z 0. This needs uiCamera from
    // OnInit.
    Vector2 _position = (Vector2)Camera.main.WorldToScreenPoint(targetPosition);
    _position = (Vector2)uiCamera.ScreenToWorldPoint(_position);

    return new Vector3(_position.x, _position.y, 0.0f);
  }

  private void CreateIconAndNegativeLabel(Label currentLabel, Vector3 targetPosition, int damage, float spacing)
  {
    string _text = damage.ToString();
    // A negative value's ToString already begins with a minus, so only zero needs one added.
    if (damage == 0)
    {
      _text = "-" + _text;
    }

    var indicator = CreateLabel(Label.LabelNegative, targetPosition, _text, spacing);
    if (null == indicator)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.PARAMETER1);
      return;
    }

    // The number sits OffsetX right of the target point and the icon label, whose text is "@",
    // sits OffsetX left, so the two are 60 units apart at the same height.
    indicator.TheGameObject.transform.localPosition += Vector3.right * OffsetX;
    var _theIndicator = CreateLabel(currentLabel, targetPosition, "@", spacing);
    if (null == _theIndicator)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.PARAMETER2);
      return;
    }
    _theIndicator.TheGameObject.transform.localPosition += Vector3.left * OffsetX;
  }

  protected override void OnShow()
  {
    // Clears label objects left under the window whenever it is shown again.
    NGUITools.DestroyChildren(transform);
  }

  protected override void OnUpdate()
  {
    foreach (var current in indicators)
    {
      if (null == current.TheGameObject)
      {
        MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.PARAMETER1);
        continue;
      }

      var _theAnimator = MonoSingleton<UtilManager>.Instance.GetChild<Animator>(current.TheLabel.ToString(), current.TheGameObject.transform);
      if (null == _theAnimator)
      {
        MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.PARAMETER2);
        continue;
      }

      FadeOut(current, _theAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime);

      // Removing from indicators inside the foreach would break the enumerator, so the loop stops
      // after one removal. Other finished indicators are handled on later frames.
      if (DestroyIndicator(current, _theAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime))
        break;
    }
  }

  private void FadeOut(IndicatorInfo currentInfo, float theNormalizedTime)
  {
    if (null == currentInfo)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.PARAMETER1);
      return;
    }

    if (null == currentInfo.TheGameObject)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.PARAMETER2);
      return;
    }

    // Fading starts once the animation is 90% through.
    if (theNormalizedTime < 0.9f)
    {
      return;
    }

    var _theTween = MonoSingleton<UtilManager>.Instance.GetChild<TweenAlpha>(currentInfo.TheLabel.ToString(), currentInfo.TheGameObject.transform);
    if (null == _theTween)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.PARAMETER3);
      return;
    }

    // Only a fully shown tween is reversed. Once it starts fading, its factor drops below 1, so
    // later frames leave it alone.
    if (_theTween.tweenFactor != 1.0f)
    {
      return;
    }

    _theTween.PlayReverse();
  }

  private bool DestroyIndicator(IndicatorInfo currentInfo, float theNormalizedTime)
  {
    if (null == currentInfo)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.PARAMETER1);
      return false;
    }

    if (null == currentInfo.TheGameObject)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.PARAMETER2);
      return false;
    }

    // The object is destroyed once the animation reaches or passes its end.
    if (theNormalizedTime < 1.0f)
    {
      return false;
    }

    indicators.Remove(currentInfo);
    Destroy(currentInfo.TheGameObject);

    return true;
  }

  public void Clear()
  {
    // Forgets the indicators without destroying their objects, so OnUpdate no longer fades or
    // removes them.
    indicators.Clear();
  }
}
