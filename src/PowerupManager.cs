using System;
using PopStarArcade;

/// <summary>
/// The coin shop's bundles: each Buy*Bundle spends the bundle's price in coins for its items, or
/// returns false and spends nothing when the player has fewer coins than the price. In a game the
/// bought items sparkle on their slots.
/// </summary>
public class PowerupManager : NorneFen.ManagerBase<PowerupManager>
{
	[Serializable]
	public class Bundle
	{
		public int price;
		public int shuffles;
		public int hammers;
		public int brushes;
		public int retries;
	}

	public Bundle hammerBundle = new Bundle();
	public Bundle brushBundle = new Bundle();
	public Bundle shuffleBundle = new Bundle();
	public Bundle retryBundle = new Bundle();
	public Bundle valueBundle = new Bundle();

	public bool BuyHammerBundle() { return Buy(hammerBundle); }
	public bool BuyBrushBundle() { return Buy(brushBundle); }
	public bool BuyShuffleBundle() { return Buy(shuffleBundle); }
	public bool BuyRetryBundle() { return Buy(retryBundle); }
	public bool BuyValueBundle() { return Buy(valueBundle); }

	private bool Buy(Bundle bundle)
	{
		if (ItemManager.instance.coinItem.itemCount < bundle.price)
			return false;
		InventoryManager inventory = InventoryManager.instance;
		inventory.SetPlayerCoins(-bundle.price);
		inventory.SetPlayerShuffles(bundle.shuffles);
		inventory.SetPlayerHammers(bundle.hammers);
		inventory.SetPlayerBrushes(bundle.brushes);
		inventory.SetPlayerRetries(bundle.retries);
		inventory.UpdateInventoryLabels();
		GameFXManager fx = GameFXManager.instance;
		if (fx && bundle.shuffles > 0) fx.GiveShuffle();
		if (fx && bundle.hammers > 0) fx.GiveHammer();
		if (fx && bundle.brushes > 0) fx.GiveBrush();
		return true;
	}
}
