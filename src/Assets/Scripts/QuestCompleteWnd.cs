/*
 * Shows a timed notice window for quest results. ShowReward and ShowNextDay fill one label, record
 * the start time and show the window. OnUpdate, run through the Wnd base, shrinks the window with
 * a reverse scale tween after 3.5 seconds and hides it at 4 seconds. The QuestGiveManager, label
 * and tween are looked up once in OnInit, and both Show methods log and bail out if the lookups
 * they need failed.
 */
using UnityEngine;

/// <summary>
/// 퀘스트 완료창.
/// </summary>
public class QuestCompleteWnd : Wnd
{
	private const string LabelReportName = "Panel/Sprite/Label";
	private const string TweenReportName = "Panel/Sprite";
	private const float Length = 4f;
	/// <summary>
	/// The reverse tween starts half a second before Length, so the shrink plays out before Hide is
	/// called.
	/// </summary>
	private const float LengthTween = 3.5f;

	private QuestGiveManager questGiveManager;
	private UILabel labelReport;
	/// <summary>
	/// Holds Time.time from when the notice was shown; 0 marks that no notice is running.
	/// </summary>
	private float lapse;
	private TweenScale tweenScale;
	
	public QuestCompleteWnd()
	{
	}

	public override void SetType ()
	{
		wndType = WndType.QuestComplete;
	}

	/// <summary>
	/// OnInit.
	/// </summary>
	protected override void OnInit()
	{
		questGiveManager = MonoSingleton<UtilManager>.Instance.FindComponent<QuestGiveManager>(
			                   "QuestGiveManager");
		if(questGiveManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		labelReport = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelReportName,
		                                                                    transform);
		
		tweenScale = MonoSingleton<UtilManager>.Instance.GetChild<TweenScale>(TweenReportName,
		                                                                      transform);
	}

	public void ShowReward(int type, int subType, int state)
	{
		if(labelReport == null || questGiveManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		// Only state 2 produces a notice; any other state returns quietly without logging.
		if(state != 2)
		{
			return;
		}
		
		XmlQuestGive.QuestGive theQuestGive = questGiveManager.Get(type, subType);
		if(theQuestGive == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		// Fills the Do01 template with a text picked by offset from QuestReportWnd_Define:
		// textType 1 uses Define itself, and textType 3 uses the entry two after it.
		labelReport.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(
			TextType.QuestReportWnd_Do01),
		                                 MonoSingleton<TextManager>.Instance.GetValue(
			TextType.QuestReportWnd_Define + (theQuestGive.textType-1)));
		
		lapse = Time.time;
		Show();
	}

	public void ShowNextDay()
	{
		if(labelReport == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		labelReport.text = MonoSingleton<TextManager>.Instance.GetValue(
			TextType.QuestReportWnd_Do02);
		
		lapse = Time.time;
		Show();
	}
	
	/// <summary>
	/// OnUpdate.
	/// </summary>
	protected override void OnUpdate()
	{
		if(lapse == 0f)
		{
			return;
		}
		
		// From 3.5 s on this runs every frame; the scale check in TweenReverse skips a shrink that
		// is already under way.
		if(Time.time - lapse > LengthTween)
		{
			TweenReverse();
		}
		
		if(Time.time - lapse < Length)
		{
			return;
		}
		
		// Resetting lapse to 0 stops further updates until the next Show method runs.
		lapse = 0f;
		Hide();
	}
	
	private void TweenReverse()
	{
		if(!Mathf.Approximately(transform.localScale.y, 1f))
		{
			return;
		}
		
		if(tweenScale == null)
		{
			return;
		}
		
		tweenScale.PlayReverse();
	}
}
