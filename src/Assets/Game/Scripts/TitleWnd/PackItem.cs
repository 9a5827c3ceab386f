/*
 * Marks one pack entry with its id and sort point and shows selection by toggling its SpriteSelect
 * child, which Init must find before SetSelect or IsSelect run.
 */
using UnityEngine;

public class PackItem : MonoBehaviour 
{
	UISprite sprite;

	int packId;
	public int PackId
	{
		get { return packId; }
		set { packId = value; }
	}

	int sortPoint;
	public int SortPoint
	{
		get { return sortPoint; }
		set { sortPoint = value; }
	}

	public void Init()
	{
		sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>("SpriteSelect", transform);

		SetSelect(false);
	}

	public void SetSelect(bool active)
	{
		sprite.gameObject.SetActive(active);
	}

	public bool IsSelect()
	{
		return sprite.gameObject.activeInHierarchy;
	}
}
