/*
 * Animates the opponent drawing cards, one at a time, from a pending count that callers raise with
 * AddCount. In ProcessWait it holds while the turn notice is visible or nothing is pending. It
 * also drops the pending count once the opponent's hand shows 7 or more. Otherwise it plays the
 * sprite tweens and the leader's draw animation. ProcessMove then waits for both tweens to reach
 * factor 1, adds one card to the opponent hand count and loops back. OnShow resets the sprite,
 * clears the count and arms ProcessWait.
 */
using UnityEngine;

public class OpponentDrawCardWnd : Wnd
{
	private enum State
	{
		Stop,
		ProcessWait,
		ProcessMove,
	}
	
	private const string GameObjectNameSprite = "Panel/Sprite";
	private TweenPosition tweenPosition;
	private TweenScale tweenScale;
	private State state;
	private GameWnd gameWnd;
	/// <summary>
	/// Number of draws still to animate. Each completed ProcessMove lowers it by one.
	/// </summary>
	private int count;
	private UnitManager unitManager;
	private Vector3 positionBegin = new Vector3(230f, 100f, 0f);

	public override void SetType()
	{
		wndType = WndType.OpponentDrawCard;
	}

	protected override void OnInit()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		// Both tweens sit on the same "Panel/Sprite" child, so one transform is both moved and
		// scaled.
		tweenPosition = MonoSingleton<UtilManager>.Instance.GetChild<TweenPosition>(GameObjectNameSprite, transform);
		tweenScale = MonoSingleton<UtilManager>.Instance.GetChild<TweenScale>(GameObjectNameSprite, transform);
	}

	protected override void OnShow()
	{
		if (tweenPosition == null || tweenScale == null)
		{
			return;
		}
		
		tweenPosition.enabled = false;
		// This sets the world position, not the local position. Scale is set to zero so the sprite
		// is hidden until PlayTween runs.
		tweenPosition.transform.position = positionBegin;
		tweenScale.enabled = false;
		tweenScale.transform.localScale = Vector3.zero;
		count = 0;
		state = State.ProcessWait;
	}

	protected override void OnUpdate()
	{
		switch (state)
		{
			case State.ProcessWait:
				OnProcessWait();
				break;
				
			case State.ProcessMove:
				OnProcessMove();
				break;
		}
	}

	private void OnProcessWait()
	{
		if (gameWnd == null || tweenPosition == null || tweenScale == null || unitManager == null)
		{
			return;
		}
		
		if (gameWnd.TheTurnNoticeWnd.IsShow())
		{
			return;
		}

		if (count == 0)
		{
			return;
		}
		
		// The hand limit check cancels all pending draws at once, not just the next one.
		if (gameWnd.TheQuantityInfoWnd.GetLabelNumber(QuantityInfoWnd.Label.LabelOpponentHand) >= 7)
		{
			count = 0;
			return;
		}

		// Both tweens restart from factor 0. If the leader or its AnimatorUnit is not found, the
		// state stays ProcessWait, so the next frame restarts them again.
		PlayTween(tweenPosition);
		PlayTween(tweenScale);
		
		int mapIndex = MapManager.GetLeaderMapIndex(Identifier.Team.Opponent);

		Identifier identifier = unitManager.MapIndex.Find(mapIndex);
		if (identifier == null)
		{
			return;
		}
		
		AnimatorUnit animatorUnit = identifier.GetComponent<AnimatorUnit>();
		if (animatorUnit == null)
		{
			return;
		}
		
		animatorUnit.SetAnimation(AnimatorUnit.Parameter.Extra03);
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardInCard);
		state = State.ProcessMove;
	}

	private void PlayTween(UITweener tweener)
	{
		if (tweener == null)
		{
			return;
		}
		
		tweener.enabled = true;
		tweener.tweenFactor = 0f;
		tweener.PlayForward();
	}

	private void OnProcessMove()
	{
		if (tweenPosition == null || tweenScale == null || gameWnd == null)
		{
			return;
		}
		
		// Waits until both tweens have finished their forward play at factor 1.
		if (tweenPosition.tweenFactor != 1.0f)
		{
			return;
		}
		
		if (tweenScale.tweenFactor != 1.0f)
		{
			return;
		}
		
		gameWnd.TheQuantityInfoWnd.StackToHand(Identifier.Team.Opponent, 1);
		gameWnd.TheQuantityInfoWnd.PlayTweenOpponentHand(Identifier.Team.Opponent);
		
		// With count 3, the wait/move cycle runs three times, checking the hand limit again before
		// each draw.
		count--;
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardOutCard);
		state = State.ProcessWait;
	}
	
	public void AddCount(int value)
	{
		count += value;
	}

	/// <summary>
	/// Also true while idle with count 0. Before the first OnShow, the state is Stop and this
	/// returns false.
	/// </summary>
	public bool IsWait()
	{
		if (state == State.ProcessWait)
		{
			return true;
		}
		
		return false;
	}
}
