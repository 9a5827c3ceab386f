using UnityEngine;

// 카드를 끌어서 다른 카드 창(CardItemGrid)에 놓는다. 카드 목록 -> 덱 편집.
public class CardItemDragDropItem : UIDragDropItem
{
	// 덱에 처음 들어가는 카드로 만들 프리팹 (작은 카드)
	[SerializeField]
	protected GameObject prefab;

	// 끌기 시작한 창
	protected CardItemGrid source;

	protected override void OnDragDropStart()
	{
		// 끌기 중에는 부모가 바뀌므로 먼저 원래 창을 기억한다.
		source = GetComponentInParent<CardItemGrid>();
		base.OnDragDropStart();
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		// 먼저 원래 자리로 돌아와야 창이 카드를 찾는다.
		base.OnDragDropRelease(surface);
		Move(surface);
	}

	private void Move(GameObject surface)
	{
		if(null == surface || null == source)
		{
			return;
		}

		CardItemGrid target = surface.GetComponentInParent<CardItemGrid>();
		// Dropping onto the same grid, or outside any grid, changes nothing.
		if(null == target || target == source)
		{
			return;
		}

		CardItem cardItem = GetComponent<CardItem>();
		if(null == cardItem)
		{
			CLog.Instance.ErrorLog();
			return;
		}

		// 남은 장수가 없는 (회색) 카드는 옮기지 않는다.
		if(cardItem.GetQuantity() <= 0)
		{
			return;
		}

		Identifier.Type type = cardItem.TheType;

		// 같은 카드가 있으면 수량만 올리고, 없으면 새로 넣는다.
		if(false == target.AddOneQuantity(type))
		{
			// The limit applies only when a new card entry is needed. Raising an existing entry's
			// count is not checked here.
			if(target.IsMax())
			{
				return;
			}
			target.AddChild(prefab, type, 1);
		}

		// The source loses a copy only after the target accepted one. Every earlier return leaves
		// both grids unchanged.
		source.OutOneQuantity(type);
	}
}
