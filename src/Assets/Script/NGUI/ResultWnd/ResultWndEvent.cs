/*
 * Drives the result screen shown after a match as a small state machine: ProcessFirst,
 * WaitClickFirst, ProcessTraining, ProcessSecond and End. Init resolves the managers, the owning
 * ResultWnd's point and level child windows, and the four win/defeat sprites. ShowResult picks
 * victory or defeat and starts the timer; OnUpdate advances the timed states each frame; OnClick
 * moves on from the waiting states, or sends ClientLeave. Clear resets the timers and state for
 * the next result, and IsClickFirstAfter reports when the flow has passed control to training.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultWndEvent
{
	/// <summary>
	/// Member names must match child object names under the collider, because AddSprite looks each
	/// one up by its ToString() name; MAX bounds the loop in AttachSprites.
	/// </summary>
	private enum Sprite
	{
		SpriteDefeatLeft = 0,
		SpriteDefeatRight,
		SpriteWinTop,
		SpriteWinBottom,

		MAX
	}
	private const string labelNameOut = "LabelOut";

	private enum State
	{
		ProcessFirst = 0,
		WaitClickFirst,
		ProcessTraining,
		ProcessSecond,
		End,
	}
	/// <summary>
	/// Seconds a timed state lasts, measured from lapse.
	/// </summary>
	private const float Length = 3f;

	/// <summary>
	/// Time.time at which the current timed state began.
	/// </summary>
	private float lapse = 0f;
	/// <summary>
	/// Time.time when the win effect was created hidden; WaitWinEffectActive shows it 0.3 seconds
	/// later.
	/// </summary>
	private float lapseWinEffect = 0f;
	private State state = State.ProcessFirst;

	private  Dictionary<Sprite, UISprite> sprites = new Dictionary<Sprite, UISprite>();
	private Effect effectWin = null;
	private UILabel labelOut = null;
	private BoxCollider boxCollider = null;

	private UserManager userManager = null;
	private EffectManager effectManager = null;
	private ResultPointWnd resultPointWnd = null;
	private EntityLevelWnd entityLevelWnd = null;
	private SendActionManager sendActionManager = null;
	private TrainingManager trainingManager = null;

	/// <summary>
	/// Each lookup logs its own numbered error and returns at the first failure, leaving later
	/// fields null and the sprites unattached; OnClick checks those fields before acting.
	/// </summary>
	public void Init(GameObject theGameObjectWnd, BoxCollider theBoxCollider)
	{
		boxCollider = theBoxCollider;
		if (boxCollider == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager> ("SendActionManager");
		if (sendActionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		labelOut = MonoSingleton<UtilManager>.Instance.GetChild<UILabel> (labelNameOut, boxCollider.transform);
		if (labelOut == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager> ("UserManager");
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		Wnd wnd = theGameObjectWnd.GetComponent<ResultWnd>();
		if (wnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}

		resultPointWnd = wnd.FindChild (WndType.ResultPoint) as ResultPointWnd;
		if (resultPointWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}

		entityLevelWnd = wnd.FindChild (WndType.EntityLevel) as EntityLevelWnd;
		if (entityLevelWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(8);
			return;
		}

		trainingManager = MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>("TrainingManager");
		if (trainingManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(9);
			return;
		}

		AttachSprites ();
	}

	private void AttachSprites()
	{
		sprites.Clear ();

		// Covers every value below MAX, so a new sprite needs only a new enum member and a
		// matching child object.
		for (Sprite i = Sprite.SpriteDefeatLeft; i < Sprite.MAX; i++)
		{
			AddSprite (i, boxCollider.transform);
		}
	}

	private void AddSprite(Sprite type, Transform theTransform)
	{
		UISprite sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite> (type.ToString(), theTransform);
		// A missing child is logged and skipped; SetWinDefeatSprite then refuses to toggle any
		// sprite.
		if (sprite == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		sprites.Add (type, sprite);
	}

	public void OnClick()
	{
		if (entityLevelWnd == null || resultPointWnd == null || labelOut == null || boxCollider == null || userManager == null || trainingManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		if (state == State.WaitClickFirst)
		{
			// With no gap and no training, a click sends ClientLeave; with training, the state
			// becomes ProcessTraining and returns before ProcessSecond is set; with a gap, the
			// point window is shown and ProcessSecond waits another Length seconds.
			if (!resultPointWnd.CheckGap() && !trainingManager.IsPlay())
			{
				SendLeave();
			}
			else if (!resultPointWnd.CheckGap() && trainingManager.IsPlay())
			{
				state = State.ProcessTraining;
				return;
			}
			else if (resultPointWnd.CheckGap())
			{
				SetWnd();
			}
			state = State.ProcessSecond;
		}
		else if (state == State.End)
		{
			// While the point window still has a position-move event to play, the click is
			// consumed and the state stays End.
			if (resultPointWnd.PlayPositionMoveEvent())
			{
				return;
			}
			if (!trainingManager.IsPlay())
			{
				SendLeave();
			}
			else
			{
				state = State.ProcessTraining;
			}
		}
	}

	private void SetWnd ()
	{
		if (effectWin != null)
		{
			// Moves the win effect up by 1.3 units when the point window appears.
			effectWin.transform.localPosition += (Vector3.up * 1.3f);
		}

		ActiveClickLabelOut (false);
		resultPointWnd.Show ();
		entityLevelWnd.Hide ();
		// Restarts the timer that ProcessSecond measures.
		lapse = Time.time;
	}

	public void ActiveClickLabelOut(bool acitve)
	{
		if (boxCollider == null || labelOut == null)
		{
			return;
		}
        // The collider and the label are switched together, so the prompt is visible exactly while
        // the collider is enabled.
        boxCollider.enabled = acitve;
		labelOut.gameObject.SetActive(acitve);
	}

	private bool SendLeave()
	{
		if (sendActionManager == null)
		{
			return false;
		}
		sendActionManager.Do (ClientPacketID.ClientLeave);

		return true;
	}

	public void OnUpdate()
	{
		WaitWinEffectActive ();

		switch (state)
		{
		case State.ProcessFirst: PorcessFirst (); break;
		case State.ProcessSecond: ProcessSecond(); break;
		}
	}

	private void WaitWinEffectActive()
	{
		if (effectWin == null || effectWin.gameObject.activeSelf)
		{
			return;
		}

		if (Time.time - lapseWinEffect < 0.3f)
		{
			return;
		}

		effectWin.gameObject.SetActive (true);
	}

	private void PorcessFirst()
	{
		if (boxCollider == null || labelOut == null || entityLevelWnd == null)
		{
			return;
		}

		// Waits Length seconds unless the level number is 0, which skips the wait; e.g. lapse =
		// 10.0 and level 5 returns at 12.0 and proceeds at 13.0.
		if (Time.time - lapse < Length && entityLevelWnd.GetEntityLevelNumber() != 0)
		{
			return;
		}

		// The first two branches differ only in the early return; the training case also restarts
		// lapse.
		if (!resultPointWnd.CheckGap() && !trainingManager.IsPlay())
		{
			ActiveClickLabelOut(true);
			state = State.WaitClickFirst;
			return;
		}
		else if (!resultPointWnd.CheckGap() && trainingManager.IsPlay())
		{
			ActiveClickLabelOut(true);
			state = State.WaitClickFirst;
		}
		else if (resultPointWnd.CheckGap())
		{
			state = State.ProcessSecond;
			SetWnd ();
		}
		lapse = Time.time;
	}

	private void ProcessSecond()
	{
		if (Time.time - lapse < Length)
		{
			return;
		}

		ActiveClickLabelOut (true);
		state = State.End;
	}

	public void ShowResult(ResultInfo theResultInfo)
	{
		// Any account other than the local one losing counts as a victory.
		if (theResultInfo.DefeatAccount == userManager.MyAccount)
		{
			Defeat ();
		}
		else
		{
			Victory ();
		}

		// Hides the prompt until PorcessFirst re-enables it.
		ActiveClickLabelOut (false);
		lapse = Time.time;
	}

	private void Defeat()
	{
		MonoSingleton<SoundManager>.Instance.Play (Sound.Type.GameLose);
		SetWinDefeatSprite (false);
		effectManager.Create (Effect.Type.UIGameResultLose, boxCollider.transform, null, true);
	}

	private void SetWinDefeatSprite(bool active)
	{
		// All four sprites must be present, or none is touched.
		if(!sprites.ContainsKey(Sprite.SpriteDefeatRight) ||
			!sprites.ContainsKey(Sprite.SpriteDefeatLeft) ||
			!sprites.ContainsKey(Sprite.SpriteWinTop) ||
			!sprites.ContainsKey(Sprite.SpriteWinBottom))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		sprites [Sprite.SpriteWinTop].gameObject.SetActive (active);
		sprites [Sprite.SpriteWinBottom].gameObject.SetActive (active);
		sprites [Sprite.SpriteDefeatLeft].gameObject.SetActive (!active);
		sprites [Sprite.SpriteDefeatRight].gameObject.SetActive (!active);
	}

	private void Victory()
	{
		MonoSingleton<SoundManager>.Instance.Play (Sound.Type.GameWin);
		SetWinDefeatSprite (true);
		effectWin = effectManager.Create(Effect.Type.UIGameResultWin01, boxCollider.transform, null, true);
		if (effectWin == null)
		{
			return;
		}
		lapseWinEffect = Time.time;
		// Created hidden so WaitWinEffectActive can reveal it after a short delay.
		effectWin.gameObject.SetActive (false);
	}

	public void Clear()
	{
		// Only the reference is dropped; the effect object itself is not destroyed here.
		effectWin = null;
		lapseWinEffect = 0f;
		lapse = 0f;
		state	= State.ProcessFirst;
		ActiveClickLabelOut (false);
	}

	public bool IsClickFirstAfter()
	{
		if (state == State.ProcessTraining)
		{
			return true;
		}
		
		return false;
	}
}
