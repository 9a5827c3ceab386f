/*
 * Roulette screen. OnInit finds the managers, the three currency child windows, the open button
 * and its labels, sets static texts, initializes the RouletteRotation with this window's
 * transform, subscribes to its completion, and collects the position tweens. OnShow creates the
 * NPC and roulette effects once, shows the tutorial child only while the roulette tutorial is in
 * Play, refreshes currencies, reverses the tweens and updates the button. Clicking open sends a
 * ClientRoulette action, starts the rotation, plays the tweens forward and runs the roulette
 * animation at 10x. Reward passes the prize into the rotation, and its completion reverses the
 * tweens and restores 1x speed. OnUpdate refreshes the button once per second and ticks the
 * rotation every frame.
 */
#region Header

using UnityEngine;
using System;
using System.Collections.Generic;

#endregion

public class RouletteWnd : Wnd
{
	#region private: Variables

	/// <summary>
	/// Seconds between button refreshes in UpdateButton.
	/// </summary>
	private const float Length = 1.0f;
	private const string ButtonNameBack = "ButtonBack";
	private const string ButtonNameOpen = "ButtonOpen";
	/// <summary>
	/// Full path used to find the button, while OnClick matches the short name ButtonNameOpen.
	/// </summary>
	private const string ButtonNameOpenFull = "Bottom/ButtonOpen";
	private const string LabelNameButton = "Bottom/ButtonOpen/Label";
	private const string LabelNameWait = "Bottom/ButtonOpen/LabelWait";
	
	/// <summary>
	/// Children whose TweenPosition components move together: forward when a spin starts, in
	/// reverse on show and when the reward completes.
	/// </summary>
	private string[] TweenNames = new string[]
	{
		"Top",
		"Bottom",
		"NPC",
		"Reward",
		"PlayerGoldWnd",
		"PlayerGemWnd",
		"PlayerFragmentWnd",
	};

	private UserManager userManager;
	private SendActionManager sendActionManager;
	private PlayerGoldWnd playerGoldWnd;
	private PlayerGemWnd playerGemWnd;
	private PlayerFragmentWnd playerFragmentWnd;
	private UILabel label;
	private UILabel labelWait;
	private UIButton button;
	/// <summary>
	/// Time of the last button refresh, compared with Length.
	/// </summary>
	private float lapse;
	
	private Effect effectNPC;
	private Effect effectRoulette;
	
	private RouletteRotation rouletteRotation = new RouletteRotation();
	
	private List<TweenPosition> tweenPositions = new List<TweenPosition>();

	#endregion

	#region method

	// set
	public override void SetType()
	{
		wndType = WndType.Roulette;
	}

	// on init
	protected override void OnInit()
	{
		// A second name that also leads back to the lobby in OnClick.
		backButtonName = "backButton";
		
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>
			("UserManager");
		if(null == userManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>
			("SendActionManager");
		if(null == sendActionManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		playerGoldWnd = FindChild(WndType.PlayerGold) as PlayerGoldWnd;
		if(null == playerGoldWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		
		playerGemWnd = FindChild(WndType.PlayerGem) as PlayerGemWnd;
		if(null == playerGemWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		
		playerFragmentWnd = FindChild(WndType.PlayerFragment) as PlayerFragmentWnd;
		if(null == playerFragmentWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
		
		label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>
			(LabelNameButton, transform);
		
		labelWait = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>
			(LabelNameWait, transform);
		
		button = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>
			(ButtonNameOpenFull, transform);
		
		InitUILabelSetter();
		
		// Runs only if every earlier lookup succeeded; the rotation resolves its sprite paths
		// relative to this window.
		rouletteRotation.Init(transform);
		// This subscription is what lets a finished spin reach OnRewardComplete; an early return
		// above skips it.
		rouletteRotation.OnEventComplete += OnRewardComplete;

		AddTweens();
	}
	
	// init UILabelSetter
	protected override void InitUILabelSetter()
	{
		uiLabelSetter.Init(transform);
		uiLabelSetter.AddLabelPathAndTextType("Top/Label", TextType.RouletteWnd_InitUILabelSetter01);
		uiLabelSetter.AddLabelPathAndTextType("Reward/Label", TextType.RouletteWnd_InitUILabelSetter02);
		uiLabelSetter.SetUILabelText();
	}

	// add tweens
	private void AddTweens()
	{
		tweenPositions.Clear();
		
		foreach(string name in TweenNames)
		{
			TweenPosition tweenPosition = MonoSingleton<UtilManager>.Instance.GetChild<TweenPosition>
				(name, transform);
			if(null == tweenPosition)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				// A missing tween stops the collection, so the names after it are not added.
				return;
			}
			
			tweenPositions.Add(tweenPosition);
		}
	}

	// on show
	protected override void OnShow()
	{
		if(null == playerGoldWnd || null == playerGemWnd || null == playerFragmentWnd || null == userManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		if(null == effectNPC)
		{
			EffectManager effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>();
			if(null == effectManager)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				return;
			}
			
			effectNPC = effectManager.Create(Effect.Type.UIRouletteNPC, transform, null, true, true);
		}
		
		if(null == effectRoulette)
		{
			EffectManager effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>();
			if(null == effectManager)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				return;
			}
			
			effectRoulette = effectManager.Create(Effect.Type.UIRoulette, transform, null, true, true);
		}
		
		// The tutorial child is shown only while the roulette tutorial is in Play and is hidden
		// otherwise.
		if(userManager.Tutorial.GetRoulette(userManager.MyAccount) == Tutorial.Type.Play)
		{
			ShowChild(WndType.RouletteTutorial);
		}
		else
		{
			HideChild(WndType.RouletteTutorial);
		}

		playerGoldWnd.SetGold();
		playerGemWnd.SetGem();
		playerFragmentWnd.SetFragment();

		foreach(TweenPosition tweenPosition in tweenPositions)
		{
			tweenPosition.PlayReverse();
		}

		SetButton();
		
		MonoSingleton<GA>.Instance.LogScreen("Roulette");
	}

	// set button
	private void SetButton()
	{
		if(null == userManager || null == label || null == labelWait || null == button)
		{
			return;
		}

		DateTime dateTime = userManager.Roulette.OpenDate(userManager.MyAccount);
		
		// The button is enabled once the open date is more than one minute in the past; otherwise
		// a countdown is shown. E.g. an open date 1 h 30 min ahead gives a span of 1 h 31 min,
		// which goes to the hours format with 1, 31, 0.
		if(DateTime.Compare(dateTime, DateTime.Now.AddMinutes(-1d)) == -1)
		{
			labelWait.text = string.Empty;
			label.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.RouletteWnd_SetButton01);
			button.isEnabled = true;
		}
		else
		{
			labelWait.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.RouletteWnd_SetButton02);
			
			TimeSpan timeSpan = dateTime - DateTime.Now.AddMinutes(-1d);
			
			// Picks the largest nonzero unit: hours with minutes and seconds, then minutes with
			// seconds, then seconds alone.
			if(timeSpan.Hours > 0)
			{
				label.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RouletteWnd_SetButton03), 
					timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
			}
			else if(timeSpan.Minutes > 0)
			{
				label.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RouletteWnd_SetButton04), 
					timeSpan.Minutes, timeSpan.Seconds);
			}
			else
			{
				label.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RouletteWnd_SetButton05), 
					timeSpan.Seconds);
			}

			button.isEnabled = false;
		}
	}

	// on click
	public override void OnClick(string buttonName, GameObject gameObject)
	{
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
		
		if(buttonName.Equals(ButtonNameBack) || buttonName.Equals(backButtonName))
		{
			Change(wndType, WndType.Lobby);
		}
		else if(buttonName.Equals(ButtonNameOpen))
		{
			if(null == sendActionManager)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				return;
			}
			
			// The request is sent before the spin starts; the prize arrives later through Reward,
			// and the rotation cannot stop without it.
			sendActionManager.Do(ClientPacketID.ClientRoulette);
			
			rouletteRotation.Do();
			
			foreach(TweenPosition tweenPosition in tweenPositions)
			{
				tweenPosition.PlayForward();
			}
			
			// The roulette animation runs at 10x during the spin and is reset to 1x in
			// OnRewardComplete.
			RouletteSpeed(10.0f);
		}
	}

	// roulette speed
	private void RouletteSpeed(float theSpeed)
	{
		if(null == effectRoulette)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		Animator animator = effectRoulette.GetComponentInChildren<Animator>();
		if(null == animator)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		animator.speed = theSpeed;
	}

	// reward
	public void Reward(int presentGiveType, int presentType, int presentQuantity)
	{
		rouletteRotation.Reward(presentGiveType, presentType, presentQuantity);
	}

	// stop
	public void Stop()
	{
		rouletteRotation.Stop();
		// Stopping the rotation does not raise its completion event, so OnRewardComplete is called
		// directly to restore the tweens and speed.
		OnRewardComplete();
	}
	
	// on update
	protected override void OnUpdate()
	{
		UpdateButton();
		// RouletteRotation is a plain class that receives no Unity Update of its own, so it
		// advances only through this call.
		rouletteRotation.Update();
	}

	// update button
	private void UpdateButton()
	{
		if(Time.time - lapse < Length)
		{
			return;
		}
		
		lapse = Time.time;

		SetButton();
	}
	
	// on reward complete
	private void OnRewardComplete()
	{
		foreach(TweenPosition tweenPosition in tweenPositions)
		{
			tweenPosition.PlayReverse();
		}
		
		// Restores the normal animation speed after the 10x spin.
		RouletteSpeed(1.0f);
	}

	#endregion
}
