/// <summary>
/// Runs tutorial scenes in which an NPC speaks through LobbyTrainingLabelUpdater and then hands
/// control to the next tutorial step. OnShow clears the panels and reads the player's current
/// tutorial stage. From that stage it picks an NPC effect, a speaker name and a speech step, and
/// sets state. OnUpdate then calls the handler for that state once per frame. Each handler waits
/// for its condition: the speech ending, the crown popup being gone, or a timer. It then does its
/// work and moves to another state or back to None. ButtonSpeech advances the speech, and
/// ButtonClose dismisses popups such as the crown.
/// </summary>
public class TrainingNPCWnd : Wnd
{
	private enum State
	{
		None = 0,
		ProcessStageEnd,
		ProcessReceiveCrown,
		ProcessDestroyCrown,
		ProcessSpeechEnd,
		ProcessStoryGameAfter,
		ProcessMask,
		ProcessStoryStage08
	}

	private enum PrefabType
	{
		BronzeCrown = 0,
		Block,
		Button,
		Mask,
		Notice,
		Indicator
	}

	private const string ButtonNameSpeech = "ButtonSpeech";

	private const string ButtonNameClose = "ButtonClose";

	private const string AnimationNameDestroy = "Destroy";

	private const string GameObjectNamePanel = "Panel";

	private const string GameObjectNamePanelSpeech = "PanelSpeech";

	private const string GameObjectNamePanelBack = "PanelBack";

	private const string GameObjectNamePanelMask = "PanelMask";

	private const string GameObjectNamePanelQuestNPC = "PanelNPC";

	private const string GameObjectNamePanelRouletteNPC = "NPC";

	private const string GameObjectNameBack = "Panel/ButtonBack";

	private const string LabelNameTitle = "LabelTitle";

	private const string LabelNameExplanation = "LabelExplanation";

	private const string LabelNameNotice = "LabelNotice";

	private const float Length = 3f;

	/// <summary>
	/// None makes OnUpdate do nothing. Each handler sets a new state only once its condition holds,
	/// so it is polled every frame until then.
	/// </summary>
	private TrainingNPCWnd.State state;

	private TutorialSetter setter = new TutorialSetter();

	private TouchBlockSetter blockSetter = new TouchBlockSetter();

	private LobbyTrainingLabelUpdater updater;

	/// <summary>
	/// NPC effect created in OnShow. DestroyNPC marks it not alive before the next one is created.
	/// </summary>
	private Effect effectNPC;

	/// <summary>
	/// Bronze crown effect. It plays Destroy when a popup is closed and is marked not alive once
	/// gameObjectCrown compares equal to null.
	/// </summary>
	private Effect effectCrown;

	private EffectManager effectManager;

	private UserManager userManager;

	private UIPanel panel;

	private UIPanel panelSpeech;

	private UIPanel panelBack;

	private UIPanel panelMask;

	private UIPanel panelQuestNPC;

	private UIPanel panelRouletteNPC;

	/// <summary>
	/// Crown popup; it comparing equal to null is what releases ProcessDestroyCrown.
	/// </summary>
	private UnityEngine.GameObject gameObjectCrown;

	private TutorialStageManager tutorialStageManager;

	/// <summary>
	/// Sibling chapter window that OnProcessMask shows once the mask timer runs out.
	/// </summary>
	private TrainingChapter02Wnd chapterWnd;

	/// <summary>
	/// Time.time when the mask notice appeared; OnProcessMask waits Length (3) seconds from it.
	/// </summary>
	private float lapse;

	public override void SetType()
	{
		wndType = WndType.TrainingNPC;
	}

	/// <summary>
	/// Resolves dependencies in order and stops at the first missing one, logging codes 1 to 5.
	/// Later fields stay null, and the null checks in OnShow and the handlers then keep the window
	/// idle.
	/// </summary>
	protected override void OnInit()
	{
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
		}
		else
		{
			userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
			if (userManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
			}
			else
			{
				panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>("Panel", base.transform);
				panelSpeech = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>("PanelSpeech", base.transform);
				panelBack = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>("PanelBack", base.transform);
				panelMask = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>("PanelMask", base.transform);
				panelQuestNPC = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>("PanelNPC", base.transform);
				panelRouletteNPC = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>("NPC", base.transform);
				// The panels are used without a null check here, so PanelSpeech must exist under
				// this window.
				updater = panelSpeech.GetComponentInChildren<LobbyTrainingLabelUpdater>();
				if (updater == null)
				{
					MonoSingleton<CLog>.Instance.ErrorLog(3);
				}
				else
				{
					// The updater is initialised once, before OnShow drives it.
					updater.Init();
					tutorialStageManager = MonoSingleton<UtilManager>.Instance.FindComponent<TutorialStageManager>("TutorialStageManager");
					if (tutorialStageManager == null)
					{
						MonoSingleton<CLog>.Instance.ErrorLog(4);
					}
					else
					{
						chapterWnd = (parentWnd.FindChild(WndType.TrainingChapter02) as TrainingChapter02Wnd);
						if (chapterWnd == null)
						{
							MonoSingleton<CLog>.Instance.ErrorLog(5);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// ButtonSpeech advances the dialogue one step until the updater reports its end. ButtonClose
	/// closes the popup that contains the button.
	/// </summary>
	public override void OnClick(string buttonName, UnityEngine.GameObject theGameObject)
	{
		if (buttonName.Equals("ButtonSpeech"))
		{
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
			if (!(updater == null) && !updater.IsEnd())
			{
				updater.SetNext();
			}
		}
		else
		{
			if (!buttonName.Equals("ButtonClose"))
			{
				return;
			}
			// The button's parent is the popup that gets scaled and destroyed, so a button with no
			// parent is ignored.
			if (theGameObject.transform.parent == null)
			{
				return;
			}
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
			TweenScale component = theGameObject.transform.parent.GetComponent<TweenScale>();
			if (component == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				return;
			}
			// The scale tween plays in reverse while Destroy waits 1 second, so the popup shrinks
			// before it is removed.
			component.PlayReverse();
			UnityEngine.Object.Destroy(theGameObject.transform.parent.gameObject, 1f);
			// The crown effect plays its Destroy animation alongside the closing popup.
			if (!(effectCrown == null))
			{
				UnityEngine.Animator component2 = effectCrown.GetComponent<UnityEngine.Animator>();
				if (!(component2 == null))
				{
					component2.Play("Destroy");
				}
			}
		}
	}

	protected override void OnShow()
	{
		// Does nothing unless every component needed here was found in OnInit.
		if (!(userManager == null) && !(panel == null) && !(panelQuestNPC == null) && !(panelRouletteNPC == null) && !(panelMask == null) && !(effectManager == null) && !(updater == null))
		{
			// Clears popups from a previous showing, reactivates all panels and retires any
			// earlier NPC effect before building this stage's content.
			NGUITools.DestroyChildren(panel.transform);
			NGUITools.DestroyChildren(panelMask.transform);
			SetActivePanels(true);
			DestroyNPC();
			// Each tutorial stage maps to an NPC effect, a speaker name, an opening speech step
			// and a state. The three training stages and the bronze crown stage use the quest NPC
			// under panelQuestNPC. The three story stages use the roulette NPC under this window.
			// Any other stage leaves state as it was.
			if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.Training01)
			{
				effectNPC = effectManager.Create(Effect.Type.UIQuestNPC, panelQuestNPC.transform);
				updater.SetNPCName(TextType.GameTrainingLabelUpdater_InitUILabelSetter01);
				updater.Do(LobbyTrainingLabelUpdater.Step.Stage01Begin);
				state = TrainingNPCWnd.State.ProcessStageEnd;
			}
			else if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.Training02)
			{
				effectNPC = effectManager.Create(Effect.Type.UIQuestNPC, panelQuestNPC.transform);
				updater.SetNPCName(TextType.GameTrainingLabelUpdater_InitUILabelSetter01);
				updater.Do(LobbyTrainingLabelUpdater.Step.Stage01End);
				state = TrainingNPCWnd.State.ProcessStageEnd;
			}
			else if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.Training03)
			{
				effectNPC = effectManager.Create(Effect.Type.UIQuestNPC, panelQuestNPC.transform);
				updater.SetNPCName(TextType.GameTrainingLabelUpdater_InitUILabelSetter01);
				updater.Do(LobbyTrainingLabelUpdater.Step.Stage02End);
				state = TrainingNPCWnd.State.ProcessStageEnd;
			}
			else if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.BronzeCrown)
			{
				effectNPC = effectManager.Create(Effect.Type.UIQuestNPC, panelQuestNPC.transform);
				updater.SetNPCName(TextType.GameTrainingLabelUpdater_InitUILabelSetter01);
				updater.Do(LobbyTrainingLabelUpdater.Step.ReceiveCrown01);
				// Unlike the training stages, the bronze crown stage goes on to
				// ProcessReceiveCrown rather than ProcessStageEnd.
				state = TrainingNPCWnd.State.ProcessReceiveCrown;
			}
			else if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.StoryGameBefore)
			{
				effectNPC = effectManager.Create(Effect.Type.UIRouletteNPC, base.transform);
				updater.SetNPCName(TextType.TrainingProlog08_AddInfos01);
				updater.Do(LobbyTrainingLabelUpdater.Step.Story02);
				state = TrainingNPCWnd.State.ProcessStageEnd;
			}
			else if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.StoryGameAfter)
			{
				effectNPC = effectManager.Create(Effect.Type.UIRouletteNPC, base.transform);
				updater.SetNPCName(TextType.TrainingProlog08_AddInfos01);
				updater.Do(LobbyTrainingLabelUpdater.Step.Story03);
				state = TrainingNPCWnd.State.ProcessStoryGameAfter;
			}
			else if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.StoryStage08)
			{
				effectNPC = effectManager.Create(Effect.Type.UIRouletteNPC, base.transform);
				updater.SetNPCName(TextType.TrainingProlog08_AddInfos01);
				updater.Do(LobbyTrainingLabelUpdater.Step.Story04);
				state = TrainingNPCWnd.State.ProcessStoryStage08;
			}
		}
	}

	/// <summary>
	/// Toggles all six panels together, and only when all six exist; callers then re-enable the
	/// ones they need.
	/// </summary>
	private void SetActivePanels(bool active)
	{
		if (!(panel == null) && !(panelBack == null) && !(panelSpeech == null) && !(panelQuestNPC == null) && !(panelRouletteNPC == null) && !(panelMask == null))
		{
			panel.gameObject.SetActive(active);
			panelBack.gameObject.SetActive(active);
			panelSpeech.gameObject.SetActive(active);
			panelQuestNPC.gameObject.SetActive(active);
			panelRouletteNPC.gameObject.SetActive(active);
			panelMask.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Marks the current NPC effect as no longer alive. The reference is kept until the next Create
	/// overwrites it.
	/// </summary>
	private void DestroyNPC()
	{
		if (!(effectNPC == null))
		{
			effectNPC.Alive = false;
		}
	}

	/// <summary>
	/// Calls the handler for the current state; None calls nothing.
	/// </summary>
	protected override void OnUpdate()
	{
		if (state == TrainingNPCWnd.State.ProcessStageEnd)
		{
			OnProcessStageEnd();
		}
		else if (state == TrainingNPCWnd.State.ProcessReceiveCrown)
		{
			OnProcessReceiveCrown();
		}
		else if (state == TrainingNPCWnd.State.ProcessDestroyCrown)
		{
			OnProcessDestroyCrown();
		}
		else if (state == TrainingNPCWnd.State.ProcessSpeechEnd)
		{
			OnProcessSpeechEnd();
		}
		else if (state == TrainingNPCWnd.State.ProcessStoryGameAfter)
		{
			OnProcessStoryGameAfter();
		}
		else if (state == TrainingNPCWnd.State.ProcessMask)
		{
			OnProcessMask();
		}
		else if (state == TrainingNPCWnd.State.ProcessStoryStage08)
		{
			OnProcessStoryStage08();
		}
	}

	/// <summary>
	/// Once the speech ends, hides every panel except panel and adds the Block prefab and a Button
	/// prefab. The button goes to blockSetter together with the showing chapter window's item. Then
	/// the state returns to None.
	/// </summary>
	private void OnProcessStageEnd()
	{
		if (!(updater == null) && !(panel == null) && updater.IsEnd())
		{
			SetActivePanels(false);
			panel.gameObject.SetActive(true);
			// The GetPrefab indices match PrefabType's values: 1 is Block and 2 is Button.
			setter.CreateByType(panel.gameObject, GetPrefab(1), UnityEngine.Vector2.zero, UnityEngine.Vector2.zero);
			blockSetter.Do(setter.CreateByType(panel.gameObject, GetPrefab(2), UnityEngine.Vector2.zero, UnityEngine.Vector2.zero), GetChapterItem(), GetChapterWnd());
			state = TrainingNPCWnd.State.None;
		}
	}

	/// <summary>
	/// Prefers chapter 01 if it is showing, then chapter 02 if it is showing, otherwise null.
	/// </summary>
	private Wnd GetChapterWnd()
	{
		Wnd showWnd = GetShowWnd(WndType.TrainingChapter01);
		if (showWnd != null)
		{
			return showWnd;
		}
		return GetShowWnd(WndType.TrainingChapter02);
	}

	/// <summary>
	/// A window missing from the parent logs an error, while a hidden one returns null without
	/// logging.
	/// </summary>
	private Wnd GetShowWnd(WndType theWndType)
	{
		Wnd wnd = parentWnd.FindChild(theWndType);
		if (wnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return null;
		}
		if (!wnd.IsShow())
		{
			return null;
		}
		return wnd;
	}

	/// <summary>
	/// Uses the same preference as GetChapterWnd. The chapter 02 window can be stored in a
	/// TrainingChapter01Wnd variable because its type derives from that class, so GetItem is
	/// reached through it.
	/// </summary>
	private UnityEngine.Transform GetChapterItem()
	{
		TrainingChapter01Wnd trainingChapter01Wnd = GetShowWnd(WndType.TrainingChapter01) as TrainingChapter01Wnd;
		if (trainingChapter01Wnd == null)
		{
			trainingChapter01Wnd = (GetShowWnd(WndType.TrainingChapter02) as TrainingChapter02Wnd);
		}
		if (trainingChapter01Wnd == null)
		{
			return null;
		}
		return trainingChapter01Wnd.GetItem();
	}

	/// <summary>
	/// Once the speech ends, builds the bronze crown popup and fills its three labels. If the popup
	/// or any label is missing, the chain stops before state changes, so this handler runs again
	/// next frame.
	/// </summary>
	private void OnProcessReceiveCrown()
	{
		if (!(updater == null) && !(effectManager == null) && !(panel == null) && updater.IsEnd())
		{
			gameObjectCrown = setter.CreateByType(panel.gameObject, GetPrefab(0), UnityEngine.Vector2.zero, UnityEngine.Vector2.zero);
			if (!(gameObjectCrown == null))
			{
				UILabel child = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>("LabelTitle", gameObjectCrown.transform);
				if (!(child == null))
				{
					child.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyTutorialStroyNPCWnd_OnProcessReceiveCrown01);
					child = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>("LabelNotice", gameObjectCrown.transform);
					if (!(child == null))
					{
						child.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.ResultWnd_InitUILabelSetter01);
						child = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>("LabelExplanation", gameObjectCrown.transform);
						if (!(child == null))
						{
							child.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyTutorialStroyNPCWnd_OnProcessReceiveCrown02);
							MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(gameObjectCrown.transform);
							// The crown effect is created only after the popup is complete; then
							// the state waits for the popup to go.
							effectCrown = effectManager.Create(Effect.Type.UIGameResultBronze, base.transform);
							state = TrainingNPCWnd.State.ProcessDestroyCrown;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Waits until gameObjectCrown compares equal to null, which happens once the closed popup has
	/// been destroyed. It then retires the crown effect and starts the second crown speech.
	/// </summary>
	private void OnProcessDestroyCrown()
	{
		if (!(updater == null) && !(gameObjectCrown != null))
		{
			if (effectCrown != null)
			{
				effectCrown.Alive = false;
			}
			updater.Do(LobbyTrainingLabelUpdater.Step.ReceiveCrown02);
			state = TrainingNPCWnd.State.ProcessSpeechEnd;
		}
	}

	/// <summary>
	/// After that speech, advances the tutorial stage and swaps the Training window for the Lobby.
	/// </summary>
	private void OnProcessSpeechEnd()
	{
		if (!(updater == null) && !(tutorialStageManager == null) && updater.IsEnd())
		{
			tutorialStageManager.UpdateNextStage();
			parentWnd.Change(WndType.Training, WndType.Lobby);
			state = TrainingNPCWnd.State.None;
		}
	}

	/// <summary>
	/// Once the speech ends, hides every panel except panel and panelMask and adds a Block, a mask
	/// and a notice. It then starts the 3-second timer.
	/// </summary>
	private void OnProcessStoryGameAfter()
	{
		if (!(updater == null) && !(panel == null) && !(panelMask == null) && updater.IsEnd())
		{
			SetActivePanels(false);
			panel.gameObject.SetActive(true);
			panelMask.gameObject.SetActive(true);
			setter.CreateByType(panel.gameObject, GetPrefab(1), UnityEngine.Vector2.zero, UnityEngine.Vector2.zero);
			// Prefab 3 is Mask and 4 is Notice; the positions, the rectangle and 0.85f are passed
			// straight to TutorialSetter.
			setter.CreateMask(panelMask.gameObject, GetPrefab(3), new UnityEngine.Vector2(-2.5f, -105f), new UnityEngine.Vector4(0f, 0f, 250f, 250f), 0.85f);
			UnityEngine.GameObject gameObject = setter.CreateNotice(panel.gameObject, GetPrefab(4), new UnityEngine.Vector2(-5f, -45f), TextType.TrainingNPCWnd_OnProcessStoryGameAfter, true);
			if (!(gameObject == null))
			{
				UISprite component = gameObject.GetComponent<UISprite>();
				if (!(component == null))
				{
					// The notice's sprite is resized, and the timer and the next state are set
					// only when the notice and its UISprite exist.
					component.width = 160;
					component.height = 65;
					lapse = UnityEngine.Time.time;
					state = TrainingNPCWnd.State.ProcessMask;
				}
			}
		}
	}

	/// <summary>
	/// Example: with lapse at 10.0, at Time.time 12.9 the gap of 2.9 is under 3 and nothing
	/// happens. At 13.0 it advances the stage, shows the chapter 02 window and hides this one.
	/// </summary>
	private void OnProcessMask()
	{
		if (!(tutorialStageManager == null) && !(chapterWnd == null) && !(UnityEngine.Time.time - lapse < 3f))
		{
			tutorialStageManager.UpdateNextStage();
			chapterWnd.Show();
			Hide();
			state = TrainingNPCWnd.State.None;
		}
	}

	/// <summary>
	/// After the final story speech, advances the tutorial stage and hides this window without
	/// showing another.
	/// </summary>
	private void OnProcessStoryStage08()
	{
		if (!(updater == null) && !(panel == null) && !(panelMask == null) && !(tutorialStageManager == null) && updater.IsEnd())
		{
			tutorialStageManager.UpdateNextStage();
			Hide();
			state = TrainingNPCWnd.State.None;
		}
	}
}
