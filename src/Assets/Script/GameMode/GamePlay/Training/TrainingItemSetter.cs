/*
 * Styles stage items and connecting lines, and fills the stage detail box for the training chapter
 * screens. Init must run before the other methods: it caches the TrainingManager, which gives gold
 * and gem rewards per training level, and it builds a table of texts and illustrations for levels
 * 1 to 11. SetItem marks an item locked, current or cleared by comparing its number with the
 * current stage. SetMessageBox later checks the crown that SetItem shows on cleared items to
 * choose between the reward view and the cleared view. Item numbers are kept only as the text of
 * each item's number label, and GetIndex parses them back.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainingItemSetter
{
	/// <summary>
	/// Title, speech and speaker text keys plus the illustration sprite for one training level;
	/// FindInfo matches entries on traininglevel.
	/// </summary>
	public class TrainingInfo
	{
		public int traininglevel = 1;
		public TextType textTypeTitle;
		public TextType textTypeSpeech;
		public TextType textTypeSpeecher;
		public string spriteName = string.Empty;
		
		public TrainingInfo(int theTrainingLevel , TextType theTextTypeTitle , TextType theTextTypeStage , TextType theTextTypeSpeecher , string theSpriteName)
		{
			traininglevel = theTrainingLevel;
			textTypeTitle = theTextTypeTitle;
			textTypeSpeech = theTextTypeStage;
			textTypeSpeecher = theTextTypeSpeecher;
			spriteName = theSpriteName;
		}
	}
	
	#region EDITOR TOUCH ME
	private const string GameObjectNameCrown = "SpriteCrown";
	private const string GameObjectNameLock = "SpriteLock";
	private const string GameObjectNameBalloone = "SpriteBalloone";
	private const string GameObjectNameSummon = "SpriteSummon";
	
	private const string GameObjectNameReward = "Reward";
	private const string GameObjectNameNumber = "LabelNumber";
	private const string GameObjectNameTitle = "LabelTitle";
	private const string GameObjectNameSpeech = "LabelSpeech";
	private const string GameObjectNameSpeecher = "LabelSpeecher";
	private const string GameObjectNameClear = "LabelClear";
	private const string GameObjectNameIllustration = "SpriteIllustration";
	
	private const string GameObjectNameLabelReward = "Reward/LabelReward";
	private const string GameObjectNameSpriteReward = "Reward/SpriteReward";
	private const string GameObjectNameBallooneReward = "SpriteBalloone/SpriteBallooneReward";
	
	private const string GameObjectNameIndicator = "SpriteIndicator";
	
	private const string SpriteNameGold = "CommonGold";
	private const string SpriteNameGem = "CommonGem";
	
	#endregion
	
	private TrainingManager trainingManager;
	/// <summary>
	/// Filled by AddInfos with levels 1 to 11; stays empty if Init stops because TrainingManager is
	/// missing.
	/// </summary>
	private List<TrainingInfo> infos = new List<TrainingInfo>();
	
	public void Init()
	{
		trainingManager = MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>("TrainingManager");
		if (trainingManager == null) { 
			MonoSingleton<CLog>.Instance.ErrorLog(CLog.ErrorCode.TrainingItemSetter_Init_NULL01); 
			return;
		}
		
		AddInfos ();
	}
	
	private void AddInfos()
	{
		// Cleared first so that calling Init again does not add duplicate levels.
		infos.Clear();
		
		infos.Add(new TrainingInfo(1 , TextType.TrainingItemSetter_SetMessageBox_Title01_01 , TextType.TrainingItemSetter_SetMessageBox_Speech01_01,TextType.GameTrainingLabelUpdater_InitUILabelSetter01 , "TrainingNPC" ));

		infos.Add(new TrainingInfo(2 , TextType.TrainingItemSetter_SetMessageBox_Title01_02 , TextType.TrainingItemSetter_SetMessageBox_Speech01_02,TextType.GameTrainingLabelUpdater_InitUILabelSetter01 , "TrainingNPC" ));

		infos.Add(new TrainingInfo(3 , TextType.TrainingItemSetter_SetMessageBox_Title01_03 , TextType.TrainingItemSetter_SetMessageBox_Speech01_03,TextType.GameTrainingLabelUpdater_InitUILabelSetter01 , "TrainingNPC" ));

		infos.Add(new TrainingInfo(4 , TextType.TrainingItemSetter_SetMessageBox_Title02_01 , TextType.TrainingItemSetter_SetMessageBox_Speech02_01,TextType.GameTrainingLabelUpdater_InitUILabelSetter01 , "TrainingNPC" ));

		infos.Add(new TrainingInfo(5 , TextType.TrainingItemSetter_SetMessageBox_Title02_02 , TextType.TrainingItemSetter_SetMessageBox_Speech02_02,TextType.GameTrainingLabelUpdater_InitUILabelSetter01 , "TrainingNPC" ));

		infos.Add(new TrainingInfo(6 , TextType.TrainingItemSetter_SetMessageBox_Title02_03 , TextType.TrainingItemSetter_SetMessageBox_Speech02_03,TextType.GameTrainingLabelUpdater_InitUILabelSetter01 , "TrainingNPC" ));

		infos.Add(new TrainingInfo(7 , TextType.TrainingItemSetter_SetMessageBox_Title02_04 , TextType.TrainingItemSetter_SetMessageBox_Speech02_04,TextType.GameTrainingLabelUpdater_InitUILabelSetter01 , "TrainingNPC" ));

		infos.Add(new TrainingInfo(8 , TextType.TrainingItemSetter_SetMessageBox_Title02_05 , TextType.TrainingItemSetter_SetMessageBox_Speech02_05,TextType.GameTrainingLabelUpdater_InitUILabelSetter01 , "TrainingNPC" ));

		// Level 9 is the only entry with a different speaker text and illustration.
		infos.Add(new TrainingInfo(9 , TextType.TrainingItemSetter_SetMessageBox_Title02_06 , TextType.TrainingItemSetter_SetMessageBox_Speech02_06,TextType.TrainingItemSetter_AddInfos, "TrainingWalter" ));

		infos.Add(new TrainingInfo(10 , TextType.TrainingItemSetter_SetMessageBox_Title02_07 , TextType.TrainingItemSetter_SetMessageBox_Speech02_07,TextType.GameTrainingLabelUpdater_InitUILabelSetter01 , "TrainingNPC" ));

		infos.Add(new TrainingInfo(11 , TextType.TrainingItemSetter_SetMessageBox_Title02_08 , TextType.TrainingItemSetter_SetMessageBox_Speech02_08,TextType.GameTrainingLabelUpdater_InitUILabelSetter01 , "TrainingNPC" ));
	}
	
	public void SetItem(int index , Transform theTransform , int stage , int stageStartLevel)
	{
		// Locked: lock and reward balloon shown; button, number and summon sprite grayed; collider
		// disabled so the item gets no clicks.
		if(index > stage)
		{
			SetActive(GameObjectNameCrown , theTransform , false);
			SetActive(GameObjectNameLock , theTransform , true);
			SetActive(GameObjectNameBalloone , theTransform , true);
			
			// Reward level is the start offset plus the item number, so offset 3 and item 2 give
			// level 5.
			SetBalloone(theTransform , stageStartLevel + index);
			
			SetButtonColor(Color.gray , theTransform);
			SetLabelColor(GameObjectNameNumber , theTransform , Color.gray);
			SetSpriteColor(GameObjectNameSummon , theTransform , Color.gray);
			
			SetCollider(theTransform , false);
			
		}
		else if(index == stage)
		{
			// Current stage: balloon shown without the lock, normal colors, clickable.
			SetActive(GameObjectNameCrown , theTransform , false);
			SetActive(GameObjectNameLock , theTransform , false);
			SetActive(GameObjectNameBalloone , theTransform , true);
			
			SetBalloone(theTransform , stageStartLevel + index);
			
			SetButtonColor( new Color(62/255f , 107/255f , 149/255f) , theTransform);
			SetLabelColor(GameObjectNameNumber , theTransform , new Color(0.34f , 0.81f , 1) );
			SetSpriteColor(GameObjectNameSummon , theTransform , Color.white);
			
			SetCollider(theTransform , true);
		}
		else
		{
			// Cleared: crown shown and balloon hidden; SetMessageBox reads the crown's visibility
			// to show the cleared view.
			SetActive(GameObjectNameCrown , theTransform , true);
			SetActive(GameObjectNameLock , theTransform , false);
			SetActive(GameObjectNameBalloone , theTransform , false);
			
			// The balloon icon is still updated even though it is hidden.
			SetBalloone(theTransform , stageStartLevel + index);
			
			SetButtonColor( new Color(62/255f , 107/255f , 149/255f) , theTransform);
			SetLabelColor(GameObjectNameNumber , theTransform , new Color(0.34f , 0.81f , 1) );
			SetSpriteColor(GameObjectNameSummon , theTransform , Color.white);
			
			SetCollider(theTransform , true);
		}
	}
	
	private void SetActive(string child , Transform theTransform , bool active)
	{
		Transform result = theTransform.FindChild(child);
		if(result == null) { return; }
		
		result.gameObject.SetActive(active);
	}
	
	private void SetBalloone(Transform theTransform , int stageLevel)
	{
		// Gold takes precedence over gem; when both are zero, the icon keeps its previous sprite
		// and size.
		int gold = trainingManager.GetGold ( stageLevel );
		int gem  = trainingManager.GetGem ( stageLevel );
		
		if(gold != 0) { SetSpriteAndSize (theTransform , GameObjectNameBallooneReward , SpriteNameGold, 40 , 40); }
		else if(gem != 0) { SetSpriteAndSize (theTransform , GameObjectNameBallooneReward , SpriteNameGem, 39 , 46); }
	}
	
	private void SetSpriteAndSize(Transform theTransform , string child , string spriteName , int width , int height)
	{
		UISprite tmpUISprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(child , theTransform); 
		if(tmpUISprite == null) { return; }
		
		tmpUISprite.spriteName = spriteName;
		tmpUISprite.width = width;
		tmpUISprite.height = height;
	}
	
	private void SetButtonColor(Color color , Transform theTransform)
	{
		UIButton theUIButton = theTransform.GetComponent<UIButton>();
		if(theUIButton == null) { return;}
				
		theUIButton.defaultColor = color;
		theUIButton.disabledColor = color;
		theUIButton.hover = color;
		theUIButton.pressed = color;
		// All four states get the same color, so hovering or pressing does not change the look;
		// UpdateColor(true) applies the color at once.
		theUIButton.UpdateColor(true);
	}
	
	private void SetLabelColor(string name , Transform theTransform , Color color)
	{
		UILabel tmpUILabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(name , theTransform);
		if(tmpUILabel == null) { return;}
		
		tmpUILabel.color = color;
	}
	
	private void SetSpriteColor(string name , Transform theTransform , Color color)
	{
		UISprite tmpUISprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(name , theTransform);
		if(tmpUISprite == null) { return;}
		
		tmpUISprite.color = color;
	}
	
	private void SetCollider(Transform theTransform , bool enable)
	{
		if(theTransform == null) { return; }
		
		BoxCollider tmpBoxCollider = theTransform.GetComponent<BoxCollider>();
		// A missing collider is logged, and the item's clickability is left unchanged.
		if(tmpBoxCollider == null) { MonoSingleton<CLog>.Instance.ErrorLog(CLog.ErrorCode.GameTrainingLabelUpdater_InitCollider_NULL02); return; }
		
		tmpBoxCollider.enabled = enable;
	}

	public void SetMessageBox(GameObject theGameObject , Transform theTransform , int stageStartLevel)
	{
		if(trainingManager == null) { return; }
		
		// Number of the clicked item, parsed from its own label.
		int index = GetIndex(theGameObject);
		
		// Texts come from the entry for the item's training level; item 1 in chapter two is level
		// 4.
		TrainingInfo info = FindInfo(index + stageStartLevel);
		if(info == null) { MonoSingleton<CLog>.Instance.ErrorLog(CLog.ErrorCode.TrainingItemSetter_FindInfo_NULL01); return; }
		
		// Writes the number into the box's own number label, which the window's OK handler reads
		// back to know which stage to join.
		SetLabel(theTransform , GameObjectNameNumber 	, index.ToString());
		SetLabel(theTransform , GameObjectNameTitle 	, MonoSingleton<TextManager>.Instance.GetValue(info.textTypeTitle));
		SetLabel(theTransform , GameObjectNameSpeech 	, MonoSingleton<TextManager>.Instance.GetValue(info.textTypeSpeech));
		SetLabel(theTransform , GameObjectNameSpeecher 	, MonoSingleton<TextManager>.Instance.GetValue(info.textTypeSpeecher));
		SetSprite(theTransform , GameObjectNameIllustration , info.spriteName);
		
		UISprite tmpUISprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameCrown , theGameObject.transform);
		if(tmpUISprite == null) { MonoSingleton<CLog>.Instance.ErrorLog(CLog.ErrorCode.TrainingItemSetter_SetMessageBox_NULL02); return; }
		
		// Only cleared items have an active crown, so a cleared stage shows the clear label
		// instead of the reward. activeInHierarchy is also false while the item itself is
		// inactive.
		if(tmpUISprite.gameObject.activeInHierarchy)
		{
			SetActive(GameObjectNameReward , theTransform , false);
			SetActive(GameObjectNameIndicator , theTransform , false);
			SetActive(GameObjectNameClear , theTransform , true);	
		}
		else
		{
			int gold = trainingManager.GetGold( index + stageStartLevel );
			int gem  = trainingManager.GetGem ( index + stageStartLevel );
			
			// Gold takes precedence. If both rewards are zero, the reward label and sprite keep
			// what an earlier item put there, and the Reward group is still shown.
			if(gold != 0) 
			{ 
				SetLabel(theTransform , GameObjectNameLabelReward , gold.ToString());
				SetSpriteAndSize (theTransform , GameObjectNameSpriteReward , SpriteNameGold , 55 , 55); 
			}
			else if(gem != 0)
			{ 
				SetLabel(theTransform , GameObjectNameLabelReward , gem.ToString());
				SetSpriteAndSize (theTransform , GameObjectNameSpriteReward , SpriteNameGem , 49 , 56); 
			}
			
			SetActive(GameObjectNameReward , theTransform , true);
			SetActive(GameObjectNameIndicator , theTransform , true);
			SetActive(GameObjectNameClear , theTransform , false);	
		}
		
	}
	
	public int GetIndex(GameObject theGameObject)
	{
		UILabel tmpUILabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameNumber , theGameObject.transform);
		if(tmpUILabel == null){ return 0; }
		// Non-numeric label text makes Convert.ToInt32 throw FormatException; a missing label
		// gives 0, which matches no table entry.
		return System.Convert.ToInt32 ( tmpUILabel.text );
	}
	
	private TrainingInfo FindInfo(int theTrainingLevel)
	{
		// Linear search that returns the first match, or null for levels outside 1 to 11 or when
		// the table was never filled.
		foreach(TrainingInfo info in infos)
		{
			if(info.traininglevel == theTrainingLevel) { return info;}
		}
		return null;
	}
	
	private void SetLabel(Transform theTransform , string name , string text)
	{
		UILabel tmpUILabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(name , theTransform);
		if(tmpUILabel == null) { return;}
		
		tmpUILabel.text = text; 
	}
	
	public void SetLine(int index , Transform theTransform , int level)
	{
		UISprite tmpUISprite = theTransform.GetComponent<UISprite>();
		if(tmpUISprite == null) { return;}
		
		// The line is colored when its index is at most the current stage and grayed otherwise.
		if(index <= level)
		{
			tmpUISprite.color = new Color(46/255f , 75/255f , 98/255f );
		}
		else
		{
			tmpUISprite.color = Color.gray;
		}
	}
	
	private void SetSprite(Transform theTransform , string child , string spriteName)
	{
		UISprite tmpUISprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(child , theTransform);
		if(tmpUISprite == null) { return; }
		
		tmpUISprite.spriteName = spriteName;
	}
	
	
	
}
