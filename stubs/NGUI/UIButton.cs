// Stand-in for NGUI's UIButton (with UIButtonColor's part), UIButtonScale and UICamera's event dispatch (NGUI can't
// be had here): a click runs the button's onClick list; its state colors and sprites its target widget; a touch
// presses and drags the collider under it.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	// The button whose onClick list is running.
	public static UIButton current;

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public bool pixelSnap;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	private Color mDefaultColor;
	private bool mInitDone;
	private UIWidget mWidget;
	private UISprite mSprite;
	private string mNormalSprite;
	private State mState = State.Normal;

	public Color defaultColor
	{
		get
		{
			if (!mInitDone) OnInit();
			return mDefaultColor;
		}
		set
		{
			if (!mInitDone) OnInit();
			mDefaultColor = value;
			State st = mState;
			mState = State.Disabled;
			SetState(st, false);
		}
	}

	public string normalSprite
	{
		get
		{
			if (!mInitDone) OnInit();
			return mNormalSprite;
		}
		set
		{
			if (!mInitDone) OnInit();
			bool showing = mSprite != null && !string.IsNullOrEmpty(mNormalSprite) && mNormalSprite == mSprite.spriteName;
			mNormalSprite = value;
			if (showing || mState == State.Normal) SetSprite(value);
		}
	}

	// Enabled with an enabled collider, as in NGUI: a button without a collider can't be clicked.
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col != null && col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
				foreach (UIButton b in GetComponents<UIButton>()) b.SetState(value ? State.Normal : State.Disabled, false);
			}
			else
			{
				enabled = value;
			}
		}
	}

	private void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		if (mWidget != null) mDefaultColor = mWidget.color;
		mSprite = mWidget as UISprite;
		if (mSprite != null) mNormalSprite = mSprite.spriteName;
	}

	protected virtual void OnEnable()
	{
		if (!isEnabled) SetState(State.Disabled, true);
	}

	protected virtual void OnDisable()
	{
		if (mInitDone && tweenTarget != null)
		{
			SetState(State.Normal, true);
			TweenColor tc = tweenTarget.GetComponent<TweenColor>();
			if (tc != null)
			{
				tc.value = mDefaultColor;
				tc.enabled = false;
			}
		}
	}

	// NGUI's click message: runs onClick when the button is enabled, its object active, and no other button's
	// onClick is running. The Player clicks a button with this (or UICamera.Notify(go, "OnClick", null)).
	public void OnClick()
	{
		if (current != null || !isEnabled || !gameObject.activeInHierarchy) return;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = null;
		}
	}

	public void SetState(State state, bool instant)
	{
		if (!mInitDone) OnInit();
		if (mState == state) return;
		mState = state;
		UpdateColor(instant);
		if (mSprite == null) return;
		switch (state)
		{
			case State.Normal: SetSprite(mNormalSprite); break;
			case State.Hover: SetSprite(string.IsNullOrEmpty(hoverSprite) ? mNormalSprite : hoverSprite); break;
			case State.Pressed: SetSprite(pressedSprite); break;
			case State.Disabled: SetSprite(disabledSprite); break;
		}
	}

	// Tweens the target widget to the color of the current state (at once when instant).
	public void UpdateColor(bool instant)
	{
		if (!mInitDone) OnInit();
		if (tweenTarget == null || mWidget == null) return;
		Color c = mState == State.Hover ? hover : mState == State.Pressed ? pressed : mState == State.Disabled ? disabledColor : mDefaultColor;
		if (instant)
		{
			TweenColor running = tweenTarget.GetComponent<TweenColor>();
			if (running != null) running.enabled = false;
			mWidget.color = c;
			return;
		}
		TweenColor.Begin(tweenTarget, duration, c);
	}

	private void SetSprite(string sp)
	{
		if (mSprite == null || string.IsNullOrEmpty(sp) || mSprite.spriteName == sp) return;
		mSprite.spriteName = sp;
		if (pixelSnap) mSprite.MakePixelPerfect();
	}
}

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	private Vector3 mScale;
	private bool mStarted;

	private void Start()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}

	private void OnDisable()
	{
		if (!mStarted || tweenTarget == null) return;
		TweenScale tc = tweenTarget.GetComponent<TweenScale>();
		if (tc != null)
		{
			tc.value = mScale;
			tc.enabled = false;
		}
	}

	// NGUI's press message: the target grows to the pressed scale while pressed.
	public void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if (!mStarted) Start();
		TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : mScale).method = UITweener.Method.EaseInOut;
	}
}

// UICamera's event dispatch: the Player's click sends OnClick to a button the way NGUI's camera does, and the camera
// that carries it sends a touch to the collider under it in its UI Root: OnPress(true) when the touch begins,
// OnDrag(delta) as it moves, OnPress(false) when it ends.
public class UICamera : MonoBehaviour
{
	// The camera and screen point of the touch being sent.
	public static Camera currentCamera;
	public static Vector2 lastEventPosition;

	private GameObject pressed;

	private void Update()
	{
		if (Input.touchCount == 0) return;
		Touch touch = Input.GetTouch(0);
		currentCamera = GetComponent<Camera>();
		lastEventPosition = touch.position;
		if (touch.phase == TouchPhase.Began)
		{
			RaycastHit hit;
			bool hitUI = Physics.Raycast(currentCamera.ScreenPointToRay(touch.position), out hit,
				currentCamera.farClipPlane - currentCamera.nearClipPlane, currentCamera.cullingMask) &&
				hit.collider.GetComponentInParent<UIRoot>() == GetComponentInParent<UIRoot>();
			pressed = hitUI ? hit.collider.gameObject : null;
			Notify(pressed, "OnPress", true);
		}
		else if (touch.phase == TouchPhase.Moved)
		{
			Notify(pressed, "OnDrag", touch.deltaPosition);
		}
		else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
		{
			Notify(pressed, "OnPress", false);
			pressed = null;
		}
	}

	// Sends the event (OnClick, OnPress, ...) to every component of the object that has it, if the object is active.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) NGUITools.SendMessage(go, funcName, obj);
	}
}
