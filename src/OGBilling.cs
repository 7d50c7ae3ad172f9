using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

/// <summary>
/// ID must match the store's product id. PriceString is read for AppLovin tracking: its first three
/// characters give the currency and the text after '$' gives the amount.
/// </summary>
public class OGBillingProductData
{
	public string ID;
	public string PriceString;
	public string CurrencyCode;
	public ProductType ProductType;
}
	
/// <summary>
/// Unity IAP listener. m_isBusy blocks a second purchase or restore until a store callback clears
/// it or 15 seconds pass.
/// </summary>
public class OGBilling :  BasePlugin, IOGBilling, IStoreListener {
	public OGBillingPurchaseSucceedDelegate OnPurchaseProductSucceedDelegate { get; set; }
	public OGBillingPurchaseFailedDelegate 	OnPurchaseProductFailedDelegate 	{ get; set; }
	public OGBillingRestoreCompletedDelegate	OnRestoreCompletedDelegate			{ get; set; }

	//StoreListener
	public override void Init ()
	{
		// A default logging handler is installed only where none is set. The -= before += stops
		// the same handler being added twice.
		if (OnPurchaseProductSucceedDelegate == null) {
			OnPurchaseProductSucceedDelegate -= _OnPurchaseProductSucceedDelegate;
			OnPurchaseProductSucceedDelegate += _OnPurchaseProductSucceedDelegate;
		} 
		if (OnPurchaseProductFailedDelegate == null) {
			OnPurchaseProductFailedDelegate -= _OnPurchaseProductFailedDelegate;
			OnPurchaseProductFailedDelegate += _OnPurchaseProductFailedDelegate;
		}
		if (OnRestoreCompletedDelegate == null) {
			OnRestoreCompletedDelegate -= _OnRestoreCompletedDelegate;
			OnRestoreCompletedDelegate += _OnRestoreCompletedDelegate;
		}
		// The controller and extensions are static, so once initialization has succeeded, later
		// Init calls stop here.
		if (IsInitialized ()) {
			if (LogEnabled) {
				Debug.Log ("!!!Already IsInitialized!!!");
			}
			// ... we are done here.
			return;
		}
		if (LogEnabled) {
			Debug.Log ("Start Initial");
		}
		// Create a builder, first passing in a suite of Unity provided stores.
		SetIsBusyTrue ();
		// The product list is read from OGKey at init time. Products added to OGKey afterwards are
		// unknown to the store.
		var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance());
		foreach (OGBillingProductData productData in OGKey.OGBillingProductDataList) {
			builder.AddProduct(productData.ID, productData.ProductType);
		}
		// The result arrives asynchronously in OnInitialized or OnInitializeFailed, and both clear
		// the busy flag.
		UnityPurchasing.Initialize (this, builder);
	}


	private void ShowNoNetworkAlert(){
		TechMgr.NativeHelper.ShowAlert (
			OGKey.NoInternetTitle,
			OGKey.NoInternetMessage,
			OGKey.NoInternetPositiveButton,
			(btnIndex) => {
			}
		);	
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		if (LogEnabled) {
			Debug.Log ("OnInitialized: PASS");
		}
		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
		//
		SetIsBusyFalse ();
		// Only the duplicate-transaction retry in OnPurchaseFailed sets this.
		if (OnInitSucceedCallBack != null) {
			OnInitSucceedCallBack ();
		}
	}


	private bool IsInitialized ()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}


	public void OnInitializeFailed (InitializationFailureReason error)
	{
		if (LogEnabled) {
			Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
		}
		SetIsBusyFalse ();
	}
		

	//should only call after OGKey ready & Init finish
	public void PurchaseProduct (string productId)
	{
		// The offline check comes first, so the alert still shows while busy.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			ShowNoNetworkAlert ();
			return;
		}
		if (m_isBusy) {
			if (LogEnabled) {
				Debug.Log ("[OGIap] PurchaseProduct OnRestoreProductFailed error:Some buying are run !!");
			}
			return;
		}
		// If Purchasing has not yet been set up ...
		if (!IsInitialized ()) {
			// ... report the situation and stop purchasing.
			if (LogEnabled) {
				Debug.Log ("BuyProductID FAIL. Not initialized.");
			}
			// A purchase made before initialization only starts Init and is then dropped. The
			// caller has to buy again.
			Init();
			return;
		}

			// Fetch the Product reference from Purchasing
		Product product = m_StoreController.products.WithID (productId);
			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (product != null && product.availableToPurchase) {
			Debug.Log("Product Enable: "+ product.definition.enabled + " Receipt: "+product.receipt);
				// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
				SetIsBusyTrue ();
				if (LogEnabled) {
					Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));
				}
				// The result comes back in ProcessPurchase or OnPurchaseFailed, both of which
				// clear busy. If neither arrives, the 15 s timer clears it.
				m_StoreController.InitiatePurchase (product);
		}
		// Otherwise ...
		else 
		{
			// ... report the product look-up failure situation  
			if (LogEnabled) {
				// No failure delegate is called for an unknown or unavailable product.
				Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
	}


	public void RestorePurchases ()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			ShowNoNetworkAlert ();
			return;
		}
		if (m_isBusy) {
			if (LogEnabled) {
				Debug.Log ("[OGIap] PurchaseProduct OnRestoreProductFailed error:Some buying are run !!");
			}
			return;
		}
		// If Purchasing has not yet been set up ...
		if (!IsInitialized ()) {
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			if (LogEnabled) {
				Debug.Log ("RestorePurchases FAIL. Not initialized.");
			}
			Init();
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer		||
			Application.platform == RuntimePlatform.OSXEditor) {
			// ... begin restoring purchases
			SetIsBusyTrue ();
			if (LogEnabled) {
				Debug.Log ("RestorePurchases started ...");
			}
			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions ((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				if (LogEnabled) {
					Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				}
				// The restore result reaches this delegate only on Apple platforms.
				if (OnRestoreCompletedDelegate != null) {
					OnRestoreCompletedDelegate (result);
				}
				SetIsBusyFalse();
			});
		}
		// Otherwise ...
		else {
			// We are not running on an Apple device. No work is necessary to restore purchases.
			if (LogEnabled) {
				Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}
	}
		

	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args)
	{
		bool validPurchase = false; // Presume invalid until product matched below

		string productId = args.purchasedProduct.definition.id;

		// Test edge case where product is unknown
		foreach (var productData in OGKey.OGBillingProductDataList) {
			// The match ignores case, and the loop has no break, so the whole list is always
			// scanned.
			if (string.Equals(productData.ID, productId, System.StringComparison.OrdinalIgnoreCase)) {
				validPurchase = true;
			}
		}

		if (validPurchase) {
			if (LogEnabled) {
				Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			}
			// Called without a null check. Init installs a default handler, so this is set once
			// Init has run.
			OnPurchaseProductSucceedDelegate(args.purchasedProduct.definition.id);

			// Tracking is switched on or off by remote config.
			if(TechMgr.Remote.Config.AppLovinInAppPurchaseTrackEnable){
				_AppLovinTrackOnPurchaseSucceed(productId, args);
			}
		} else {
			OnPurchaseProductFailedDelegate(string.Format ("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			if (!args.purchasedProduct.availableToPurchase) {
				if(LogEnabled) {
					Debug.LogWarning("ERROR: Prodcut id returned by ProcessPurchase() does not match any of OGBillingProductDataList's product ids");
				}
			}
		}
		SetIsBusyFalse ();
		// Complete tells Unity IAP the purchase is finished so it is not delivered again. This
		// applies to unrecognized products too.
		return  PurchaseProcessingResult.Complete;		
	}
		

	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
	{
		if (LogEnabled) {
			Debug.LogWarning (string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}
		// for some reason is ITEMALREADYOWNED
		if (failureReason == PurchaseFailureReason.DuplicateTransaction && product.definition.type == ProductType.Consumable) {
			// For a consumable reported as a duplicate transaction, the store is initialized again
			// and the same product is bought once that succeeds.
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				ShowNoNetworkAlert ();
				return;
			}
			var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance());
			foreach (OGBillingProductData productData in OGKey.OGBillingProductDataList) {
				builder.AddProduct(productData.ID, productData.ProductType);
			}
			UnityPurchasing.Initialize (this, builder);
			// The handler clears OnInitSucceedCallBack after running, so the retry fires once.
			// OnInitialized has already cleared busy, so PurchaseProduct is not blocked.
			OnInitSucceedCallBack += () => {
				PurchaseProduct(product.definition.id);
				OnInitSucceedCallBack = null;
			};
		} else {
			OnPurchaseProductFailedDelegate(string.Format ("ProcessPurchase: FAIL. product: '{0}', Reason: '{1}'", product.definition.id, failureReason));
		}
		SetIsBusyFalse ();
	}
		

	System.Action OnInitSucceedCallBack;	

	string lastPurchaseReceiptString = string.Empty;
	string googleLastPurchaseSignatureString = string.Empty;
	string googleLastPurchaseJsonString = string.Empty;

	static IStoreController m_StoreController;          // The Unity Purchasing system. overall purchase-related service interface. all available iap products, purchase initiation, and subscription management. Anything that changes or queries the state of a product (whether owned, available, active subscription) must happen here, and not through m_StoreExtensionProvider.
	static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems. vendor -specific platforms, such as Apple's App-Store -specific API for iOS apps. receipt validation, app/volume purchases
	bool m_isBusy = false;

	/// <summary>
	/// A busy period lasts at most 15 seconds even if no store callback ever arrives.
	/// </summary>
	void SetIsBusyTrue(){
		m_isBusy = true;
		StartCoroutine ("SetIsBusyFalseCoroutine");
	}

	void SetIsBusyFalse(){
		// Stops the pending timer so it cannot run after busy has already been cleared here.
		StopCoroutine ("SetIsBusyFalseCoroutine");
		m_isBusy = false;
	}

	IEnumerator SetIsBusyFalseCoroutine(){
		yield return new WaitForSeconds (15);
		m_isBusy = false;
	}

	void _AppLovinTrackOnPurchaseSucceed(string productID, PurchaseEventArgs args) {
		Dictionary<string, string> revenueEvent = new Dictionary<string, string>();
		//receipt, signature
		var inappReceipt 	= SimpleJSON.JSON.Parse(args.purchasedProduct.receipt)["json"].ToString();
		var inappSignature 	= SimpleJSON.JSON.Parse(args.purchasedProduct.receipt)["signature"].ToString();
		string inappAmount 	= this._GetRevenueAmount(OGKey.OGBillingProductDataList.Find(delegate(OGBillingProductData x) {
			return x.ID == productID;
		}).PriceString);
		string inappCurrency = this._GetRevenueCurrency(OGKey.OGBillingProductDataList.Find(delegate(OGBillingProductData x) {
			return x.ID == productID;
		}).PriceString);


		revenueEvent.Add("amount", inappAmount);
		revenueEvent.Add("currency", inappCurrency);
		revenueEvent.Add("receipt_data", inappReceipt);
		revenueEvent.Add("receipt_data_signature", inappSignature);

		lastPurchaseReceiptString = "Purchase Receipt: " + args.purchasedProduct.receipt;
		googleLastPurchaseSignatureString = "Signature: " + inappSignature;
		googleLastPurchaseJsonString = "JSON Data: " + inappReceipt;

		if (LogEnabled) {
			Debug.Log(lastPurchaseReceiptString);
		}
		AppLovin.TrackEvent("iap", revenueEvent);
	}

	/// <summary>
	/// Returns the text after the first '$', or the whole string if there is none. For example,
	/// "USD$4.99" gives "4.99" and "4.99" gives "4.99".
	/// </summary>
	string _GetRevenueAmount(string str) {
		int i = 0;
		for (i = 0; i < str.Length; i++) {
			if (str[i] == '$') {
				i++;
				break;
			}
		}
		return str.Substring(i);
	}
	string _GetRevenueCurrency(string str) {
		// Takes the first three characters, so "USD$4.99" gives "USD". A string shorter than three
		// characters throws.
		return str.Substring(0, 3);
	}

	//[BACK_DOOR]
	public override void _RegisterBackdoor ()
	{
		if (!OGKey.EnableOGBilling || !OGKey.EnableAllTech) {
			return;
		}
		//UI
		TechMgr.Backdoor.AddTitle ("[ OGBilling ]");
		TechMgr.Backdoor.AddButton ("Enable/Disable Logs", () => {
			LogEnabled = !LogEnabled;
			TechMgr.Backdoor.SetStatus ("OGBilling Log Enabled = " + LogEnabled);
		});
		TechMgr.Backdoor.AddSpacing ();
		TechMgr.Backdoor.AddButton ("Buy Coin 50", () => {
			this.PurchaseProduct("coin_50");
		});
		TechMgr.Backdoor.AddButton ("Buy Coin 100", () => {
			this.PurchaseProduct("coin_100");
		});
		TechMgr.Backdoor.AddButton ("Buy Remove Ads", () => {
			this.PurchaseProduct("coin_removeads");
		});
		TechMgr.Backdoor.AddSpacing ();
		TechMgr.Backdoor.AddButton ("IOS Restore", () => {
			this.RestorePurchases();
		});
		TechMgr.Backdoor.AddSpacing ();
		TechMgr.Backdoor.AddButton ("Show No Network Alert", () => {
			ShowNoNetworkAlert();
		});
		TechMgr.Backdoor.AddSpacing ();
		TechMgr.Backdoor.AddButton ("Show Last IAP Receipt", () => {
			Debug.Log(googleLastPurchaseJsonString);
			Debug.Log(googleLastPurchaseSignatureString);
		});
		// Installs the default handlers again, only for delegates that are currently null.
		TechMgr.Backdoor.AddButton ("Set callbacks", () => {
			if (OnPurchaseProductSucceedDelegate == null) {
				OnPurchaseProductSucceedDelegate += _OnPurchaseProductSucceedDelegate;
			} 
			if (OnPurchaseProductFailedDelegate == null) {
				OnPurchaseProductFailedDelegate += _OnPurchaseProductFailedDelegate;
			}
			if (OnRestoreCompletedDelegate == null) {
				OnRestoreCompletedDelegate += _OnRestoreCompletedDelegate;
			}

		});

	}

	private void _OnPurchaseProductSucceedDelegate(string productId){
		Debug.Log("_OnPurchaseProductSucceedDelegate ProductId: " + productId);
	}

	private void _OnPurchaseProductFailedDelegate(string error){
		Debug.Log("_OnPurchaseProductFailedDelegate + error: " + error);
	}

	private void _OnRestoreCompletedDelegate(bool isSucceed){
		if (isSucceed) {
			Debug.Log("_OnRestoreCompletedDelegate is Succeed!");
		} else {
			Debug.Log("_OnRestoreCompletedDelegate Failed!!!");
		}
	
	}


    private static OnAlertDismissedDelegate m_noInternetCallback;

}
