using System.Collections.Generic;
using UnityEngine;

/// <summary>
///   <para>UILabel Setter.</para>
/// </summary>
public class UILabelSetter
{
    private Transform wndTransform;

    private Dictionary<string, TextType> labelText = new Dictionary<string, TextType>();

    /// <summary>
    ///   <para>Label Setter 초기화.</para>
    /// </summary>
    /// <param name="theTransform">최상위 Transform.</param>
    public void Init(Transform theTransform)
    {
        if (theTransform == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // When theTransform is null, the previous transform and registrations stay in place.
        wndTransform = theTransform;

        labelText.Clear();
    }

    /// <summary>
    ///   <para>경로와 문자열 종류를 등록한다.</para>
    /// </summary>
    /// <param name="path">UILabel 의 경로.</param>
    /// <param name="type">TextType.</param>
    public void AddLabelPathAndTextType(string path, TextType type)
    {
        // A duplicate path is logged and ignored, and the first TextType is kept.
        if (labelText.ContainsKey(path))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(path);
            return;
        }

        labelText.Add(path, type);
    }

    /// <summary>
    ///   <para>UILabel 를 설정한다.</para>
    /// </summary>
    public void SetUILabelText()
    {
	    // 등록된 모든 UILabel 을 설정한다.
        foreach (KeyValuePair<string, TextType> iterator in labelText)
        {
	        // Labels that are not found are skipped. All registrations are cleared afterwards
	        // either way, so they must be added again before the next call.
	        UILabel theLabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(iterator.Key, wndTransform);
	        if (theLabel == null)
	        {
		        MonoSingleton<CLog>.Instance.ErrorLog();
		        continue;
	        }

            theLabel.text = MonoSingleton<TextManager>.Instance.GetValue(iterator.Value);
        }

        // 사용한 정보는 비운다.
        labelText.Clear();
    }
}
