/*
 * Shows the player's selected deck in a DeckItem child, or hides itself at once for level 1
 * training, try and challenge games. OnInit caches the managers and the item, OnShow picks between
 * hiding and ShowDeck, and ShowDeck fills the item from the account's deck list.
 */
using UnityEngine;
using System.Collections;

public class DeckSelectWnd : Wnd
{
	private const string GameObjectNameDeckItem = "DeckItem";

	private DeckItem deckItem;
	private UserManager userManager;
	private TrainingManager trainingManager;
	private StageManager stageManager;

	public override void SetType() { wndType = WndType.DeckSelect; }

	protected override void OnInit()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		deckItem = MonoSingleton<UtilManager>.Instance.GetChild<DeckItem>(GameObjectNameDeckItem, transform);
		if (deckItem == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		trainingManager = MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>("TrainingManager");
		if (trainingManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
		if (stageManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
	}

	protected override void OnShow()
	{
		// If OnInit stopped early, one of these is null and the window neither hides nor fills the
		// deck.
		if (userManager == null || 
		    trainingManager == null ||
		    stageManager == null) return;
		// Only training level 1 hides; other training levels fall through to ShowDeck.
		if (stageManager.TheGameType == StageManager.GameType.TypeTraining && trainingManager.Level == 1)
		{
			Hide();
		}
		else if (stageManager.TheGameType == StageManager.GameType.TypeTry ||
		         stageManager.TheGameType == StageManager.GameType.TypeChallenge)
		{
			Hide();
		}
		else
		{
			ShowDeck();
		}
	}

	private void ShowDeck()
	{
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		System.Collections.Generic.IList<DeckData> list = userManager.Deck.GetDatas(userManager.MyAccount);
		if (list == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		int id = userManager.Player.GetSelectDeckId(userManager.MyAccount);
		// Linear scan for the deck whose Id equals the selected id; if none matches, deckItem
		// keeps whatever it showed before.
		foreach (DeckData deck in list)
		{
			if (deck.Id == id)
			{
				// Init runs before DeckId, the name and the illustration are set, and the loop
				// stops at the first match.
				deckItem.Init();
				deckItem.DeckId = id;
				deckItem.SetLabel(deck.Name);
				deckItem.SetIllustration();
				break;
			}
		}
	}
}
