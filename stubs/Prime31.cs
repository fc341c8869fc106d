// Stand-in for the Prime31 in-app billing plug-in (namespace Prime31). There is no app store here:
// every purchase answers unpaid. Only a test's own call to SucceedPurchasesForTests makes purchases
// succeed and the products bought owned.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class IAP
	{
		static bool succeedForTests;
		static readonly List<string> owned = new List<string>();

		public static void SucceedPurchasesForTests()
		{
			succeedForTests = true;
		}

		internal static void Reset()
		{
			succeedForTests = false;
			owned.Clear();
			GoogleIABManager.Reset();
		}

		public static void init(string androidPublicKey)
		{
			Console.WriteLine("IAP init");
		}

		/// <summary>No store answers, so no product is listed.</summary>
		public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
		{
			completionHandler(new List<IAPProduct>());
		}

		public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
		{
			Purchase(productId, completionHandler);
		}

		public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
		{
			if (Purchase(productId, completionHandler))
				owned.Add(productId);
		}

		/// <summary>Calls the handler with each product this user owns.</summary>
		public static void restoreCompletedTransactions(Action<string> completionHandler)
		{
			foreach (string productId in owned)
				completionHandler(productId);
		}

		static bool Purchase(string productId, Action<bool, string> completionHandler)
		{
			if (!succeedForTests)
			{
				string error = "no app store: " + productId + " is not paid";
				completionHandler(false, error);
				GoogleIABManager.Fail(error, 1);
				return false;
			}
			completionHandler(true, null);
			GoogleIABManager.Succeed(new GooglePurchase { productId = productId });
			return true;
		}
	}

	public static class GoogleIABManager
	{
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;

		internal static void Succeed(GooglePurchase purchase)
		{
			purchaseSucceededEvent?.Invoke(purchase);
		}

		internal static void Fail(string error, int response)
		{
			purchaseFailedEvent?.Invoke(error, response);
		}

		internal static void Reset()
		{
			purchaseSucceededEvent = null;
			purchaseFailedEvent = null;
		}
	}

	public class GooglePurchase
	{
		public string productId;
	}

	public class IAPProduct
	{
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			Console.WriteLine(obj);
		}
	}
}
