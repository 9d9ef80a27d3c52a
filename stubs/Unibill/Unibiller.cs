// Stand-in for Unibill (in-app billing): there is no store, so every purchase answers unpaid
// (onPurchaseFailed) on the next frame; only a test's own call may make the next one pay.
using System;
using System.Collections.Generic;

public enum BillingPlatform
{
	GooglePlay
}

public class PurchasableItem
{
	public string Id { get; }
	public string name { get; }
	public decimal priceInLocalCurrency { get; }
	public string isoCurrencySymbol { get; }

	/// <summary>Without a store only the id is known: no title, price or currency.</summary>
	public PurchasableItem(string id)
	{
		Id = id;
		name = id;
		isoCurrencySymbol = "";
	}
}

public static class Unibiller
{
	/// <summary>Set by a test's own call: the next purchase is paid (onPurchaseComplete).</summary>
	public static bool PayNextPurchase;
	public static Action<PurchasableItem> onPurchaseComplete;
	public static Action<PurchasableItem> onPurchaseFailed;
	static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();

	public static BillingPlatform BillingPlatform
	{
		get { return BillingPlatform.GooglePlay; }
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		PurchasableItem item;
		if (!items.TryGetValue(id, out item))
			items[id] = item = new PurchasableItem(id);
		return item;
	}

	public static void initiatePurchase(PurchasableItem item)
	{
		bool pay = PayNextPurchase;
		PayNextPurchase = false;
		Later.Run(0f, () =>
		{
			if (pay)
				onPurchaseComplete?.Invoke(item);
			else
				onPurchaseFailed?.Invoke(item);
		});
	}

	/// <summary>The stand-in keeps no record of purchases (they answer through the events only), so
	/// there is nothing to forget.</summary>
	public static void clearTransactions()
	{
	}
}
