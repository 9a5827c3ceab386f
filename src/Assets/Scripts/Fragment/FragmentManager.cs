/*
 * Turns cards revealed in an opened pack into fragment rewards when they are marked as fragments,
 * and reports the others as new card types. Init loads the fragment value table and finds the
 * effect manager and the pack-open and card-list windows, and CreateFragmentItem needs all of
 * them. Fragment amounts come from the table, looked up by rarity.
 */
using UnityEngine;

public class FragmentManager 
{
	private XmlFragment xml;
	private EffectManager effectManager;
	private PackOpenWnd packOpenWnd;
	private CardListWnd cardListWnd;

	/// <summary>
	/// This stops at the first missing piece and logs codes 1 to 7. The card list window is reached
	/// through the my-card window under the top window.
	/// </summary>
	public void Init()
	{
		var theAssetBundleLoader = UtilManager.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
		
		if(null == theAssetBundleLoader)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}
		
		xml = theAssetBundleLoader.LoadXml<XmlFragment>("x/xfragment");
		if(null == xml)
		{
			CLog.Instance.ErrorLog(2);
			return;
		}

		effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
		if(null == effectManager)
		{
			CLog.Instance.ErrorLog(3);
			return;
		}

		var theTopWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
		if(null == theTopWnd)
		{
			CLog.Instance.ErrorLog(4);
			return;
		}

		packOpenWnd = theTopWnd.Find(WndType.PackOpen) as PackOpenWnd;
		if(null == packOpenWnd)
		{
			CLog.Instance.ErrorLog(5);
			return;
		}

		MyCardWnd myCardWnd = theTopWnd.FindChild(WndType.MyCard) as MyCardWnd;
		if(null == myCardWnd)
		{
			CLog.Instance.ErrorLog(6);
			return;
		}

		cardListWnd = myCardWnd.FindChild(WndType.CardList) as CardListWnd;
		if(null == cardListWnd)
		{
			CLog.Instance.ErrorLog(7);
			return;
		}
	}

	/// <summary>
	/// This returns the value of the first entry whose rarity matches, or 0 when none does. It
	/// needs Init to have loaded the table.
	/// </summary>
	public int GetFragmentValue(int theRarity)
	{
		var theValue = xml.fragmentValues.Find(x => x.rarity == theRarity);
		if(null == theValue)
		{
			return 0;
		}
		return theValue.value;
	}

	//가루가 아니라면 false 리턴
	public bool CreateFragmentItem(GameObject theGameObject, int max)
	{
		if(null == packOpenWnd || null == effectManager || null == cardListWnd || null == theGameObject)
		{
			CLog.Instance.ErrorLog(1);
			return false;
		}

		var myCardItemBack = theGameObject.GetComponent<MyCardItemBack>();
		if(null == myCardItemBack)
		{
			return false;
		}

		// A card that is not a fragment is recorded as a new type in the card list instead of
		// being converted.
		if(false == myCardItemBack.IsFragment)
		{
			cardListWnd.AddNewCardType(myCardItemBack.TheType);
			return false;
		}

		int theRarity = myCardItemBack.TheRarity;
		int theType = 1;
		float theScale = 2.0f;
        Vector3 thePosition = myCardItemBack.transform.localPosition;
		// A single card (max of 1) uses type 1 at double effect scale; any other count uses type 2
		// at normal scale.
		if(1 != max)
		{
			theType = 2;
			theScale = 1.0f;
		}
		// The card back is destroyed before its replacement is made, so a later failure returns
		// false with the back already gone.
		Object.Destroy(myCardItemBack.gameObject);
		GameObject newObject = packOpenWnd.AddChild(theType);
		if(null == newObject)
		{
			CLog.Instance.ErrorLog(2);
			return false;
		}
        newObject.transform.localPosition = thePosition;
        UILabel theLabel = newObject.GetComponentInChildren<UILabel>();
		if(null == theLabel)
		{
			CLog.Instance.ErrorLog(3);
			return false;
		}
		// The text id is offset by type: type 1 uses Fragment1330 and type 2 uses the next entry.
		// The format placeholder is filled with the fragment value for the card's rarity.
		theLabel.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.Fragment1330+theType-1), GetFragmentValue(theRarity));

		TweenAlpha tween = newObject.GetComponent<TweenAlpha>();
		if(null == tween)
		{
			CLog.Instance.ErrorLog(4);
			return false;
		}
		tween.PlayForward();
		Effect theEffect = effectManager.Create(Effect.Type.UIMyCardResolve, newObject.transform, null, true, true);
		if(null == theEffect)
		{
			CLog.Instance.ErrorLog(5);
			return false;
		}
		// This multiplies the effect's existing scale, doubling it for a single card.
		theEffect.transform.localScale *= theScale;
		UtilManager.Instance.SetFontAndAtlas(newObject.transform);
		return true;
	}
}
