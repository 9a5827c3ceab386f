/*
 * Switches a full-screen background drawn by a legacy GUITexture. Init must run first to add that
 * component, and ChangBackGround then picks a texture from the serialized array by the enum's
 * value.
 */
using UnityEngine;

/// <summary>
///   <para>UILegacyBack class.</para>
/// </summary>
public class UILegacyBack : MonoBehaviour
{
    /// <summary>
    ///   <para>BackGroundName enum.</para>
    /// </summary>
    public enum BackGroundName
    {
        LobbyBack,
        TitleBack,
        BookBack,
    }

    // 배경 이미지.
    [SerializeField]
    private Texture2D[] bgTexture;

    /// <summary>
    ///   <para>UILegacyBack Initialization.</para>
    /// </summary>
    public void Init()
    {
        gameObject.AddComponent<GUITexture>();
    }

    /// <summary>
    ///   <para>배경을 바꾼다.</para>
    /// </summary>
    public void ChangBackGround(BackGroundName name)
    {
        // The enum value is used as the array index, so the inspector array must follow the enum's
        // order. BookBack is 2, so it needs a length of at least 3.
        if ((int)name >= bgTexture.Length)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        if (bgTexture[(int)name] == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        GUITexture uiTexture = GetComponent<GUITexture>();
        if (uiTexture == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        uiTexture.texture = bgTexture[(int)name];
        // With zero scale and position, the texture's screen rectangle comes only from pixelInset,
        // which spans the full screen in pixels from the bottom-left corner.
        transform.localScale = new Vector3(0f, 0f, 0f);
        transform.position = new Vector3(0f, 0f, 0f);
        uiTexture.pixelInset = new Rect(0f, 0f, (float)Screen.width, (float)Screen.height);
    }
}
