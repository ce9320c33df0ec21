/*
 * Wraps a purchased Unity IAP product, exposing its id, transaction id, ISO currency code and its
 * JSON receipt, which is parsed on first access and then cached.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class BuyInfo
{
    public BuyInfo(Product prod)
    {
        this.product = prod;
    }

    private Receipt _receipt = null;
    public Receipt receipt
    {
        get {
            // If parsing gives null, the next access parses again.
            if(_receipt == null)
            {
                _receipt = JsonModel.Loads<Receipt>(this.product.receipt);
            }
            return _receipt; 
        }
    }

    public string productID
    {
        get { return this.product.definition.id; }
    }

    public string transactionID { get { return this.product.transactionID; } }

    public string locale
    {
        get { return  this.product.metadata.isoCurrencyCode; }
    }

    public int count
    {
        // Each purchase always counts as one unit.
        get {  return 1; }
    }

    public Product product { get; private set; }

    public class Receipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }
}
