/*
 * Runs a chapter screen of training stages. On show it closes the stage detail box and recolors
 * each stage item and connecting line from the player's training level. On clicks it opens the box
 * for an item, closes it, or sends a join request for the stage shown in the box. OnInit must run
 * first: it caches the managers, the Items and Lines containers, the box panel and both indicator
 * sprites, and it initializes the TrainingItemSetter that does the per-item work. Subclasses turn
 * stage numbers into training levels by overriding the two offset methods.
 */
using UnityEngine;
using System;

public class TrainingChapter01Wnd : Wnd
{
	#region EDITOR TOUCH ME
	protected const string ButtonNameBack = "ButtonBack";
	protected const string ButtonNameOK = "ButtonOK";
	protected const string ButtonNameX = "ButtonX";

	protected const string GameObjectNameItem = "Item";
	protected const string GameObjectNameItems = "Items";
	protected const string GameObjectNameLines = "Lines";
	protected const string GameObjectNamePanelBox = "PanelBox";
	protected const string GameObjectNameIndicator = "SpriteIndicator";
	#endregion
	
	/// <summary>
	/// Stage detail box (PanelBox), hidden on every show and opened by an item click.
	/// </summary>
	protected UIPanel panel;
	protected SendActionManager sendActionManager;
	protected Transform items;
	protected Transform lines;
	/// <summary>
	/// SetMessageBox writes the item number into the box, and the OK handler reads it back through
	/// GetIndex.
	/// </summary>
	protected TrainingItemSetter setter = new TrainingItemSetter();
	
	protected UserManager userManager;
	
	public override void SetType()
	{	
		wndType = WndType.TrainingChapter01;
	}
	
	/// <summary>
	/// Marker above the current stage item, shown only when an item's position equals the current
	/// stage.
	/// </summary>
	protected UISprite spriteStageIndicator;
	/// <summary>
	/// Indicator inside the detail box, moved to a fixed spot each time the box opens.
	/// </summary>
	private UISprite spriteEnterIndicator;
	
	protected override void OnInit ()
	{
		backButtonName = ButtonNameBack;

		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		// Each missing dependency logs and stops here, which leaves later fields null, the setter
		// uninitialized and the labels unset; the null guards in the other methods cover this.
		if (sendActionManager == null) 
		{ 
			MonoSingleton<CLog>.Instance.ErrorLog(CLog.ErrorCode.TrainingChapter01Wnd_OnInit_NULL01);
			return; 
		}
		
		UIPanel myPanel = GetComponentInChildren<UIPanel>();
		
		if(myPanel == null) 
		{ 
			MonoSingleton<CLog>.Instance.ErrorLog(CLog.ErrorCode.TrainingChapter01Wnd_OnInit_NULL02);
			return; 
		}		
		
		items = myPanel.transform.FindChild(GameObjectNameItems);
		if(items == null) 
		{ 
			MonoSingleton<CLog>.Instance.ErrorLog(CLog.ErrorCode.TrainingChapter01Wnd_OnInit_NULL03);
			return; 
		}

		lines = myPanel.transform.FindChild(GameObjectNameLines);
		if(lines == null) 
		{ 
			MonoSingleton<CLog>.Instance.ErrorLog(CLog.ErrorCode.TrainingChapter01Wnd_OnInit_NULL04);
			return; 
		}
		
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null) 
		{ 
			MonoSingleton<CLog>.Instance.ErrorLog(CLog.ErrorCode.TrainingChapter01Wnd_OnInit_NULL05); 
			return; 
		}
		
		panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelBox , myPanel.transform);
		
		spriteStageIndicator = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameIndicator , myPanel.transform);
		// The two indicators share one name but are looked up under different parents: the whole
		// panel and the box.
		spriteEnterIndicator = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameIndicator , panel.transform);
		
		setter.Init();
		
		InitUILabelSetter();
	}
	
	protected override void InitUILabelSetter ()
	{
		uiLabelSetter.Init(this.transform);
		uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/ButtonOK/Label" , TextType.ChallengeBeginningWnd_InitUILabelSetter);
		uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/Reward/Label" , TextType.TrainingWnd_InitUILabelSetter03);
		uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/LabelClear" , TextType.TrainingWnd_InitUILabelSetter04);
		uiLabelSetter.SetUILabelText();
	}
	
	protected override void OnShow ()
	{
		if (panel == null) 
		{ 
			MonoSingleton<CLog>.Instance.ErrorLog(CLog.ErrorCode.TrainingChapter01Wnd_OnShow_NULL01); 
			return; 
		}
		
		panel.gameObject.SetActive(false);
		
		UpdateItems();
		UpdateLines();
	}
	
	protected void UpdateItems()
	{
		if (userManager == null || spriteStageIndicator == null) {
			return;
		}
		
		// Current stage within this chapter, counted from 1. For chapter one (offset 0), a
		// training level of 2 gives stage 3: items 1 and 2 show as cleared, item 3 as current and
		// later items as locked.
		int theStage = userManager.Player.GetTrainingLevel(userManager.MyAccount) - GetChapterLevel() + 1;
		int theIndex = 1;
		
		// Hidden first so it stays hidden when the stage falls outside the item numbers, such as
		// zero or past the last item.
		spriteStageIndicator.gameObject.SetActive(false);
		
		foreach(Transform child in items)
		{
			setter.SetItem(theIndex , child , theStage , GetStageStartLevel());
			if(theIndex == theStage) {
				// Places the marker 70 units above the current item.
				spriteStageIndicator.transform.localPosition = child.transform.localPosition + 70 * Vector3.up;
				spriteStageIndicator.gameObject.SetActive(true);
			}
			theIndex++;
		}
	}
	
	protected void UpdateLines()
	{
		if (userManager == null) {
			return;
		}
		
		int theStage = userManager.Player.GetTrainingLevel(userManager.MyAccount) - GetChapterLevel() + 1;
		
		int theIndex = 2;
		
		foreach(Transform child in lines)
		{
			setter.SetLine(theIndex , child , theStage);
			// Indices run from 2 to childCount + 1, so this fires only after the last child has
			// been set.
			if(theIndex > lines.childCount) {
				return;
			}
			theIndex++;
		}
	}
	
	public override void OnClick (string buttonName, GameObject theGameObject)
	{
		if(panel == null || spriteEnterIndicator == null) 
		{ 
			return; 
		}
		
		// Any button whose name contains "Item" counts as a stage item; SetItem disables the
		// collider of locked items, so they send no clicks.
		if(buttonName.Contains(GameObjectNameItem))
		{
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
			
			setter.SetMessageBox (theGameObject , panel.transform, GetStageStartLevel());
			panel.gameObject.SetActive(true);
			
			spriteEnterIndicator.transform.localPosition = new Vector3(5f,-155f+10f,0);
		}
		else if(buttonName.Equals(ButtonNameX))
		{
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
			
			panel.gameObject.SetActive(false);
		}
		else if(buttonName.Equals(ButtonNameOK))
		{
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.LobbyMatchClick, 0);
			
			// The OK button's parent is the box, whose number label SetMessageBox filled, so
			// GetIndex returns the number of the item last opened.
			Transform theParent = theGameObject.transform.parent;
			if(theParent == null) { return; }

			Send( setter.GetIndex(theParent.gameObject) );
		}
		
	}
	
	protected void Send(int stageNumber)
	{
		// Arguments are queued in this order and then sent as one join request. The stage is
		// shifted by the chapter offset, so item 2 in chapter two (offset 3) requests level 5.
		if (sendActionManager == null) { return; }
		sendActionManager.AddArgument(StageManager.GameType.TypeTraining);
		sendActionManager.AddArgument(Identifier.Type.None);
		sendActionManager.AddArgument(0);
		sendActionManager.AddArgument(stageNumber + GetChapterLevel());
		sendActionManager.Do(ClientPacketID.ClientJoin);
	}
	
	/// <summary>
	/// Offset added to an item number to get its training level; with 0 here, item n is level n.
	/// </summary>
	protected virtual int GetChapterLevel()
	{
		return 0;
	}
	
	/// <summary>
	/// Offset added to an item number when looking up rewards and detail box texts.
	/// </summary>
	protected virtual int GetStageStartLevel()
	{
		return 0;
	}
	
	/// <summary>
	/// Returns the item whose number plus the chapter offset is one past the player's training
	/// level, which is the next level to play. Returns null when no item matches or userManager is
	/// unset.
	/// </summary>
	public Transform GetItem()
	{
		if(userManager == null) { return null; }
		
		foreach(Transform child in items)
		{
			if(
				 setter.GetIndex(child.gameObject) 
				+GetChapterLevel() 
				== userManager.Player.GetTrainingLevel(userManager.MyAccount) + 1
				)
			{
				return child;
			}
		}
		return null;
	}
}
