using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 카드 아이템을 늘어놓는 창의 기반 클래스. (덱 편집, 카드 목록, 상위 랭커 덱)
/// 카드 수를 세고, 끌어다 놓기(CardItemDragDropItem)로 카드를 주고받는다.
/// </summary>
public class CardItemGrid : Wnd
{
    /// <summary>
    /// 카드 수 레이블 이름. 뒤에 창 종류가 붙는다. (LabelCountDeckEdit, LabelCountCardList)
    /// </summary>
    protected const string LabelNameCount = "LabelCount";

    /// <summary>
    /// 카드 아이템이 들어가는 자리
    /// </summary>
    protected List<Transform> items = new List<Transform>();

    /// <summary>
    /// 카드 수
    /// </summary>
    protected int count;

    /// <summary>
    /// 카드 수 레이블
    /// </summary>
    protected UILabel labelCount;

    /// <summary>
    /// 카드 수를 0으로 한다.
    /// </summary>
    protected void InitCount()
    {
        count = 0;
        UpdateLabelCount();
    }

    /// <summary>
    /// 카드 수를 더한다. (빼려면 음수)
    /// </summary>
    protected void AddCount(int value)
    {
        count += value;
        UpdateLabelCount();
    }

    private void UpdateLabelCount()
    {
        if (labelCount == null)
        {
            return;
        }
        labelCount.text = count.ToString();
    }

    /// <summary>
    /// 카드를 새로 추가한다.
    /// </summary>
    public virtual void AddChild(GameObject prefab, Identifier.Type type, int quantity, bool theDrag = true)
    {
    }

    /// <summary>
    /// 카드 하나를 뺀다. 다 빠진 카드는 더 끌 수 없다.
    /// </summary>
    public virtual void OutOneQuantity(Identifier.Type theType)
    {
        if (theType == Identifier.Type.None)
        {
            return;
        }

        foreach (Transform item in items)
        {
            foreach (Transform child in item)
            {
                CardItem cardItem = child.GetComponent<CardItem>();
                if (cardItem == null)
                {
                    continue;
                }

                if (cardItem.TheType != theType)
                {
                    continue;
                }

                cardItem.OutOneQuantity();
                AddCount(-1);

                if (cardItem.GetQuantity() <= 0)
                {
                    CardItemDragDropItem dragDropItem = cardItem.GetComponent<CardItemDragDropItem>();
                    if (dragDropItem != null)
                    {
                        dragDropItem.enabled = false;
                    }
                }
                return;
            }
        }
        AddCount(-1);
    }

    /// <summary>
    /// 이미 있는 카드에 하나를 더한다. 그 카드가 없으면 false.
    /// </summary>
    public virtual bool AddOneQuantity(Identifier.Type theType)
    {
        return false;
    }

    /// <summary>
    /// 더 넣을 수 없는지
    /// </summary>
    public virtual bool IsMax()
    {
        return false;
    }
}
