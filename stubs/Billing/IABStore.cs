// Stand-in for the store's in-app billing plugin (the Google Play billing bridge): answers unpaid, every purchase ends cancelled by the user, unless a test's own call sets it to paid.
using System.Collections.Generic;
using UnityEngine;

public static class IABStore
{
	// Google Play billing response code for a purchase the user cancelled.
	public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;

	public class Purchase
	{
		public string ProductId;
		public bool Paid;
		public int ErrorCode;
		public string OriginalJson;
		public string Signature;
	}

	private static bool sPaid;
	public static readonly List<Purchase> History = new List<Purchase>();

	/// <summary>Test switch: true makes the following purchases succeed; false (the start) makes them fail.</summary>
	public static void TestSetPaid(bool paid)
	{
		sPaid = paid;
	}

	/// <summary>Opens the purchase of productId among the shop's productIds and returns how it ended.</summary>
	public static Purchase Buy(string[] productIds, string productId)
	{
		Purchase purchase = new Purchase();
		purchase.ProductId = productId;
		purchase.Paid = sPaid;
		if (sPaid)
		{
			string orderId = "GPA.stub-" + (History.Count + 1).ToString("0000");
			purchase.OriginalJson = "{\"orderId\":\"" + orderId + "\",\"productId\":\"" + productId
				+ "\",\"purchaseState\":0,\"purchaseToken\":\"token-" + orderId + "\"}";
			purchase.Signature = "stub-signature-" + orderId;
		}
		else
		{
			purchase.ErrorCode = BILLING_RESPONSE_RESULT_USER_CANCELED;
		}
		History.Add(purchase);
		Debug.Log("IABStore - buy " + productId + (sPaid ? " paid" : " cancelled"));
		return purchase;
	}
}
