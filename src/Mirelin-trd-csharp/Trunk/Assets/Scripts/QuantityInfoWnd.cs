/*
 * Shows the card counts (grave, hand, stack) for both players, plus the opponent's name and
 * nation, and pops up the count labels while the player holds a finger on an empty spot. The count
 * changes go through labelManager, which stores each count as label text. Each move reads the text
 * as a number, changes it one card at a time within fixed limits, and writes it back. The long
 * press is a four-state machine run from OnUpdate: ActionStart, ProcessPressing, ProcessPressEnd,
 * ProcessAnimationEnd, then back to ActionStart. OnInit must find all its managers; if one is
 * missing it logs and returns, leaving the camera, labels and tweens unset.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuantityInfoWnd : Wnd
{
    /// <summary>
    /// The value names double as names of child objects. OnInit builds a child path from
    /// Label.LabelOpponentHand's name.
    /// </summary>
    public enum Label
    {
        LabelMyGrave = 0,       // 自分の墓地.
        LabelMyHand = 1,        // 自分の手札.
        LabelMyStack = 2,       // 自分の山札.
        LabelMyMana = 3,        // 自分のマナ.
        LabelOpponentGrave = 4, // 相手の墓地.
        LabelOpponentHand = 5,  // 相手の手札.
        LabelOpponentStack = 6, // 相手の山札.
        LabelOpponentMana = 7,  // 相手のマナ.
        LabelOpponentName = 8,  // 相手の名前.
        LabelOpponentNameBack = 9,  // 色付き相手の名前.
    }
    /// <summary>
    /// Steps of the long-press display, advanced once per frame by OnUpdate.
    /// </summary>
    private enum State
    {
        ActionStart = 0,
        ProcessPressing = 1,
        ProcessPressEnd = 2,
        ProcessAnimationEnd = 3,
    }


    //--------------------------------------------------------------------------------
    // 定数.
    //--------------------------------------------------------------------------------
    private const string GameObjectNameMy = "My";
    private const string GameObjectNameOpponent = "Opponent";
    private const string GameObjectNameNation = "Opponent/SpriteNation";
    /// <summary>
    /// Distance passed to IsStationary. Moving farther than this from the press point cancels the
    /// long press.
    /// </summary>
    const float Range = 20.0f;  // 押された座標をこれ以上移動した場合のみ、枚数情報を表示する動作を終了.
    /// <summary>
    /// Seconds the press must be held before the counts appear.
    /// </summary>
    const float Length = 0.5f;  // 押したらこの時間後に枚数情報を表示する動作を開始.
    /// <summary>
    /// Seconds the pop-up scale tween lasts. It is also the time of the curve's last key.
    /// </summary>
    const float Duration = 0.3f;
    const int LeaderCount = 1;  // リーダーの枚数.


    //--------------------------------------------------------------------------------
    // メンバー変数.
    //--------------------------------------------------------------------------------
    private float lapse = 0.0f;
    private Vector2 positionPress = new Vector2(0.0f, 0.0f);    // 押した座標.
    private UISprite spriteOpponentCard; // 相手の手札のスプライト.
    private TweenScale tweenScaleLabel; // 相手の手札の枚数が変化したときのスケールアニメーション用.
    private State state = State.ActionStart;    // 処理の内容.
    private List<TweenScale> tweenScales = new List<TweenScale>(); // 枚数情報を表示するスケールアニメーション用.
    /// <summary>
    /// Runs from 0 to 1 with flat tangents, ending at time Duration. Past its last key an
    /// AnimationCurve holds its final value by default, so on a 0 to 1 tween factor the scale is
    /// full from factor 0.3 onward.
    /// </summary>
    private AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f, 0.0f, 0.0f), new Keyframe(Duration, 1.0f, 0.0f, 0.0f));
    private Camera uiCamera; // UICamera.
    private Selector selector = null;           // セレクター.
    private UnitManager unitManager = null;     // ユニットマネージャー.
    private UserManager userManager = null;     // ユーザーマネージャー.
    private ItemManager itemManager = null;     // アイテムマネージャー.
    private RespawnManager respawnManager = null;   // 撤退したカードのマネージャー.
    private TurnWndLabelManager labelManager = new TurnWndLabelManager();
    private UISprite spriteNation = null;   // 国のスプライト.


    //--------------------------------------------------------------------------------
    // メンバー関数.
    //--------------------------------------------------------------------------------
    //-----------------------------------------
    // Wndから継承.
    //-----------------------------------------
    /// <summary>
    /// 設定.
    /// </summary>
    public override void SetType()
    {
        // Marks this window as the QuantityInfo window type.
        wndType = WndType.QuantityInfo;
    }


    /// <summary>
    /// 初期化
    /// </summary>
    protected override void OnInit()
    {
        // Each manager lookup logs its own code and returns, so every later step needs all earlier
        // lookups to succeed.
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        selector = MonoSingleton<UtilManager>.Instance.FindComponent<Selector>("Selector");
        if (selector == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
        if (itemManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        respawnManager = MonoSingleton<UtilManager>.Instance.FindComponent<RespawnManager>("RespawnManager");
        if (respawnManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        AttachCamera();
        AttachLabels();

        // Collects the scale tweens under both the player's and the opponent's roots into one
        // list, which the long-press states animate together.
        AddTweenScales(GameObjectNameMy);
        AddTweenScales(GameObjectNameOpponent);

        string opponentHand = "Opponent/SpriteOpponentHand";
        spriteOpponentCard = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(opponentHand, transform);
        // The path is built from the enum name, so it only matches if the child object has the
        // same name.
        tweenScaleLabel = MonoSingleton<UtilManager>.Instance.GetChild<TweenScale>(opponentHand + '/' + Label.LabelOpponentHand, transform);

        spriteNation = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameNation, transform);
    }


    private void AttachCamera()
    {
        GameObject uiCameraObj = GameObject.Find("UI Root/Camera");
        if (uiCameraObj == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        uiCamera = uiCameraObj.GetComponent<Camera>();
        if (uiCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }


    private void AttachLabels()
    {
        if (labelManager == null)
        {
            return;
        }

        // These three calls run in this order on every OnInit.
        labelManager.AddNames();
        labelManager.Attach(transform);
        labelManager.ClearNames();
    }


    /// <summary>
    /// スケールアニメーションを格納する.
    /// </summary>
    /// <param name="childName">Childの名前.</param>
    /// <returns>void</returns>
    private void AddTweenScales(string childName)
    {
        Transform object3D = transform.FindChild(childName);
        if (object3D == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Only direct children that have a TweenScale are collected. Each one is hidden until a
        // long press shows it.
        foreach (Transform child in object3D)
        {
            TweenScale childTweenScale = child.GetComponent<TweenScale>();
            if (childTweenScale == null)
            {
                continue;
            }

            tweenScales.Add(childTweenScale);
            child.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 表示.
    /// </summary>
    protected override void OnShow()
    {
        // The opponent's hand sprite is hidden every time the window is shown.
        SetActiveOpponentCard(false);
    }


    /// <summary>
    /// 相手の手札を表示するかどうか設定.
    /// </summary>
    /// <param name="active">表示するなら真.</param>
    public void SetActiveOpponentCard(bool active)
    {
        if (spriteOpponentCard == null)
        {
            return;
        }

        spriteOpponentCard.gameObject.SetActive(active);
    }


    protected override void OnUpdate()
    {
        // Exactly one handler runs per frame, chosen by the current state.
        if (state == State.ActionStart)
        {
            OnActionStart();
        }
        else if (state == State.ProcessPressing)
        {
            OnProcessPressing();
        }
        else if (state == State.ProcessPressEnd)
        {
            OnProcessPressEnd();
        }
        else if (state == State.ProcessAnimationEnd)
        {
            OnProcessAnimationEnd();
        }
    }

    private void OnActionStart()
    {
        // Stores the press position and start time that OnProcessPressing checks against.
        if (!MonoSingleton<InputManager>.Instance.DownByArray(0))
        {
            return;
        }

        positionPress.x = MonoSingleton<InputManager>.Instance.Position(0).x;
        positionPress.y = MonoSingleton<InputManager>.Instance.Position(0).y;
        lapse = Time.time;
        state = State.ProcessPressing;
    }

    private void OnProcessPressing()
    {
        // The press is dropped if the finger is gone, lifted, or moved beyond Range.
        if (!MonoSingleton<InputManager>.Instance.IsExist(0) ||
            MonoSingleton<InputManager>.Instance.Up(0) ||
            !MonoSingleton<InputManager>.Instance.IsStationary(0, positionPress, Range))
        {
            state = State.ActionStart;
            return;
        }

        if ((Time.time - lapse) < Length)
        {
            return;
        }

        // After the hold time, the counts only appear if the press is on an empty spot. Otherwise
        // the state machine waits for a new press.
        if (!IsEmpty())
        {
            state = State.ActionStart;
            return;
        }

        // Each label grows from zero scale to full over Duration. TweenScale.Begin returns the
        // tween component, which is stored back so the custom curve can be applied to it.
        for (int i = 0; i < tweenScales.Count; i++)
        {
            if (tweenScales[i] == null)
            {
                continue;
            }

            tweenScales[i].gameObject.SetActive(true);
            tweenScales[i].transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
            tweenScales[i] = TweenScale.Begin(tweenScales[i].gameObject, Duration, Vector3.one);
            tweenScales[i].animationCurve = animationCurve;
        }
        state = State.ProcessPressEnd;
    }


    /// <summary>
    /// 壁以外をタップしていれば真.
    /// </summary>
    /// <returns>壁以外をタップしていれば真.</returns>
    private bool IsEmpty()
    {
        // UIがタップされていないか.
        GameObject tapObject = selector.GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), uiCamera, 1057);
        // Layer 5 is Unity's built-in UI layer, so a hit there means a UI element was pressed.
        if (tapObject && tapObject.layer == 5)
        {
            return false;
        }

        // Nothing hit under the main camera counts as empty.
        tapObject = selector.GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), Camera.main, 1057);
        if (tapObject == null)
        {
            return true;
        }

        // A hit object without an Identifier counts as not empty.
        Identifier identifier = tapObject.GetComponent<Identifier>();
        if (identifier == null)
        {
            return false;
        }

        // A map spot that holds a unit or an item is not empty. Any other spot with an Identifier
        // counts as empty.
        Identifier theIdentifier = unitManager.MapIndex.Find(identifier.MapIndex);
        if (theIdentifier != null)
        {
            return false;
        }

        theIdentifier = itemManager.FindIdentifier(identifier.MapIndex);
        if (theIdentifier != null)
        {
            return false;
        }

        return true;
    }

    private void OnProcessPressEnd()
    {
        // Waits for the release, then shrinks every label from full scale back to zero.
        if (!MonoSingleton<InputManager>.Instance.UpByArray(0))
        {
            return;
        }

        foreach (TweenScale tweenScale in tweenScales)
        {
            tweenScale.enabled = true;
            tweenScale.transform.localScale = Vector3.one;
            tweenScale.PlayReverse();
        }
        state = State.ProcessAnimationEnd;
    }

    private void OnProcessAnimationEnd()
    {
        // Returns to ActionStart only once every tween has stopped, so a new press cannot start
        // while labels are still shrinking.
        foreach (TweenScale tweenScale in tweenScales)
        {
            if (tweenScale.enabled)
            {
                return;
            }
        }
        state = State.ActionStart;
    }


    /// <summary>
    /// ラベルを設定する.
    /// </summary>
    /// <param name="type">ラベルのタイプ.</param>
    /// <param name="text">ラベルに表示する文字.</param>
    /// <returns>void</returns>
    public void SetLabel(Label type, string text)
    {
        labelManager.SetLabel(type, text);
    }


    /// <summary>
    /// 相手の名前を設定する.
    /// </summary>
    /// <param name="text">相手の名前.</param>
    /// <returns>void</returns>
    public void SetNameLabel(string text)
    {
        // The plain name label and the colored label behind it get the same text.
        labelManager.SetLabel(Label.LabelOpponentName, text);
        labelManager.SetLabel(Label.LabelOpponentNameBack, text);
    }


    /// <summary>
    /// 相手の国を設定する.
    /// </summary>
    /// <param name="nation">国.</param>
    /// <returns>void.</returns>
    public void SetOpponentNation(int nation)
    {
        if (spriteNation == null)
        {
            return;
        }

        // The int is cast to Nation.Type and its name is used as the sprite name, so the atlas
        // needs a sprite with that name.
        spriteNation.spriteName = ((Nation.Type)nation).ToString();
    }


    /// <summary>
    /// ラベルに加算する.
    /// </summary>
    /// <param name="type">ラベルのタイプ.</param>
    /// <param name="number">加算する値.</param>
    /// <returns>void</returns>
    private void AddLabel(Label type, int number)
    {
        // 現在のラベルのテキスト.
        string labelText = labelManager.GetLabel(type);
        // No text for this label leaves it unchanged. Otherwise the text is read as an int, so it
        // must hold a plain number.
        if (labelText == null)
        {
            return;
        }

        // 現在ラベルに表示されている数字を文字列から数値変換.
        int labelNumber = System.Convert.ToInt32(labelText);

        // 数値を加算.
        labelNumber += number;

        // 加算後の数値をラベルに表示.
        labelManager.SetLabel(type, labelNumber.ToString());
    }


    /// <summary>
    /// ラベルの値を取得する.
    /// </summary>
    /// <param name="type">ラベルのタイプ.</param>
    /// <returns>ラベルの値.</returns>
    public int GetLabelNumber(Label type)
    {
        // 現在のラベルのテキスト.
        string labelText = labelManager.GetLabel(type);
        // A label with no text reads as 0.
        if (labelText == null)
        {
            return 0;
        }

        // 現在ラベルに表示されている数字を文字列から数値変換.
        int labelNumber = System.Convert.ToInt32(labelText);
        return labelNumber;
    }


    /// <summary>
    /// 墓地のラベルのタイプを取得する.
    /// </summary>
    /// <param name="team">どちらのチームか.</param>
    /// <returns>墓地のラベルのタイプ.</returns>
    private Label GetLabelTypeGrave(Identifier.Team team)
    {
        // Team My maps to the player's label, and any other team maps to the opponent's.
        if (team == Identifier.Team.My)
        {
            return Label.LabelMyGrave;
        }

        return Label.LabelOpponentGrave;
    }


    /// <summary>
    /// 手札のラベルのタイプを取得する.
    /// </summary>
    /// <param name="team">どちらのチームか.</param>
    /// <returns>手札のラベルのタイプ.</returns>
    private Label GetLabelTypeHand(Identifier.Team team)
    {
        if (team == Identifier.Team.My)
        {
            return Label.LabelMyHand;
        }

        return Label.LabelOpponentHand;
    }


    /// <summary>
    /// 山札のラベルのタイプを取得する.
    /// </summary>
    /// <param name="team">どちらのチームか.</param>
    /// <returns>山札のラベルのタイプ.</returns>
    private Label GetLabelTypeStack(Identifier.Team team)
    {
        if (team == Identifier.Team.My)
        {
            return Label.LabelMyStack;
        }

        return Label.LabelOpponentStack;
    }


    /// <summary>
    /// 開始時の各数字ラベルを設定する.
    /// </summary>
    /// <param name="team">どちらのチームか.</param>
    /// <returns> void.</returns>
    public void InitLabels(Identifier.Team team)
    {
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The account is the player's own unless the team is Opponent.
        int account = userManager.MyAccount;
        if (team == Identifier.Team.Opponent)
        {
            account = userManager.OpponentAccount;
        }

        // The first player starts with 3 cards in hand and the second with 4. The stack gets the
        // rest of 24 (21 or 20), and the grave starts at 0.
        int handCount = 3;
        if (userManager.GetTurnOrder(account) == User.TurnOrder.Second)
        {
            handCount = 4;
        }

        int stackCount = 24 - handCount;

        SetLabel(GetLabelTypeStack(team), stackCount.ToString());
        SetLabel(GetLabelTypeGrave(team), "0");
        SetLabel(GetLabelTypeHand(team), handCount.ToString());
    }


    /// <summary>
    /// 山札を引く.
    /// </summary>
    /// <param name="team">どちらのチームか.</param>
    /// <param name="number">引く枚数.</param>
    /// <returns> void.</returns>
    public void StackToHand(Identifier.Team team, int number)
    {
        // Cards move one at a time, and the loop stops at the first card that would empty the
        // stack below 0 or push the hand above 7. For example, hand 6 and stack 10 with number 3
        // moves only one card.
        for (int i = 0; i < number; i++)
        {
            if (GetLabelNumber(GetLabelTypeStack(team)) - 1 < 0)
            {
                return;
            }

            if (GetLabelNumber(GetLabelTypeHand(team)) + 1 > 7)
            {
                return;
            }

            AddLabel(GetLabelTypeStack(team), -1);
            AddLabel(GetLabelTypeHand(team), 1);
        }
    }


    /// <summary>
    /// 手札を捨てる.
    /// </summary>
    /// <param name="team">どちらのチームか.</param>
    /// <param name="number">捨てる枚数.</param>
    /// <returns> void.</returns>
    public void HandToGrave(Identifier.Team team, int number)
    {
        // Stops once the hand is empty or the grave would go above 24.
        for (int i = 0; i < number; i++)
        {
            if (GetLabelNumber(GetLabelTypeHand(team)) - 1 < 0)
            {
                return;
            }

            if (GetLabelNumber(GetLabelTypeGrave(team)) + 1 > 24)
            {
                return;
            }

            AddLabel(GetLabelTypeHand(team), -1);
            AddLabel(GetLabelTypeGrave(team), 1);
        }
    }


    /// <summary>
    /// 墓地からカードを戻す.
    /// </summary>
    /// <param name="team">どちらのチームか.</param>
    /// <param name="number">戻す枚数.</param>
    /// <returns> void.</returns>
    public void GraveToHand(Identifier.Team team, int number)
    {
        // Stops once the grave is empty or the hand would go above 7.
        for (int i = 0; i < number; i++)
        {
            if (GetLabelNumber(GetLabelTypeGrave(team)) - 1 < 0)
            {
                return;
            }

            if (GetLabelNumber(GetLabelTypeHand(team)) + 1 > 7)
            {
                return;
            }

            AddLabel(GetLabelTypeGrave(team), -1);
            AddLabel(GetLabelTypeHand(team), 1);
        }
    }


    /// <summary>
    /// 手札を増やす.
    /// </summary>
    /// <param name="team">どちらのチームか.</param>
    /// <param name="number">増やす枚数.</param>
    /// <returns> void.</returns>
    public void PlusHand(Identifier.Team team, int number)
    {
        for (int i = 0; i < number; i++)
        {
            // The hand never goes above 7. Extra cards are dropped, not kept for later.
            if (GetLabelNumber(GetLabelTypeHand(team)) + 1 > 7)
            {
                return;
            }

            AddLabel(GetLabelTypeHand(team), 1);
        }
    }


    /// <summary>
    /// 手札を減らす.
    /// </summary>
    /// <param name="team">どちらのチームか.</param>
    /// <param name="number">減らす枚数.</param>
    /// <returns> void.</returns>
    public void MinusHand(Identifier.Team team, int number)
    {
        for (int i = 0; i < number; i++)
        {
            // The hand never goes below 0.
            if (GetLabelNumber(GetLabelTypeHand(team)) - 1 < 0)
            {
                return;
            }

            AddLabel(GetLabelTypeHand(team), -1);
        }
    }


    /// <summary>
    /// 墓地の枚数を増やす.
    /// </summary>
    /// <param name="identifier">Identifier情報.</param>
    /// <param name="number">増やす枚数.</param>
    /// <returns> void.</returns>
    public void PlusGrave(Identifier identifier, int number)
    {
        if (respawnManager == null || identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Cards whose Id the respawn manager reports as a respawn unit are not counted in the
        // grave.
        if (respawnManager.IsRespawnUnit(identifier.Id))
        {
            return;
        }

        for (int i = 0; i < number; i++)
        {
            // The grave count never goes above 24, the starting total of stack plus hand.
            if (GetLabelNumber(GetLabelTypeGrave(identifier.TheTeam)) + 1 > 24)
            {
                return;
            }

            AddLabel(GetLabelTypeGrave(identifier.TheTeam), 1);
        }
    }


    /// <summary>
    /// 相手の手札の枚数のラベルのスケールアニメーションを開始する.
    /// </summary>
    /// <param name="team">チーム.</param>
    /// <returns> void.</returns>
    public void PlayTweenOpponentHand(Identifier.Team team)
    {
        // Only the opponent's hand count is animated.
        if (team != Identifier.Team.Opponent)
        {
            return;
        }

        if (tweenScaleLabel == null)
        {
            return;
        }

        // Starting at factor 0 restarts the pulse from the beginning even if the previous one has
        // not finished.
        tweenScaleLabel.tweenFactor = 0.0f;
        tweenScaleLabel.PlayForward();
    }
}
