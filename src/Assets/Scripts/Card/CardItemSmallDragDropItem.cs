using UnityEngine;

// 덱 편집 창의 작은 카드를 끌어서 카드 목록에 돌려놓는다.
// 손패의 작은 카드는 끌 수 없으므로 HandCardSetter가 이 컴포넌트를 지운다.
public class CardItemSmallDragDropItem : CardItemDragDropItem
{
}
