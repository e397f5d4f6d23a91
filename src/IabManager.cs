/*
 * Starts store purchases and restores and routes the store plugin's answers to the IapResponder of
 * the latest request. RemoveAds or RestorePurchases must run before an answer arrives, because the
 * handlers dispatch to the responder that call created. A purchase of the remove-ads product, or a
 * restore whose list includes it, turns ads off in the saved settings.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-app purchases through the store plugin. Owning the remove-ads product turns ads off for good.
/// </summary>
public class IabManager : Singleton<IabManager>
{
	public const string RemoveAdsProductId = "remove_ads";

	private IapResponder purchaseResponder;
	private IapResponder restoreResponder;

	/// <summary>
	/// The store handlers are attached only while the component is enabled, so answers that arrive
	/// while it is disabled reach no responder.
	/// </summary>
	void OnEnable()
	{
		Store.purchaseSucceededEvent += OnPurchaseSucceeded;
		Store.purchaseFailedEvent += OnPurchaseFailed;
		Store.restoreSucceededEvent += OnRestoreSucceeded;
	}

	void OnDisable()
	{
		Store.purchaseSucceededEvent -= OnPurchaseSucceeded;
		Store.purchaseFailedEvent -= OnPurchaseFailed;
		Store.restoreSucceededEvent -= OnRestoreSucceeded;
	}

	public IapResponder RemoveAds()
	{
		// Each call replaces the previous responder, so an answer that arrives after a newer
		// request goes only to the newer caller.
		purchaseResponder = new IapResponder();
		Store.purchaseProduct(RemoveAdsProductId);
		return purchaseResponder;
	}

	public IapResponder RestorePurchases()
	{
		restoreResponder = new IapResponder();
		Store.restorePurchases();
		return restoreResponder;
	}

	private void OnPurchaseSucceeded(string productId)
	{
		if (productId == RemoveAdsProductId)
		{
			DisableAds();
		}
		purchaseResponder.DispatchSuccess("Ads have been removed.");
	}

	private void OnPurchaseFailed(string message)
	{
		purchaseResponder.DispatchError(message);
	}

	/// <summary>
	/// A restore that finds no remove-ads purchase answers with an error.
	/// </summary>
	private void OnRestoreSucceeded(List<string> productIds)
	{
		if (!productIds.Contains(RemoveAdsProductId))
		{
			restoreResponder.DispatchError("No purchases were found to restore.");
			return;
		}
		DisableAds();
		restoreResponder.DispatchSuccess("Your purchases have been restored.");
	}

	private void DisableAds()
	{
		// Purchase and restore both turn ads off through this method, which sets the flag and
		// saves the settings at once.
		SettingsManager settingsManager = Singleton<SettingsManager>.Instance;
		settingsManager.Settings.AdsEnabled = false;
		settingsManager.Save();
	}
}
