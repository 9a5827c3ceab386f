using System;
using UnityEngine;

// 인트로 장면마다 대사를 한 글자씩 보여준다.
// 대사는 TextType "IntroLabelUpdater_" + IntroType (예: IntroLabelUpdater_Intro001). 없는 장면은 대사가 없다.
public class IntroLabelUpdater : MonoBehaviour
{
	const string GameObjectNameLabel = "Label";
	const string TextTypePrefix = "IntroLabelUpdater_";
	const float Interval = 0.04f;

	UILabel label;
	string text = string.Empty;
	int indexString;
	float lapse;

	public void Init()
	{
		label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameLabel, transform);
		if(label == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	public void Do(IntroWnd.IntroType type)
	{
		text = string.Empty;

		string name = TextTypePrefix + type.ToString();
		if(Enum.IsDefined(typeof(TextType), name))
		{
			text = MonoSingleton<TextManager>.Instance.GetValue((TextType)Enum.Parse(typeof(TextType), name));
		}

		indexString = 0;
		lapse = Time.time;
		SetLabel();
	}

	// 대사를 모두 보여주었는지
	public bool IsEnd()
	{
		return indexString >= text.Length;
	}

	// 보여주는 중이면 대사를 끝까지 보여주고 false, 이미 다 보여주었으면 true
	public bool NextText()
	{
		if(IsEnd())
		{
			return true;
		}

		indexString = text.Length;
		SetLabel();
		return false;
	}

	public void Clear()
	{
		text = string.Empty;
		indexString = 0;
		SetLabel();
	}

	void Update()
	{
		if(IsEnd())
		{
			return;
		}

		if(Interval > (Time.time - lapse))
		{
			return;
		}

		lapse = Time.time;
		indexString++;
		SetLabel();
	}

	void SetLabel()
	{
		if(label == null)
		{
			return;
		}

		label.text = text.Substring(0, indexString);
	}
}
