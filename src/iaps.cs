using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through Unity IAP. The unlock products are the only ones sold; a purchase of
/// one that the store completes (also a restored one) unlocks the full version.
/// </summary>
public class iaps : MonoBehaviour, IStoreListener
{
	public static iaps singleton;

	static string[] unlockProductIds = new string[] {
		"com.pp.bruk.unlock_full_version",
		"com.pp.og.unlock_full_version",
		"com.pp.bbr.unlock_full_version",
		"com.pp.gamesim.unlock_full_version"
	};

	IStoreController storeController;
	IExtensionProvider storeExtensions;

	void Awake()
	{
		singleton = this;
	}

	void OnDestroy()
	{
		if (singleton == this)
			singleton = null;
	}

	public void InitializePurchasing()
	{
		if (storeController != null)
			return;

		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (string id in unlockProductIds)
			builder.AddProduct(id, ProductType.NonConsumable);

		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// Nothing is bought before the store has initialized.
	/// </summary>
	public void BuyProductID(string productId)
	{
		if (storeController == null)
		{
			Debug.Log("iaps: BuyProductID " + productId + " failed, store not initialized");
			return;
		}

		storeController.InitiatePurchase(productId);
	}

	/// <summary>
	/// The store hands restored purchases to ProcessPurchase.
	/// </summary>
	public void RestorePurchases()
	{
		if (storeController == null)
			return;

		storeExtensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => Debug.Log("iaps: RestorePurchases " + result));
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
		storeExtensions = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("iaps: OnInitializeFailed " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		if (System.Array.IndexOf(unlockProductIds, args.purchasedProduct.definition.id) >= 0)
			System_Main.UnlockFullVer();

		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log("iaps: OnPurchaseFailed " + (product != null ? product.definition.id : "") + " " + failureReason);
	}
}
