/*
 * Plays the rank-up sequence on the game result panel. Init finds the effect manager and the
 * ResultWnd under TopWnd and GameWnd, then fills the notice labels and the rank-to-effect table.
 * Callers then poll PlayEvent. Its first call spawns the previous rank's effect and returns
 * PlayRank, and later calls return Playing while OnUpdate steps the State machine. That machine
 * swaps in the new rank's effect once Destroy finishes, shows the notice, spawns the rank-change
 * effect during Create02, and re-enables the result window's click label once Idle finishes.
 * PlayEvent then returns None until Clear sets the state back to None.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class RankUpDownSetter
{
	enum Label
	{
		LabelRankUpNotice = 0,		
		LabelCongraturation,		
		LabelRankDownNotice,
	}
		
	/// <summary>
	/// None means ready for a new sequence; ProcessLeaveLobby means the sequence has ended, and
	/// PlayEvent reports None until Clear.
	/// </summary>
	public enum State
	{
		None = 0,
		ProcessRankDestroy,
		ProcessRankIdle,
		ProcessLeaveLobby,
	}

 	const string AnimationNameCreate01 		= "Create01";
	const string AnimationNameCreate02 		= "Create02";
	const string	AnimationNameIdle 					= "Idle";
	const string AnimationNameDestroy	= "Destroy";
 	
	const string TransfomrNameMiddle	= "TransformMiddle";
 	
	/// <summary>
	/// Kept from PlayEvent so OnUpdate can pass it to SetLabelRankNotice; PlayEvent stores only
	/// positive values.
	/// </summary>
	int gapType;
	Transform panelTransform;
 	State state = State.None;

	/// <summary>
	/// Holds only the ten ranks added in AddRankEffectType; a result whose rank is not a key makes
	/// PlayEvent skip the sequence.
	/// </summary>
	Dictionary<Rank.Type, Effect.Type> rankEffectType = new Dictionary<Rank.Type, Effect.Type>();	
	
	Dictionary<Label, UILabel> labels = new Dictionary<Label, UILabel>();

	StringBuilder stringBuilder = new StringBuilder();

	/// <summary>
	/// Effect of the rank before the change, shown first, and of the rank after it, shown once the
	/// first effect's Destroy state ends.
	/// </summary>
	Effect.Type preEffectType;
	Effect.Type currentEffectType;

	EffectManager effectManager;
	Effect rankEffect;
	/// <summary>
	/// Stays null until the rank-change effect is spawned, so OnUpdate creates it once per
	/// sequence.
	/// </summary>
	Effect rankEffectChange;
	Animator rankAnimator;
	
	ResultWnd resultWnd;
	
	// 초기화

	public void Init(Transform theTransform)
	{
		// A missing effect manager is only logged here; PlayEvent checks it again and returns
		// None.
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
		}

		panelTransform = theTransform;		
		if (panelTransform == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);					
			return;
		}		

		// If the panel, TopWnd, GameWnd or ResultWnd is missing, the labels and effect table stay
		// unfilled and PlayEvent returns None.
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);				
			return;	
		}
				
		GameWnd gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);				
			return;	
		}

		resultWnd = gameWnd.FindChild(WndType.Result) as ResultWnd;
		if (resultWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);				
			return;	
		}
				
		AddLabels();		
		AddRankEffectType();
	}	
	
	void AddLabels()
	{
        // Emptied first so a second Init does not throw on duplicate keys from Dictionary.Add.
        labels.Clear();

		UILabel label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(Label.LabelRankUpNotice.ToString(), panelTransform);		
		// Returning early leaves the labels after this one unregistered.
		if (label == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);				
			return;	
		}	
        labels.Add(Label.LabelRankUpNotice, label);
        
		// The congratulation label is searched under the rank-up notice label, not under the
		// panel.
		label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(Label.LabelCongraturation.ToString(), label.transform);		
		if (label == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);				
			return;	
		}	
        labels.Add(Label.LabelCongraturation, label);

		label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(Label.LabelRankDownNotice.ToString(), panelTransform);		
		if (label == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);				
			return;	
		}	
        labels.Add(Label.LabelRankDownNotice, label);
	}
	
	void AddRankEffectType()
	{
		// Emptied first for the same reason as in AddLabels: Add throws on a duplicate key.
		rankEffectType.Clear();
		rankEffectType.Add(Rank.Type.Bronze1, Effect.Type.UIGameResultBronze);
		rankEffectType.Add(Rank.Type.Silver1, Effect.Type.UIGameResultSilver);
		rankEffectType.Add(Rank.Type.Gold1, Effect.Type.UIGameResultGold);
		rankEffectType.Add(Rank.Type.Platinum1, Effect.Type.UIGameResultPlatinum);
		rankEffectType.Add(Rank.Type.Diamond1, Effect.Type.UIGameResultDiamond);
		rankEffectType.Add(Rank.Type.Silver3, Effect.Type.UIGameResultSilver);
		rankEffectType.Add(Rank.Type.Gold3, Effect.Type.UIGameResultGold);
		rankEffectType.Add(Rank.Type.Platinum3, Effect.Type.UIGameResultPlatinum);
		rankEffectType.Add(Rank.Type.Diamond3, Effect.Type.UIGameResultDiamond);
		rankEffectType.Add(Rank.Type.MillenniumStar3, Effect.Type.UIGameResultMillenniumStar);
	}	
	
	// 랭크업다운 이벤트
	
	public RankUpDownEvent.EventState PlayEvent(ResultInfo resultInfo)
	{
		if (resultInfo == null || effectManager == null || panelTransform == null || resultWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return RankUpDownEvent.EventState.None;
		}	

		if (this.state == State.None)
		{
			// Only rank-ups play: both ranks must be in the table and GapType must be positive.
			// For example, Silver3 to Gold1 with GapType 1 starts with the silver effect and ends
			// with the gold one.
			if (!rankEffectType.ContainsKey(resultInfo.TheType) || !rankEffectType.ContainsKey(resultInfo.ThePreType) || resultInfo.GapType <= 0)
			{
				return RankUpDownEvent.EventState.None;
			}

			this.gapType = resultInfo.GapType;

			this.preEffectType = rankEffectType[resultInfo.ThePreType];
			this.currentEffectType = rankEffectType[resultInfo.TheType];
			
			// Reset so OnUpdate spawns the rank-change effect again for this sequence.
			this.rankEffectChange = null;
			this.rankEffect = effectManager.Create(preEffectType, panelTransform, null, true, true);
			if (this.rankEffect == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
		      	return RankUpDownEvent.EventState.None;
			}

			this.rankAnimator = this.rankEffect.GetComponent<Animator>();
			if (this.rankAnimator == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(3);
				return RankUpDownEvent.EventState.None;
			}
			
			// The state is set before Create01 plays so the next OnUpdate starts watching for the
			// end of Destroy.
			this.state = State.ProcessRankDestroy;				
		
			this.rankAnimator.Play(AnimationNameCreate01);							

			// The result window's click label stays hidden until OnUpdate sees the Idle animation
			// finish.
			resultWnd.ResultWndEvnet.ActiveClickLabelOut(false);
			
			return RankUpDownEvent.EventState.PlayRank;
		}		
		else if (this.state == State.ProcessLeaveLobby)
		{
			return RankUpDownEvent.EventState.None;
		}	
	
		// Both running states report Playing so the caller keeps waiting.
		return RankUpDownEvent.EventState.Playing;
	}
	
	public void OnUpdate()
	{
		// There is nothing to drive before PlayEvent starts a sequence or after Clear drops the
		// animator.
		if (state == State.None || rankAnimator == null || rankEffect == null || resultWnd == null)
		{
			return;
		}		
		
		if (this.state == State.ProcessRankDestroy)
		{
			AnimatorStateInfo animatorStateInfo = rankAnimator.GetCurrentAnimatorStateInfo(0);
			
			// A normalizedTime above 1 means the Destroy clip has played past its full length
			// once.
			if (animatorStateInfo.IsName(AnimationNameDestroy) && animatorStateInfo.normalizedTime > 1.0f) 
			{
				GameObject.Destroy(rankEffect.gameObject);

				// The new rank's effect replaces the old one, and its animator is the one watched
				// in the idle phase.
				this.rankEffect = effectManager.Create(currentEffectType, panelTransform, null, true, true);
				this.rankAnimator = this.rankEffect.GetComponent<Animator>();			
				
				SetLabelRankNotice(gapType);
				
				state = State.ProcessRankIdle;				
			}
		}		
		else if (this.state == State.ProcessRankIdle)
		{
			AnimatorStateInfo animatorStateInfo = rankAnimator.GetCurrentAnimatorStateInfo(0);
			
			// Spawned on the first frame the animator reports Create02; the null check keeps later
			// frames from spawning more.
			if (rankEffectChange == null && animatorStateInfo.IsName(AnimationNameCreate02))
			{
				rankEffectChange = effectManager.Create(Effect.Type.UIGameResultRankChange, panelTransform, null, true, true);
			}
			else if (animatorStateInfo.IsName(AnimationNameIdle) && animatorStateInfo.normalizedTime > 1.0f)
			{
 				// Showing the click label again and moving to ProcessLeaveLobby ends the sequence,
 				// so PlayEvent now returns None.
 				resultWnd.ResultWndEvnet.ActiveClickLabelOut(true);

				state = State.ProcessLeaveLobby;					
			}			
		}		
	}
			
	// 라벨

	public void SetLabelRankNotice(int gapType, Rank.Type type = Rank.Type.None)
	{
		// Missing labels are logged, but execution continues.
		if (!this.labels.ContainsKey(Label.LabelRankUpNotice) || !this.labels.ContainsKey(Label.LabelCongraturation))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();            
        }
		
		// One builder is reused; setting Length to 0 empties it.
		this.stringBuilder.Length = 0;

		// The first matching branch wins, checking either the stored current effect or the
		// explicit type. Bronze matches no branch, so a Bronze result returns with no notice
		// shown.
		if (this.currentEffectType == Effect.Type.UIGameResultSilver || type == Rank.Type.Silver1)
		{
			this.stringBuilder.Append(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice02))); // 실버1 
		}
		else if (this.currentEffectType == Effect.Type.UIGameResultGold || type == Rank.Type.Gold1)
		{
			this.stringBuilder.Append(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice03))); // 골드1 
		}
		else if (this.currentEffectType == Effect.Type.UIGameResultPlatinum || type == Rank.Type.Platinum1)
		{
			this.stringBuilder.Append(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice04))); // 플레티넘1 
		}
		else if (this.currentEffectType == Effect.Type.UIGameResultDiamond || type == Rank.Type.Diamond1)
		{
			this.stringBuilder.Append(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice05))); // 다이아1
		}
		else if (this.currentEffectType == Effect.Type.UIGameResultMillenniumStar || type == Rank.Type.MillenniumStar1)
		{
			this.stringBuilder.Append(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice06))); // 밀레니엄스타 승격
		}
		else
		{
			return;
		}
		
		// A gapType of 0 builds the rank text but shows no label.
		if (gapType > 0) // 레벨링
		{
			this.stringBuilder.Append(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice07))); // 랭크 등급 상승 
			this.labels[Label.LabelRankUpNotice].text = stringBuilder.ToString();
		   	SetActiveAndTweenAlpha(this.labels[Label.LabelRankUpNotice].gameObject, true);
			if (MonoSingleton<TextManager>.Instance.TheLanguageType == TextManager.LanguageType.Korean)
			{	
				// The speech clip is picked by name: SpeechRank01 followed by TheLanguage must
				// name a Sound.Type member, or Enum.Parse throws.
				MonoSingleton<SoundManager>.Instance.Play((Sound.Type)System.Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechRank01.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage), 0);
			}												
		}
		else if (gapType < 0) // 레벨다운
		{    
			this.stringBuilder.Append(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice08))); // 랭크 등급 하락
	    	this.labels[Label.LabelRankDownNotice].text = stringBuilder.ToString();
	    	SetActiveAndTweenAlpha(this.labels[Label.LabelRankDownNotice].gameObject, true);						
		}		
	}
	
	void SetActiveAndTweenAlpha(GameObject gameObject, bool active)
	{
		// The object is activated before the tween runs so the fade plays on a visible label.
		gameObject.SetActive(active);
		
		TweenAlpha tweenAlpha = gameObject.GetComponent<TweenAlpha>();
        if (tweenAlpha == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

		// Hiding resets the tween to its start so the next show fades in from the beginning.
		if (active)
		{
			tweenAlpha.PlayForward();
		}
		else
		{
			tweenAlpha.ResetToBeginning();
		}		
	}	
	
	// 클리어
		
	public void Clear()
	{
		// Clear expects both notice labels to have been registered by AddLabels, because it
		// indexes the dictionary directly.
		this.state = State.None;	
		this.rankAnimator = null;
		SetActiveAndTweenAlpha(this.labels[Label.LabelRankUpNotice].gameObject, false);	
		SetActiveAndTweenAlpha(this.labels[Label.LabelRankDownNotice].gameObject, false);
	}
}
