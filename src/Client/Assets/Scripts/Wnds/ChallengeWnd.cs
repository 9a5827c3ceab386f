/*
 * Drives the challenge tier selection screen. OnInit finds the currency child windows, the
 * managers, the panel and the fade tween once. Each OnShow refreshes gold, gem and fragment
 * counts, locks or unlocks the intermediate and advanced buttons from the player's stored
 * challenge level, and opens the child window for the current tier. A tier click restarts the
 * fade, resizes and recolors the buttons, and sets ProcessWait. OnUpdate then polls that state
 * until Length seconds have passed, and OnProcessWait swaps the visible tier child and returns to
 * None.
 */
using UnityEngine;

public class ChallengeWnd : Wnd
{
	private const string ButtonNameBack        = "ButtonBack";
	private const string ButtonNameBeginning   = "ButtonBeginning";
	private const string ButtonNameIntermediate = "ButtonIntermediate";
	private const string ButtonNameAdvanced    = "ButtonAdvanced";

	private const string GameObjectNameSpriteLock  = "SpriteLock";
	private const string GameObjectNameSpriteAlpha = "SpriteAlpha";

	/// <summary>
	/// Seconds between a tier click and the child-window swap in OnProcessWait; e.g. a click at
	/// Time.time 10.0 swaps on the first update where Time.time is 10.5 or later.
	/// </summary>
	private const float Length = 0.5f;

	/// <summary>
	/// None means no swap is pending; ProcessWait means a tier was clicked and OnUpdate keeps
	/// calling OnProcessWait until the delay has elapsed.
	/// </summary>
	enum State
	{
		None,
		ProcessWait,
	}

	/// <summary>
	/// Time.time of the last accepted tier click, measured against Length in OnProcessWait.
	/// </summary>
	private float              lapse;
	private State              state = State.None;
	private PlayerGoldWnd      playerGoldWnd;
	private PlayerGemWnd       playerGemWnd;
	private PlayerFragmentWnd  playerFragmentWnd;
	private UserManager        userManager;
	private ChallengeManager   challengeManager;
	private StageManager       stageManager;
	private TweenAlpha         tweenAlpha;
	private UIPanel            panel;
	/// <summary>
	/// Tier child window to show once the ProcessWait delay ends.
	/// </summary>
	private WndType            wndTypeSelect;

	public override void SetType()
	{
		wndType = WndType.Challenge;
	}

	protected override void OnInit()
	{
		// Each lookup below stops at its first failure after logging its own code, so every later
		// field stays null; OnShow checks them before use.
		backButtonName = ButtonNameBack;

		playerGoldWnd = GetComponentInChildren<PlayerGoldWnd>();

		if (playerGoldWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		playerGoldWnd.InitDesendants();

		playerGemWnd = GetComponentInChildren<PlayerGemWnd>();

		if (playerGemWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		playerGemWnd.InitDesendants();

		playerFragmentWnd = GetComponentInChildren<PlayerFragmentWnd>();

		if (playerFragmentWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		playerFragmentWnd.InitDesendants();

		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");

		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		challengeManager = MonoSingleton<UtilManager>.Instance.FindComponent<ChallengeManager>("ChallengeManager");

		if (challengeManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
			
		if (stageManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}

		panel = GetComponentInChildren<UIPanel>();

		if (panel == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}

		// The fade tween sits on the SpriteAlpha child under the panel and may be null, which
		// OnShow and UpdateAlpha both guard against.
		tweenAlpha = MonoSingleton<UtilManager>.Instance.GetChild<TweenAlpha>(GameObjectNameSpriteAlpha, panel.transform);

		InitUILabelSetter();
	}

	/// <summary>
	/// Registers label paths under this window with their text keys, then fills all of them in one
	/// SetUILabelText pass; the paths depend on the panel and button object names.
	/// </summary>
	protected override void InitUILabelSetter()
	{
		uiLabelSetter.Init(transform);

		uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonBeginning/Label", TextType.ChallengeWnd_InitUILabelSetter01);
		uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonIntermediate/Label", TextType.ChallengeWnd_InitUILabelSetter02);
		uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonAdvanced/Label", TextType.ChallengeWnd_InitUILabelSetter03);
		uiLabelSetter.AddLabelPathAndTextType("Panel/LabelChallenge", TextType.ChallengeWnd_InitUILabelSetter04);

		uiLabelSetter.SetUILabelText();
	}

	protected override void OnShow()
	{
		// A failed OnInit leaves some of these null; panel is not listed here because every helper
		// that uses it checks it itself.
		if (playerGoldWnd == null || playerGemWnd == null || playerFragmentWnd == null || userManager == null || challengeManager == null || stageManager == null || tweenAlpha == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		playerGoldWnd.SetGold();
		playerGemWnd.SetGem();
		playerFragmentWnd.SetFragment();

		// Stops the fade tween; it only runs again when a tier click calls UpdateAlpha.
		tweenAlpha.enabled = false;

		SetEnableButton();

		// The tier defaults to the account's stored challenge level, but during a challenge game
		// the ChallengeManager's current level is used instead.
		var level = userManager.Player.GetChallengeLevel(userManager.MyAccount);

		if (stageManager.TheGameType == StageManager.GameType.TypeChallenge)
		{
			level = challengeManager.Level;
		}

		// Below ChallengeBeginning11 selects beginning, below ChallengeIntermediate07 selects
		// intermediate, anything else advanced; these comparisons rely on the enum's declared
		// order.
		if (level < Challenge.ChallengeLevel.ChallengeBeginning11)
		{
			// The selected tier's button scales to 1.2 with the highlight label color, while the
			// others get white or dimmed gray from GetColor depending on whether the stored level
			// unlocks them.
			UpdateButton(new Vector3(1.2f, 1.2f), Vector3.one, Vector3.one, new Color(0.878f, 0.749f, 0.278f), GetColor(Challenge.ChallengeLevel.ChallengeBeginning11), GetColor(Challenge.ChallengeLevel.ChallengeIntermediate07));

			ShowChild(WndType.ChallengeBeginning);
			HideChild(WndType.ChallengeIntermediate);
			HideChild(WndType.ChallengeAdvanced);
		}
		else if (level < Challenge.ChallengeLevel.ChallengeIntermediate07)
		{
			UpdateButton(Vector3.one, new Vector3(1.2f, 1.2f), Vector3.one, Color.white, new Color(0.878f, 0.749f, 0.278f), GetColor(Challenge.ChallengeLevel.ChallengeIntermediate07));

			HideChild(WndType.ChallengeBeginning);
			ShowChild(WndType.ChallengeIntermediate);
			HideChild(WndType.ChallengeAdvanced);
		}
		else
		{
			UpdateButton(Vector3.one, Vector3.one, new Vector3(1.2f, 1.2f), Color.white, Color.white, new Color(0.878f, 0.749f, 0.278f));

			HideChild(WndType.ChallengeBeginning);
			HideChild(WndType.ChallengeIntermediate);
			ShowChild(WndType.ChallengeAdvanced);
		}

		var tutoralStageType = userManager.Player.GetTutorialStage(userManager.MyAccount);

		// The tutorial child is shown only at the two challenge-game tutorial stages and hidden at
		// every other stage.
		if (tutoralStageType == TutorialStage.TutorialStageType.ChallengeGameBefore || tutoralStageType == TutorialStage.TutorialStageType.ChallengeGameAfter)
		{
			ShowChild(WndType.ChallengeTutorial);
		}
		else
		{
			HideChild(WndType.ChallengeTutorial);
		}

		// Clears any tier swap still pending from before the window was shown again.
		state = State.None;
	}

	/// <summary>
	/// Intermediate unlocks once the stored level reaches ChallengeBeginning11, and advanced once
	/// it reaches ChallengeIntermediate07; this always reads the account's stored level, never the
	/// ChallengeManager's.
	/// </summary>
	private void SetEnableButton()
	{
		if (userManager.Player.GetChallengeLevel(userManager.MyAccount) < Challenge.ChallengeLevel.ChallengeBeginning11)
		{
			SetColor(ButtonNameIntermediate, new Color(0.3f, 0.3f, 0.3f), false);
		}
		else
		{
			SetColor(ButtonNameIntermediate, Color.white, true);
		}

		if (userManager.Player.GetChallengeLevel(userManager.MyAccount) < Challenge.ChallengeLevel.ChallengeIntermediate07)
		{
			SetColor(ButtonNameAdvanced, new Color(0.3f, 0.3f, 0.3f), false);
		}
		else
		{
			SetColor(ButtonNameAdvanced, Color.white, true);
		}
	}

	/// <summary>
	/// Tints every sprite under the named button and gives UIButton the same default, hover and
	/// pressed color. It shows the lock sprite only when disabled and recolors the label. The
	/// button stays clickable, so OnClick repeats the level check itself. A missing button sprite
	/// returns silently, while missing components log a code.
	/// </summary>
	private void SetColor(string theName, Color color, bool enable)
	{
		if (panel == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		var sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(theName, panel.transform);

		if (sprite == null)
		{
			return;
		}

		SetSpriteColor(sprite.transform, color);

		var button = sprite.GetComponent<UIButton>();

		if (button == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		button.defaultColor = color;
		button.hover        = color;
		button.pressed      = color;

		var spriteLock = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameSpriteLock, button.transform);

		if (spriteLock == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		// SetSpriteColor just tinted the lock sprite along with its siblings, so it is reset to
		// white here.
		spriteLock.color = Color.white;
		spriteLock.gameObject.SetActive(!enable);

		if (enable)
		{
			SetButtonLabelColor(theName, new Color(0.878f, 0.749f, 0.278f));
		}
		else
		{
			SetButtonLabelColor(theName, new Color(0.3f, 0.3f, 0.3f));
		}
	}

	private void SetSpriteColor(Transform theTransform, Color color)
	{
		// GetComponentsInChildren includes the starting object, so the button's own sprite is
		// tinted as well as its descendants.
		var sprites = theTransform.GetComponentsInChildren<UISprite>();

		if (sprites == null)
		{
			return;
		}

		foreach (var sprite in sprites)
		{
			sprite.color = color;
		}
	}

	/// <summary>
	/// Recolors the first UILabel found under the named button sprite; a missing button sprite
	/// returns without logging.
	/// </summary>
	private void SetButtonLabelColor(string theName, Color color)
	{
		if (panel == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		var sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(theName, panel.transform);

		if (sprite == null)
		{
			return;
		}

		var label = sprite.GetComponentInChildren<UILabel>();

		if (label == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		label.color = color;
	}

	/// <summary>
	/// Returns white once the stored level has reached theLevel and dimmed gray otherwise; e.g.
	/// GetColor(ChallengeIntermediate07) is gray for a player still below that level. Gray is also
	/// returned when a manager is missing.
	/// </summary>
	private Color GetColor(Challenge.ChallengeLevel theLevel)
	{
		if (userManager == null || stageManager == null)
		{
			return new Color(0.3f, 0.3f, 0.3f);
		}

		if (userManager.Player.GetChallengeLevel(userManager.MyAccount) < theLevel)
		{
			return new Color(0.3f, 0.3f, 0.3f);
		}

		return Color.white;
	}

	/// <summary>
	/// Applies one target scale and one label color per tier button; callers pass 1.2 for the
	/// selected tier and 1 for the others.
	/// </summary>
	private void UpdateButton(Vector3 begin, Vector3 intermediate, Vector3 advance, Color colorBegin, Color colorIntermediate, Color colorAdvanced)
	{
		SetButtonScale(ButtonNameBeginning,    begin);
		SetButtonScale(ButtonNameIntermediate, intermediate);
		SetButtonScale(ButtonNameAdvanced,     advance);

		SetButtonLabelColor(ButtonNameBeginning,    colorBegin);
		SetButtonLabelColor(ButtonNameIntermediate, colorIntermediate);
		SetButtonLabelColor(ButtonNameAdvanced,     colorAdvanced);
	}

	private void SetButtonScale(string theName, Vector3 to)
	{
		if (panel == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		var tweenScale = MonoSingleton<UtilManager>.Instance.GetChild<TweenScale>(theName, panel.transform);

		if (tweenScale == null)
		{
			return;
		}

		// Starting from the current local scale lets a button that is mid-animation continue from
		// its present size, and resetting tweenFactor to 0 restarts the tween from there.
		tweenScale.from        = tweenScale.transform.localScale;
		tweenScale.to          = to;
		tweenScale.tweenFactor = 0f;
		tweenScale.PlayForward();
	}

	public override void OnClick(string buttonName, GameObject gameObject)
	{
		// Every button plays the click sound first; a locked tier then shows a message and does
		// nothing else.
		if (userManager == null)
		{
			return;
		}

		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

		if (buttonName.Equals(ButtonNameBack))
		{
			// Back does nothing while the tutorial stage is earlier than StoryGameBefore.
			if (userManager.Player.GetTutorialStage(userManager.MyAccount) < TutorialStage.TutorialStageType.StoryGameBefore)
			{
				return;
			}

			Change(wndType, WndType.Lobby);
		}
		else if (buttonName.Equals(ButtonNameBeginning))
		{
			UpdateAlpha();

			UpdateButton(new Vector3(1.2f, 1.2f), Vector3.one, Vector3.one, new Color(0.878f, 0.749f, 0.278f), GetColor(Challenge.ChallengeLevel.ChallengeBeginning11), GetColor(Challenge.ChallengeLevel.ChallengeIntermediate07));

			// The swap is deferred: OnProcessWait applies wndTypeSelect after Length seconds while
			// the fade plays. A second click within the delay overwrites the selection and
			// restarts the timer.
			wndTypeSelect = WndType.ChallengeBeginning;
			lapse         = Time.time;
			state         = State.ProcessWait;
		}
		else if (buttonName.Equals(ButtonNameIntermediate))
		{
			if (userManager.Player.GetChallengeLevel(userManager.MyAccount) < Challenge.ChallengeLevel.ChallengeBeginning11)
			{
				Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.Challengewnd_OnClick), MessageWnd.Type.Ok, null, null);
				return;
			}

			UpdateAlpha();

			UpdateButton(Vector3.one, new Vector3(1.2f, 1.2f), Vector3.one, Color.white, new Color(0.878f, 0.749f, 0.278f), GetColor(Challenge.ChallengeLevel.ChallengeIntermediate07));

			wndTypeSelect = WndType.ChallengeIntermediate;
			lapse         = Time.time;
			state         = State.ProcessWait;
		}
		else if (buttonName.Equals(ButtonNameAdvanced))
		{
			if (userManager.Player.GetChallengeLevel(userManager.MyAccount) < Challenge.ChallengeLevel.ChallengeIntermediate07)
			{
				Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.Challengewnd_OnClick), MessageWnd.Type.Ok, null, null);
				return;
			}

			UpdateAlpha();

			UpdateButton(Vector3.one, Vector3.one, new Vector3(1.2f, 1.2f), Color.white, Color.white, new Color(0.878f, 0.749f, 0.278f));

			wndTypeSelect = WndType.ChallengeAdvanced;
			lapse         = Time.time;
			state         = State.ProcessWait;
		}
	}

	/// <summary>
	/// Restarts the fade from its beginning each time, even if an earlier fade is still running.
	/// </summary>
	private void UpdateAlpha()
	{
		if (tweenAlpha == null)
		{
			return;
		}

		tweenAlpha.tweenFactor = 0f;
		tweenAlpha.PlayForward();
	}

	/// <summary>
	/// Runs every frame, but does work only while a tier swap is pending.
	/// </summary>
	protected override void OnUpdate()
	{
		if (state == State.ProcessWait)
		{
			OnProcessWait();
		}
	}

	private void OnProcessWait()
	{
		// Still inside the delay, so it is checked again next frame.
		if (Time.time - lapse < Length)
		{
			return;
		}

		if (wndTypeSelect == WndType.ChallengeBeginning)
		{
			ShowChild(WndType.ChallengeBeginning);
			HideChild(WndType.ChallengeIntermediate);
			HideChild(WndType.ChallengeAdvanced);
		}
		else if (wndTypeSelect == WndType.ChallengeIntermediate)
		{
			HideChild(WndType.ChallengeBeginning);
			ShowChild(WndType.ChallengeIntermediate);
			HideChild(WndType.ChallengeAdvanced);
		}
		else if (wndTypeSelect == WndType.ChallengeAdvanced)
		{
			HideChild(WndType.ChallengeBeginning);
			HideChild(WndType.ChallengeIntermediate);
			ShowChild(WndType.ChallengeAdvanced);
		}

		// Returning to None stops OnUpdate from calling this again until the next tier click.
		state = State.None;
	}
}
