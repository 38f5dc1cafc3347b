// Stand-in for the app store's billing service (namespace Billing): lists the products asked for; a purchase is paid, and a restore finds it, only for a product a test marked paid.
using System;
using System.Collections.Generic;

namespace Billing
{
	public static class AppStore
	{
		private static HashSet<string> s_paid = new HashSet<string>();

		// answers with every id asked for
		public static void RequestProducts(string[] productIds, Action<string[]> onProductsListed)
		{
			string[] listed = productIds == null ? new string[0] : (string[])productIds.Clone();
			Console.WriteLine("[Store] products requested: " + string.Join(", ", listed));
			Console.WriteLine("[Store] products listed: " + string.Join(", ", listed));
			if (onProductsListed != null)
			{
				onProductsListed(listed);
			}
		}

		public static void Purchase(string productId, Action<string> onPurchased, Action<string, string> onFailed)
		{
			Console.WriteLine("[Store] purchase " + productId);
			if (productId != null && s_paid.Contains(productId))
			{
				Console.WriteLine("[Store] purchase " + productId + ": paid");
				if (onPurchased != null)
				{
					onPurchased(productId);
				}
			}
			else
			{
				Console.WriteLine("[Store] purchase " + productId + ": failed, unpaid");
				if (onFailed != null)
				{
					onFailed(productId, "unpaid");
				}
			}
		}

		// the ids paid for
		public static void RestorePurchases(Action<string[]> onRestored)
		{
			string[] restored = new string[s_paid.Count];
			s_paid.CopyTo(restored);
			Array.Sort(restored, StringComparer.Ordinal);
			Console.WriteLine("[Store] restore purchases: " + (restored.Length == 0 ? "none" : string.Join(", ", restored)));
			if (onRestored != null)
			{
				onRestored(restored);
			}
		}

		// only for a test's own call: that product counts as paid from now on
		public static void MarkPaid(string productId)
		{
			if (productId != null)
			{
				s_paid.Add(productId);
			}
		}
	}
}
