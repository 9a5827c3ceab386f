/*
 * Carries the login handshake from the server's key to the connect request. Do stores the key from
 * the packet, reads the saved login type from the user file and starts either Google or device
 * authentication. Either manager then raises OnEventAuthenticate, which encrypts the login id with
 * the stored key and sends ClientConnect. The key is cleared after one send, so each connect needs
 * a new key packet.
 */
using UnityEngine;
using System.IO;
using System.Text;

public class ReceiveActionKey : ReceiveAction
{
	private GoogleLoginManager googleLoginManager;
	private AndroidManager androidManager;
	private SendActionManager sendActionManager;
	private BusyWnd busyWnd;
	private MessageWnd messageWnd;
	private UpdateWnd updateWnd;
	private LoginSelectWnd loginSelectWnd;
	/// <summary>
	/// Set by Do and cleared by OnEventAuthenticate; null means no key is waiting.
	/// </summary>
	private byte[] key;

	public ReceiveActionKey()
	{
	}

	public override void Init()
	{
		googleLoginManager = MonoSingleton<UtilManager>.Instance.FindComponent<GoogleLoginManager>("GoogleLoginManager");
		if (googleLoginManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		// Both managers feed this same handler, so either login path ends in the single connect
		// step.
		googleLoginManager.OnEventAuthenticate += OnEventAuthenticate;

		androidManager = MonoSingleton<UtilManager>.Instance.FindComponent<AndroidManager>("AndroidManager");
		if (androidManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		androidManager.OnEventAuthenticate += OnEventAuthenticate;

		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		if (sendActionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
	}

	public override void InitWnd()
	{
		var topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		busyWnd = topWnd.Find(WndType.Busy) as BusyWnd;
		if (busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		messageWnd = topWnd.Find(WndType.Message) as MessageWnd;
		if (messageWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		var titleWnd = topWnd.FindChild(WndType.Title) as TitleWnd;
		if (titleWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		updateWnd = titleWnd.FindChild(WndType.Update) as UpdateWnd;
		if (updateWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		loginSelectWnd = titleWnd.FindChild(WndType.LoginSelect) as LoginSelectWnd;
		if (loginSelectWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
	}

	public override void Do(SP2Packet respond)
	{
		if (googleLoginManager == null || sendActionManager == null || busyWnd == null || messageWnd == null || updateWnd == null || loginSelectWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		busyWnd.Hide();

		key = respond.PopBytes();
		if (key == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		// LoadXml returns 0 when the file is missing or unreadable, and 0 is handled like Google,
		// so with no saved file the Google login starts.
		var loginType = (SendActionConnect.LoginType)LoadXml();
		if (loginType == SendActionConnect.LoginType.Google || (int)loginType == 0)
		{
			updateWnd.SetText(TextType.ReceiveActionKey_Do01);
			googleLoginManager.Login();
		}
		else if (loginType == SendActionConnect.LoginType.Device)
		{
			updateWnd.SetText(TextType.ReceiveActionKey_Do02);
			androidManager.Init();
			androidManager.PluginInit();
			androidManager.PluginAndroidId();
		}
		else
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
		}
	}

	private void OnEventAuthenticate(SendActionConnect.LoginType loginType, string loginId)
	{
		if (sendActionManager == null || key == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// With no id, the login selection window is shown and the key is kept for a later attempt.
		if (string.IsNullOrEmpty(loginId))
		{
			loginSelectWnd.Show();
			return;
		}

		var encoding = Encrypt(loginId, key);
		sendActionManager.AddArgument(loginType);
		sendActionManager.AddArgument(encoding);
		sendActionManager.Do(ClientPacketID.ClientConnect);
		key = null;
	}

	/// <summary>
	/// Returns the result as uppercase hex with two characters per input byte, so a three-character
	/// id gives six characters. Characters outside ASCII become '?' before encryption.
	/// </summary>
	public string Encrypt(string id, byte[] key)
	{
		var source = System.Text.Encoding.ASCII.GetBytes(id);
		var result = new byte[source.Length];
		EncryptData(ref result, source, key);
		return System.BitConverter.ToString(result).Replace("-", string.Empty);
	}
	
	/// <summary>
	/// Each byte is XORed with key[i % key.Length] and then with key[(source.Length - i) %
	/// key.Length]. For a 3-byte id and a 16-byte key, byte 0 uses key[0] and key[3], byte 1 uses
	/// key[1] and key[2], and byte 2 uses key[2] and key[1].
	/// </summary>
	private void EncryptData(ref byte[] result, byte[] source, byte[] key)
	{
		for (var i = 0; i < source.Length; ++i)
		{
			if (i >= result.Length)
			{
				break;
			}

			result[i] = (byte)(source[i] ^ key[i % key.Length]);
			result[i] = (byte)(result[i] ^ key[(source.Length - i) % key.Length]);
		}
	}

	/// <summary>
	/// Returns the login type stored in the user file, or 0 when the file is absent or cannot be
	/// read.
	/// </summary>
	private int LoadXml()
	{
		var fileName = MonoSingleton<UtilManager>.Instance.GetFileFullName("/save/user.xml");
		var file = new FileInfo(fileName);
		if (file == null || !file.Exists)
		{
			return 0;
		}

		XmlUser xmlUser = null;
		MonoSingleton<XMLController>.Instance.ReadXML(out xmlUser, fileName);
		if (xmlUser == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return 0;
		}

		return xmlUser.loginType;
	}
}
