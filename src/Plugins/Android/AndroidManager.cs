/*
 * Bridges Unity and the Android activity for billing and device-id login. Init takes the current
 * activity from UnityPlayer once, then initializes the receipt and result helpers, which call back
 * into this class. The Plugin methods call Java methods by name and read integer codes, mostly
 * treating a code ending in 1 as success. The Java side reports back through the Callback methods,
 * which route results, purchases and device ids to the helpers or to OnEventAuthenticate.
 */
using System;
using UnityEngine;

public class AndroidManager : MonoBehaviour
{
	private const string ClassName = "com.unity3d.player.UnityPlayer";
	private const string PluginName = "Init";
	private const string PurchaseName = "Purchase";
	private const string ConsumeName = "Consume";
	private const string AndroidIdName = "AndroidId";
	private const string AddQueryProductIdName = "AddQueryProductId";
	private const string QueryName = "Query";
	public enum PurchaseType
	{
		PurchaseTypeNormal = 1,
		PurchaseTypeFakeOrderId = 2,
	}

	private AndroidJavaClass androidClass;
	private AndroidJavaObject androidObject;
	private ReceiptManager receiptManager = new ReceiptManager();
	private CallbackResultAction callbackResultAction = new CallbackResultAction();

	public delegate void DelegateHandler(SendActionConnect.LoginType loginType, string encode);
	public event DelegateHandler OnEventAuthenticate;

	//----- method -----
	public void Init()
	{
		// Repeat calls do nothing until Clear has released the Java handles.
		if(androidClass != null)
			return;

		androidClass = new AndroidJavaClass(ClassName);
		androidObject = androidClass.GetStatic<AndroidJavaObject>("currentActivity");

		receiptManager.Init(this);
		callbackResultAction.Init(this);
	}

	public bool PluginInit()
	{
		if(androidObject == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return false;
		}
		int result = androidObject.Call<int>(PluginName, "YOUR_GOOGLE_PLAY_LICENSE_KEY");
		// Init also accepts exactly 4; for example, 11 and 4 pass, while 14 and 2 fail.
		if((result%10 != 1) && (result != 4))
			return false;
		return true;
	}

	public bool PluginQuery()
	{
		if(androidObject == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return false;
		}
		// The other Plugin calls pass only on codes ending in 1, so 4 fails here.
		int result = androidObject.Call<int>(QueryName, (int)PurchaseType.PurchaseTypeNormal);
		if(result%10 != 1)
			return false;
		return true;
	}

	public bool PluginAddQueryProductId(int productId)
	{
		if(androidObject == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(0);
			return false;
		}
		int result = androidObject.Call<int>(AddQueryProductIdName, productId);
		if(result%10 != 1)
			return false;
		return true;
	}

	public bool PluginPurchase(int theProductId, string thePayLoad)
	{
		if(androidObject == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return false;
		}

		if(theProductId == 0 || String.IsNullOrEmpty(thePayLoad) == true)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return false;
		}

		int result = androidObject.Call<int>(PurchaseName, (int)PurchaseType.PurchaseTypeNormal, theProductId, thePayLoad);
		if(result%10 != 1)
			return false;
		return true;
	}

	public bool PluginConsume(string thePayLoad)
	{
		if(androidObject == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return false;
		}

		if(String.IsNullOrEmpty(thePayLoad) == true)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return false;
		}

		int result = androidObject.Call<int>(ConsumeName, thePayLoad);
		if(result%10 != 1)
			return false;
		return true;
	}
	
	/// <summary>
	/// Returns nothing to C#; CallbackAndroidId is the member that forwards an Android id, with the
	/// Device login type, to OnEventAuthenticate.
	/// </summary>
	public void PluginAndroidId()
	{
		if(androidObject == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		androidObject.Call(AndroidIdName);
	}

	//Java에서 호출하는 콜백 함수들
	public void CallbackResult(string result)
	{
		callbackResultAction.Do(result);
	}

	public void CallbackPurchase(string orderIdProductIdToken)
	{
		receiptManager.Send(orderIdProductIdToken);
	}

	public void CallbackAndroidId(string androidId)
	{
		if(OnEventAuthenticate != null)
			OnEventAuthenticate(SendActionConnect.LoginType.Device, androidId);
	}

	public void Clear()
	{
		// The activity object is disposed before the class it was read from.
		if(androidObject != null)
		{
			androidObject.Dispose();
			androidObject = null;
		}

		if(androidClass != null)
		{
			androidClass.Dispose();
			androidClass = null;
		}
	}

	/// <summary>
	/// Query needs Init first, because it relies on receiptManager having its parent set.
	/// </summary>
	public bool Query()
	{
		return receiptManager.Query();
	}
}
