/// <summary>
/// Purchase count for one product id, as stored by LimitedProduct; both values are settable, and
/// LimitedProduct.Update writes the count through the property.
/// </summary>
public class LimitedProductData
{
    private int productId;
    private int purchaseNumber;

    public LimitedProductData()
    {

    }

    public LimitedProductData(int theproductId, int thepurchaseNumber)
    {
        productId = theproductId;
        purchaseNumber = thepurchaseNumber;
    }

    public int ProductId { get { return productId; } set { productId = value; } }
    public int PurchaseNumber { get { return purchaseNumber; } set { purchaseNumber = value; } }
}
