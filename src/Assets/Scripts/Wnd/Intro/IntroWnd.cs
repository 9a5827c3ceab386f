/*
 * Plays the intro sequence from the entries loaded from the x/xintro asset bundle XML, then fades
 * to a white screen and changes to the lobby. Each entry adds a tweened sprite and, unless it is
 * chained to the next entry, starts a block of narration text. After OnShow resets the index and
 * clears old sprites, OnUpdate drives a state machine through four steps. ActionAddChild adds the
 * current entry's sprite, ProcessTweenEnd waits for its fade and move tweens, ProcessWaitEnd waits
 * for the text to end, and NextIntroType then advances. A dialog click can advance early, and
 * hiding the window clears everything and moves the tutorial stage manager on.
 */
using UnityEngine;

public class IntroWnd : Wnd
{
	/// <summary>
	/// Position of the intro sprite prefab passed to GetPrefab; IntroSprite is index 0.
	/// </summary>
	enum PrefabType
	{
		IntroSprite
	};

	const string GameObjectNameSprites = "Sprites";
	const string GameObjectNameSpriteAlpha = "SpriteAlpha";
	const string ButtonNameDialog = "ButtonDialog";

	/// <summary>
	/// Entry types from the XML are cast to these values. The member name is also used as the
	/// sprite name, and Intro004 gets an extra scale tween.
	/// </summary>
	public enum IntroType
	{
		Intro001 = 1,
		Intro002,
		Intro003,
		Intro004,
		Intro005,
		Intro006,
		Intro007,
		Intro008,
		Intro009,
		Intro010,
		Intro011,
		Intro012,
		Intro013,
		Intro014,
		Intro015,
		Intro016,
		Intro017,
		Intro018,
		Intro019,
		Intro020,
		Intro021,
		Intro022,
		Intro023,
		Intro024,
		Intro025,
		Intro026,
		Intro027,
		Intro028,
		Intro029
	}

	/// <summary>
	/// Position of the current entry in xml.introInfos; reset to 0 on both show and hide.
	/// </summary>
	int index;
	State state;
	GameObject gameObjectSprites;
	/// <summary>
	/// Tweens of the most recently added sprite. When several sprites are chained with next,
	/// OnProcessTweenEnd waits only on the last one's tweens.
	/// </summary>
	TweenPosition tweenPosition;
	TweenAlpha tweenAlpha;
	/// <summary>
	/// Full-screen fade played at the end of the sequence. The change to the lobby waits for its
	/// tweenFactor to reach 1.
	/// </summary>
	TweenAlpha tweenAlphaSprite;
	AtlasManager atlasManager;	
	IntroLabelUpdater labelUpdater;
	LobbyWnd lobbyWnd;
	OptionWnd optionWnd;
	XmlIntroInfo xml;
	TutorialStageManager tutorialStageManager;

	enum State
	{
		None, 
		ActionAddChild, 
		ProcessTweenEnd, 
		ProcessWaitEnd,
		ProcessWhiteScreen
	}

	public IntroWnd()
	{}

	public override void SetType()
	{
		this.wndType = WndType.Intro;
	}

	protected override void OnInit()
	{
		this.backButtonName = "backButton";

		// Each lookup below logs its own error code and returns on failure, which also skips
		// LoadXml. Any failure before Sprites is found leaves gameObjectSprites null, so OnShow
		// returns early.
		labelUpdater = GetComponentInChildren<IntroLabelUpdater>();
		if(labelUpdater == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach);
			return;
		}
		labelUpdater.Init();

		atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>("AtlasManager");
		if(atlasManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach2);
			return;
		}

		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach3);
			return;
		}

		// The option window is found through the lobby, and the lobby through the top window, so
		// the chain must resolve in this order.
		lobbyWnd = topWnd.FindChild(WndType.Lobby) as LobbyWnd;
		if(lobbyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach4);
			return;
		}
		
		optionWnd = lobbyWnd.FindChild(WndType.Option) as OptionWnd;
		if(optionWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach5);
			return;
		}

		tutorialStageManager = MonoSingleton<UtilManager>.Instance.FindComponent<TutorialStageManager>("TutorialStageManager");
		if(tutorialStageManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach6);
			return;
		}

		Transform transformSprites = this.transform.FindChild(GameObjectNameSprites);
		if(transformSprites == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach7);
			return;
		}
		gameObjectSprites = transformSprites.gameObject;
		
		// Not checked here. If it is missing, OnShow and the dialog click both return early.
		tweenAlphaSprite = MonoSingleton<UtilManager>.Instance.GetChild<TweenAlpha>(GameObjectNameSpriteAlpha, this.transform);

		LoadXml();
	}

	void LoadXml()
	{
		AssetBundleLoader assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
		if(assetBundleLoader == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Load);
			return;
		}

		// On failure xml stays null, and NextIntroType then does nothing.
		xml = assetBundleLoader.LoadXml<XmlIntroInfo>("x/xintro");
		if(xml == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Load2);
			return;
		}
	}

	public override void OnClick(string buttonName, GameObject gameObject)
	{
		if(buttonName.Equals(ButtonNameDialog))
		{
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

			if(labelUpdater == null || tweenAlphaSprite == null)
			{
				return;
			}

			// Because of short-circuiting, NextText is called only while the text is still
			// running. The sequence advances when the text had already ended or NextText returns
			// true. This is checked in any state, so a click can move on before the tweens finish.
			if(labelUpdater.IsEnd() == false && labelUpdater.NextText() == false) 
			{
				return;
			}

			NextIntroType();
		}
	}

	void NextIntroType()
	{
		if(xml == null)
		{
			return;
		}

		// Guards against stepping past the end, for example a click after the last entry while the
		// white screen fades in.
		if(xml.introInfos.Count <= index)
		{
			return;
		}

		// An entry flagged clear removes all sprites shown so far before moving on.
		if(xml.introInfos[index].clear)
		{
			DestroyChildren();
		}

		index++;
		// Stepping past the last entry starts the white fade from 0 instead of adding another
		// sprite. For example, with 29 entries, index goes from 28 to 29 and 29 <= 29.
		if (xml.introInfos.Count <= index)
		{
			tweenAlphaSprite.tweenFactor = 0f;
			tweenAlphaSprite.PlayForward ();
			state = State.ProcessWhiteScreen;

			return;
		}

		state = State.ActionAddChild;
	}

	protected override void OnShow()
	{
		if(gameObjectSprites == null || optionWnd == null || lobbyWnd == null || tweenAlphaSprite == null)
		{
			return;
		}

		// Stops the current sound before starting the intro BGM.
		MonoSingleton<SoundManager>.Instance.Stop(true, Sound.Type.None, 0);
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.BGMIntro);

		index = 0;

		DestroyChildren();
		
		labelUpdater.Clear();

		lobbyWnd.DestroyLobbyEffect();
		
		tweenAlphaSprite.ResetToBeginning();

		// While the option window is open, the lobby object is deactivated.
		if(optionWnd.IsShow())
		{
			lobbyWnd.gameObject.SetActive(false);
		}
		
		// Starts the state machine at the first entry; the next OnUpdate adds its sprite.
		state = State.ActionAddChild;

		MonoSingleton<GA>.Instance.LogScreen("Intro");
	}

	protected override void OnUpdate()
	{
		if (state == State.ActionAddChild)
		{
			OnActionAddChild();
		}
		else if (state == State.ProcessTweenEnd)
		{
			OnProcessTweenEnd();
		}
		else if (state == State.ProcessWaitEnd)
		{
			OnProcessWaitEnd();
		} 
		else if(state == State.ProcessWhiteScreen)
		{
			OnProcessWhiteScreen();
		}
	}

	void OnActionAddChild()
	{
		if(labelUpdater == null)
		{
			return;
		}

		if(xml.introInfos.Count <= index)
		{
			return;
		}

		AddChild ();

		// A next entry stacks its sprite with the following one. Index moves on while the state
		// stays ActionAddChild, so the next update adds another sprite before any text starts.
		if( xml.introInfos[index].next )
		{
			index++;
			return;
		}

		// Starts the text block for the entry's type, then waits for the tweens.
		labelUpdater.Do((IntroType)xml.introInfos[index].type);

		state = State.ProcessTweenEnd;
	}

	void AddChild()
	{
		if(atlasManager == null || gameObjectSprites == null)
		{
			return;
		}

		if(xml.introInfos.Count <= index)
		{
			return;
		}

		// Each failure below logs and returns, leaving a partly set up sprite under Sprites.
		GameObject go = NGUITools.AddChild(gameObjectSprites, GetPrefab((int)PrefabType.IntroSprite));
		if(go == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach);
			return;
		}
		UISprite uiSprite = go.GetComponent<UISprite>();
		if(uiSprite == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach2);
			return;
		}

		GameObject atlasObject = atlasManager.Load((AtlasManager.AtlasType)xml.introInfos[index].atlasType, true);
		if(atlasObject == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach3);
			return;
		}
		UIAtlas uiAtlas = atlasObject.GetComponent<UIAtlas>();
		if(uiAtlas == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach4);
			return;
		}

		uiSprite.atlas = uiAtlas;
		// The sprite name comes from the enum member name; for example, type 4 gives "Intro004". A
		// type with no matching member gives its number as the name.
		uiSprite.spriteName = ((IntroType)xml.introInfos[index].type).ToString();
		uiSprite.depth = xml.introInfos[index].depth;
		uiSprite.MakePixelPerfect();

		// With a fade delay, the sprite starts fully transparent.
		if(xml.introInfos[index].alphaDelay != 0f)
		{
			uiSprite.alpha = 0f;
		}

		SetTween(go, xml.introInfos[index].from, xml.introInfos[index].to);

		MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(go.transform);
	}

	void SetTween(GameObject theGameObject, Vector2 positionFrom, Vector2 positionTo)
	{
		if(theGameObject == null)
		{
			return;
		}

		// Stored in fields so OnProcessTweenEnd can poll it on later updates.
		tweenAlpha = theGameObject.GetComponent<TweenAlpha>();
		if(tweenAlpha == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach);
			return;
		}
		// The factor is zeroed and reset so the tween replays from its start after the entry's
		// delay.
		tweenAlpha.tweenFactor = 0f;
		tweenAlpha.delay = xml.introInfos[index].alphaDelay;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
		
		tweenPosition = theGameObject.GetComponent<TweenPosition>();
		if(tweenPosition == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog((int)Error.Attach2);
			return;
		}
		tweenPosition.tweenFactor = 0f;
		tweenPosition.from = positionFrom;
		tweenPosition.to = positionTo;
		tweenPosition.delay = xml.introInfos[index].positionDelay;
		tweenPosition.ResetToBeginning();
		tweenPosition.PlayForward();
		
		// Only Intro004 zooms: its scale goes from 2x to 1x, starting after 2 seconds and lasting
		// as long as the position tween.
		if( (int)IntroType.Intro004 == xml.introInfos[index].type )
		{
			TweenScale tweenScale = theGameObject.AddComponent<TweenScale>();
			tweenScale.from = Vector3.one * 2f;
			tweenScale.to = Vector3.one;
			tweenScale.delay = 2f;
			tweenScale.duration = tweenPosition.duration;
			tweenScale.ResetToBeginning();
			tweenScale.PlayForward();
		}
	}

	void OnProcessTweenEnd()
	{
		if(tweenAlpha == null)
		{
			return;
		}

		// Both tweens must reach a factor of exactly 1 before the state moves on.
		if (tweenAlpha.tweenFactor != 1f)
		{
			return;
		}

		if (tweenPosition.tweenFactor != 1f)
		{
			return;
		}
		
		// A reverse entry fades its sprite back out while the text is awaited.
		if (xml.introInfos[index].reverse)
		{
			tweenAlpha.PlayReverse();
		}
		
		state = State.ProcessWaitEnd;
	}

	void OnProcessWaitEnd()
	{		
		if(gameObjectSprites == null || labelUpdater == null || tweenAlphaSprite == null)
		{
			return;
		}

		//text 끝나면
		if(labelUpdater.IsEnd() == false)
		{
			return;
		}

		// The text has ended, so advance to the next entry or to the white screen.
		NextIntroType();
	}

	void OnProcessWhiteScreen()
	{
		if(tweenAlphaSprite == null)
		{
			return;
		}

		if(tweenAlphaSprite.tweenFactor != 1f)
		{
			return;
		}

		// Changes to the lobby once the white fade reaches factor 1.
		Change(WndType.Intro, WndType.Lobby);
	}

	protected override void OnHide()
	{
		if(labelUpdater == null || tutorialStageManager == null)
		{
			return;
		}

		// Resets for the next showing and advances the tutorial to its next stage each time the
		// window hides.
		index = 0;
		DestroyChildren();

		labelUpdater.Clear();

		tutorialStageManager.UpdateNextStage();
	}

	void DestroyChildren()
	{
		if(gameObjectSprites == null)
		{
			return;
		}

		// Clears the atlas reference on each sprite before the children are destroyed. A child
		// without a UISprite is logged but is still destroyed below.
		foreach(Transform child in gameObjectSprites.transform)
		{
			UISprite uiSprite = child.GetComponent<UISprite>();
			if(uiSprite == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				continue;
			}

			uiSprite.atlas = null;
		}

		NGUITools.DestroyChildren(gameObjectSprites.transform);
	}
}
