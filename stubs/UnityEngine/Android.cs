// Stand-in for the Android bridge (AndroidJavaClass/AndroidJavaObject; the device can't be had here). Calls do
// nothing and answer defaults, with two parts of the device's side that the game's login and shop wait for:
// the activity's AndroidId() answers with UnitySendMessage(<caller>, "CallbackAndroidId", id) on the next frame,
// and the licence and billing calls (Init, Query, Purchase, AddQueryProductId, Consume) always answer 0: refused,
// unpaid. The billing calls that the store answers later (all but Init) also send their refusal the way the device
// does, with UnitySendMessage("AndroidManager", "CallbackResult", code) on the next frame: Google Play's code for
// billing unavailable (BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, 3).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		// The id the device answers with: this machine's, unless the Player gives one.
		public static string DeviceId = SystemInfo.deviceUniqueIdentifier;

		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			if (methodName == "AndroidId") Engine.SendMessageNextFrame("AndroidManager", "CallbackAndroidId", DeviceId);
		}

		// The store's answer for billing unavailable.
		public const string BillingUnavailable = "3";

		public T Call<T>(string methodName, params object[] args)
		{
			if (Array.IndexOf(new[] { "Query", "Purchase", "AddQueryProductId", "Consume" }, methodName) >= 0)
				Engine.SendMessageNextFrame("AndroidManager", "CallbackResult", BillingUnavailable);
			return default(T);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return default(T);
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public T Get<T>(string fieldName)
		{
			return default(T);
		}

		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(fieldName);
			return default(T);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
