/*
 * Chapter two variant of the training stage screen: item numbers are shifted by 3 into training
 * levels, and one extra hint label is localized and shown only at a set tutorial step.
 */
using UnityEngine;

public class TrainingChapter02Wnd : TrainingChapter01Wnd
{
	const string GameObjectNameLabel = "Panel/Label";
	
	private UILabel label;
	
	public override void SetType()
	{	
		wndType = WndType.TrainingChapter02;
	}
	
	protected override void OnInit ()
	{
		base.OnInit ();
		
		// Fetched after base.OnInit returns, so it is set even when the base setup stopped early.
		label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameLabel , this.transform);
	}
	
	protected override void InitUILabelSetter ()
	{
		uiLabelSetter.Init(this.transform);
		uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/ButtonOK/Label" , TextType.ChallengeBeginningWnd_InitUILabelSetter);
		uiLabelSetter.AddLabelPathAndTextType(GameObjectNameLabel , TextType.TrainingNPCWnd_OnProcessStoryGameAfter);
		uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/Reward/Label" , TextType.TrainingWnd_InitUILabelSetter03);
		uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/LabelClear" , TextType.TrainingWnd_InitUILabelSetter04);
		uiLabelSetter.SetUILabelText();
	}
	
	protected override void OnShow ()
	{
		base.OnShow ();

		if(label == null || userManager == null) { return; }	
		
		// The hint shows only below training level 11 while the tutorial is at StoryStage08.
		if(userManager.Player.GetTrainingLevel(userManager.MyAccount) < 11 
			&& userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.StoryStage08)
		{
			label.gameObject.SetActive(true);
		}
		else
		{
			label.gameObject.SetActive(false);
		}
		
		label.transform.localPosition = new Vector2(-5 , -35 - 10);
		
	}
	
	/// <summary>
	/// Item n here is training level n + 3, so item 1 both joins and describes level 4.
	/// </summary>
	protected override int GetChapterLevel ()
	{
		return 3;
	}

	protected override int GetStageStartLevel ()
	{
		return 3;
	}
}
