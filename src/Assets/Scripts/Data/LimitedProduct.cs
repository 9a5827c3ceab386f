/*
 * Tracks how many times each limited product has been bought, keyed by product id and capped at
 * Max entries. Add creates a record only for a new, nonzero id with a nonzero count. Update
 * changes an existing record, and GetPurchaseNumber reads the count back.
 */
using System.Collections.Generic;

public class LimitedProduct
{
    public const int Max = 100;

    private List<LimitedProductData> datas = new List<LimitedProductData>();

    public LimitedProduct()
    {
        
    }

    public bool Add(int theProductId, int thePurchaseNumber)
    {

        if (datas.Count >= Max)
        {
            return false;
        }

        if (theProductId == 0)
        {
            return false;
        }

        if (thePurchaseNumber == 0)
        {
            return false;
        }

        var wData = datas.Find(x => x.ProductId == theProductId);
        if (wData != null)
        {
            return false;
        }

        datas.Add(new LimitedProductData(theProductId, thePurchaseNumber));

        return true;

    }

    /// <summary>
    /// Only changes an existing record. An unknown id returns false rather than adding one, so a
    /// product's first purchase has to go through Add.
    /// </summary>
    public bool Update(int theProductId, int thePurchaseNumber)
    {
        if (theProductId == 0)
        {
            return false;
        }

        if (thePurchaseNumber == 0)
        {
            return false;
        }

        LimitedProductData wData = datas.Find(x => x.ProductId == theProductId);
        if (wData == null)
        {
            return false;
        }

        wData.ProductId = theProductId;
        wData.PurchaseNumber = thePurchaseNumber;

        return true;
    }

    public int GetPurchaseNumber(int thePorductId)
    {
        // A product id with no record reads as 0 purchases.
        LimitedProductData wData = datas.Find(x => x.ProductId == thePorductId);

        if (wData == null)
        {
            return 0;
        }

        return wData.PurchaseNumber;
    }
}
