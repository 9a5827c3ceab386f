using System.Collections.Generic;

// 상점 정보
public class XmlShop : XmlBundle
{
    /// <summary>
    /// Values start at 1, so a stored 0 matches no member.
    /// </summary>
    public enum PayType
	{
        Gold = 1,
        Gem,
        Cash,
	}

    /// <summary>
    /// Values start at 1, so a stored 0 matches no member.
    /// </summary>
    public enum ProductType
	{
        Pack = 1,
        Leader,
        Gem,
        Ticket,
	}

	public List<Product> products = new List<Product>();

	public class Product
	{
        // 코드에서 번호로 가리키는 상품 (productId)
        public enum Type
        {
            DiaFirst = 10001,   // 상점 튜토리얼이 가리키는 첫 카드팩
            Special01 = 10002,  // 구매 후 감사 메시지를 띄우는 특별 상품
        }

        public int productId;
        /// <summary>
        /// Stored as an int and meant to be compared with the PayType values.
        /// </summary>
        public int payType;
        public int payQuantity;
        public int productType;
        public int productQuantity;
        public int bonus;
        public int purchaseNumber;
        public int productDailyQuantity;
        public int period;
        public int productSubType;
	}
}
