/*
 * Shows a banner announcing each new turn. OnInit resolves the tween, the TurnManager, the sprites
 * and the labels once, and hooks the tween's finish callback. AddTurnNotice writes the turn number
 * and picks the art, the sword placement and the notice text for the active team. It then starts
 * the banner sliding across, shows the window and plays the turn sound. When the slide ends, the
 * callback hides the window again, while ShowDoubleDraw toggles an extra label independently of
 * that flow.
 */
using UnityEngine;

public class TurnNoticeWnd : Wnd
{
    const string SpriteNameBlue = "GameTurnMessageBlue";
    const string SpriteNameRed = "GameTurnMessageRed";
    const string LabelNameTurn = "Sprite/LabelTurn";
    const string LabelNameDoubleDraw = "Sprite/LabelDoubleDraw";
    const string LabelNameNotice = "Sprite/LabelNotice";
    const string GameObjectNameSword = "Sprite/SpriteSword";

    private UISprite sprite;
    private UISprite spriteSword;
    private UILabel label;
    private UILabel labelNotice;
    private UILabel labelDoubleDraw;
    private TweenPosition tweenPosition;
    private TurnManager turnManager;

    /// <summary>
    /// The sword offsets are mirrored about x = 0: the opponent side uses +120 plus a 180° Y
    /// rotation so the sword faces the other way.
    /// </summary>
    private Vector3 positionSwordMy = new Vector3(-120f, 30f, 0f);
    private Vector3 positionSwordOpponent = new Vector3(120f, 30f, 0f);
    private Vector3 eulerAnglesSwordOpponent = new Vector3(0f, 180f, 0f);
    /// <summary>
    /// This is the slide's start point for the player's turn; SetTweenPosition flips its x for the
    /// opponent and always ends at the negated x.
    /// </summary>
    private Vector3 positionMessageMy = new Vector3(-1200f, 125f, 0f);

    public override void SetType() { wndType = WndType.TurnNotice; }

    protected override void OnInit()
    {
        tweenPosition = transform.GetComponentInChildren<TweenPosition>();

        if (null == tweenPosition)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        tweenPosition.eventReceiver = gameObject;
        // NGUI calls this method by name on eventReceiver when the tween finishes, so renaming
        // TweenPositionEnd breaks the automatic hide.
        tweenPosition.callWhenFinished = "TweenPositionEnd";

        turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");

        if (null == turnManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return;
        }

        sprite = GetComponentInChildren<UISprite>();

        if (null == sprite)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        spriteSword = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameSword, transform);
        label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameTurn, transform);
        labelNotice = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameNotice, transform);
        labelDoubleDraw = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameDoubleDraw, transform);

        if (null == labelDoubleDraw)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);

            return;
        }

        // The label is hidden by default; only ShowDoubleDraw turns it on.
        labelDoubleDraw.gameObject.SetActive(false);

        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);

        uiLabelSetter.AddLabelPathAndTextType("Sprite/LabelTitle", TextType.TrunNoticeWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType(LabelNameDoubleDraw, TextType.TrunNoticeWnd_InitUILabelSetter02);

        uiLabelSetter.SetUILabelText();
    }

    public void AddTurnNotice(int turn)
    {
        if (null == label)
        {
            return;
        }

        label.text = turn.ToString();

        // The art and the tween are set before Show, so the window appears with the correct team
        // art and start position.
        SetTeamSpriteAndLabel();
        SetTweenPosition();

        Show();

        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameTurn, 0);
    }

    private void SetTeamSpriteAndLabel()
    {
        if (null == turnManager)
        {
            return;
        }

        if (Identifier.Team.My == turnManager.ActiveTeam)
        {
            SetSpriteAndLabel(SpriteNameBlue, positionSwordMy, Vector3.zero, MonoSingleton<TextManager>.Instance.GetValue(TextType.TurnNoticeWnd_SetTeamSpriteAndLabel01));
        }
        else
        {
            SetSpriteAndLabel(SpriteNameRed, positionSwordOpponent, eulerAnglesSwordOpponent, MonoSingleton<TextManager>.Instance.GetValue(TextType.TurnNoticeWnd_SetTeamSpriteAndLabel02));
        }
    }

    private void SetSpriteAndLabel(string spriteName, Vector3 position, Vector3 eulerAngle, string notice)
    {
        if (null == sprite ||
            null == spriteSword ||
            null == labelNotice)
        {
            return;
        }

        sprite.spriteName = spriteName;
        spriteSword.transform.localPosition = position;
        // Passing Vector3.zero on the player's turn undoes the 180° flip left over from an
        // opponent turn.
        spriteSword.transform.eulerAngles = eulerAngle;

        labelNotice.text = notice;
    }

    private void SetTweenPosition()
    {
        if (null == tweenPosition ||
            null == turnManager)
        {
            return;
        }

        var fromPosition = positionMessageMy;

        if (Identifier.Team.My != turnManager.ActiveTeam)
        {
            // Example: the player's turn slides from (-1200,125) to (1200,125); the opponent's
            // turn slides from (1200,125) to (-1200,125).
            fromPosition = new Vector3(fromPosition.x * -1f, fromPosition.y, fromPosition.z);
        }

        tweenPosition.from = fromPosition;
        tweenPosition.to = new Vector3(fromPosition.x * -1f, fromPosition.y, fromPosition.z);
        // Rewinding the factor to 0 makes each notice replay from the start, even after the
        // previous slide has finished.
        tweenPosition.tweenFactor = 0f;

        tweenPosition.PlayForward();
    }

    private void TweenPositionEnd()
    {
        Hide();
    }

    public void ShowDoubleDraw(bool active)
    {
        if (null == labelDoubleDraw)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        labelDoubleDraw.gameObject.SetActive(active);
    }
}
