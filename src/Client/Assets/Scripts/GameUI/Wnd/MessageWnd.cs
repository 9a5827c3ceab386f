/*
 * A shared modal message window with a text label and several button sets. Message sets the text
 * and stores the calling window plus an opaque action value. It then shows the buttons for the
 * requested Type and opens the window. A confirming click hides the window and passes the action
 * value back to the caller's MessageAction; a cancel click passes it to MessageActionCancel.
 * OnInit resolves the child transforms once. ShowGoogleDocsButton can then add an extra button
 * that opens an external page, and it must follow Message, because Message resets that button.
 */
using UnityEngine;

public class MessageWnd : Wnd {

    public enum Type { Ok, OkCancel, DeckMake }

    /// <summary>
    /// Button object names as OnClick receives them; the "Panel/..." constants below are the
    /// matching child paths under this transform.
    /// </summary>
    private const string ButtonNameOkTypeOk = "ButtonOkTypeOk";
    private const string ButtonNameOkCancelTypeOk = "ButtonOkCancelTypeOk";
    private const string ButtonNameOkCancelTypeCancel = "ButtonOkCancelTypeCancel";
    private const string ButtonNameDeckMakeTypeOK = "ButtonDeckMakeTypeOK";
    private const string ButtonNameOkGoogleDocs = "ButtonOkGoogleDocs";

	private const string LabelName = "Panel/LabelMessage";
	private const string OkTypeOkName = "Panel/ButtonOkTypeOk";
	private const string OkCancelTypeOkName = "Panel/ButtonOkCancelTypeOk";
	private const string OkCancelTypeCancelName = "Panel/ButtonOkCancelTypeCancel";
    private const string DeckMakeTypeOkName = "Panel/ButtonDeckMakeTypeOK";
    private const string ButtonOKGoogleDocsName = "Panel/ButtonOkGoogleDocs";

    /// <summary>
    /// Overwritten on every Message call; a null caller means clicks only close the window. The
    /// action value is returned to the caller unchanged.
    /// </summary>
    private Wnd caller;
	private object callerActionType;
	private UILabel label;
	private Transform okTypeOk;
	private Transform okCancelTypeOk;
	private Transform okCancelTypeCancel;
    private Transform deckMakeTypeOk;
    private Transform buttonOKGoogleDocs;

    /// <summary>
    /// 생성자
    /// </summary>
    public MessageWnd() { }

	public override void SetType() { wndType = WndType.Message; }

	/// <summary>
	/// A missing child logs its own code and stops here, leaving later fields null and the label
	/// setter uninitialized.
	/// </summary>
	protected override void OnInit() {

		label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelName, this.transform);

		okTypeOk = this.transform.FindChild(OkTypeOkName);

		if (okTypeOk == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		okCancelTypeOk = this.transform.FindChild(OkCancelTypeOkName);

		if (okCancelTypeOk == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		okCancelTypeCancel = this.transform.FindChild(OkCancelTypeCancelName);

		if (okCancelTypeCancel == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

        deckMakeTypeOk = this.transform.FindChild(DeckMakeTypeOkName);

        if (deckMakeTypeOk == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        buttonOKGoogleDocs = this.transform.FindChild(ButtonOKGoogleDocsName);

        if (buttonOKGoogleDocs == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        InitUILabelSetter();
    }

	/// <summary>
	/// Both plain OK buttons share one text; the DeckMake OK button gets its own.
	/// </summary>
	protected override void InitUILabelSetter() {
		uiLabelSetter.Init(this.transform);
		uiLabelSetter.AddLabelPathAndTextType("Panel/LabelTitle", TextType.MessageWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonOkTypeOk/LabelMessageOk", TextType.MyCardWnd_InitUILabelSetter04);
        uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonOkCancelTypeOk/LabelMessageOk", TextType.MyCardWnd_InitUILabelSetter04);
		uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonOkCancelTypeCancel/LabelMessageCancel", TextType.MyCardWnd_InitUILabelSetter03);
        uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonDeckMakeTypeOK/LabelMessageOk", TextType.MyCardWnd_InitUILabelSetter11);
    }

    /// <summary>
    /// Texts are reapplied on every show, after the base class has shown the window.
    /// </summary>
    protected override void OnShow() {
		base.OnShow();
		uiLabelSetter.SetUILabelText();
	}

	public override void OnClick(string buttonName, GameObject thegameObject) {
				
		if (buttonName.Equals(ButtonNameOkTypeOk) || buttonName.Equals(ButtonNameOkCancelTypeOk) || buttonName.Equals(ButtonNameDeckMakeTypeOK)) {
			
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
			// Hiding before the callback keeps a new Message opened from the callback from being
			// closed right after.
			Hide();

			if (caller != null) { caller.MessageAction(callerActionType); }
		}
		else if (buttonName.Equals(ButtonNameOkCancelTypeCancel)) {
			
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
			Hide();

			if (caller != null) { caller.MessageActionCancel(callerActionType); }
		}
        else if(buttonName.Equals(ButtonNameOkGoogleDocs))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

            Application.OpenURL("https://feedback.example/form");
            Hide();
        }
    }	

    /// <summary>
    /// With the defaults this is a plain OK box with no caller. If the label was not found, the
    /// text is silently not set.
    /// </summary>
    public override void Message(string message, MessageWnd.Type type = MessageWnd.Type.Ok, Wnd wnd = null, object actionType = null) {

		if (label != null) {
			label.text = message;
		}
		caller = wnd;
		callerActionType = actionType;
		ButtonShowHide(type);
		Show();
	}

	/// <summary>
	/// Ok shows one button; OkCancel and DeckMake share the Cancel button with their own OK. The
	/// extra button is always hidden and the pair returns to x 110 and -134, undoing any earlier
	/// ShowGoogleDocsButton.
	/// </summary>
	private void ButtonShowHide(MessageWnd.Type type) {

        if (okTypeOk == null || okCancelTypeOk == null || okCancelTypeCancel == null || buttonOKGoogleDocs == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		if (type == MessageWnd.Type.Ok) {
			okTypeOk.gameObject.SetActive(true);
			okCancelTypeOk.gameObject.SetActive(false);
			okCancelTypeCancel.gameObject.SetActive(false);
            deckMakeTypeOk.gameObject.SetActive(false);
		}
		else if (type == MessageWnd.Type.OkCancel) {
			okTypeOk.gameObject.SetActive(false);
            deckMakeTypeOk.gameObject.SetActive(false);
            okCancelTypeOk.gameObject.SetActive(true);
			okCancelTypeCancel.gameObject.SetActive(true);
		}
        else if (type == MessageWnd.Type.DeckMake)
        {
            okTypeOk.gameObject.SetActive(false);
            okCancelTypeOk.gameObject.SetActive(false);
            deckMakeTypeOk.gameObject.SetActive(true);
            okCancelTypeCancel.gameObject.SetActive(true);
        }
        buttonOKGoogleDocs.gameObject.SetActive(false);

        okCancelTypeOk.localPosition = new Vector3(110f, -147.0f, 0.0f);
        okCancelTypeCancel.localPosition = new Vector3(-134f, -147.0f, 0.0f);
    }

    /// <summary>
    /// Call after Message. The OK/Cancel pair moves to x ±190 whether active is true or false, and
    /// only the next Message puts it back.
    /// </summary>
    public void ShowGoogleDocsButton(bool active)
    {
        if (buttonOKGoogleDocs == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        buttonOKGoogleDocs.gameObject.SetActive(active);

        okCancelTypeOk.localPosition = new Vector3(190f, -147.0f, 0.0f);
        okCancelTypeCancel.localPosition = new Vector3(-190f, -147.0f, 0.0f);
    }
}
