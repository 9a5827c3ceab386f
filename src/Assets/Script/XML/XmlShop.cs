using System.Collections.Generic;

// 상점 정보
public class XmlShop : XmlBundle
{
    public enum PayType
	{
        Gold = 1,
        Gem,
        Cash,
	}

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
        public int productId;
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
