/*
 * Shows a delayed network-wait indicator. Init finds the NetWorkIndicatorWnd and creates one
 * hidden Indicate effect. Do places that effect over a map cell and starts a timer, and Update
 * then steps a three-state machine. Five seconds after Do the indicator window is shown, and ten
 * seconds after Do Complete hides everything. Complete can also be called from outside to end the
 * wait early; it returns the state to None so Do can run again.
 */
using UnityEngine;

public	class	NetworkDelayManager : MonoBehaviour
{
	public	void	Init()
	{
		TopWnd	topWnd	= MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>(TagManager.TopWnd);
		if(null == topWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		netWorkIndicatorWnd = topWnd.Find(WndType.NetWorkIndicator) as NetWorkIndicatorWnd;
		if(null == netWorkIndicatorWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>(TagManager.EffectManager);
		if(null == effectManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		CreateEffect();
	}

	private	void	CreateEffect()
	{
		if(null == effectManager)
			return;

		// Reuses an effect that already exists, so calling Init again does not create a second
		// one.
		if (null == effect)
			effect = effectManager.Create(Effect.Type.Indicate, transform, null, true, true);

		if(null == effect)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		effect.gameObject.SetActive(false);
	}

	private	const	float	MaxLength		= 10.0f;
	private	float	lapse;
	private	enum State
	{
		None,
		ProcessWaitShowMessage,
		ProcessWaitMaxLength,
	}
	private State state	= State.None;
	private NetWorkIndicatorWnd		netWorkIndicatorWnd;
	private Effect effect;
	private EffectManager effectManager;

	public	void	Do(int mapIndex)
	{
		// Ignored while a wait is running: a second Do before Complete neither moves the effect
		// nor restarts the timer.
		if (state != State.None)
			return;

		if (null == effect)
			return;

		effect.gameObject.SetActive(true);
		effect.transform.localPosition = MapManager.GetPosition(mapIndex);
		// Both timeouts count from this moment. With Do at t=100 the window shows at 105 and
		// Complete runs at 110, because lapse is not reset when the window appears.
		lapse	= Time.time;
		state	= State.ProcessWaitShowMessage;
	}

	private	const	float ReceiveLength		= 5.0f;
	void Update()
	{
		if (State.ProcessWaitShowMessage == state)
		{
			OnProcessWaitShowMessage();
		}
		else if (State.ProcessWaitMaxLength == state)
		{
			OnProcessWaitMaxLength();
		}
	}

	private void OnProcessWaitShowMessage()
	{
		if (null == netWorkIndicatorWnd)
			return;

		if(Time.time - lapse < ReceiveLength)
			return;

		netWorkIndicatorWnd.Show();
		state	= State.ProcessWaitMaxLength;
	}

	private void OnProcessWaitMaxLength()
	{
		if (Time.time - lapse < MaxLength)
			return;

		Complete();
	}

	public	void	Complete()
	{
		if (null == netWorkIndicatorWnd)
			return;

		if (null != effect)
			effect.gameObject.SetActive(false);

		netWorkIndicatorWnd.Hide();
		state	= State.None;
	}
}
