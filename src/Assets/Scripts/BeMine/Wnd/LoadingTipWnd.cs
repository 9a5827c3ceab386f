/*
 * Shows a randomly chosen loading tip, made of a sprite, an explanation line and extra labels
 * described by that tip's XML data. Each time the window is shown, SetTipLabelAndSprite clears the
 * labels from the last show, picks a tip and rebuilds everything from its XML. On each frame
 * OnUpdateTip sets whether the cancel button is visible: it is always hidden during the tutorial,
 * and otherwise follows ShowButton. For tips with several sprites, OnUpdateTip also cycles through
 * the sprite frames on a timer. The AI button sends ClientAIStart and the cancel or back button
 * sends ClientLeave through SendActionManager. OnInit must resolve the UI parts and managers
 * first, and every later step returns early if a field it needs is still null.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// Load中のWndだよ☆
/// </summary>
public class LoadingTipWnd : Wnd
{
  #region private

  /// <summary>
  /// GameObject名ラベル表示名だよ☆
  /// </summary>
  const string GameObjectNameLabelExplanation = "LabelExplanation";
  /// <summary>
  /// GameObject名ラベルが入っている名前だよ☆
  /// </summary>
  const string GameObjectNameLabels = "Labels";
  /// <summary>
  /// ゲームオブジェクト名シンボル表示名だよ☆
  /// </summary>
  const string GameObjectNameSymbol = "LabelSymbol";
  /// <summary>
  /// 該当のスプライト名だよ☆
  /// </summary>
  const string SpriteNameSpriteTip = "Panel/SpriteTip";
  /// <summary>
  /// ボタン名キャンセル表示名だよ☆
  /// </summary>
  const string ButtonNameCancel = "ButtonBack";
  /// <summary>
  /// ボタン名AI表示名だよ☆
  /// </summary>
  const string ButtonNameAI = "ButtonAI";
  /// <summary>
  /// 該当のパネル名だよ☆
  /// </summary>
  const string PanelNameAI = "PanelButtonAI";
  #region member
  /// <summary>
  /// ラベル生成時間だよ☆
  /// </summary>
  float lapse = 0.0f;
  /// <summary>
  /// 3秒たったかどうか表示☆
  /// </summary>
  bool showButton = false;
  /// <summary>
  /// スプライトだよ☆
  /// </summary>
  UISprite sprite = null;
  /// <summary>
  /// ラベル説明だよ☆
  /// </summary>
  UILabel labelExplanation = null;
  /// <summary>
  /// ラベルシンボルだよ☆
  /// </summary>
  UILabel labelSymbol = null;
  /// <summary>
  /// ラベルズの変形だよ☆
  /// </summary>
  Transform transformLabels = null;
  /// <summary>
  /// ボタンAIだよ☆
  /// </summary>
  UIButton buttonAI = null;
  /// <summary>
  /// ボタンキャンセルだよ☆
  /// </summary>
  UIButton buttonCancel = null;
  /// <summary>
  /// ローディングの表示するチップのXMLの情報だよ☆
  /// </summary>
  XmlTip xml = null;
  /// <summary>
  /// ローディングの表示するチップのXMLマネージャーだよ☆
  /// </summary>
  XmlTipManager xmlTipManager = null;
  /// <summary>
  /// 今どのスプライトかの数字だよ☆
  /// </summary>
  int spriteNumber = 1;
  /// <summary>
  /// 送信アクションマネージャーだよ☆
  /// </summary>
  SendActionManager sendActionManager = null;
  /// <summary>
  /// アトラスマネージャーだよ☆
  /// </summary>
  AtlasManager atlasManager = null;
  /// <summary>
  /// ユーザーマネージャーだよ☆
  /// </summary>
  UserManager userManager = null;
  /// <summary>
  /// ステージマネージャーだよ☆
  /// </summary>
  StageManager stageManager = null;
  /// <summary>
  /// チップタイプだよ☆
  /// </summary>
  TipType tipType = TipType.Tip01;
  /// <summary>
  /// 文字列宣言するよ☆
  /// </summary>
  private StringBuilder stringbuilider = new StringBuilder();
  /// <summary>
  /// プレハブタイプだよ☆
  /// </summary>
  enum PrefabType
  {
    /// <summary>ラベル追加だよ☆</summary>
    LabelItem,
  }
  #endregion
  #endregion

  #region public
  /// <summary>
  /// チップタイプだよ☆
  /// </summary>
  public enum TipType
  {
    /// <summary>Tip01だよ☆</summary>
    Tip01 = 1,
    /// <summary>Tip02だよ☆</summary>
    Tip02 = 2,
    /// <summary>Tip03だよ☆</summary>
    Tip03 = 3,
    /// <summary>Tip04だよ☆</summary>
    Tip04 = 4,
    /// <summary>Tip05だよ☆</summary>
    Tip05 = 5,
    /// <summary>Tip06だよ☆</summary>
    Tip06 = 6,
    /// <summary>Tip07だよ☆</summary>
    Tip07 = 7,
    /// <summary>Tip08だよ☆</summary>
    Tip08 = 8,
    /// <summary>Tip09だよ☆</summary>
    Tip09 = 9,
    /// <summary>Tip10だよ☆</summary>
    Tip10 = 10,
    /// <summary>Tip11だよ☆</summary>
    Tip11 = 11,
    /// <summary>Tip12だよ☆</summary>
    Tip12 = 12,
    /// <summary>Tip13だよ☆</summary>
    Tip13 = 13,
    /// <summary>Tip14だよ☆</summary>
    Tip14 = 14,
    /// <summary>最大値だよ☆</summary>
    MAX = 15,
  }
  /// <summary>
  /// 3秒たったかどうかだよ☆
  /// </summary>
  public bool ShowButton
  {
    // There is only a setter. OnUpdateTip reads the value every frame, so a change shows up on the
    // next update unless the player is in the tutorial.
    set { showButton = value; }
  }
  /// <summary>
  /// 型を設定だよ☆
  /// </summary>
  public override void SetType()
  {
    wndType = WndType.LoadingTip;
  }
  /// <summary>
  /// 初期化だよ☆
  /// </summary>
  protected override void OnInit()
  {
    // OnClick compares against this name so the device back key can cancel, but only while the
    // cancel button is visible.
    backButtonName = "backButton";
    // The lookups below run in order and stop at the first failure, leaving the later fields null.
    // The numbers passed to ErrorLog tell which step failed.
    UIPanel panel = GetComponentInChildren<UIPanel>();
    if(panel == null)
    {
      CLog.Instance.ErrorLog(1);
      return;
    }
    sprite = UtilManager.Instance.GetChild<UISprite>(SpriteNameSpriteTip, transform);
    if(sprite == null)
    {
      CLog.Instance.ErrorLog(2);
      return;
    }
    transformLabels = panel.transform.FindChild(GameObjectNameLabels);
    if(transformLabels == null)
    {
      CLog.Instance.ErrorLog(3);
      return;
    }
    xmlTipManager = UtilManager.Instance.FindComponent<XmlTipManager>("XmlTipManager");
    if(xmlTipManager == null)
    {
      CLog.Instance.ErrorLog(4);
      return;
    }
    // This is the first UIButton that GetComponentInChildren finds under the panel, so it depends
    // on hierarchy order, not on ButtonNameAI.
    buttonAI = panel.transform.transform.GetComponentInChildren<UIButton>();
    if(buttonAI == null)
    {
      CLog.Instance.ErrorLog(5);
      return;
    }
    buttonAI.gameObject.SetActive(false);
    sendActionManager = UtilManager.Instance.FindComponent<SendActionManager>("SendActionManager");
    if(sendActionManager == null)
    {
      CLog.Instance.ErrorLog(6);
      return;
    }
    atlasManager = UtilManager.Instance.FindComponent<AtlasManager>("AtlasManager");
    if(atlasManager == null)
    {
      CLog.Instance.ErrorLog(7);
      return;
    }
    labelExplanation = UtilManager.Instance.GetChild<UILabel>(LoadingTipWnd.GameObjectNameLabelExplanation, panel.transform);
    if(labelExplanation == null)
    {
      CLog.Instance.ErrorLog(8);
      return;
    }
    // labelSymbol and buttonCancel are not checked here. SetLabelExplanation, OnShow and
    // OnUpdateTip check them before use.
    labelSymbol = UtilManager.Instance.GetChild<UILabel>(LoadingTipWnd.GameObjectNameSymbol, labelExplanation.transform);
    buttonCancel = UtilManager.Instance.GetChild<UIButton>(ButtonNameCancel, panel.transform);
    userManager = UtilManager.Instance.FindComponent<UserManager>("UserManager");
    if(userManager == null)
    {
      CLog.Instance.ErrorLog(9);
      return;
    }
    stageManager = UtilManager.Instance.FindComponent<StageManager>("StageManager");
    if(stageManager == null)
    {
      CLog.Instance.ErrorLog(10);
      return;
    }
  }
  /// <summary>
  /// クリック時の動作だよ☆
  /// </summary>
  /// <param name="buttonName">ボタンの名前</param>
  /// <param name="gameObject">ゲームオブジェクト</param>
  public override void OnClick(string buttonName, GameObject gameObject)
  {
    if(buttonName.Equals(ButtonNameAI))
    {
      if(buttonAI == null)
      {
        return;
      }
      SoundManager.Instance.Play(Sound.Type.CommonClick);
      // The button is deactivated before sending, so another click finds it inactive and nothing
      // is sent twice.
      buttonAI.gameObject.SetActive(false);
      Send(ClientPacketID.ClientAIStart);
    }
    else if(buttonName.Equals(backButtonName) == true && buttonCancel.gameObject.activeSelf == true)
    {
      // The back key cancels only while the cancel button is active. During the tutorial, or
      // before ShowButton is set, it does nothing here.
      CancelGame();
    }
    else if(buttonName.Equals(ButtonNameCancel) == true)
    {
      CancelGame();
    }
  }
  /// <summary>
  /// 更新するよ☆
  /// </summary>
  protected override void OnUpdate()
  {
    OnUpdateTip();
  }
  /// <summary>
  /// Lapseを設定だよ☆
  /// </summary>
  protected override void OnShow()
  {
    if(buttonAI == null ||
       buttonCancel == null ||
       userManager == null ||
       stageManager == null)
    {
      return;
    }
    // A new tip is chosen on every show. Both buttons then start hidden, and the next OnUpdateTip
    // brings the cancel button back according to showButton and the tutorial check.
    SetTipLabelAndSprite();
    buttonAI.gameObject.SetActive(false);
    buttonCancel.gameObject.SetActive(false);
  }
  /// <summary>
  /// ローディングの表示するチップのラベルを設定だよ☆
  /// </summary>
  void SetTipLabelAndSprite()
  {
    if(transformLabels == null)
    {
      return;
    }
    // This removes the labels that AddLabelItem created on the previous show, so they don't pile
    // up.
    NGUITools.DestroyChildren(transformLabels);
    spriteNumber = 1;
    // Random.Range with int arguments excludes the upper bound. The result is 1 to 14 (Tip01 to
    // Tip14), and MAX is never picked.
    tipType = (TipType)UnityEngine.Random.Range(1, (int)LoadingTipWnd.TipType.MAX);
    LoadXml(tipType);
    SetSprite(tipType);
    SetLabelExplanation();
    SetLabels();
    // Setting lapse last gives the first sprite frame a full spriteTipLength before OnUpdateTip
    // advances it.
    lapse = Time.time;
  }
  /// <summary>
  /// XMLをロードするよ☆
  /// </summary>
  /// <param name="type">ロードするタイプ</param>
  void LoadXml(TipType type)
  {
    if(xmlTipManager == null)
    {
      return;
    }
    // The key is the enum name, for example "Tip05". If the load fails, xml is null and SetSprite,
    // SetLabelExplanation and SetLabels all skip.
    xml = xmlTipManager.Load(type.ToString());
    if(xml == null)
    {
      CLog.Instance.ErrorLog();
      return;
    }
  }
  /// <summary>
  /// スプライトを設定だよ☆
  /// </summary>
  /// <param name="type">ローディングの表示するチップのタイプ</param>
  void SetSprite(TipType type)
  {
    if(atlasManager == null ||
       sprite == null ||
       xml == null)
    {
      return;
    }
    GameObject atlasGameObject = atlasManager.Load((AtlasManager.AtlasType)xml.atlasType, true);
    if(atlasGameObject == null)
    {
      CLog.Instance.ErrorLog(1);
      return;
    }
    UIAtlas atlas = atlasGameObject.GetComponent<UIAtlas>();
    if(atlas == null)
    {
      CLog.Instance.ErrorLog(2);
      return;
    }
    sprite.atlas = atlas;
    // The atlas must be assigned first, because SetSpriteName looks up the frame name in
    // sprite.atlas.
    SetSpriteName(type);
  }
  /// <summary>
  /// ラベル説明を設定だよ☆
  /// </summary>
  void SetLabelExplanation()
  {
    if(xml == null ||
       labelExplanation == null ||
       labelSymbol == null)
    {
      return;
    }
    // The XML stores the TextType member name as a string. Enum.Parse throws if no member matches
    // it.
    labelExplanation.text = TextManager.Instance.GetValue((TextType)System.Enum.Parse(typeof(TextType), (string)xml.textTypeExplanation));
    // This puts the symbol just left of the centred explanation. For example, an explanation 200
    // wide and a symbol 40 wide gives x = -100 - 20 = -120, using integer division.
    labelSymbol.transform.localPosition = new Vector3((-labelExplanation.width / 2) - (labelSymbol.width / 2), 0, 0);
  }
  /// <summary>
  /// ラベルを設定だよ☆
  /// </summary>
  void SetLabels()
  {
    if(xml == null)
    {
      return;
    }
    // One label is created for each text entry. A failure ends the loop and keeps the labels
    // already made.
    foreach(var info in xml.textInfos)
    {
      GameObject labelObject = AddLabelItem();
      if(labelObject == null)
      {
        return;
      }
      labelObject.transform.localPosition = info.position;
      UILabel label = labelObject.GetComponent<UILabel>();
      if(label == null)
      {
        CLog.Instance.ErrorLog();
        return;
      }
      label.color = info.color;
      label.text = TextManager.Instance.GetValue((TextType)System.Enum.Parse(typeof(TextType), info.textType));
      label.TheFontType = (FontManager.FontType)info.fontType;
      label.fontSize = info.fontSize;
      // A fixed, left-aligned, shrinking box is used only when both size values are non-zero.
      // Otherwise the label keeps the prefab's sizing.
      if(info.size.x != 0 && info.size.y != 0)
      {
        label.overflowMethod = UILabel.Overflow.ShrinkContent;
        label.alignment = NGUIText.Alignment.Left;
        label.width = (int)info.size.x;
        label.height = (int)info.size.y;
      }
      UtilManager.Instance.SetFontAndAtlas(labelObject.transform);
    }
  }
  /// <summary>
  /// ラベルを増やすよ☆
  /// </summary>
  GameObject AddLabelItem()
  {
    if(transformLabels == null)
    {
      return null;
    }
    // PrefabType.LabelItem is 0, so this asks the base Wnd for its first registered prefab.
    GameObject baseObject = GetPrefab((int)PrefabType.LabelItem);
    if(baseObject == null)
    {
      CLog.Instance.ErrorLog(1);
      return null;
    }
    // The new label is parented under Labels, which is why DestroyChildren on the next show
    // removes it.
    GameObject childObject = NGUITools.AddChild(transformLabels.gameObject, baseObject);
    if(childObject == null)
    {
      CLog.Instance.ErrorLog(2);
      return null;
    }
    return childObject;
  }
  /// <summary>
  /// xmlを全ロードするよ☆
  /// </summary>
  public void LoadXmlAll()
  {
    // Each LoadXml call overwrites xml. Afterwards xml holds Tip14's data, or null if that load
    // failed, until SetTipLabelAndSprite runs again.
    for(TipType i = TipType.Tip01; i < TipType.MAX; i++)
    {
      LoadXml(i);
    }
  }
  /// <summary>
  /// Tipを更新☆
  /// </summary>
  void OnUpdateTip()
  {
    if(buttonAI == null ||
       buttonCancel == null ||
       userManager == null)
    {
      return;
    }
    if(IsTutorial() == true)
    {
      buttonCancel.gameObject.SetActive(false);
    }
    else
    {
      buttonCancel.gameObject.SetActive(showButton);
    }
    // Frames cycle only when the tip has two or more sprites.
    if(xml == null || sprite == null || xml.spriteCount <= 1)
    {
      return;
    }
    // For example, with spriteTipLength 2 and lapse 10, the frame changes at the first update
    // where Time.time is 12 or more.
    if(Time.time - lapse < xml.spriteTipLength)
    {
      return;
    }
    lapse = Time.time;
    spriteNumber++;
    // The frame number wraps around. With spriteCount 3 the sequence is 1, 2, 3, 1.
    if(spriteNumber > xml.spriteCount)
    {
      spriteNumber = 1;
    }
    SetSpriteName(tipType);
  }
  /// <summary>
  /// 画像の名前を変えるよ☆
  /// </summary>
  /// <param name="type">画像タイプだよ☆</param>
  private void SetSpriteName(LoadingTipWnd.TipType type)
  {
    // The builder is reused. Format "_00" turns 2 into "_02", so Tip03 frame 2 becomes "Tip03_02".
    stringbuilider.Length = 0;
    stringbuilider.Append(type.ToString());
    stringbuilider.Append(spriteNumber.ToString("_00"));
    // If the atlas has no sprite with that name, the previous frame stays. MakePixelPerfect
    // resizes the sprite to the frame's own size.
    if(sprite.atlas.GetSprite(stringbuilider.ToString()) != null)
    {
      sprite.spriteName = stringbuilider.ToString();
      sprite.MakePixelPerfect();
    }
  }
  #endregion

  #region others
  /// <summary>
  /// 送信だよ☆
  /// </summary>
  /// <param name="packetId">パケットの種類</param>
  void Send(ClientPacketID packetId)
  {
    if(sendActionManager == null)
    {
      CLog.Instance.ErrorLog();
      return;
    }
    sendActionManager.Do(packetId);
  }
  /// <summary>
  /// ゲームのキャンセルを試みるよ☆
  /// </summary>
  void CancelGame()
  {
    if(buttonCancel == null)
    {
      return;
    }
    SoundManager.Instance.Play(Sound.Type.CommonClick);
    // The button is hidden before ClientLeave is sent, so a repeated click or back press finds it
    // inactive.
    buttonCancel.gameObject.SetActive(false);
    Send(ClientPacketID.ClientLeave);
  }
  /// <summary>
  /// 最初インストールされている時はキャンセルボタンは表示させないよ☆
  /// </summary>
  bool IsTutorial()
  {
    if(userManager == null)
    {
      return false;
    }
    // Any tutorial stage below 14 for the player's account counts as tutorial, which keeps the
    // cancel button hidden.
    if((int)userManager.Player.GetTutorialStage(userManager.MyAccount) < 14)
    {
      return true;
    }
    return false;
  }
  #endregion
}
