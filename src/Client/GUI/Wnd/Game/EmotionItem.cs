/*
 * Shows one emotion over a unit, either as a sprite or as a text label, and removes it after a
 * fixed time. Init scales the item in from zero, fills the sprite or label from the emotion name,
 * plays the matching voice from the unit's Ability, and finds the UI camera.
 * ComputeLeaderUIPosition maps the unit's world position to UI space and also starts the lifetime.
 * Update then reverses the scale tween after 0.8 seconds and destroys the object 0.8 seconds
 * later. Until ComputeLeaderUIPosition is called, the state stays None and the item remains on
 * screen.
 */
using System;
using UnityEngine;

public class EmotionItem : MonoBehaviour
{
  //  constant
  private const string Prefix = "Game";

  private const string GameObjectNameEmotion = "Emotion";

  /// <summary>
  /// Subtracted from the unit's world x, so -1.0 shifts the item one unit to the right.
  /// </summary>
  private const float ItemOffsetX = -1.0f;
  private const float LabelItemOffsetX = -1.1f;

  //  time to process animation.
  private const float Duration = 0.3f;

  //  time to stay in screen.
  private const float Length = 0.8f;

  //  state of animation.
  private enum State
  {
    None = 0,
    Reverse,
    End,
  }

  //  process time.
  private float lapse = 0.0f;

  //  camera, state to supply animation.
  private Camera uiCamera = null;
  private State state = EmotionItem.State.None;

  private TweenScale tweenScale = null;
  private Ability ability = null;
  private AtlasManager atlasManager = null;

  public EmotionItem()
  {
  }

  /// <summary>
  /// Each lookup that fails logs an error and returns, skipping the tween, content and camera
  /// setup.
  /// </summary>
  public void Init(Identifier theidentifier, EmotionWnd.PrefabType type, string emotionName)
  {
    tweenScale = gameObject.GetComponent<TweenScale>();
    if (tweenScale == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(1);
      return;
    }

    CardInfoManager cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
    if (cardInfoManager == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(2);
      return;
    }

    ability = cardInfoManager.GetAbility(theidentifier.TheType);
    if (ability == null)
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

    tweenScale.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
    // Begin returns the tween it starts, and the field is reassigned to it for the later
    // PlayReverse.
    tweenScale = TweenScale.Begin(tweenScale.gameObject, Duration, new Vector3(1, 1, 1));
    tweenScale.animationCurve = new AnimationCurve(new Keyframe(0, 0.0f, 0, 0), new Keyframe(Duration, 1, 0, 0));

    SetEmotion(type, emotionName);
    AttachCamera();
  }

  /// <summary>
  /// Any other prefab type leaves the item without content.
  /// </summary>
  private void SetEmotion(EmotionWnd.PrefabType type, string emotionName)
  {
    if (type == EmotionWnd.PrefabType.EmotionItem)
    {
      SetSpriteAndPlaySound(emotionName);
    }
    else if (type == EmotionWnd.PrefabType.EmotionLabelItem)
    {
      SetLabel(emotionName);
    }
  }

  private void SetSpriteAndPlaySound(string emotionName)
  {
    if (ability == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(1);
      return;
    }

    UISprite emotionSprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameEmotion, transform);
    if (emotionSprite == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(2);
      return;
    }

    GameObject go = atlasManager.Load(AtlasManager.AtlasType.GameAtlas, true);
    if (go == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(3);
      return;
    }

    UIAtlas atlas = go.GetComponent<UIAtlas>();
    if (atlas == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(4);
      return;
    }

    emotionSprite.atlas = atlas;
    // Cancels the item's own local rotation so that the sprite is drawn without it.
    emotionSprite.transform.localEulerAngles = -gameObject.transform.localEulerAngles;
    emotionSprite.spriteName = Prefix + emotionName;
    emotionSprite.MakePixelPerfect();

    // Only these three names play a voice, and other sprite emotions stay silent.
    if (emotionName.Equals(EmotionWnd.Type.EmotionSmile.ToString()) == true)
    {
      MonoSingleton<SoundManager>.Instance.Play(ability.GetSoundEmotion(Ability.EmotionType.EmotionSmile), 0);
    }
    else if (emotionName.Equals(EmotionWnd.Type.EmotionCry.ToString()) == true)
    {
      MonoSingleton<SoundManager>.Instance.Play(ability.GetSoundEmotion(Ability.EmotionType.EmotionCry), 0);
    }
    else if (emotionName.Equals(EmotionWnd.Type.EmotionAngry.ToString()) == true)
    {
      MonoSingleton<SoundManager>.Instance.Play(ability.GetSoundEmotion(Ability.EmotionType.EmotionAngry), 0);
    }
  }

  private void SetLabel(string emotionName)
  {
    UILabel emotionLabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameEmotion, transform);
    if (emotionLabel == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog();
      return;
    }

    // Enum.Parse throws if emotionName is not a member of EmotionWnd.Type.
    EmotionWnd.Type type = (EmotionWnd.Type)Enum.Parse(typeof(EmotionWnd.Type), emotionName);

    // 이모지의 라벨값 offset 정보가 EmotionWnd.Type 와 enum 번호가 3 틀려서 보정한다
    type -= 3;
    
    // The text key is an offset from EmotionSit; for example, an enum value of 5 becomes 2 and
    // reads the key at EmotionSit plus 2.
    emotionLabel.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.EmotionSit + (int)type);
    emotionLabel.transform.localEulerAngles = -gameObject.transform.localEulerAngles;

    // Only the EmotionHi label plays a voice.
    if (emotionName.Equals(EmotionWnd.Type.EmotionHi.ToString()) == true)
    {
      MonoSingleton<SoundManager>.Instance.Play(ability.GetSoundEmotion(Ability.EmotionType.EmotionHi), 0);
    }
  }

  private void AttachCamera()
  {
    GameObject go = GameObject.Find("UI Root/Camera");
    if (go == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(1);
      return;
    }

    uiCamera = go.GetComponent<Camera>();
    if (uiCamera == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(2);
      return;
    }
  }

  /// <summary>
  /// While the state is None, nothing happens, so the item stays at full size.
  /// </summary>
  private void Update()
  {
    if (state == State.None || tweenScale == null)
    {
      return;
    }

    if (state == State.Reverse)
    {
      ProcessReverse();
    }
    else if (state == State.End)
    {
      ProcessEnd();
    }
  }

  //  time to stay in screen.
  private void ProcessReverse()
  {
    if (Time.time - lapse < EmotionItem.Length)
    {
      return;
    }

    tweenScale.PlayReverse();

    state = State.End;
    lapse = Time.time;
  }

  //  destroy object.
  private void ProcessEnd()
  {
    // Waits Length again, which is longer than the 0.3 second shrink, before destroying.
    if (Time.time - lapse < EmotionItem.Length)
    {
      return;
    }

    state = State.None;

    Destroy(gameObject);
  }

  //  convert real-position of leader to UI-position.
  public Vector3 ComputeLeaderUIPosition(Identifier theIdentifier)
  {
    if (theIdentifier == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog();
      return Vector3.zero;
    }

    lapse = Time.time;
    state = State.Reverse;

    Vector3 position = Vector3.zero;
    // Only x is offset; for example, a leader at x = 2 gives x = 3.
    position = new Vector3(theIdentifier.transform.position.x - ItemOffsetX, theIdentifier.transform.position.y, theIdentifier.transform.position.z);

    return Compute2DPosition(position);
  }

  /// <summary>
  /// Maps a world point to screen space through Camera.main and then into UI space through
  /// uiCamera.
  /// </summary>
  private Vector3 Compute2DPosition(Vector3 targetPosition)
  {
    if (uiCamera == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog();
      return Vector3.zero;
    }

    // Storing the result in a Vector2 drops the screen depth, so ScreenToWorldPoint receives z =
    // 0; the returned z is then forced to 0.
    Vector2 screenPosition = Camera.main.WorldToScreenPoint(targetPosition);
    Vector3 position = uiCamera.ScreenToWorldPoint(screenPosition);

    return new Vector3(position.x, position.y, 0.0f);
  }
}
