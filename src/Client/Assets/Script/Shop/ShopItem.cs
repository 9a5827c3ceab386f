using UnityEngine;

/// <summary>
/// 상점 아이템 클래스
/// </summary>
public class ShopItem : MonoBehaviour
{
    /// <summary>
    /// Product id for this entry, stored with no checks.
    /// </summary>
    public int ProductId
    {
        get { return productId; }
        set { productId = value; }
    }
    private int productId;
}
