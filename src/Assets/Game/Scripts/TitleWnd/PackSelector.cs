/*
 * Tracks which pack is selected among the children of the assigned Items transforms. It highlights
 * through each PackItem and skips any item with PackId 0. Set picks a pack by id; Default keeps
 * the current id while it is still present and otherwise picks the highest sort point. Items must
 * be assigned first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PackSelector : MonoBehaviour
{
	int selectPackId;

	List<Transform> items;
	public List<Transform> Items
	{
		set { items = value; }
	}

	public int Get()
	{
		return selectPackId;
	}

	public void Set(int packId)
	{
		if (items == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		foreach (Transform temp in items)
		{
			foreach (Transform child in temp)
			{
				PackItem packItem = child.GetComponent<PackItem>();
				if (packItem == null) continue;

				// Pack_id가 0인 팩은 작동하지 않게
				if (packItem.PackId == 0) continue;

				// An id that matches nothing clears every highlight but leaves selectPackId at its
				// old value.
				if (packItem.PackId != packId)
				{
					packItem.SetSelect(false);
				}
				else
				{
					packItem.SetSelect(true);
					selectPackId = packItem.PackId;
				}
			}
		}
	}

	public void Default()
	{
		if (SetExist()) return;

		selectPackId = 0;

		int topSortPoint = TopSortPoint();

		foreach (Transform temp in items)
		{
			foreach (Transform child in temp)
			{
				PackItem packItem = child.GetComponent<PackItem>();
				if (packItem == null) continue;

				// Pack_id가 0인 팩은 작동하지 않게
				if (packItem.PackId == 0) continue;

				// Several items sharing the top sort point are all highlighted, and selectPackId
				// ends at the last one visited.
				if (packItem.SortPoint != topSortPoint)
				{
					packItem.SetSelect(false);
				}
				else
				{
					packItem.SetSelect(true);
					selectPackId = packItem.PackId;
				}
			}
		}
	}

	/// <summary>
	/// Sets the exist.
	/// </summary>
	/// <returns><c>true</c> 조건에 맞는 항목이 있을 시, <c>false</c> 조건에 맞는 항목이 없을 시.</returns>
	bool SetExist()
	{
		if (items == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return false; }

		// Zero means nothing is selected yet, so Default falls through to the sort-point choice.
		if (selectPackId == 0) return false;

		bool exist = false;

		foreach (Transform temp in items)
		{
			foreach (Transform child in temp)
			{
				PackItem packItem = child.GetComponent<PackItem>();
				if (packItem == null) continue;

				// Pack_id가 0인 팩은 작동하지 않게
				if (packItem.PackId == 0) continue;

				if (packItem.PackId != selectPackId)
				{
					packItem.SetSelect(false);
				}
				else
				{
					packItem.SetSelect(true);
					exist = true;
				}
			}
		}

		return exist;
	}

	/// <summary>
	/// Tops the sort point.
	/// </summary>
	/// <returns>The sort point.</returns>
	int TopSortPoint()
	{
		if (items == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return 0; }

		// Starting at 0 means only positive sort points can win; if none is positive the result is
		// 0 and Default selects the items whose sort point is 0.
		int sortPoint = 0;

		foreach (Transform temp in items)
		{
			foreach (Transform child in temp)
			{
				PackItem packItem = child.GetComponent<PackItem>();
				if (packItem == null) continue;

				// Pack_id가 0인 팩은 작동하지 않게
				if (packItem.PackId == 0) continue;

				if (packItem.SortPoint <= sortPoint) continue;

				sortPoint = packItem.SortPoint;
			}
		}

		return sortPoint;
	}
}
