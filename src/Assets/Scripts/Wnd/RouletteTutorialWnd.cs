/*
 * Tutorial overlay shown as a child of the roulette window. OnInit gathers the effect manager, the
 * speech label updater under the speech panel, the user manager and the send manager. OnShow hides
 * the parent window's NPC effect, creates this window's own NPC effect once, and starts the
 * roulette speech, which moves forward when the speech button is clicked. Each OnUpdate then
 * checks whether the speech has ended; if so, it restores the parent's effect and hides the
 * window. If the roulette tutorial was still in Play, it also marks it Complete and sends both
 * tutorial states in a ClientTutorial action.
 */
#region Header

using UnityEngine;

#endregion

public class RouletteTutorialWnd : Wnd
{
	#region private: states

	/// <summary>
	/// Holds ProcessUpdaterEnd01 only between OnShow and the end of the speech; at other times
	/// OnUpdate does nothing.
	/// </summary>
	private State state;

	private enum State
	{
		None,
		ProcessUpdaterEnd01,
	}
	#endregion

	#region private: Variables

	private const string ButtonNameSpeech = "ButtonSpeech";
	private const string GameObjectNamePanelSpeech = "PanelSpeech";
	private const string GameObjectNameNPC = "NPC";

	private Effect effectParentNPC;
	private Effect effectNPC;
	private EffectManager effectManager;
	private LobbyTrainingLabelUpdater updater;
	private UserManager userManager;
	private SendActionManager sendActionManager;

	#endregion

	#region method

	// set
	public override void SetType()
	{
		wndType = WndType.RouletteTutorial;
	}

	// on init
	protected override void OnInit()
	{
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>
			("EffectManager");
		if(null == effectManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		UIPanel panelSpeech = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelSpeech, transform);
		// The updater is searched for below the speech panel; OnInit stops at the first missing
		// dependency and logs its number.
		updater = panelSpeech.GetComponentInChildren<LobbyTrainingLabelUpdater>();
		if(null == updater)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>
			("UserManager");
		if(null == userManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>
			("SendActionManager");
		if(null == sendActionManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		
		// Reached only when every lookup succeeded, so an early failure leaves the updater
		// uninitialized and its NPC name unset.
		updater.Init();
		
		InitUILabelSetter();
	}

	// init UILabelSetter
	protected override void InitUILabelSetter()
	{	
		if(null == updater)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		updater.SetNPCName(TextType.TrainingProlog08_AddInfos01);
	}

	// on show
	protected override void OnShow()
	{
		// Without the effect manager, OnShow returns before setting state, so the window does not
		// close on its own.
		if(null == effectManager)
		{
			return;
		}
		
		HideParentEffect();
		CreateEffect();
		
		updater.Do(LobbyTrainingLabelUpdater.Step.Roulette);
		state = State.ProcessUpdaterEnd01;
	}
	
	// hide parent effect
	private void HideParentEffect()
	{
		// The NPC is looked up on the parent window, not on this one.
		Transform transformNPC = parentWnd.transform.FindChild(GameObjectNameNPC);
		if(null == transformNPC)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		effectParentNPC = transformNPC.GetComponentInChildren<Effect>();
		if(null == effectParentNPC)
		{
			return;
		}
	
		// Kept hidden while this window's own NPC effect is shown; it is reactivated once the
		// speech ends.
		effectParentNPC.gameObject.SetActive(false);
	}

	// create effect
	private void CreateEffect()
	{
		// The effect is created only on the first show and reused afterwards.
		if(null != effectNPC)
		{
			return;
		}
		
		effectNPC = effectManager.Create(Effect.Type.UIRouletteNPC, transform, null, true, true);
	}

	// on click
	public override void OnClick(string buttonName, GameObject theGameObject)
	{	
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
		
		if(buttonName.Equals(ButtonNameSpeech))
		{
			if(null == updater)
			{
				return;
			}
			
			// Clicks after the last line only play the click sound.
			if(false == updater.IsEnd())
			{
				updater.SetNext();
			}
		}
	}
	
	// on Update
	protected override void OnUpdate ()
	{
		if(State.ProcessUpdaterEnd01 == state)
		{
			OnProcessUpdaterEnd01();
		}
	}
	
	// on process Updater end 01
	private void OnProcessUpdaterEnd01()
	{
		if(null == updater || null == userManager)
		{
			return;
		}
		
		if(false == updater.IsEnd())
		{
			return;
		}
		
		if(null != effectParentNPC)
		{
			effectParentNPC.gameObject.SetActive(true);
		}
		
		Hide();
		
		// Only the Play state moves to Complete, so later closings do not send the action again.
		if(userManager.Tutorial.GetRoulette(userManager.MyAccount) == Tutorial.Type.Play)
		{
			userManager.Tutorial.SetRoulette(userManager.MyAccount, Tutorial.Type.Complete);
			Send();
		}
		
		state = State.None;
	}
	
	// send
	private void Send()
	{
		if(null == sendActionManager || null == userManager)
		{
			return;
		}
		
		// Both tutorial states go into one action, ranking first, then roulette, which has just
		// been set to Complete.
		sendActionManager.AddArgument(userManager.Tutorial.GetRanking(userManager.MyAccount));
		sendActionManager.AddArgument(userManager.Tutorial.GetRoulette(userManager.MyAccount));
		sendActionManager.Do(ClientPacketID.ClientTutorial);
	}
	
	#endregion
}
