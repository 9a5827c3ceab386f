/*
 * Shows a stack of short-lived report entries in a UIGrid. Do(text, length) instantiates the item
 * prefab under the grid, sets it up and asks the grid to re-sort newest first. Do(type, ...) first
 * turns a PresentData.Type, a subtype and a quantity into text through the methods table built in
 * OnInit. Each OnUpdate lets every entry shrink near its end, destroys expired entries and hides
 * the window once none remain alive. DestroyGridChilds clears the grid outright.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 리포트 창.
/// </summary>
public class ReportWnd : Wnd
{
	private const int ItemIndex = 0;
	private const float DefaultLength = 4f; //ReportWnd가 포함될 모든 클래스에서 기본지속시간으로 사용.

	/// <summary>
	/// Shape shared by the Text* builders, so each PresentData.Type maps to one builder in methods.
	/// </summary>
	private delegate string MethodDelegate(int subType, int quantity);

	private CardInfoManager cardInfoManager;
	private UIGrid uiGrid;
	private Dictionary<PresentData.Type, MethodDelegate> methods =
		new Dictionary<PresentData.Type, MethodDelegate>();

	public ReportWnd()
	{
	}
	
	public override void SetType ()
	{
		wndType = WndType.Report;
	}
	
	/// <summary>
	/// OnInit.
	/// </summary>
	protected override void OnInit()
	{
		cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>(
			                  "CardInfoManager");
		if(cardInfoManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		uiGrid = GetComponentInChildren<UIGrid>();
		if(uiGrid == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		AddMethods();
	}

	private void AddMethods()
	{
		// Cleared first because Dictionary.Add throws on a key already present, so running OnInit
		// again still works.
		methods.Clear();
		
		methods.Add(PresentData.Type.Gold, TextGold);
		methods.Add(PresentData.Type.Gem, TextGem);
		methods.Add(PresentData.Type.Card, TextCard);
		methods.Add(PresentData.Type.Pack, TextPack);
		// Leader rewards reuse the card text, with subType read as an Identifier.Type.
		methods.Add(PresentData.Type.Leader, TextCard);
		methods.Add(PresentData.Type.Fragment, TextFragment);
	}
	
	/// <summary>
	/// Do the specified text and length.
	/// </summary>
	/// <param name="text">The text.</param>
	/// <param name="length">The length.</param>
	public void Do(string text, float length = DefaultLength)
	{
		if(uiGrid == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		// NGUITools.AddChild instantiates the prefab fetched with ItemIndex as a child of the
		// grid's object.
		GameObject theGameObject = NGUITools.AddChild(uiGrid.gameObject,
		                                              base.GetPrefab(ReportWnd.ItemIndex));
		if(theGameObject == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		ReportItem reportItem = theGameObject.GetComponent<ReportItem>();
		if(reportItem == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(theGameObject.transform);
		
		reportItem.Init();
		reportItem.Set(text, length);
		
		// A re-sort is requested on every add so the newest entry goes first; repositionNow makes
		// the grid lay out its children again.
		uiGrid.onCustomSort = ReportItem.DescendingSort;
		uiGrid.repositionNow = true;
		
		Show();
	}

	/// <summary>
	/// Do the specified type, subType and quantity.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="subType">Sub type.</param>
	/// <param name="quantity">Quantity.</param>
	public void Do(PresentData.Type type, int subType, int quantity, string attachText = "")
	{
		// A type with no builder registered in AddMethods logs and adds no entry.
		if(!methods.ContainsKey(type))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// attachText is appended after the built text, and the entry gets DefaultLength, which is
		// 4 seconds.
		Do(methods[type](subType, quantity) + attachText);
	}
	
	/// <summary>
	/// OnUpdate.
	/// </summary>
	protected override void OnUpdate()
	{
		if(uiGrid == null)
		{
			return;
		}
		
		int count = 0;
		// Object.Destroy takes effect after the current frame, so removing children here does not
		// disturb this loop.
		foreach(Transform item in uiGrid.transform)
		{
			ReportItem reportItem = item.GetComponent<ReportItem>();
			if(reportItem == null)
			{
				continue;
			}
			
			reportItem.TweenReverse();
			
			// count tallies only live entries; a child without a ReportItem is neither counted nor
			// destroyed.
			if(reportItem.Live())
			{
				count++;
				continue;
			}
			Destroy(item.gameObject);
		}
		
		if(count > 0)
		{
			return;
		}
		
		// Once no live entries remain, the window hides itself.
		Hide();
	}
	
	public void DestroyGridChilds()
	{
		if(uiGrid == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		foreach(Transform item in uiGrid.transform)
		{
			ReportItem reportItem = item.GetComponent<ReportItem>();
			if(reportItem == null)
			{
				continue;
			}
			
			Destroy(item.gameObject);
		}
		// Then removes any remaining children, including those without a ReportItem.
		NGUITools.DestroyChildren(uiGrid.transform);
	}
	
	private string TextGold(int subType, int quantity)
	{
		return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReportWnd_TextGold),
		                     quantity);
	}

	private string TextGem(int subType, int quantity)
	{
		return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReportWnd_TextGem),
		                     quantity);
	}

	private string TextFragment(int subType, int quantity)
	{
		return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReportWnd_TextFragment),
		                     quantity);
	}
	
	private string TextCard(int subType, int quantity)
	{
		if(cardInfoManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			// Returning an empty string lets the calling Do still add an entry, which then holds
			// only attachText.
			return string.Empty;
		}
			
		// subType is cast straight to Identifier.Type to find the card whose name, along with
		// quantity, fills the template.
		Identifier identifier = cardInfoManager.GetIdentifier((Identifier.Type)subType);
		if(identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return string.Empty;
		}
			
		return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReportWnd_TextCard),
		                     identifier.GetName(), quantity);
	}

	private string TextPack(int subType, int quantity)
	{
		return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReportWnd_TextPack),
		                     quantity);
	}
}
