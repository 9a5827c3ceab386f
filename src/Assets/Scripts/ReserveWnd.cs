/*
 * Plays a short result animation. Do shows the window and sets the level label to the level before
 * the gains. It then loads the experience and gold gaps into gauge and label updaters and starts
 * them all. OnUpdate hides the window 3 seconds after Do. OnInit must run first: it finds the
 * UserManager, ties the loading circle to its panel and registers the updaters by looking up
 * children named after enum members. If any needed lookup failed, Do logs and does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 예약 창.
/// </summary>
public class ReserveWnd : Wnd
{
	private enum Sprite { SpriteExpGauge };
	/// <summary>
	/// Member names double as child object names for AddLabelUpdaters; only LabelExp and LabelGold
	/// get updaters.
	/// </summary>
	private enum Label { LabelExp, LabelExpUp, LabelLevel, LabelLevelUp, LabelGold };
	
	/// <summary>
	/// Seconds after Do before OnUpdate hides the window.
	/// </summary>
	private const float Length = 3f;
	private const string LabelNameLevel = "Panel/SpriteReward/Level/LabelLevel";
	private const string PanelNameLoadingCircle = "PanelLoadingCircle";
	private const string GameObjectNameLoadingCircle = "PanelLoadingCircle/LoadingCircle";
	
	private UserManager userManager;
	private float lapse;
	private Dictionary<Sprite, GaugeUpdater> gaugeUpdaters =
		new Dictionary<Sprite, GaugeUpdater>();
	private Dictionary<Label, ResultLabelUpdater> labelUpdaters =
		new Dictionary<Label, ResultLabelUpdater>();
	private UILabel labelLevel;

	public ReserveWnd()
	{
	}
	
	public override void SetType ()
	{
		wndType = WndType.Reserve;
	}
	
	/// <summary>
	/// OnInit.
	/// </summary>
	protected override void OnInit()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>(
			              "UserManager");
		if(userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		UIPanel panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelNameLoadingCircle,
		                                                                      transform);
		if(panel == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		LoadingCircle loadingCircle = MonoSingleton<UtilManager>.Instance.GetChild<LoadingCircle>(
			                              GameObjectNameLoadingCircle, transform);
		if(loadingCircle == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		// Hands the circle the panel found at PanelLoadingCircle.
		loadingCircle.SetPanel(panel);
		
		labelLevel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameLevel,
		                                                                   transform);
		
		SetGaugeUpdater();
		SetLabelUpdater();
		InitUILabelSetter();
	}

	private void SetGaugeUpdater()
	{
		// Cleared before adding because Dictionary.Add throws on a repeated key.
		gaugeUpdaters.Clear();
		
		AddGaugeUpdater(Sprite.SpriteExpGauge, transform.FindChild("Panel/SpriteReward/Level"));
	}

	private void AddGaugeUpdater(Sprite type, Transform theTransform)
	{
		// Finds the child named after the enum member; for example, Sprite.SpriteExpGauge finds
		// "SpriteExpGauge" under Panel/SpriteReward/Level.
		GaugeUpdater gaugeUpdater = MonoSingleton<UtilManager>.Instance.GetChild<GaugeUpdater>(
			                            type.ToString(), theTransform);
		if(gaugeUpdater == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		gaugeUpdater.Init();
		
		gaugeUpdaters.Add(type, gaugeUpdater);
	}

	private void SetLabelUpdater()
	{
		labelUpdaters.Clear();

		AddLabelUpdaters(Label.LabelExp, transform.FindChild("Panel/SpriteReward/Level"));
		AddLabelUpdaters(Label.LabelGold, transform.FindChild("Panel/SpriteReward/Gold"));
	}

	private void AddLabelUpdaters(Label type, Transform theTransform)
	{
		ResultLabelUpdater resultLabelUpdateer =
			MonoSingleton<UtilManager>.Instance.GetChild<ResultLabelUpdater>(type.ToString(), theTransform);
		if(resultLabelUpdateer == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		// Each updater is initialised once here; Do only feeds it values and plays it.
		resultLabelUpdateer.Init();
			
		labelUpdaters.Add(type, resultLabelUpdateer);
	}

	protected override void InitUILabelSetter()
	{
		uiLabelSetter.Init(transform);
		// Registers one label path with its text type, then writes the label text.
		uiLabelSetter.AddLabelPathAndTextType("Panel/SpriteLabel/Label", TextType.ReserveWnd_InitUILabelSetter01);
		uiLabelSetter.SetUILabelText();
	}
	
	/// <summary>
	/// 설정한 정보를 이용하여 연출 시작 명령을 내린다.
	/// </summary>
	/// <param name="theResultInfo">The result info.</param>
	public void Do(ResultInfo theResultInfo)
	{
		// All three updaters and the level label must exist; otherwise nothing is shown.
		if(userManager == null || labelLevel == null ||
		   !gaugeUpdaters.ContainsKey(Sprite.SpriteExpGauge) ||
		   !labelUpdaters.ContainsKey(Label.LabelExp) || !labelUpdaters.ContainsKey(Label.LabelGold))
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		Show();
		
		// Recorded after Show, so the 3-second countdown in OnUpdate starts from this call.
		lapse = Time.time;

		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameResultNumber, 0); //숫자구르기.
		
		gaugeUpdaters[Sprite.SpriteExpGauge].SetInfo(theResultInfo.GapExp, theResultInfo.GapLevel,
		                                             PlayerInfoWnd.GaugeType.Level);
		// Shows the level before this result: a current level of 12 with GapLevel 2 displays 10.
		int level = userManager.Level.Level(userManager.MyAccount) - theResultInfo.GapLevel;
		labelLevel.text = level.ToString();
		
		labelUpdaters[Label.LabelExp].SetInfo(theResultInfo.GapExp);
		labelUpdaters[Label.LabelGold].SetInfo(theResultInfo.GapGold);
		
		// All infos are set before any updater starts playing.
		foreach(KeyValuePair<Sprite, GaugeUpdater> item in gaugeUpdaters)
		{
			item.Value.Play();
		}
		
		foreach(KeyValuePair<Label, ResultLabelUpdater> item in labelUpdaters)
		{
			item.Value.Play();
		}
	}
	
	/// <summary>
	/// OnUpdate.
	/// </summary>
	protected override void OnUpdate()
	{
		if(Time.time - lapse < Length)
		{
			return;
		}
		
		Hide();
	}
}
