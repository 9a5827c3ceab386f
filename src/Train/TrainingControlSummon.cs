/*
 * Runs one tutorial step that walks the player through summoning the unit type given in argument 1
 * onto the map tile given in argument 0, as a small state machine that OnUpdate advances once per
 * call. OnFire always restarts at ProcessPointCard, and each handler waits for its condition,
 * replaces the indicator, mask and notice, then moves to the next SubState. The order is: point at
 * the hand card, wait for that card to be selected, wait for the summon window to close, wait for
 * the tile mark, then wait for the selected identifier to stand on the tile. The last three steps
 * go back to ProcessPointCard whenever CheckSelectCancel reports a cancel, and reaching the tile
 * sets the inherited state to Inactive.
 */
using UnityEngine;

public class TrainingControlSummon : TrainingControl
{
	private const string ButtonNameSummon = "ButtonSummon";

	/// <summary>
	/// The unit type that the selection check and every cancel check compare against, and the
	/// second type passed to SetEnableCard.
	/// </summary>
	private Identifier.Type unitType;

	/// <summary>
	/// Target tile; the last two steps let clicks through only for this index and compare the
	/// selected identifier's MapIndex against it.
	/// </summary>
	private int mapIndex;

	private TrainingControlSummon.SubState subState;

	/// <summary>
	/// Highlight on the summon button, shared across steps: it is created in
	/// ShowIndicatorButtonSummon and marked not Alive once the summon window closes.
	/// </summary>
	private Effect effect;

	private DrawCardWnd drawCardWnd;

	private EffectManager effectManager;

	public TrainingControlSummon()
	{
	}

	/// <summary>
	/// If gameWnd is null nothing is cached; the null guards in each step then keep the step
	/// waiting instead of throwing.
	/// </summary>
	protected override void OnInit()
	{
		if (this.gameWnd == null)
		{
			return;
		}
		this.drawCardWnd = (this.gameWnd.TheHandCardWnd.FindChild(WndType.DrawCard) as DrawCardWnd);
		if (this.drawCardWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		this.effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (this.effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	/// <summary>
	/// Argument order is fixed: index 0 is the tile, index 1 the unit type.
	/// </summary>
	protected override void SetArguments()
	{
		this.mapIndex = -1;
		this.mapIndex = (int)base.GetArgument(0);
		this.unitType = (Identifier.Type)base.GetArgument(1);
	}

	protected override void OnFire()
	{
		this.subState = TrainingControlSummon.SubState.ProcessPointCard;
	}

	protected override void OnUpdate()
	{
		switch (this.subState)
		{
		case TrainingControlSummon.SubState.ProcessPointCard:
		{
			this.OnProcessPointCard();
            break;
        }
		case TrainingControlSummon.SubState.ProcessSelectCard:
		{
			this.OnProcessSelectCard();
            break;
        }
		case TrainingControlSummon.SubState.ProcessClickButtonSummon:
		{
			this.OnProcessClickButtonSummon();
            break;
        }
		case TrainingControlSummon.SubState.ProcessPrepareSummon:
		{
			this.OnProcessPrepareSummon();
            break;
        }
		case TrainingControlSummon.SubState.ProcessSummon:
		{
			this.OnProcessSummon();
            break;
        }
		}
	}

	/// <summary>
	/// Advances only when the hand card window reports IsLastEnd, the draw-card window is waiting
	/// and the indicator could be created; until then it returns and retries on the next update.
	/// </summary>
	private void OnProcessPointCard()
	{
		if (this.gameWnd == null || this.gameWnd.TheHandCardWnd == null || this.drawCardWnd == null || this.selector == null)
		{
			return;
		}
		// Runs before the waiting checks, so clicks stay blocked and the previous step's UI is
		// removed even on frames that do not advance, including after a cancel sends the flow back
		// here.
		base.BlockAllClick();
		base.DestroyAllUI();
		if (!this.gameWnd.TheHandCardWnd.IsLastEnd())
		{
			return;
		}
		if (!this.drawCardWnd.IsWait())
		{
			return;
		}
		if (!this.PointHandCard())
		{
			return;
		}
		// The order matters: the None call comes first, so the unitType call is applied on top of
		// it.
		this.gameWnd.TheHandCardWnd.SetEnableCard(Identifier.Type.None, true);
		this.gameWnd.TheHandCardWnd.SetEnableCard(this.unitType, false);
		this.selector.Stop();
		this.selector.StopAimer();
		this.subState = TrainingControlSummon.SubState.ProcessSelectCard;
	}

	/// <summary>
	/// Uses fixed local UI positions: indicator at (-287, -240), a 400 by 400 mask at (-260, -270)
	/// and the notice at (-260, -160). Returns false only when the tutorial window or the indicator
	/// is missing, which keeps the caller in this step.
	/// </summary>
	private bool PointHandCard()
	{
		if (this.gameWnd == null || this.gameWnd.TheGameTrainingTutorialWnd == null)
		{
			return false;
		}
		GameObject gameObject = base.ShowIndicator(Vector3.zero, false);
		if (gameObject == null)
		{
			return false;
		}
		gameObject.transform.localPosition = new Vector3(-287f, -240f, 0f);
		this.gameWnd.TheGameTrainingTutorialWnd.CreateMask(new Vector2(-260f, -270f), new Vector4(0f, 0f, 400f, 400f));
		base.AddNotice(TextType.TrainingControlSummon_PointHandCard, new Vector3(-260f, -160f, 0f));
		return true;
	}

	/// <summary>
	/// A different selected card type leaves the step waiting rather than resetting it.
	/// </summary>
	private void OnProcessSelectCard()
	{
		if (this.gameWnd == null || this.gameWnd.TheCardSummonWnd == null || this.gameWnd.TheGameTrainingTutorialWnd == null)
		{
			return;
		}
		if (!this.gameWnd.TheCardSummonWnd.IsShow())
		{
			return;
		}
		if (this.gameWnd.TheCardSummonWnd.GetSelectedCardType() != this.unitType)
		{
			return;
		}
		base.DestroyAllUI();
		this.gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren();
		this.ShowAttackRangeIcon();
		this.ShowIndicatorButtonSummon();
		this.subState = TrainingControlSummon.SubState.ProcessClickButtonSummon;
	}

	/// <summary>
	/// If either label is missing, the icon is kept with its prefab text.
	/// </summary>
	private void ShowAttackRangeIcon()
	{
		GameObject gameObject = this.gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.AttackRangeIcon);
		if (gameObject == null)
		{
			return;
		}
		gameObject.transform.localPosition = new Vector3(-350f, 76f, 0f);
		UILabel child = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>("SpriteSword/Label", gameObject.transform);
		UILabel child2 = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>("SpriteBow/Label", gameObject.transform);
		if (child == null || child2 == null)
		{
			return;
		}
		child.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.BookInfoLabelAndSpriteSetter_SetRangeLabel01);
		child2.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.BookInfoLabelAndSpriteSetter_SetRangeLabel02);
	}

	/// <summary>
	/// The indicator is placed 0.3 world units above the button. Because effect is never cleared in
	/// this class, the effect is only created on the first call, and its scale is multiplied by
	/// 1.19, so a scale of 1 becomes 1.19.
	/// </summary>
	protected void ShowIndicatorButtonSummon()
	{
		if (this.gameWnd == null || this.gameWnd.TheCardSummonWnd == null || this.effectManager == null)
		{
			return;
		}
		UIPanel componentInChildren = this.gameWnd.TheCardSummonWnd.GetComponentInChildren<UIPanel>();
		if (componentInChildren == null)
		{
			return;
		}
		Transform transform = componentInChildren.transform.FindChild("ButtonSummon");
		if (transform == null)
		{
			return;
		}
		base.ShowIndicator(transform.position + Vector3.up * 0.3f, false);
		if (this.effect != null)
		{
			return;
		}
		this.effect = this.effectManager.Create(Effect.Type.UITrainingButton, transform, null, true, true);
		if (this.effect != null)
		{
			this.effect.transform.localScale = this.effect.transform.localScale * 1.19f;
		}
	}

	/// <summary>
	/// Proceeds once the summon window is no longer showing; the cancel check comes first so a
	/// cancelled choice restarts the flow instead of moving to tile placement.
	/// </summary>
	private void OnProcessClickButtonSummon()
	{
		if (this.gameWnd == null || this.gameWnd.TheCardSummonWnd == null || this.gameWnd.TheGameTrainingTutorialWnd == null)
		{
			return;
		}
		if (this.gameWnd.TheCardSummonWnd.IsShow())
		{
			return;
		}
		if (base.CheckSelectCancel(this.unitType))
		{
			this.subState = TrainingControlSummon.SubState.ProcessPointCard;
			return;
		}
		base.DestroyAllUI();
		// A 1600 by 1100 mask centred on the origin.
		this.gameWnd.TheGameTrainingTutorialWnd.CreateMask(Vector2.zero, new Vector4(0f, 0f, 1600f, 1100f));
		if (this.effect != null)
		{
			this.effect.Alive = false;
		}
		this.IndicateTile(false);
		base.AddNotice(TextType.TrainingControlSummon_OnProcessClickButtonSummon, new Vector3(-130f, 10f, 0f));
		this.subState = TrainingControlSummon.SubState.ProcessPrepareSummon;
	}

	/// <summary>
	/// Converts the tile's world position to UI space, then shows the indicator 0.2 above it; an
	/// unknown tile index shows nothing.
	/// </summary>
	private void IndicateTile(bool twoTouch)
	{
		if (this.mapManager == null)
		{
			return;
		}
		Identifier identifier = this.mapManager.FindIdentifier(this.mapIndex);
		if (identifier == null)
		{
			return;
		}
		base.ShowIndicator(base.ComputeUIPosition(identifier.transform.position) + Vector3.up * 0.2f, twoTouch);
	}

	/// <summary>
	/// Each update limits clicks to the target tile and waits until that tile's mark is
	/// MarkEntranceExplosion, then shows the indicator again with twoTouch set to true.
	/// </summary>
	private void OnProcessPrepareSummon()
	{
		if (this.mapManager == null || this.gameWnd == null || this.gameWnd.TheSelectedIndicatorWnd == null)
		{
			return;
		}
		if (base.CheckSelectCancel(this.unitType))
		{
			this.subState = TrainingControlSummon.SubState.ProcessPointCard;
			return;
		}
		base.BlockExceptMapIndex(this.mapIndex);
		if (this.mapManager.TheMapMarker.GetMarkType(this.mapIndex) != Identifier.Type.MarkEntranceExplosion)
		{
			return;
		}
		base.DestroyAllUI();
		this.gameWnd.TheSelectedIndicatorWnd.UnselectTile();
		this.IndicateTile(true);
		base.AddNotice(TextType.TrainingControlSummon_OnProcessPrepareSummon, new Vector3(-130f, 10f, 0f));
		this.subState = TrainingControlSummon.SubState.ProcessSummon;
	}

	/// <summary>
	/// Finishes only when the selected identifier's MapIndex equals mapIndex, then removes all
	/// tutorial UI, blocks clicks, stops the selector and marks this control Inactive.
	/// </summary>
	private void OnProcessSummon()
	{
		if (this.identifier == null || this.selector == null || this.gameWnd == null || this.gameWnd.TheSkillWnd == null || this.gameWnd.TheGameTrainingTutorialWnd == null)
		{
			return;
		}
		if (base.CheckSelectCancel(this.unitType))
		{
			this.subState = TrainingControlSummon.SubState.ProcessPointCard;
			return;
		}
		base.BlockExceptMapIndex(this.mapIndex);
		if (this.identifier.MapIndex != this.mapIndex)
		{
			return;
		}
		this.gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren();
		this.gameWnd.TheSkillWnd.Hide();
		base.BlockAllClick();
		base.DestroyAllUI();
		this.selector.Stop();
		this.selector.StopAimer();
		base.state = TrainingControl.State.Inactive;
	}

	private enum SubState
	{
		ProcessPointCard,
		ProcessSelectCard,
		ProcessClickButtonSummon,
		ProcessPrepareSummon,
		ProcessSummon,
		End
	}
}
