/*
 * Runs the roulette highlight as a small state machine that the owning window ticks through
 * Update. Do starts a fast phase that moves the single visible highlight every 0.05 s for 3 s. A
 * slow phase follows, stepping every 0.3 s until 2 to 4 slow steps have passed and the highlighted
 * slot's give type equals the one passed to Reward. It then plays an effect, reports the prize,
 * waits 2 s, reverses the scale tween and raises OnEventComplete. Init must run first to collect
 * sprites and slot data, and Stop drops to the idle state at any point.
 */
#region Header

using UnityEngine;
using System;
using System.Collections.Generic;

#endregion

public class RouletteRotation
{
	#region private: Defines

	private const float LengthFastRotation = 0.05f;
	/// <summary>
	/// Seconds between steps in the slow phase, against 0.05 s in the fast phase.
	/// </summary>
	private const float LengthSlowRotation = 0.3f;
	private const int DefaultSlowRotationCount = 2;
	/// <summary>
	/// Exclusive upper bound for the integer Random.Range, so 0 to 2 extra steps are added to the
	/// base 2.
	/// </summary>
	private const int RandomSlowRotationCount = 3;
	private const int MaxItem = 4;
	private const string SpriteNameFirst = "Rotation/Sprite";
	private const string SpriteNameEnd = "/SpriteSelected";
	private const string TweenName = "Rotation";
	
	#endregion

	#region private: Variables

	/// <summary>
	/// The highlighted slot index, which Do does not reset, so each spin starts from where the
	/// previous one stopped.
	/// </summary>
	private int index;
	private float length;
	/// <summary>
	/// Start time of the current timed phase, either the fast phase or the wait after the effect,
	/// measured against length.
	/// </summary>
	private float lapse;
	private float lapseFastRotation;
	private float lapseSlowRotation;
	
	private int maxSlowRotationCount;
	private int slowRotationCount;

	private SubState subState;
	
	/// <summary>
	/// The slot id the slow phase must land on; it stays 0 until Reward is called.
	/// </summary>
	private int presentGiveType;
	private int presentType;
	private int presentQuantity;

	private EffectManager effectManager;
	private ReportWnd reportWnd;
	
	private TweenScale tweenScale;
	
	private List<UISprite> sprites = new List<UISprite>();
	private List<RoulettePresentData> datas = new List<RoulettePresentData>();
	
	#endregion

	#region method

	public delegate void DelegateHandler();
	/// <summary>
	/// Raised without a null check in OnProcessComplete, so a handler must be attached before a
	/// spin can finish.
	/// </summary>
	public event DelegateHandler OnEventComplete;

	// initialize
	public void Init(Transform theTransform)
	{
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>
			("EffectManager");
		if(null == effectManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(null == topWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		reportWnd = topWnd.FindChild(WndType.Report) as ReportWnd;
		if(null == reportWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		tweenScale = MonoSingleton<UtilManager>.Instance.GetChild<TweenScale>(TweenName, theTransform);
		if(null != tweenScale)
		{
			tweenScale.PlayReverse();
		}
		
		AddSprites(theTransform);
		AddData(theTransform);
	}

	// add sprites
	private void AddSprites(Transform theTransform)
	{
		sprites.Clear();
		
		// Child names count from 1 while the loop counts from 0, e.g. i = 0 looks up
		// "Rotation/Sprite01/SpriteSelected".
		int count = 1;
		for(int i = 0; i < MaxItem; ++i)
		{
			UISprite sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>
				(ChildName(count++), theTransform);
			if(null == sprite)
			{
				// Missing children are skipped, so the list can be shorter than MaxItem;
				// ActiveSprite and SpriteTransform bound-check for that reason.
				continue;
			}

			sprites.Add(sprite);
		}
	}

	// get child name
	private string ChildName(int count)
	{
		// The "00" format pads to two digits, so 1 becomes "01" and 4 becomes "04".
		return string.Format("{0}{1}{2}", SpriteNameFirst, count.ToString("00"), SpriteNameEnd);
	}
	
	// add data
	private void AddData(Transform theTransform)
	{
		datas.Clear();
		
		int count = 1;
		for(int i = 0; i < MaxItem; ++i)
		{
			UISprite sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>
				(ChildNameData(count++), theTransform);
			if(null == sprite)
			{
				continue;
			}
			
			RoulettePresentData data = sprite.GetComponent<RoulettePresentData>();
			if(null == data)
			{
				continue;
			}
			
			// The give type comes from the loop position, not the list position: slots 01 to 04
			// get 3004, 3003, 3002 and 3001, and a skipped slot leaves a gap in that sequence.
			data.PresentGiveType = 3004 - i;
			datas.Add(data);
		}
	}

	// get child name data
	private string ChildNameData(int count)
	{
		return string.Format("{0}{1}", SpriteNameFirst, count.ToString("00"));
	}
	
	// do
	public void Do()
	{
		if(null != tweenScale)
		{
			tweenScale.PlayForward();
		}
		
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.LobbyRoulette, 0);
		
		// The fast phase lasts 3 s from this moment.
		length = 3.0f;
		lapse = Time.time;
		lapseFastRotation = Time.time;
		
		subState = SubState.ProcessFast;
	}
	
	// update
	public void Update()
	{
		if(SubState.ProcessFast == subState)
		{
			OnProcessFast();
		}
		else if(SubState.ProcessSlow == subState)
		{
			OnProcessSlow();
		}
		else if(SubState.ActionEffect == subState)
		{
			OnActionEffect();
		}
		else if(SubState.ProcessComplete == subState)
		{
			OnProcessComplete();
		}
	}

	// reward
	public void Reward(int thePresentGiveType, int thePresentType, int thePresentQuantity)
	{
		presentGiveType = thePresentGiveType;
		presentType = thePresentType;
		presentQuantity = thePresentQuantity;
	}
	
	// stop
	public void Stop()
	{
		if(null != tweenScale)
		{
			tweenScale.PlayReverse();
		}
		
		subState = SubState.None;
	}

	// on process fast
	private void OnProcessFast()
	{
		if(Time.time - lapse > length)
		{
			MonoSingleton<SoundManager>.Instance.Stop(false, Sound.Type.LobbyRoulette, 0);
			
			lapseSlowRotation = Time.time;
			slowRotationCount = 0;
			// Range(0, 3) yields 0, 1 or 2, so the slow phase takes at least 2, 3 or 4 steps
			// before it can stop.
			maxSlowRotationCount = DefaultSlowRotationCount + UnityEngine.Random.Range(0, RandomSlowRotationCount);
			subState = SubState.ProcessSlow;
			return;
		}
		
		// Throttles the fast phase to one step per 0.05 s, however often Update is called.
		if(Time.time - lapseFastRotation < LengthFastRotation)
		{
			return;
		}
		
		lapseFastRotation = Time.time;
		
		// Every slot is hidden before the current one is shown, so exactly one highlight is
		// visible.
		for(int i = 0; i < MaxItem; ++i)
		{
			ActiveSprite(i, false);
		}
		
		ActiveSprite(index, true);
		NextIndex();
	}

	// on process slow
	private void OnProcessSlow()
	{
		if(Time.time - lapseSlowRotation < LengthSlowRotation)
		{
			return;
		}
		
		lapseSlowRotation = Time.time;
		
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameSelectTile, 0);
		
		for(int i = 0; i < MaxItem; ++i)
		{
			ActiveSprite(i, false);
		}
		
		ActiveSprite(index, true);
		
		// The stop test comes after the current slot is shown and before the index advances, so
		// the highlight rests on the matching slot. If no slot matches presentGiveType, for
		// example when Reward was never called, this phase keeps cycling.
		if(slowRotationCount >= maxSlowRotationCount && presentGiveType == DataPresentGiveType(index))
		{
			subState = SubState.ActionEffect;
			return;
		}

		NextIndex();
		++slowRotationCount;
	}
	
	// next index
	private void NextIndex()
	{
		++index;
		
		if(index >= MaxItem)
		{
			index = 0;
		}
	}
	
	// active sprite
	private void ActiveSprite(int theIndex, bool active)
	{
		if(theIndex < 0 || theIndex >= sprites.Count)
		{
			return;
		}
		
		if(null == sprites[theIndex])
		{
			return;
		}
		
		sprites[theIndex].gameObject.SetActive(active);
	}
	
	// data present give type
	private int DataPresentGiveType(int theIndex)
	{
		if(theIndex < 0 || theIndex >= datas.Count)
		{
			// 0 for a missing slot, which cannot match any give type from 3001 to 3004.
			return 0;
		}
		
		if(null == datas[theIndex])
		{
			return 0;
		}
		
		return datas[theIndex].PresentGiveType;
	}
	
	// on action effect
	private void OnActionEffect()
	{
		if(null == effectManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.None;
			return;
		}
		
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameResultRank, 0);
		
		// The effect is placed on the highlighted sprite's transform, which is null if that slot
		// was not found.
		effectManager.Create(Effect.Type.UIGameResultTierUp, SpriteTransform(index), null, true, true);
		
		// Reports the prize type and quantity with a fixed second argument of 0 and a localized
		// message.
		reportWnd.Do((PresentData.Type)presentType, 0, presentQuantity, 
			MonoSingleton<TextManager>.Instance.GetValue(TextType.RouletteRotation_OnActionEffect));
		
		// Waits 2 s after the effect before completing.
		length = 2.0f;
		lapse = Time.time;
		subState = SubState.ProcessComplete;
	}

	// on process complete
	private void OnProcessComplete()
	{
		if(Time.time - lapse < length)
		{
			return;
		}
		
		if(null != tweenScale)
		{
			tweenScale.PlayReverse();
		}
		
		// Handlers run after the tween starts reversing, and the state is cleared only after they
		// return.
		OnEventComplete();
		subState = SubState.None;
	}

	// sprite transform
	private Transform SpriteTransform(int theIndex)
	{
		if(theIndex < 0 || theIndex >= sprites.Count)
		{
			return null;
		}
		
		if(null == sprites[theIndex])
		{
			return null;
		}
		
		return sprites[theIndex].transform;
	}
	
	#endregion

	// nested types

	private enum SubState
	{
		None,
		ProcessFast,
		ProcessSlow,
		ActionEffect,
		ProcessComplete,
	}
}
