/*
 * Loads and saves client options (background volume, effect volume, push notice flag and language)
 * in ClientConfiguration.xml under the save folder. Init reads the file if it exists and pushes
 * both volumes into SoundManager. When there is no file, only the language is detected from the
 * system and the defaults stay. SaveXml writes the given values and updates the fields, taking the
 * language from the current field, so SetLanguage has to come first for a change to be saved.
 */
using UnityEngine;
using System.IO;

public class GameOptionManager : MonoBehaviour
{
	//***********************************************************
	// Constants
	//***********************************************************

	public const int MaxPlay = 5;

	//***********************************************************
	// Fields
	//***********************************************************

	private float backGroundSoundValue = 1.0f;
	/// <summary>
	/// Both volumes default to 1.0 and keep that value when the file is missing or unreadable.
	/// </summary>
	private float effectSoundValue = 1.0f;
	private bool pushValue = true;
	/// <summary>
	/// None means unset; Init replaces it with a system-detected language when the file is missing
	/// or stores None.
	/// </summary>
	private TextManager.LanguageType language = TextManager.LanguageType.None;

	//***********************************************************
	// properties
	//***********************************************************
	
	public float BackGroundSoundValue { get { return backGroundSoundValue; } }
	public float EffectSoundValue { get { return effectSoundValue; } }
	public bool PushNoticeValue { get { return pushValue; } set { pushValue = value; } }
	public TextManager.LanguageType Language { get { return language; } }

	//***********************************************************
	// Funtions
	//***********************************************************

	public void Init ()
	{
		// Path
		string path = UtilManager.Instance.GetFileFullName("/save/" + "ClientConfiguration.xml");
		// With no file, only the language is set; the return also skips the SetVolume calls, so
		// SoundManager keeps its own levels.
		if(System.IO.File.Exists(path) == false) { CheckSystemLanguage(); return; }

		// Data
		XmlClientConfiguration clientConfiguration = null;
		XMLController.Instance.ReadXML<XmlClientConfiguration>(out clientConfiguration, path);
		// If the file exists but cannot be read, the language stays None and no volumes are
		// applied.
		if(clientConfiguration == null) { CLog.Instance.ErrorLog(); return; }

		backGroundSoundValue = clientConfiguration.backGroundSoundValue;
		effectSoundValue = clientConfiguration.effectSoundValue;
		pushValue = clientConfiguration.pushValue;
		// The language is stored in the XML as an int and cast back to the enum here.
		language = (TextManager.LanguageType)clientConfiguration.language;
		if(language == TextManager.LanguageType.None)
		{
			CheckSystemLanguage();
		}

		// true targets the background channel and false the effect channel, matching the values
		// passed.
		SoundManager.Instance.SetVolume(true, backGroundSoundValue);
		SoundManager.Instance.SetVolume(false, effectSoundValue);
	}

	/// <summary>
	/// A Korean system gives Korean; every other system language gives English.
	/// </summary>
	private void CheckSystemLanguage ()
	{
		if(Application.systemLanguage == SystemLanguage.Korean)
		{
			language = TextManager.LanguageType.Korean;
		}
		else
		{
			language = TextManager.LanguageType.English;
		}
	}

	/// <summary>
	/// Changes only the field; nothing is saved until SaveXml runs.
	/// </summary>
	public void SetLanguage (TextManager.LanguageType type)
	{
		language = type;
	}

	/// <summary>
	/// Updates the fields and the file but does not call SoundManager, so the caller applies the
	/// volumes itself.
	/// </summary>
	public void SaveXml (float theBackGroundValue, float theEffectSoundValue, bool thePushValue)
	{
		string path = UtilManager.Instance.GetFileFullName("/save/" + "ClientConfiguration.xml");

		// Data
		XmlClientConfiguration clientConfiguration = new XmlClientConfiguration();
		clientConfiguration.backGroundSoundValue = theBackGroundValue;
		clientConfiguration.effectSoundValue = theEffectSoundValue;
		clientConfiguration.pushValue = thePushValue;
		// The saved language is whatever the field holds at this moment.
		clientConfiguration.language = (int)language;
		pushValue = thePushValue;
		backGroundSoundValue = theBackGroundValue;
		effectSoundValue = theEffectSoundValue;

		XMLController.Instance.WriteXML<XmlClientConfiguration>(clientConfiguration, path);
	}
}
