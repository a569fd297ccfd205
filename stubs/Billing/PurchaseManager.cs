// Stand-in for the Google Play billing plugin (a store service, not rebuilt). It answers unpaid: Buy never
// completes (it raises StoreFailed), and the store's unconsumed purchases of this device are those listed in
// BillingPending.json in the data folder (Application.persistentDataPath; a run's input), none without it.
using System;
using System.Collections.Generic;
using System.IO;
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
	static readonly JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };
	static string PendingFile { get { return Path.Combine(Application.persistentDataPath, "BillingPending.json"); } }

	// Connects to the store: reads the device's unconsumed purchases.
	public static void Initialize()
	{
		pending.Clear();
		if (File.Exists(PendingFile)) pending.AddRange(JsonSerializer.Deserialize<List<GooglePurchase>>(File.ReadAllText(PendingFile), fields));
	}

	static void SavePending()
	{
		if (File.Exists(PendingFile)) File.WriteAllText(PendingFile, JsonSerializer.Serialize(pending, fields));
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
		SavePending();
		done(true);
	}

	public static void FinishPendingTransaction(string orderId)
	{
		pending.RemoveAll(p => PurchaseUtil.GetOrderId(p) == orderId);
		SavePending();
	}
}
