using System.IO;
using UnityEngine;
using Xunit;

// The single-player lists, the lobby tutorial, the options (sound, push, language, notices and links, intro, credits,
// account) and the help pages, as a new player does them through the Player.
public class SettingsTests
{
	[Fact]
	public void TrainingListsTheFirstChapterAndKeepsTheSecondLocked()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			Do(player, "click ButtonTraining", "[TrainingChapter01]");

			string stage = Do(player, "click Item01", "<ButtonOK>");
			player.Execute("click ButtonX");
			string locked = Do(player, "click ButtonChapter02", "[Message]");

			Assert.Contains("LabelTitle: Summon", stage);
			Assert.Contains(TextOf(TextType.TrainingWnd_OnClick), locked);
		}
	}

	[Fact]
	public void ChallengeListsTheBeginnerStagesAndKeepsTheNextLevelLocked()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			string list = Do(player, "click ButtonChallenge", "[ChallengeBeginning]");

			string stage = Do(player, "click Item01", "<ButtonOK>");
			player.Execute("click ButtonX");
			string locked = Do(player, "click ButtonIntermediate", "[Message]");

			Assert.Contains("LabelNumber: 11", list);
			Assert.Contains("LabelTitleHint: Hint", stage);
			Assert.Contains(TextOf(TextType.Challengewnd_OnClick), locked);
		}
	}

	// A new account in the lobby tutorial: the intro story, the nickname, then the guide leads to the first training
	// stage, whose start loads the battle.
	[Fact]
	public void TheLobbyTutorialLeadsFromTheIntroToTheFirstTrainingBattle()
	{
		using (World world = new World())
		{
			world.Server.NewAccountTutorialStage = (int)TutorialStage.TutorialStageType.Intro;
			UnityPlayer player = world.Start();
			player.Patch();
			Do(player, "click ButtonStart", "<ButtonGuest>");
			Do(player, "click ButtonGuest", "[Intro]");
			// Clicks through the intro dialog, up to 80 times, while it is still on screen.
			ClickWhile(player, "ButtonDialog", "[Intro]", 80);
			ClickWhile(player, "ButtonSpeech", "<ButtonSpeech>", 10, "[LobbyNickname]");
			player.Execute("type InputName Hero");
			player.Execute("click Button");
			ClickWhile(player, "ButtonSpeech", "<ButtonSpeech>", 20, "<Button(Clone)>");

			Do(player, "click Button(Clone)", "<ButtonOK>");
			player.Execute("click ButtonOK");
			// Either screen counts, since the loading screen can pass before it is seen.
			string battle = player.WaitFor(new[] { "[Loading]", "[Game]" });

			Assert.Equal("Hero", world.Server.AccountNamed("Hero").name);
			Assert.Equal((int)TutorialStage.TutorialStageType.Training01, world.Server.AccountNamed("Hero").tutorialStage);
			Assert.DoesNotContain("[Training]", battle);
		}
	}

	// The notifications switch and the sound levels are kept in the player's settings when the options close.
	[Fact]
	public void TheSoundAndPushSettingsAreSaved()
	{
		using (World world = new World())
		{
			// Starts from known settings, so the save can be checked for both the changed and the
			// untouched values.
			File.WriteAllText(SettingsFile(world), "<XmlClientConfiguration><language>2</language><backGroundSoundValue>0.25" +
				"</backGroundSoundValue><effectSoundValue>0.5</effectSoundValue><pushValue>true</pushValue></XmlClientConfiguration>");
			UnityPlayer player = world.Start();
			player.Login();
			string on = Do(player, "click ButtonOption", "[OptionGame]");

			string off = Do(player, "click ButtonPushLeft", "LabelPushOnOff: " + TextOf(TextType.OptionGameWnd_InitUILabelSetter04));
			// Cancel still saves the push switch, as the file read below shows.
			player.Execute("click ButtonCancel");
			string saved = File.ReadAllText(SettingsFile(world));

			Assert.Contains("LabelPushOnOff: " + TextOf(TextType.OptionGameWnd_InitUILabelSetter05), on);
			Assert.Contains("<pushValue>false</pushValue>", saved);
			Assert.Contains("<backGroundSoundValue>0.25</backGroundSoundValue>", saved);
			Assert.DoesNotContain("[Option]", player.Screen());
		}
	}

	// The sound gauges follow a touch: the effect gauge pressed in its middle, the music gauge (400 pixels wide from
	// x = 520) dragged from its middle to its first quarter. Their levels are saved and read back at the next start.
	[Fact]
	public void TheSoundGaugesFollowATouchAndKeepTheirLevelsForTheNextStart()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			Do(player, "click ButtonOption", "[OptionGame]");
			string pressed = player.Execute("press EffectSound 0.5");
			// At x = 620 the gauge is (620 - 520) / 400 = 0.25 of the way along.
			string dragged = player.Execute("drag BackGroundSound 620 460");
			player.Execute("click ButtonCancel");
			string saved = File.ReadAllText(SettingsFile(world));
			player.Execute("quit");

			UnityPlayer again = world.Start();
			again.WaitFor("<ButtonStart>");
			Do(again, "click ButtonStart", "[Lobby]");
			string next = Do(again, "click ButtonOption", "[OptionGame]");

			Assert.Contains("<EffectSound: 0.5>", pressed);
			Assert.Contains("<BackGroundSound: 0.25>", dragged);
			Assert.Contains("<backGroundSoundValue>0.25</backGroundSoundValue>", saved);
			Assert.Contains("<effectSoundValue>0.5</effectSoundValue>", saved);
			Assert.Contains("<BackGroundSound: 0.25>", next);
			Assert.Contains("<EffectSound: 0.5>", next);
		}
	}

	[Fact]
	public void ChangingTheLanguageSetsEveryLabelFromTheOtherTable()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			Do(player, "click ButtonOption", "[OptionGame]");
			Do(player, "click ButtonTabInfo", "[OptionInfo]");
			Do(player, "click ButtonLanguage", "<ButtonKorean>");

			// "정보" is the Info tab's Korean label. Language 1 is then saved.
			string korean = Do(player, "click ButtonKorean", "LabelInfo: 정보");
			player.Execute("click ButtonCancel");

			Assert.Contains("Label: 대전", korean);
			Assert.Contains("Label: 공지사항", korean);
			Assert.DoesNotContain("Label: Battle", korean);
			Assert.Contains("<language>1</language>", File.ReadAllText(SettingsFile(world)));
		}
	}

	// The notice opens in the web view, support opens a mail to the studio; a player past the tutorial also gets the
	// notice in the lobby.
	[Fact]
	public void NoticesAndLinksOpenInTheWebViewAndTheMailApp()
	{
		using (World world = new World())
		{
			world.Server.NewAccountTutorialStage = (int)TutorialStage.TutorialStageType.End;
			UnityPlayer player = world.Start();
			player.Login();
			string lobbyNotice = player.WaitFor("[WebView]");
			string lobbyUrl = Object.FindObjectOfType<WebViewObject>().Url;
			Do(player, "click ButtonCancel", "<ButtonOption>");
			// The options button can only be clicked after the web view has gone.
			player.WaitWithout("[WebView]");
			Do(player, "click ButtonOption", "[OptionGame]");
			Do(player, "click ButtonTabInfo", "[OptionInfo]");

			string notice = Do(player, "click ButtonCafe", "[WebView]");
			string cafeUrl = Object.FindObjectOfType<WebViewObject>().Url;
			player.Execute("click ButtonCancel");
			Do(player, "click ButtonCustomerCenter", "<ButtonBugInquiry>");
			player.Execute("click ButtonBugInquiry");

			Assert.Contains("Label: " + TextOf(TextType.LobbyWebViewWnd_InitUILabelSetter02), lobbyNotice);
			Assert.Equal(TextOf(TextType.OpitionInfoWnd_OnClick05), lobbyUrl);
			Assert.Equal(TextOf(TextType.OpitionInfoWnd_OnClick06), cafeUrl);
			Assert.StartsWith("mailto:support@studio.example?subject=Bug%20report", Application.LastOpenedURL);
			Assert.DoesNotContain("[WebView]", player.Screen());
		}
	}

	[Fact]
	public void TheIntroStoryPlaysFromTheOptions()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			Do(player, "click ButtonOption", "[OptionGame]");
			Do(player, "click ButtonTabInfo", "[OptionInfo]");

			// each line is typed out, then the next scene follows
			string first = Do(player, "click ButtonIntro", "Label: " + TextOf(TextType.IntroLabelUpdater_Intro002).Substring(0, 8));
			string second = player.WaitFor("Label: " + TextOf(TextType.IntroLabelUpdater_Intro003).Substring(0, 8));

			Assert.DoesNotContain("[Lobby]", first);
			Assert.Contains("[Intro]", second);
		}
	}

	[Fact]
	public void TheCreditsShowTheTeamUntilSkipped()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			Do(player, "click ButtonOption", "[OptionGame]");
			Do(player, "click ButtonTabInfo", "[OptionInfo]");

			string credits = Do(player, "click ButtonCreator", "LabelTitle: Tactics Card Team");
			string lobby = Do(player, "click ButtonSkip", "[Lobby]");

			Assert.Contains("[Creator]", credits);
			Assert.DoesNotContain("[Creator]", lobby);
		}
	}

	[Fact]
	public void TheHelpPagesShowTheirTopics()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			string playModes = Do(player, "click ButtonHelp", "[HelpPlayMode]");

			string rules = Do(player, "click ButtonRule", "[HelpRule]");

			Assert.Contains("HelpLabelItem(Clone): Versus", playModes);
			Assert.Contains("HelpLabelItem(Clone): Terms", rules);
			Assert.Contains("<ButtonCrowdControl>", rules);
			Assert.DoesNotContain("[HelpPlayMode]", rules);
		}
	}

	// Only a Google account signs out (GoogleLoginManager.Logout); a guest's log out does nothing, and the account
	// can't be deleted from the game.
	[Fact]
	public void AGuestCannotLogOutOrDeleteTheAccount()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			Do(player, "click ButtonOption", "[OptionGame]");
			Do(player, "click ButtonTabAccount", "[OptionAccount]");

			string logOut = player.Execute("click ButtonLogOut");
			// Deleting the account only shows a message.
			string unregister = Do(player, "click ButtonUnregister", "[Message]");

			Assert.DoesNotContain("[Message]", logOut);
			Assert.False(player.Quit);
			Assert.Contains(TextOf(TextType.ShopSender_CheckProduct02), unregister);
		}
	}

	private static string SettingsFile(World world)
	{
		return Path.Combine(world.Folder, "data", "save", "ClientConfiguration.xml");
	}

	private static string Do(UnityPlayer player, string command, string expected)
	{
		player.Execute(command);
		return player.WaitFor(expected);
	}

	// Clicks the button while the screen shows the text (and not the one to stop at), at most so many times.
	private static void ClickWhile(UnityPlayer player, string button, string text, int most, string until = null)
	{
		for (int i = 0; i < most; ++i)
		{
			string screen = player.Screen();
			// Stops once the text has gone or the stop text shows, whichever comes first.
			if (!screen.Contains(text) || (until != null && screen.Contains(until))) break;
			player.Execute("click " + button);
		}
		// The stop text may appear only after the last click, so it is awaited here.
		if (until != null) player.WaitFor(until);
	}

	private static string TextOf(TextType type)
	{
		return MonoSingleton<TextManager>.Instance.GetValue(type);
	}
}
