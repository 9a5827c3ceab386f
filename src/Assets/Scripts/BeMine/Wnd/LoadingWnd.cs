/*
 * Controls the loading overlay in two modes. Simple mode spins a circle. Every other mode shows
 * the screen-change view with a text label, the resource circle and the LoadingTip child window.
 * SetLoading stores the mode, resets the counters and text type, and usually calls Show, whose
 * OnShow switches the views and, outside Simple, writes the AI-match wait time derived from the
 * player's rank points. OnUpdate then either rotates the circle or refreshes the label: Matching
 * counts elapsed seconds, and the other label modes show the value set through Percent. OnInit
 * must succeed for the references these steps check.
 */
using UnityEngine;

/// <summary>
/// Load中のWndだよ☆
/// </summary>
public class LoadingWnd : Wnd
{
  #region public
  /// <summary>
  /// Loadingウィンドウの種類だよ☆
  /// </summary>
  public enum LoadingWndType
  {
    /// <summary>簡易Loading表示だよ☆</summary>
    Simple,
    /// <summary>ロビーLoading表示だよ☆</summary>
    LobbyLoading,
    /// <summary>自分のリソースLoading表示だよ☆</summary>
    MyResourceLoading,
    /// <summary>マッチングLoading表示だよ☆</summary>
    Matching,
    /// <summary>相手のリソースLoading表示だよ☆</summary>
    OpponentResourceLoading,
  }
  /// <summary>
  /// スプライトを更新する時間だよ☆
  /// </summary>
  public const float SpriteUpdateTime = 0.1f;
  /// <summary>
  /// 文字の表記を更新する時間
  /// </summary>
  public const float LabelUpdateTime = 1.0f;
  /// <summary>
  /// 回転速度
  /// </summary>
  public const float RotationSpeed = 8;
  /// <summary>
  /// スプライトに使われている名前だよ
  /// </summary>
  const string SpriteName = "CommonLoading";
  #endregion
  #region private
  /// <summary>
  /// ゲームオブジェクト名簡易だよ☆
  /// </summary>
  const string GameObjectNameSimple = "SimpleLoading";
  /// <summary>
  /// ゲームオブジェクト名スクリーンだよ☆
  /// </summary>
  const string GameObjectNameScreen = "ScreenChangeLoading";
  /// <summary>
  /// スプライト名サークルだよ☆
  /// </summary>
  const string SpriteNameCircle = "SpriteCircle";
  /// <summary>
  /// ゲームオブジェクト名リソースサークルだよ☆
  /// </summary>
  const string GameObjectNameResoruceCircle = "ResourceCircle";
  /// <summary>
  /// ラベル名AIだよ☆
  /// </summary>
  const string LabelNameLabelAI = "LabelAI";
  /// <summary>
  /// ラベル名だよ☆
  /// </summary>
  const string LabelNameLabel = "Label";
  /// <summary>
  /// 最小値だよ☆
  /// </summary>
  const int Min = 1;
  /// <summary>
  /// 最大値だよ☆
  /// </summary>
  const int Max = 6;
  #region member
  /// <summary>
  /// LoadingWndタイプだよ☆
  /// </summary>
  LoadingWndType type = LoadingWndType.Simple;
  /// <summary>
  /// UI用ユニットメーカーだよ☆
  /// </summary>
  UIUnitMaker uiUnitMaker = null;
  /// <summary>
  /// 経過時間だよ☆
  /// </summary>
  int runTime = 0;
  /// <summary>
  /// パーセンテージ☆
  /// </summary>
  int percent = 0;
  /// <summary>
  /// ラベルのループ時間☆
  /// </summary>
  float labelLapse = 0.0f;
  /// <summary>
  /// ラベル☆
  /// </summary>
  UILabel label = null;
  /// <summary>
  /// 種類がSimpleのゲームオブジェクト☆
  /// </summary>
  GameObject gameObjectSimple = null;
  /// <summary>
  /// 種類がScreenChangeのゲームオブジェクト☆
  /// </summary>
  GameObject gameObjectScreen = null;
  /// <summary>
  /// ユーザーマネージャー☆
  /// </summary>
  UserManager userManager = null;
  /// <summary>
  /// ゲーム選択ウィンドウ☆
  /// </summary>
  DeckSelectWnd deckSelectWnd = null;
  /// <summary>
  /// AI対戦のラベル☆
  /// </summary>
  UILabel labelAI = null;
  /// <summary>
  /// タイトルウィンドウ☆
  /// </summary>
  TitleWnd titleWnd = null;
  /// <summary>
  /// エフェクトマネージャー☆
  /// </summary>
  EffectManager effectManager = null;
  /// <summary>
  /// リソースサークルのゲームオブジェクト☆
  /// </summary>
  GameObject gameObjectResourceCircle = null;
  /// <summary>
  /// This is the circle inside SimpleLoading that UpdateSimple rotates every frame.
  /// </summary>
  GameObject gameObjectSimpleCircle = null;
  /// <summary>
  /// 使う文字の種類だよ☆
  /// </summary>
  TextType textType = TextType.LoadingWnd_SetLabel01;
  /// <summary>
  /// AI対戦待機時間のXML☆
  /// </summary>
  XmlAIMatchManager xmlAIMatchManager = new XmlAIMatchManager();
  #endregion

  /// <summary>
  /// パーセンテージだよ☆
  /// </summary>
  public int Percent
  {
    set
    {
      // Negative values are ignored and the previous percent stays. Values over 100 are clamped,
      // so 150 becomes 100.
      if(value < 0)
      {
        return;
      }
      
      percent = value;
      if(percent > 100)
      {
        percent = 100;
      }
    }
  }
  /// <summary>
  /// 種類を設定するよ☆
  /// </summary>
  public override void SetType()
  {
    wndType = WndType.Loading;
  }
  /// <summary>
  /// 初期化だよ☆
  /// </summary>
  protected override void OnInit()
  {
    // Lookups stop at the first failure. Because InitUILabelSetter runs near the end, a failure
    // earlier means neither the label setter nor effectManager gets set up.
    uiUnitMaker = UtilManager.Instance.FindComponent<UIUnitMaker>("UIUnitMaker");
    if(uiUnitMaker == null)
    {
      CLog.Instance.ErrorLog(1);
      return;
    }
    userManager = UtilManager.Instance.FindComponent<UserManager>("UserManager");
    if(userManager == null)
    {
      CLog.Instance.ErrorLog(2);
      return;
    }
    UIPanel panel = GetComponentInChildren<UIPanel>();
    if(panel == null)
    {
      CLog.Instance.ErrorLog(3);
      return;
    }
    Transform simpleTransform = panel.transform.FindChild(GameObjectNameSimple);
    if(simpleTransform == null)
    {
      CLog.Instance.ErrorLog(4);
      return;
    }
    gameObjectSimple = simpleTransform.gameObject;
    Transform screenTransform = panel.transform.FindChild(GameObjectNameScreen);
    if(screenTransform == null)
    {
      CLog.Instance.ErrorLog(5);
      return;
    }
    gameObjectScreen = screenTransform.gameObject;
    labelAI = UtilManager.Instance.GetChild<UILabel>(LoadingWnd.LabelNameLabelAI, screenTransform);
    label = UtilManager.Instance.GetChild<UILabel>(LoadingWnd.LabelNameLabel, screenTransform);
    Transform circle = simpleTransform.FindChild(LoadingWnd.SpriteNameCircle);
    if(circle == null)
    {
      CLog.Instance.ErrorLog(6);
      return;
    }
    gameObjectSimpleCircle = circle.gameObject;
    LoadingCircle resourceCircle = UtilManager.Instance.GetChild<LoadingCircle>(LoadingWnd.GameObjectNameResoruceCircle, panel.transform);
    if(resourceCircle == null)
    {
      CLog.Instance.ErrorLog(7);
      return;
    }
    // The resource circle is given this window's panel before its GameObject reference is stored.
    resourceCircle.SetPanel(panel);
    gameObjectResourceCircle = resourceCircle.gameObject;
    deckSelectWnd = FindChild(WndType.DeckSelect) as DeckSelectWnd;
    if(deckSelectWnd == null)
    {
      CLog.Instance.ErrorLog(8);
      return;
    }
    TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
    if(topWnd == null)
    {
      CLog.Instance.ErrorLog(9);
      return;
    }
    titleWnd = topWnd.Find(WndType.Title) as TitleWnd;
    if(titleWnd == null)
    {
      CLog.Instance.ErrorLog(10);
      return;
    }
    //Loading変更時は最初にこのメソッドが呼ばれるので変更の際はここを変更してください☆
    InitUILabelSetter();
    effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
    if(effectManager == null)
    {
      CLog.Instance.ErrorLog(11);
      return;
    }
  }
  /// <summary>
  /// 最初に呼ばれるメソッドだよ☆
  /// </summary>
  protected override void InitUILabelSetter()
  {
    // These paths are relative to this window and are paired with text types. OnShow applies them
    // through SetUILabelText, including the label of LoadingTipWnd's back button.
    uiLabelSetter.Init(transform);
    uiLabelSetter.AddLabelPathAndTextType("DeckSelectWnd/SpriteGameDeck/Label", TextType.LoadingWnd_InitUILabelSetter02);
    uiLabelSetter.AddLabelPathAndTextType("LoadingTipWnd/Panel/ButtonBack/Label", TextType.LoadingWnd_InitUILabelSetter03);
  }
  /// <summary>
  /// 更新だよ☆
  /// </summary>
  protected override void OnUpdate()
  {
    if(type == LoadingWndType.Simple)
    {
      UpdateSimple();
    }
    else
    {
      UpdateLabel();
    }
  }
  /// <summary>
  /// 簡易Loadingを更新するよ☆
  /// </summary>
  void UpdateSimple()
  {
    if(gameObjectSimpleCircle == null)
    {
      return;
    }
    // The angle changes by a fixed 8 degrees per frame, not per second, so the speed depends on
    // frame rate: about 480 degrees per second at 60 fps.
    gameObjectSimpleCircle.transform.eulerAngles -= Vector3.forward * LoadingWnd.RotationSpeed;
  }
  /// <summary>
  /// ラベルのLoadingを更新するよ☆
  /// </summary>
  void UpdateLabel()
  {
    if(type == LoadingWndType.Matching)
    {
      // The label changes once per LabelUpdateTime and shows 0, 1, 2 and so on. Reset doesn't
      // touch labelLapse, so the first update after a Reset can fire at once.
      if(Time.time - labelLapse < LoadingWnd.LabelUpdateTime)
      {
        return;
      }
      SetLabel(runTime);
      runTime++;
      labelLapse = Time.time;
    }
    else
    {
      // Non-Matching label modes rewrite the text every frame from the value set through Percent.
      SetLabel(percent);
    }
  }
  /// <summary>
  /// ラベルを設定するよ☆
  /// </summary>
  /// <param name="value">値だよ☆</param>
  void SetLabel(int value)
  {
    if(label == null)
    {
      return;
    }
    // The text for textType is used as a format string, and its {0} is replaced with value.
    label.text = string.Format(TextManager.Instance.GetValue(textType), value);
  }
  /// <summary>
  /// Hideのタイミングで呼ばれるよ☆
  /// </summary>
  protected override void OnHide()
  {
    base.OnHide();
    // Hiding this window also hides the DeckSelect child. ShowGameDeck shows it again.
    HideChild(WndType.DeckSelect);
  }
  /// <summary>
  /// Showのタイミングで呼ばれるよ☆
  /// </summary>
  protected override void OnShow()
  {
    if(gameObjectSimple == null ||
       gameObjectScreen == null)
    {
      return;
    }
    // The registered texts are reapplied on every show.
    uiLabelSetter.SetUILabelText();
    if(type == LoadingWndType.Simple)
    {
      gameObjectSimple.SetActive(true);
      gameObjectScreen.SetActive(false);
      HideChild(WndType.LoadingTip);
      gameObjectResourceCircle.SetActive(false);
    }
    else
    {
      gameObjectSimple.SetActive(false);
      gameObjectScreen.SetActive(true);
      ShowChild(WndType.LoadingTip);
      gameObjectResourceCircle.SetActive(true);
      // The AI wait time is written only in the screen-change modes.
      SetWaitSecond();
    }
  }
  /// <summary>
  /// AI対戦のLoadingに必要な待機秒を設定するよ☆
  /// </summary>
  void SetWaitSecond()
  {
    UILabel label = UtilManager.Instance.GetChild<UILabel>("PanelBusy/ScreenChangeLoading/LabelAI", transform);
    if(label == null ||
       userManager == null)
    {
      CLog.Instance.ErrorLog();
      return;
    }
    xmlAIMatchManager.Load();
    // The XML is reloaded on each show. The wait seconds come from the player's rank points.
    label.text = string.Format(TextManager.Instance.GetValue(TextType.LoadingWnd_InitUILabelSetter01), xmlAIMatchManager.WaitSecond(userManager.Rank.Point(userManager.MyAccount)));
  }
  /// <summary>
  /// ロード時に行うメソッドだよ☆
  /// </summary>
  /// <param name="theType">LoadingWndの種類</param>
  /// <param name="theTextType">TextTypeの種類</param>
  /// <param name="changeTip">チップスの変更だよ☆</param>
  public void SetLoading(LoadingWndType theType, TextType theTextType, bool changeTip)
  {
    // labelAI is required for every mode, Simple included. Without it the type stays unchanged.
    if(labelAI == null)
    {
      CLog.Instance.ErrorLog();
      return;
    }
    type = theType;
    if(type == LoadingWndType.Simple)
    {
      labelAI.gameObject.SetActive(false);
      // Simple mode shows at once without Reset, so textType and the counters keep their previous
      // values.
      Show();
      return;
    }
    else if(type == LoadingWndType.LobbyLoading)
    {
      labelAI.gameObject.SetActive(false);
    }
    else if(type == LoadingWndType.MyResourceLoading)
    {
      labelAI.gameObject.SetActive(false);
    }
    else if(type == LoadingWndType.Matching)
    {
      // The AI label is visible only in Matching mode.
      labelAI.gameObject.SetActive(true);
    }
    else if(type == LoadingWndType.OpponentResourceLoading)
    {
      labelAI.gameObject.SetActive(false);
    }
    // When changeTip is false, Show is not called, so OnShow does not run and the visible views
    // stay as they are. The new type still changes what OnUpdate does from the next frame.
    if(changeTip == false)
    {
      Reset(theTextType);
      return;
    }
    Reset(theTextType);
    Show();
  }
  /// <summary>
  /// リセットするよ☆
  /// </summary>
  void Reset(TextType theTextType)
  {
    runTime = 0;
    percent = 0;
    textType = theTextType;
    // The label is written right away so the previous count or percent isn't shown.
    SetLabel(0);
  }
  /// <summary>
  /// 隠していたゲームデッキ選択型を表示するよ☆
  /// </summary>
  public void ShowGameDeck()
  {
    if(deckSelectWnd == null)
    {
      return;
    }
    // This brings back the DeckSelect child that OnHide hid.
    ShowChild(WndType.DeckSelect);
  }
  #endregion
}
