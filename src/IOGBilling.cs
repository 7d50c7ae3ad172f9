/// <summary>
/// Billing callbacks: purchase success with the product ID, failure with error text, and the
/// restore result as a bool.
/// </summary>
public delegate void OGBillingPurchaseSucceedDelegate(string productId);
public delegate void OGBillingPurchaseFailedDelegate(string error);
public delegate void OGBillingRestoreCompletedDelegate(bool isSucceed);

public interface IOGBilling : IPlugin
{
}
