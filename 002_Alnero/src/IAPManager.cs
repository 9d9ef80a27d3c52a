using UnityEngine;

/// <summary>
/// In-app purchases through Unibill. The packs on sale are set on the manager's prefab
/// (pfbIAPManager); each purchase answers once, through DelegatePurchaseCompleted.
/// </summary>
public class IAPManager : MonoBehaviour
{
	public delegate void IAPManagerPurchaseEventDelegate(bool bSuccess, IAPItem PurchasedItem, eIAPReturnCode ErrorCode);

	public static IAPManager instance = null;

	/// <summary>
	/// Set by whoever starts a purchase, before PurchaseProduct.
	/// </summary>
	public static IAPManagerPurchaseEventDelegate DelegatePurchaseCompleted;

	public IAPItem[] m_Items = new IAPItem[0];

	/// <summary>
	/// Null when that pack is not on sale.
	/// </summary>
	public IAPItem GetIAPItem(IAPInfo.Category category, IAPInfo.Size size)
	{
		return System.Array.Find(m_Items, item => item.Category == category && item.Size == size);
	}

	/// <summary>
	/// The store is reached over the internet.
	/// </summary>
	public bool IsStoreAvailable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public void PurchaseProduct(IAPInfo.Category category, IAPInfo.Size size)
	{
		IAPItem item = GetIAPItem(category, size);
		if (item == null)
		{
			PurchaseCompleted(false, null, eIAPReturnCode.PRODUCT_NOT_FOUND);
			return;
		}
		Unibiller.initiatePurchase(Unibiller.GetPurchasableItemById(item.Sku));
	}

	private void OnPurchaseComplete(PurchasableItem item)
	{
		PurchaseCompleted(true, GetIAPItemBySku(item.Id), eIAPReturnCode.SUCCESS);
	}

	private void OnPurchaseFailed(PurchasableItem item)
	{
		PurchaseCompleted(false, GetIAPItemBySku(item.Id), eIAPReturnCode.FAILED);
	}

	private IAPItem GetIAPItemBySku(string sku)
	{
		return System.Array.Find(m_Items, item => item.Sku == sku);
	}

	private void PurchaseCompleted(bool bSuccess, IAPItem item, eIAPReturnCode code)
	{
		if (DelegatePurchaseCompleted != null)
			DelegatePurchaseCompleted(bSuccess, item, code);
	}

	void Awake()
	{
		instance = this;
		Unibiller.onPurchaseComplete += OnPurchaseComplete;
		Unibiller.onPurchaseFailed += OnPurchaseFailed;
	}

	void OnDestroy()
	{
		Unibiller.onPurchaseComplete -= OnPurchaseComplete;
		Unibiller.onPurchaseFailed -= OnPurchaseFailed;
	}
}
