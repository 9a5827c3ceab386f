/*
 * Runs a scripted challenge tutorial as a state machine that OnUpdate advances once per frame.
 * OnShow starts the opening dialogue, and each state handler waits for a condition in the speech
 * updater, the card summon window, the map markers or the unit manager before it moves `state` on.
 * Overlay prefabs (blocks, indicators, notices, a proxy button) are rebuilt under `panel`, which
 * is cleared at most steps. While the summon, move and attack steps run, BlockExceptMapIndex is
 * called every frame so that map taps only count on the one allowed tile index. After the final
 * step, `state` stays None and nothing else happens.
 */
using System;
using System.Linq;
using UnityEngine;

public class GameChallengeTutorialWnd : Wnd
{
	/// <summary>
	/// The integer value of each member is passed to GetPrefab as an index, so reordering members
	/// changes which prefab each step loads.
	/// </summary>
	private enum PrefabType : int
	{
		Indicator,
		Notice,

		Block,
		BlockHand,

		Button,
	};

	/// <summary>
	/// Matched exactly against the clicked button name, while ButtonNameQuest is matched with
	/// Contains, so any name that includes it counts.
	/// </summary>
	private const string ButtonNameSpeech = "ButtonSpeech";
	private const string ButtonNameQuest = "QuestButton";

	/// <summary>
	/// The order of members follows the tutorial flow. None makes OnUpdate do nothing, and that
	/// value is used both while waiting for the quest-button click and after the tutorial ends.
	/// </summary>
	private enum State : int
	{
		None,
		ProcessUpdaterEnd01,

		ActionIndicateCard,

		ProcessSelectCard,
		ProcessUpdaterEnd02,

		ProcessSummon,
		ProcessSummonExplsion,

		ProcessMove,
		ProcessAttack,
		ProcessAttackExplosion,
	};

	private const string GameObjectNamePanel = "Panel";
	private const string GameObjectNamePanelBack = "PanelBack";
	private const string GameObjectNamePanelSpeech = "PanelSpeech";
	private const string GameObjectNamePanelNPC = "NPC";
	/// <summary>
	/// Resolved under cardSummonWnd's transform, not under this window.
	/// </summary>
	private const string GameObjectNameSummon = "Panel/ButtonSummon";

	private State state;
	private UIPanel panel;
	private UIPanel panelBack;
	private UIPanel panelSpeech;
	private UIPanel panelNPC;
	private Selector selector;
	private Camera uiCamera;
	/// <summary>
	/// Set in OnClick and OnProcessMove, then recolored yellow or white by the summon and attack
	/// states to show whether the expected marker is present.
	/// </summary>
	private GameObject gameObjectIndicator;

	private GameTrainingTutorialLabelUpdater updater;

	private CardSummonWnd cardSummonWnd;
	private UnitManager unitManager;
	private Effect effect;
	private EffectManager effectManager;
	private GameWnd gameWnd;
	private MapManager mapManager;

	/// <summary>
	/// One builder is shared by every step; it instantiates the overlay prefabs under `panel`.
	/// </summary>
	private TutorialSetter setter = new TutorialSetter();

	public GameChallengeTutorialWnd()
	{
	}

	public override void SetType()
	{
		wndType = WndType.GameChallengeTutorial;
	}

	/// <summary>
	/// Each lookup that fails logs its own numeric code and returns early, which leaves every later
	/// field null. The state handlers null-check the fields they use and do nothing while any of
	/// them is missing.
	/// </summary>
	protected override void OnInit()
	{
		panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameChallengeTutorialWnd.GameObjectNamePanel, transform);
		panelBack = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameChallengeTutorialWnd.GameObjectNamePanelBack, transform);
		panelSpeech = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameChallengeTutorialWnd.GameObjectNamePanelSpeech, transform);
		panelNPC = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameChallengeTutorialWnd.GameObjectNamePanelNPC, transform);
		selector = MonoSingleton<UtilManager>.Instance.FindComponent<Selector>("Selector");

		if (null == selector)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);

			return;
		}

		if (null == panelSpeech)
		{
			return;
		}

		updater = panelSpeech.GetComponentInChildren<GameTrainingTutorialLabelUpdater>();

		if (null == updater)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);

			return;
		}

		updater.Init();

		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");

		if (null == topWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);

			return;
		}

		cardSummonWnd = topWnd.Find(WndType.CardSummon) as CardSummonWnd;

		if (null == cardSummonWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);

			return;
		}

		uiCamera = MonoSingleton<UtilManager>.Instance.FindComponent<Camera>("UICamera");

		if (null == uiCamera)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);

			return;
		}

		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");

		if (null == unitManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);

			return;
		}

		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");

		if (null == effectManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);

			return;
		}

		gameWnd = topWnd.Find(WndType.Game) as GameWnd;

		if (null == gameWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(8);

			return;
		}

		mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");

		if (null == mapManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(9);

			return;
		}

		// Reached only when every lookup above has succeeded.
		InitUILabelSetter();
	}

	protected override void InitUILabelSetter()
	{
		if (null == updater)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();

			return;
		}

		updater.SetNPCName(TextType.TrainingProlog08_AddInfos01);
	}

	/// <summary>
	/// Resets the window to the opening dialogue each time it is shown; the handler bails out if
	/// any needed reference is missing.
	/// </summary>
	protected override void OnShow()
	{
		if (null == panelBack || null == panelSpeech || null == panelNPC || null == updater || null == effectManager || null == gameWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();

			return;
		}

		// The NPC effect is created only once and afterwards just toggled through SetActiveEffect.
		if (null == effect)
		{
			effect = effectManager.Create(Effect.Type.UIRouletteNPC, transform, null, true, true);
		}

		// Removes any overlay left over from an earlier run before the dialogue starts.
		NGUITools.DestroyChildren(panel.transform);

		panelBack.gameObject.SetActive(true);
		panelSpeech.gameObject.SetActive(true);
		panelNPC.gameObject.SetActive(true);

		gameWnd.TheSelectedIndicatorWnd.Hide();

		updater.Do(GameTrainingTutorialLabelUpdater.Step.TutorialBeginning);

		// OnProcessUpdaterEnd01 then polls each frame until this dialogue has finished.
		state = GameChallengeTutorialWnd.State.ProcessUpdaterEnd01;
	}

	/// <summary>
	/// The speech button steps through the dialogue. The quest button starts the map part of the
	/// tutorial and is the only way out of the None state that OnProcessUpdaterEnd02 sets for the
	/// UFO path.
	/// </summary>
	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

		if (GameChallengeTutorialWnd.ButtonNameSpeech.Equals(buttonName))
		{
			if (null == updater)
			{
				return;
			}

			// Clicks after the last line are ignored.
			if (!updater.IsEnd())
			{
				updater.SetNext();
			}
		}
		else if (buttonName.Contains(GameChallengeTutorialWnd.ButtonNameQuest))
		{
			// Replaces the summon-step overlay with a hand blocker, a white indicator kept in
			// gameObjectIndicator, and a notice placed just above the indicator.
			if (null == panel)
			{
				return;
			}

			NGUITools.DestroyChildren(panel.transform);

			setter.CreateByType(panel.gameObject, GetPrefab((int)GameChallengeTutorialWnd.PrefabType.BlockHand), Vector2.zero, Vector2.zero);

			gameObjectIndicator = setter.CreateByType(panel.gameObject, GetPrefab((int)GameChallengeTutorialWnd.PrefabType.Indicator), new Vector2(-160, -50), Vector3.zero);

			this.SetSpriteColor(gameObjectIndicator, Color.white);

			setter.CreateNotice(panel.gameObject, GetPrefab((int)GameChallengeTutorialWnd.PrefabType.Notice), new Vector2(-160, +30), TextType.GameChallengeTutorialWnd_OnClick, true);

			state = GameChallengeTutorialWnd.State.ProcessSummon;
		}
	}

	/// <summary>
	/// Recolors the first UISprite found under the gameObjectIndicator field. Every caller passes
	/// that same field as theGameObject.
	/// </summary>
	private void SetSpriteColor(GameObject theGameObject, Color color)
	{
		if (null == gameObjectIndicator)
		{
			return;
		}

		UISprite uiSprite = gameObjectIndicator.GetComponentInChildren<UISprite>();

		if (null == uiSprite)
		{
			return;
		}

		uiSprite.color = color;
	}

	/// <summary>
	/// Dispatches to at most one handler per frame. Each handler may set `state`, and the new
	/// handler runs on the next frame.
	/// </summary>
	protected override void OnUpdate()
	{
		if (GameChallengeTutorialWnd.State.ProcessUpdaterEnd01 == state)
		{
			OnProcessUpdaterEnd01();
		}
		else if (GameChallengeTutorialWnd.State.ActionIndicateCard == state)
		{
			OnActionIndicateCard();
		}
		else if (GameChallengeTutorialWnd.State.ProcessSelectCard == state)
		{
			OnProcessSelectCard();
		}
		else if (GameChallengeTutorialWnd.State.ProcessUpdaterEnd02 == state)
		{
			OnProcessUpdaterEnd02();
		}
		else if (GameChallengeTutorialWnd.State.ProcessSummon == state)
		{
			OnProcessSummon();
		}
		else if (GameChallengeTutorialWnd.State.ProcessSummonExplsion == state)
		{
			OnProcessSummonExplsion();
		}
		else if (GameChallengeTutorialWnd.State.ProcessMove == state)
		{
			OnProcessMove();
		}
		else if (GameChallengeTutorialWnd.State.ProcessAttack == state)
		{
			OnProcessAttack();
		}
		else if (GameChallengeTutorialWnd.State.ProcessAttackExplosion == state)
		{
			OnProcessAttackExplosion();
		}
	}

	/// <summary>
	/// Waits for the opening dialogue to end, then hides the dialogue panels so that the card bar
	/// can be used.
	/// </summary>
	private void OnProcessUpdaterEnd01()
	{
		if (null == panelBack || null == panelSpeech || null == panelNPC || null == updater)
		{
			return;
		}

		if (updater.IsEnd())
		{
			this.SetActiveEffect(false);

			panelBack.gameObject.SetActive(false);
			panelSpeech.gameObject.SetActive(false);
			panelNPC.gameObject.SetActive(false);

			state = GameChallengeTutorialWnd.State.ActionIndicateCard;
		}
	}

	/// <summary>
	/// Runs for only one frame: it puts the indicator over the card area and goes straight on to
	/// waiting for a selection.
	/// </summary>
	private void OnActionIndicateCard()
	{
		if (null == panel)
		{
			return;
		}

		NGUITools.DestroyChildren(panel.transform);

		setter.CreateByType(panel.gameObject, GetPrefab((int)GameChallengeTutorialWnd.PrefabType.Indicator), new Vector2(-280, -235), Vector3.zero);

		state = GameChallengeTutorialWnd.State.ProcessSelectCard;
	}

	private void SetActiveEffect(bool active)
	{
		if (null == this.effect)
		{
			return;
		}

		this.effect.gameObject.SetActive(active);
	}

	/// <summary>
	/// Waits until the card summon window is showing, then plays the dialogue line that matches the
	/// chosen card type. Any other type shows the panels without starting a new step.
	/// </summary>
	private void OnProcessSelectCard()
	{
		if (null == panel || null == panelSpeech || null == panelNPC || null == updater || null == cardSummonWnd)
		{
			return;
		}

		if (!cardSummonWnd.IsShow())
		{
			return;
		}

		NGUITools.DestroyChildren(panel.transform);

		// GetSelectedCardType is read again in each branch rather than stored once.
		if (cardSummonWnd.GetSelectedCardType() == Identifier.Type.Warrior)
		{
			updater.Do(GameTrainingTutorialLabelUpdater.Step.TutorialSelectWarrior);
		}
		else if (cardSummonWnd.GetSelectedCardType() == Identifier.Type.Archer)
		{
			updater.Do(GameTrainingTutorialLabelUpdater.Step.TutorialSelectArcher);
		}
		else if (cardSummonWnd.GetSelectedCardType() == Identifier.Type.UFO)
		{
			updater.Do(GameTrainingTutorialLabelUpdater.Step.TutorialSelectUFO);
		}

		this.SetActiveEffect(true);

		panelSpeech.gameObject.SetActive(true);
		panelNPC.gameObject.SetActive(true);

		state = GameChallengeTutorialWnd.State.ProcessUpdaterEnd02;
	}

	/// <summary>
	/// When the card dialogue ends, the panels are hidden again. A non-UFO choice hides the summon
	/// window and loops back to pointing at the cards, so the tutorial repeats until UFO is picked.
	/// </summary>
	private void OnProcessUpdaterEnd02()
	{
		if (null == panel || null == panelBack || null == panelSpeech || null == panelNPC || null == updater || null == cardSummonWnd)
		{
			return;
		}

		if (updater.IsEnd())
		{
			this.SetActiveEffect(false);

			panel.gameObject.SetActive(true);

			panelBack.gameObject.SetActive(false);
			panelSpeech.gameObject.SetActive(false);
			panelNPC.gameObject.SetActive(false);

			if (cardSummonWnd.GetSelectedCardType() != Identifier.Type.UFO)
			{
				cardSummonWnd.RepositionHide();

				state = GameChallengeTutorialWnd.State.ActionIndicateCard;
			}
			else
			{
				// UFO path: blocks the screen and points at the summon button. CreateButton
				// receives the real ButtonClicker and the summon window along with the Button
				// prefab.
				setter.CreateByType(panel.gameObject, GetPrefab((int)GameChallengeTutorialWnd.PrefabType.Block), Vector2.zero, Vector2.zero);

				setter.CreateByType(panel.gameObject, GetPrefab((int)GameChallengeTutorialWnd.PrefabType.Indicator), new Vector2(+350, +105), Vector3.zero);

				ButtonClicker buttonClicker = MonoSingleton<UtilManager>.Instance.GetChild<ButtonClicker>(GameChallengeTutorialWnd.GameObjectNameSummon, cardSummonWnd.transform);

				if (null == buttonClicker)
				{
					return;
				}

				setter.CreateButton(buttonClicker, cardSummonWnd, panel.gameObject, GetPrefab((int)GameChallengeTutorialWnd.PrefabType.Button));

				// The quest-button branch of OnClick is what moves the tutorial on from here.
				state = GameChallengeTutorialWnd.State.None;
			}
		}
	}

	/// <summary>
	/// Runs only on the frame pointer 0 goes down. If the tap hits something on layer 5 through the
	/// UI camera, the UI is left to handle it. Otherwise a world tap on an Identifier whose
	/// MapIndex differs from theMapIndex makes the AimerUnit of the currently selected unit be
	/// disabled and then re-enabled.
	/// </summary>
	private void BlockExceptMapIndex(int theMapIndex)
	{
		if (null == selector || null == uiCamera || null == unitManager)
		{
			return;
		}

		if (!MonoSingleton<InputManager>.Instance.DownByArray(0))
		{
			return;
		}

		// The same layer mask 1057 is used for both the UI-camera ray and the main-camera ray.
		GameObject gameObject = this.selector.GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), uiCamera, 1057);

		if (gameObject && 5 == gameObject.layer)
		{
			return;
		}

		gameObject = this.selector.GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), Camera.main, 1057);

		if (null == gameObject)
		{
			return;
		}

		Identifier identifier = gameObject.GetComponent<Identifier>();

		if (null == identifier)
		{
			return;
		}

		if (theMapIndex == identifier.MapIndex)
		{
			return;
		}
		else
		{
			Identifier selectedUnitIdentifier = unitManager.Id.Find(this.selector.GetCurrentUnit());

			if (null == selectedUnitIdentifier)
			{
				return;
			}

			Aimer aimerUnit = selectedUnitIdentifier.GetComponent<AimerUnit>();

			if (null == aimerUnit)
			{
				return;
			}

			// Toggling `enabled` makes Unity call the component's OnDisable and then its OnEnable.
			aimerUnit.enabled = false;
			aimerUnit.enabled = true;
		}
	}

	/// <summary>
	/// Tile 12 is the summon target. The step advances once the map marker there becomes
	/// MarkEntranceExplosion, and the indicator turns yellow when it does.
	/// </summary>
	private void OnProcessSummon()
	{
		if (null == mapManager || null == gameObjectIndicator)
		{
			return;
		}

		this.BlockExceptMapIndex(12);

		if (Identifier.Type.MarkEntranceExplosion != mapManager.TheMapMarker.GetMarkType(12))
		{
			return;
		}

		this.SetSpriteColor(gameObjectIndicator, Color.yellow);

		state = GameChallengeTutorialWnd.State.ProcessSummonExplsion;
	}

	/// <summary>
	/// Waits for a unit to occupy tile 12, then points at the next tile with a new overlay.
	/// gameObjectIndicator is not reassigned here.
	/// </summary>
	private void OnProcessSummonExplsion()
	{
		if (null == panel)
		{
			return;
		}

		this.BlockExceptMapIndex(12);

		if (unitManager.MapIndex.IsEmpty(12))
		{
			return;
		}

		NGUITools.DestroyChildren(panel.transform);

		setter.CreateByType(panel.gameObject, GetPrefab((int)GameChallengeTutorialWnd.PrefabType.BlockHand), Vector2.zero, Vector2.zero);

		setter.CreateByType(panel.gameObject, GetPrefab((int)GameChallengeTutorialWnd.PrefabType.Indicator), new Vector2(+85, +120), Vector3.zero);

		setter.CreateNotice(panel.gameObject, GetPrefab((int)GameChallengeTutorialWnd.PrefabType.Notice), new Vector2(+85, +200), TextType.GameChallengeTutorialWnd_OnProcessSummon, true);

		state = GameChallengeTutorialWnd.State.ProcessMove;
	}

	/// <summary>
	/// Waits until a unit is found at tile 15 and its ActionManager reports no action. Until then
	/// the overlay is cleared every frame the unit is there.
	/// </summary>
	private void OnProcessMove()
	{
		if (null == panel || null == unitManager)
		{
			return;
		}

		this.BlockExceptMapIndex(15);

		Identifier identifier = unitManager.MapIndex.Find(15);

		if (null == identifier)
		{
			return;
		}

		NGUITools.DestroyChildren(panel.transform);

		ActionManager actionManager = identifier.GetComponent<ActionManager>();

		if (null == actionManager)
		{
			return;
		}

		if (actionManager.IsAction())
		{
			return;
		}

		setter.CreateByType(panel.gameObject, GetPrefab((int)GameChallengeTutorialWnd.PrefabType.BlockHand), Vector2.zero, Vector2.zero);

		// Stored so that the attack states can recolor this indicator.
		this.gameObjectIndicator = setter.CreateByType(panel.gameObject, GetPrefab((int)GameChallengeTutorialWnd.PrefabType.Indicator), new Vector2(220, 220), Vector3.zero);

		setter.CreateNotice(panel.gameObject, GetPrefab((int)GameChallengeTutorialWnd.PrefabType.Notice), new Vector2(+230, +300), TextType.GameChallengeTutorialWnd_OnProcessMove, true);

		state = GameChallengeTutorialWnd.State.ProcessAttack;
	}

	/// <summary>
	/// Tile 17 is the attack target. The step advances to the confirming state when its marker
	/// becomes MarkAttackExplosion.
	/// </summary>
	private void OnProcessAttack()
	{
		if (null == mapManager || null == gameObjectIndicator)
		{
			return;
		}

		this.BlockExceptMapIndex(17);

		if (Identifier.Type.MarkAttackExplosion != mapManager.TheMapMarker.GetMarkType(17))
		{
			return;
		}

		this.SetSpriteColor(gameObjectIndicator, Color.yellow);

		state = GameChallengeTutorialWnd.State.ProcessAttackExplosion;
	}

	/// <summary>
	/// If tile 17 falls back to MarkAttack, the indicator turns white and the flow returns to
	/// ProcessAttack. Otherwise it waits until the unit on tile 15 reports an action.
	/// </summary>
	private void OnProcessAttackExplosion()
	{
		if (null == mapManager || null == gameObjectIndicator || null == unitManager || null == panel)
		{
			return;
		}

		this.BlockExceptMapIndex(17);

		if (Identifier.Type.MarkAttack == mapManager.TheMapMarker.GetMarkType(17))
		{
			this.SetSpriteColor(gameObjectIndicator, Color.white);

			state = GameChallengeTutorialWnd.State.ProcessAttack;

			return;
		}

		Identifier identifier = unitManager.MapIndex.Find(15);

		if (null == identifier)
		{
			return;
		}

		ActionManager actionManager = identifier.GetComponent<ActionManager>();

		if (null == actionManager)
		{
			return;
		}

		if (!actionManager.IsAction())
		{
			return;
		}

		NGUITools.DestroyChildren(panel.transform);

		// The final state: the overlay is removed and OnUpdate does nothing more.
		state = GameChallengeTutorialWnd.State.None;
	}
}
