/*
 * Creates tutorial overlay pieces by cloning prefabs under a parent. Every public method goes
 * through CreateByType, which calls Clone to add the prefab as a child, apply the shared font and
 * atlas, and then place it. Each piece then gets its own setup: notice text from the text table, a
 * clip region and alpha for a mask, a sprite name and scale, or the from and to points of a move
 * tween. CreateButton lays a copy of an existing ButtonClicker over the original. The copy routes
 * its click to the window's OnClickButton and copies the original's collider size and press-scale
 * settings. Each method stops early and quietly when a needed component is absent.
 */
using UnityEngine;

public class TutorialSetter
{
	// GameObject
	private const string GameObjectNameTitle = "LabelTitle";
	private const string GameObjectNameNotice = "LabelNotice";

	public TutorialSetter()
	{
	}

	public GameObject CreateByType(GameObject parent, GameObject prefab, Vector2 thePosition, Vector3 theEulerAngles)
	{
		GameObject objectClone = Clone(parent, prefab);
		if (objectClone == null)
		{
			return null;
		}

		// The position is a Vector2, so the implicit conversion sets local z to 0.
		objectClone.transform.localPosition  = thePosition;
		objectClone.transform.localEulerAngles = theEulerAngles;

		return objectClone;
	}

	private GameObject Clone(GameObject parent, GameObject prefab)
	{
		// NGUITools.AddChild instantiates the prefab under parent and sets the clone's layer to
		// the parent's.
		GameObject objectClone = NGUITools.AddChild(parent, prefab);
		if (objectClone == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return null;
		}

		// Font and atlas are applied before the caller edits labels or sprites on the clone.
		MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(objectClone.transform);

		return objectClone;
	}

	private void SetLabel(string child, Transform theTransform, TextType textType)
	{
		UILabel label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(child, theTransform);
		if (label == null)
		{
			return;
		}

		label.text = MonoSingleton<TextManager>.Instance.GetValue(textType);
	}

	public GameObject CreateNotice(GameObject parent, GameObject prefab, Vector3 thePosition, TextType textType, bool removeTween)
	{
		GameObject objectClone = CreateByType(parent, prefab, thePosition, Vector3.zero);
		if (objectClone == null)
		{
			return null;
		}

		// GetComponentInChildren also searches the clone's own object, so the first UILabel found
		// is the one that gets the text.
		UILabel label = objectClone.GetComponentInChildren<UILabel>();
		if (label == null)
		{
			return null;
		}

		label.text = MonoSingleton<TextManager>.Instance.GetValue(textType);

		// When removeTween is set, the clone's TweenScale component is destroyed so the notice
		// does not animate its scale.
		if (removeTween == true)
		{
			Object.Destroy(objectClone.GetComponent<TweenScale>());
		}

		return objectClone;
	}

	public void CreateMask(GameObject parent, GameObject prefab, Vector2 thePosition, Vector4 theSize, float alpha)
	{
		GameObject objectClone = CreateByType(parent, prefab, thePosition, Vector3.zero);
		if (objectClone == null)
		{
			return;
		}

		UIPanel panel = objectClone.GetComponent<UIPanel>();
		if (panel == null)
		{
			return;
		}

		// NGUI reads baseClipRegion as center x, center y, width and height, so theSize sets both
		// where the mask clips and how large the clip is.
		panel.baseClipRegion = theSize;

		UISprite sprite = panel.GetComponentInChildren<UISprite>();
		if (sprite == null)
		{
			return;
		}

		// Only the alpha is replaced; the sprite keeps its red, green and blue.
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
	}

	public void CreateButton(ButtonClicker buttonClicker, Wnd parentWnd, GameObject parent, GameObject prefab)
	{
		GameObject objectClone = CreateByType(parent, prefab, Vector3.zero, Vector3.zero);
		if (objectClone == null)
		{
			return;
		}

		UIButton button = objectClone.GetComponent<UIButton>();
		if (button == null)
		{
			return;
		}

		// The world position is copied rather than the local one, so the copy lines up with the
		// original even under a different parent.
		button.transform.position = buttonClicker.transform.position;

		SetEvent(parentWnd, button, buttonClicker);
		SetBoxCollider(button, buttonClicker);
		SetButtonScale(button, buttonClicker);
	}

	private void SetEvent(Wnd parentWnd, UIButton button, ButtonClicker buttonClicker)
	{
		EventDelegate.Parameter parameter = new EventDelegate.Parameter();
		parameter.obj          = buttonClicker;
		// expectedType must match the type of OnClickButton's argument, so that EventDelegate
		// passes buttonClicker to it on click.
		parameter.expectedType = typeof(ButtonClicker);

		EventDelegate eventDelegate = new EventDelegate(parentWnd, "OnClickButton");
		// Writing to parameters[0] requires OnClickButton on parentWnd to take exactly one
		// parameter, which EventDelegate resolves from the method name.
		eventDelegate.parameters[0] = parameter;

		EventDelegate.Add(button.onClick, eventDelegate);
	}

	private void SetBoxCollider(UIButton button, ButtonClicker buttonClicker)
	{
		BoxCollider boxCollider = button.GetComponent<BoxCollider>();
		if (boxCollider == null)
		{
			return;
		}

		BoxCollider source = buttonClicker.GetComponent<BoxCollider>();
		if (source == null)
		{
			return;
		}

		// Only the collider size is copied. The center stays as it is on the prefab.
		boxCollider.size = source.size;
	}

	private void SetButtonScale(UIButton button, ButtonClicker buttonClicker)
	{
		UIButtonScale buttonScale = button.GetComponent<UIButtonScale>();
		if (buttonScale == null)
		{
			return;
		}

		UIButtonScale sourceButtonScale = buttonClicker.GetComponent<UIButtonScale>();
		if (sourceButtonScale == null)
		{
			return;
		}

		// Pointing tweenTarget at the original makes hover and press scale the original button
		// under the copy, with the original's duration and scale values.
		buttonScale.tweenTarget = sourceButtonScale.transform;
		buttonScale.duration    = sourceButtonScale.duration;
		buttonScale.hover       = sourceButtonScale.hover;
		buttonScale.pressed     = sourceButtonScale.pressed;
	}

	public void CreateSprite(GameObject parent, GameObject prefab, Vector2 thePosition, string spriteName, Vector3 theScale)
	{
		GameObject objectClone = CreateByType(parent, prefab, thePosition, Vector3.zero);
		if (objectClone == null)
		{
			return;
		}

		UISprite sprite = objectClone.GetComponent<UISprite>();
		if (sprite == null)
		{
			return;
		}

		sprite.spriteName = spriteName;
		// MakePixelPerfect resizes the sprite to its atlas size first. theScale is applied
		// afterwards so that call does not overwrite it.
		sprite.MakePixelPerfect();
		sprite.transform.localScale = theScale;
	}

	public void CreateMoveIndicator(GameObject parent, GameObject prefab, Vector3 from, Vector3 to)
	{
		GameObject objectClone = CreateByType(parent, prefab, from, Vector3.zero);
		if (objectClone == null)
		{
			return;
		}

		TweenPosition tween = objectClone.GetComponent<TweenPosition>();
		if (tween == null)
		{
			return;
		}

		// The tween's from is set to the spawn point, so the indicator moves from where it was
		// placed to the point given by to.
		tween.from = from;
		tween.to   = to;
	}
}
