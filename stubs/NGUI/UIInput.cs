// Stand-in for NGUI's UIInput (NGUI can't be had here): the typed value shown on its label (or the default text when
// empty), selection, and the onChange/onSubmit lists. The Player types by setting value and calling Submit().
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	// The input whose onChange or onSubmit list is running.
	public static UIInput current;

	// The input that has the keyboard.
	public static UIInput selection;

	public UILabel label;
	public int characterLimit;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue = "";

	private string mDefaultText = "";
	private bool mDoInit = true;

	public string value
	{
		get
		{
			if (mDoInit) Init();
			return mValue;
		}
		set
		{
			if (mDoInit) Init();
			if (value == null) value = "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			Execute(onChange);
		}
	}

	// The text shown while the input is empty and not selected: the label's text as authored.
	public string defaultText
	{
		get
		{
			if (mDoInit) Init();
			return mDefaultText;
		}
		set
		{
			if (mDoInit) Init();
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value == isSelected) return;
			if (value)
			{
				UIInput before = selection;
				selection = this;
				if (before != null) before.UpdateLabel();
			}
			else
			{
				selection = null;
			}
			UpdateLabel();
		}
	}

	private void Init()
	{
		if (!mDoInit || label == null) return;
		mDoInit = false;
		mDefaultText = label.text;
		UpdateLabel();
	}

	private void Start()
	{
		Init();
	}

	private void OnDisable()
	{
		if (isSelected) isSelected = false;
	}

	private void UpdateLabel()
	{
		if (label == null || mDoInit) return;
		label.text = string.IsNullOrEmpty(mValue) ? (isSelected ? "" : mDefaultText) : mValue;
	}

	// As the keyboard's Done/Return does: runs onSubmit, if the input is enabled and active.
	public void Submit()
	{
		if (!NGUITools.GetActive(this)) return;
		if (mDoInit) Init();
		Execute(onSubmit);
	}

	private void Execute(List<EventDelegate> list)
	{
		if (current != null) return;
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = null;
		}
	}
}
