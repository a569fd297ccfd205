// Stand-in for the Google Play billing plugin (a store service, not rebuilt). It answers unpaid: Buy never
// completes (it raises StoreFailed) and the store holds no pending purchase, unless a test puts one there
// with SetPendingForTest (the program itself never does).
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
	public string originalJson;
	public string signature;
}

public static class PurchaseUtil
{
	// The order id is the "orderId" of the purchase's JSON from the store.
	public static string GetOrderId(GooglePurchase p)
	{
		try {
			using (JsonDocument d = JsonDocument.Parse(p.originalJson ?? "")) {
				return d.RootElement.TryGetProperty("orderId", out JsonElement e) ? e.GetString() : null;
			}
		} catch (JsonException) {
			return null;
		}
	}
}

public class PurchaseManager : MonoBehaviour
{
	public static event Action<string, string, string, string> ItemAdded;
	public static event Action<string> ItemRemoved;
	public static event Action<string, string> StoreFailed;

	static readonly List<GooglePurchase> pending = new List<GooglePurchase>();

	public static void SetPendingForTest(GooglePurchase p)
	{
		pending.Add(p);
	}

	public static void Initialize()
	{
	}

	public static void Stop()
	{
	}

	public static void Buy(string productId)
	{
		StoreFailed?.Invoke(productId, "billing service unavailable");
	}

	// The store knows the products the game server lists.
	public static void LoadProductList(Action<bool> done, string[] productIds)
	{
		done(true);
	}

	// Unconsumed purchases of the given products.
	public static void LoadProductListAndroid(Action<List<GooglePurchase>> found, Action<bool> failed, string[] productIds)
	{
		found(pending.FindAll(p => Array.IndexOf(productIds, p.productId) >= 0));
	}

	public static void CallConsumeProduct(Action<bool> done, string[] productIds)
	{
		pending.RemoveAll(p => Array.IndexOf(productIds, p.productId) >= 0);
		done(true);
	}

	public static void FinishPendingTransaction(string orderId)
	{
		pending.RemoveAll(p => PurchaseUtil.GetOrderId(p) == orderId);
	}
}
