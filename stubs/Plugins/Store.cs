// Stand-in for the device's in-app billing plugin. No store is reached and nothing is paid: a
// purchase fails and a restore finds nothing, unless a test's own call to SetOwnedForTest says the
// player owns a product. Answers arrive on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Store
{
	private static readonly List<string> owned = new List<string>();

	public static Action<string> purchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action<List<string>> restoreSucceededEvent;

	/// <summary>For tests only: the player owns the product from now on.</summary>
	public static void SetOwnedForTest(string productId)
	{
		owned.Add(productId);
	}

	public static void ClearForTest()
	{
		owned.Clear();
	}

	public static void purchaseProduct(string productId)
	{
		Engine.Post(() =>
		{
			if (owned.Contains(productId))
			{
				if (purchaseSucceededEvent != null)
				{
					purchaseSucceededEvent(productId);
				}
			}
			else if (purchaseFailedEvent != null)
			{
				purchaseFailedEvent("The purchase could not be completed.");
			}
		});
	}

	public static void restorePurchases()
	{
		Engine.Post(() =>
		{
			if (restoreSucceededEvent != null)
			{
				restoreSucceededEvent(new List<string>(owned));
			}
		});
	}
}
