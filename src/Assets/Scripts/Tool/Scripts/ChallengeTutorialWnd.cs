/*
 * Drives the challenge part of the tutorial as a frame-by-frame state machine. OnShow reads the
 * player's tutorial stage, starts one of three NPC speeches and sets the matching state. OnUpdate
 * then calls one handler per frame, and each handler waits for its condition (speech finished,
 * popup active, timer, tween) before building overlay prefabs on the panel and moving to the next
 * state or to None. The overlays combine a full-screen block with a Button prefab handed to
 * blockSetter or setter, aimed at one control of ChallengeBeginningWnd or the parent window.
 */
using UnityEngine;

public class ChallengeTutorialWnd : Wnd
{
	/// <summary>
	/// Each member is cast to int and passed to GetPrefab, so its position is the index used and
	/// reordering changes which prefab gets created.
	/// </summary>
	private enum PrefabType
	{
		Mask,
		Indicator,
		Notice,
		Block,
		Button,
		OpenChallenge
	}

	/// <summary>
	/// Three chains start from OnShow: UpdaterEnd01 then StagePopup, UpdaterEnd02 then WaitNotice,
	/// UpdaterEnd03 then OpenStory, each ending in None.
	/// </summary>
	private enum State
	{
		None,
		ProcessUpdaterEnd01,
		ProcessStagePopup,
		ProcessUpdaterEnd02,
		ProcessWaitNotice,
		ProcessUpdaterEnd03,
		ProcessOpenStory
	}

	private const string ButtonNameSpeech = "ButtonSpeech";
	private const string ButtonNameOpenChallenge = "OpenChallenge";
	private const string SpriteNameSingleStory = "LobbySingleStory";
	private const string GameObjectNameSpriteSingle = "SpriteSingle";
	private const string GameObjectNamePanelSpeech = "PanelSpeech";
	private const string GameObjectNamePanelBack = "PanelBack";
	private const string GameObjectNamePanel = "Panel";
	private const string GameObjectNamePanelNPC = "NPC";
	private const string GameObjectNameChapterItem = "Panel/Items/Item01";
	private const string GameObjectNamePanelBox = "Panel/PanelBox";
	private const string GameObjectNameOk = "Panel/PanelBox/ButtonOK";
	private const string GameObjectNameChallenge = "LabelChallenge";
	private const string GameObjectNameOpenChallenge = "LabelOpenChallenge";
	private const string GameObjectNameNotice = "LabelNotice";
	private const string GameObjectNameBack = "Panel/ButtonBack";
	/// <summary>
	/// Seconds the notice stays up in ProcessWaitNotice before the window moves on.
	/// </summary>
	private const float Length = 3.0f;
	
	/// <summary>
	/// Time.time taken when the notice is created; OnProcessWaitNotice compares against it.
	/// </summary>
	private float lapse;
	private State state;
	private UIPanel panel;
	private UIPanel panelSpeech;
	private UIPanel panelBack;
	private UIPanel panelNPC;
	private Effect effectNPC;
	private EffectManager effectManager;
	private LobbyTrainingLabelUpdater updater;
	private ChallengeBeginningWnd challengeBeginningWnd;
	private UIPanel panelBox;
	private UserManager userManager;
	private TutorialStageManager tutorialStageManager;
	private UIButton button;
	private TweenScale tweenScale;
	private TweenAlpha tweenAlpha;
	private TouchBlockSetter blockSetter = new TouchBlockSetter();
	private TutorialSetter setter = new TutorialSetter();

	public override void SetType() { wndType = WndType.ChallengeTutorial; }

	/// <summary>
	/// Each lookup returns early on failure and leaves the later fields null; OnShow and the
	/// handlers test those fields and do nothing when they are missing. ChallengeBeginningWnd has
	/// to be found under parentWnd first, because panelBox is searched below its transform.
	/// </summary>
	protected override void OnInit()
	{
		panelBack = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelBack, transform);
		panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanel, transform);
		panelSpeech = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelSpeech, transform);
		panelNPC = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelNPC, transform);
		updater = panelSpeech.GetComponentInChildren<LobbyTrainingLabelUpdater>();
		if (updater == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		updater.Init();
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		challengeBeginningWnd = parentWnd.FindChild(WndType.ChallengeBeginning) as ChallengeBeginningWnd;
		if (challengeBeginningWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		tutorialStageManager = MonoSingleton<UtilManager>.Instance.FindComponent<TutorialStageManager>("TutorialStageManager");
		if (tutorialStageManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		panelBox = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelBox, challengeBeginningWnd.transform);
		InitUILabelSetter();
	}

	protected override void InitUILabelSetter()
	{
		if (updater == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		updater.SetNPCName(TextType.TrainingProlog08_AddInfos01);
	}

	protected override void OnShow()
	{
		// When any of these is missing the window shows nothing and state is left as it was.
		if (panel == null ||
		    panelSpeech == null ||
		    panelBack == null ||
		    panelNPC == null ||
		    userManager == null ||
		    effectManager == null) return;
		// Retiring the previous NPC effect and clearing old overlay children first keeps a
		// repeated show from stacking them.
		DestroyEffect();
		effectNPC = effectManager.Create(Effect.Type.UIRouletteNPC, transform, null, true, true);
		DestroyPanelChildren();
		panelSpeech.gameObject.SetActive(true);
		panelBack.gameObject.SetActive(true);
		panelNPC.gameObject.SetActive(true);
		panel.gameObject.SetActive(true);
		// Show
		if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.ChallengeGameBefore)
		{
			// Only these three stages start a speech; any other stage leaves state unchanged, so
			// OnUpdate keeps running whatever state was set before.
			updater.Do(LobbyTrainingLabelUpdater.Step.Challenge01);
			state = State.ProcessUpdaterEnd01;
		}
		else if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.ChallengeGameAfter)
		{
			updater.Do(LobbyTrainingLabelUpdater.Step.Challenge02);
			state = State.ProcessUpdaterEnd02;
		}
		else if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.ChallengeBeginning05)
		{
			updater.Do(LobbyTrainingLabelUpdater.Step.Challenge03);
			state = State.ProcessUpdaterEnd03;
		}
	}

	private void DestroyEffect()
	{
		if (effectNPC == null) return;
		// The effect is retired by clearing Alive; the field still refers to it, so a later call
		// sets the same flag again.
		effectNPC.Alive = false;
	}

	private void DestroyPanelChildren()
	{
		if (panel == null) return;
		// Removes every overlay created under panel, so each step builds on an empty panel.
		NGUITools.DestroyChildren(panel.transform);
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		// Taps on the speech box advance the dialogue one step; once IsEnd is true they only play
		// the click, and the waiting handler in OnUpdate picks up the end.
		if (buttonName.Equals(ButtonNameSpeech))
		{
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
			if (updater == null) return;
			if (updater.IsEnd() == false)
			{
				updater.SetNext();
			}
		}
		else if (buttonName.Contains(ButtonNameOpenChallenge))
		{
			// Uses Contains, not Equals, so any button whose name includes the text matches.
			if (panel == null ||
			    panelBack == null ||
			    tutorialStageManager == null) return;
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
			// 다음 튜토리얼을 진행한다.
			tutorialStageManager.UpdateNextStage();
			// The stage is advanced before the overlay is built, so it moves on even if the back
			// button lookup below fails.
			DestroyPanelChildren();
			panelBack.gameObject.SetActive(false);
			// 마스크
			setter.CreateMask(panel.gameObject, GetPrefab((int)PrefabType.Mask), new Vector2(-515.0f, 326.0f), new Vector4(0.0f, 0.0f, 400.0f, 120.0f), 0.7f);
			// 블럭
			setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);
			// 지시 기호
			setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(-370.0f, 315.0f), new Vector3(0.0f, 0.0f, -90.0f));
			// 설명
			setter.CreateNotice(panel.gameObject, GetPrefab((int)PrefabType.Notice), new Vector2(-110.0f, 315.0f), TextType.QuestTutorialWnd_OnProcessUpdaterEnd02, true);
			// Looks up the back button in the parent window and hands it to CreateButton with a
			// Button prefab; if it is missing, the mask, block, indicator and notice stay without
			// it.
			ButtonClicker button = MonoSingleton<UtilManager>.Instance.GetChild<ButtonClicker>(GameObjectNameBack, parentWnd.transform);
			if (button == null) return;
			setter.CreateButton(button, parentWnd, panel.gameObject, GetPrefab((int)PrefabType.Button));
		}
	}

	/// <summary>
	/// Runs exactly one handler per frame; None matches no branch, so the window idles until OnShow
	/// sets a state.
	/// </summary>
	protected override void OnUpdate()
	{
		if (state == State.ProcessUpdaterEnd01)
		{
			OnProcessUpdaterEnd01();
		}
		else if (state == State.ProcessStagePopup)
		{
			OnProcessStagePopup();
		}
		else if (state == State.ProcessUpdaterEnd02)
		{
			OnProcessUpdaterEnd02();
		}
		else if (state == State.ProcessWaitNotice)
		{
			OnProcessWaitNotice();
		}
		else if (state == State.ProcessUpdaterEnd03)
		{
			OnProcessUpdaterEnd03();
		}
		else if (state == State.ProcessOpenStory)
		{
			OnProcessOpenStory();
		}
	}

	private void OnProcessUpdaterEnd01()
	{
		if (panelSpeech == null || 
		    panelBack == null || 
		    panelNPC == null || 
		    panel == null ||
		    challengeBeginningWnd == null) return;
		// Polls every frame until the speech started in OnShow has played all its steps.
		if (updater.IsEnd() == false) return;
		// 이펙트 삭제
		DestroyEffect();
		// 이미지 삭제
		DestroyPanelChildren();
		panelSpeech.gameObject.SetActive(false);
		panelBack.gameObject.SetActive(false);
		panelNPC.gameObject.SetActive(false);
		// 전체 막기
		setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);
		// 챕터 막기
		blockSetter.Do(setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Button), Vector2.zero, Vector2.zero), FindChapterItem(GameObjectNameChapterItem, challengeBeginningWnd.transform), challengeBeginningWnd);
		// From the next frame, OnProcessStagePopup waits until panelBox inside
		// ChallengeBeginningWnd becomes active.
		state = State.ProcessStagePopup;
	}

	/// <summary>
	/// Resolves a slash-separated path such as Panel/Items/Item01 below theTransform; returns null
	/// when the transform is null or nothing is found at the path.
	/// </summary>
	private Transform FindChapterItem(string child, Transform theTransform)
	{
		if (theTransform == null) return null;
		return theTransform.FindChild(child);
	}

	private void OnProcessStagePopup()
	{
		if (panelBox == null || 
		    panel == null ||
		    challengeBeginningWnd == null) return;
		// activeInHierarchy is true only when the box and all its parents are active, so this
		// waits for the whole popup to be open.
		if (panelBox.gameObject.activeInHierarchy == false) return;
		// 이미지 삭제
		DestroyPanelChildren();
		// 지시 기호
		setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(5.0f, -145.0f), Vector3.zero);
		// 전체 막기
		setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);
		// 특정 버튼 막기
		blockSetter.Do(setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Button), Vector2.zero, Vector2.zero), FindChapterItem(GameObjectNameOk, challengeBeginningWnd.transform), challengeBeginningWnd);
		// The chain ends here without calling Hide, so the overlay built above stays in place.
		state = State.None;
	}

	private void OnProcessUpdaterEnd02()
	{
		if (panelSpeech == null ||
		    panelBack == null ||
		    panelNPC == null ||
		    panel == null) return;
		// Polls every frame until the second speech has played all its steps.
		if (updater.IsEnd() == false) return;
		// 이펙트 삭제
		DestroyEffect();
		// 이미지 삭제
		DestroyPanelChildren();
		panelSpeech.gameObject.SetActive(false);
		panelBack.gameObject.SetActive(false);
		panelNPC.gameObject.SetActive(false);
		// 마스크 생성
		setter.CreateMask(panel.gameObject, GetPrefab((int)PrefabType.Mask), new Vector2(480.0f, 183.0f), new Vector4(0.0f, 0.0f, 250.0f, 250.0f), 0.85f);
		// 설명
		GameObject notice = setter.CreateNotice(panel.gameObject, GetPrefab((int)PrefabType.Notice), new Vector2(475.0f, 240.0f), TextType.ChallengeTutorialWnd_OnProcessUpdaterEnd02, true);
		if (notice == null) return;
		UISprite sprite = notice.GetComponent<UISprite>();
		if (sprite == null) return;
		// Resizes the notice background to 160 by 65 after CreateNotice builds it.
		sprite.width = 160;
		sprite.height = 65;
		// 전체 막기
		setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);
		// Starts the wait measured by OnProcessWaitNotice.
		lapse = Time.time;
		state = State.ProcessWaitNotice;
	}

	private void OnProcessWaitNotice()
	{
		if (tutorialStageManager == null ||
		    challengeBeginningWnd == null) return;
		// E.g. a notice created at 12.0 s keeps returning here until Time.time reaches 15.0 s.
		if (Time.time - lapse < Length) return;
		// Advances the tutorial stage, then hands over to ChallengeBeginningWnd and hides this
		// window.
		tutorialStageManager.UpdateNextStage();
		challengeBeginningWnd.Show();
		Hide();
		state = State.None;
	}

	private void OnProcessUpdaterEnd03()
	{
		if (panelSpeech == null ||
		    panelNPC == null ||
		    panel == null) return;
		// Polls every frame until the third speech has played all its steps.
		if (updater.IsEnd() == false) return;
		// 이펙트 삭제
		DestroyEffect();
		// 이미지 삭제
		DestroyPanelChildren();
		panelSpeech.gameObject.SetActive(false);
		panelNPC.gameObject.SetActive(false);
		GameObject item = setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.OpenChallenge), Vector2.zero, Vector2.zero);
		if (item == null) return;
		button = item.GetComponent<UIButton>();
		if (button == null) return;
		// Disabled so the button cannot be pressed while its TweenScale plays; OnProcessOpenStory
		// enables it again.
		button.enabled = false;
		tweenScale = button.GetComponent<TweenScale>();
		if (tweenScale == null) return;
		SetLabel(GameObjectNameChallenge, item.transform, TextType.PracticeWnd_InitUILabelSetter01);
		SetLabel(GameObjectNameOpenChallenge, item.transform, TextType.ChallengeTutorialWnd_OnProcessUpdaterEnd03);
		SetLabel(GameObjectNameNotice, item.transform, TextType.LobbyTutorialRewardWnd_InitUILabelSetter03);
		tweenAlpha = MonoSingleton<UtilManager>.Instance.GetChild<TweenAlpha>(GameObjectNameNotice, item.transform);
		if (tweenAlpha == null) return;
		// The notice label stays hidden until the scale tween has finished.
		tweenAlpha.gameObject.SetActive(false);
		UISprite sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameSpriteSingle, item.transform);
		if (sprite == null) return;
		// Replaces the image in the created item with the single-story sprite.
		sprite.spriteName = SpriteNameSingleStory;
		state = State.ProcessOpenStory;
	}

	/// <summary>
	/// A missing label is skipped without logging, unlike the lookups in OnInit.
	/// </summary>
	private void SetLabel(string child, Transform theTransform, TextType theTextType)
	{
		UILabel label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(child, theTransform);
		if (label == null) return;
		label.text = MonoSingleton<TextManager>.Instance.GetValue(theTextType);
	}

	private void OnProcessOpenStory()
	{
		if (tweenScale == null || 
		    button == null ||
		    tweenAlpha == null) return;
		// Waits for the scale tween to reach its end factor of exactly 1 before enabling the
		// button and showing the notice.
		if (tweenScale.tweenFactor != 1.0f) return;
		button.enabled = true;
		tweenAlpha.gameObject.SetActive(true);
		state = State.None;
	}
}
