using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TextTests
{
	// The full tables, read from their bundles as after the patch, give a text for every TextType, the numbers that the
	// code computes (present titles from 901, tickets 30001/30002 -> 1738/1739) included.
	[Theory]
	[InlineData(TextManager.LanguageType.English)]
	[InlineData(TextManager.LanguageType.Korean)]
	public void EveryTextTypeHasItsText(TextManager.LanguageType language)
	{
		// Clears engine state left by an earlier test before the singleton is asked for.
		Engine.Reset();
		string data = Path.Combine(Path.GetTempPath(), "game-test-" + Path.GetRandomFileName());
		Application.persistentDataPath = data;
		// The tables go where the patch puts them: files/x/t under the persistent data path.
		Directory.CreateDirectory(Path.Combine(data, "files", "x", "t"));
		foreach (string file in Directory.GetFiles(Path.Combine(Application.dataPath, "x", "t")))
			File.Copy(file, Path.Combine(data, "files", "x", "t", Path.GetFileName(file)));
		GameObject loader = new GameObject("AssetBundleLoader");
		loader.tag = "AssetBundleLoader";
		loader.AddComponent<AssetBundleLoader>();

		TextManager texts = MonoSingleton<TextManager>.Instance;
		texts.SetLanguage(language);
		texts.LoadText();

		foreach (TextType type in Enum.GetValues(typeof(TextType)))
		{
			// A type with no text comes back as its own name, so equality with the name means the
			// text is missing.
			if (type != TextType.None) Assert.NotEqual(type.ToString(), texts.GetValue(type));
		}
		// -28263 + 30002 = 1739, the value computed for ticket 30002.
		Assert.Equal(texts.GetValue(TextType.ShopTicketWnd_AddChild02), texts.GetValue((TextType)(-28263) + 30002));
		Directory.Delete(data, true);
	}
}
