using UnityEngine;
using UnityEngine.Purchasing;
using FlurrySDK;
using Facebook.Unity;
using GameAnalyticsSDK;
using NorneFen.Util;
using PopStarArcade;
using Teldafen;
using Xunit;

public class ServicesTests : EngineTest
{
	static int coins { get { return ItemManager.instance.coinItem.itemCount; } }

	[Fact]
	public void CoinBundleSpendsCoinsAndWithTooFewTheShopStaysOpen()
	{
		LoadScene("Title");
		InventoryManager.instance.SetPlayerCoins(30);
		UIManager.instance.OpenDialog<UIDlgPurchaseCoin>(DialogType.PurchaseCoin);
		EngineHost.Frame();
		EngineHost.Click(GameObject.Find("Dialog(PurchaseCoin)(Clone)/HammerBundle"));
		Assert.Equal(10, coins);
		Assert.Equal(3, InventoryManager.instance.GetPlayerHammers());
		Assert.Null(Generic.topDialog);
		EngineHost.Frame();

		UIDlgPurchaseCoin shop = UIManager.instance.OpenDialog<UIDlgPurchaseCoin>(DialogType.PurchaseCoin);
		EngineHost.Frame();
		EngineHost.Click(GameObject.Find("Dialog(PurchaseCoin)(Clone)/ShuffleBundle"));
		Assert.Equal(10, coins);
		Assert.Equal(0, InventoryManager.instance.GetPlayerShuffles());
		Assert.Same(shop, Generic.topDialog);
	}

	[Fact]
	public void CoinPackIsGrantedOnlyWhenTheStorePaysWithAValidReceipt()
	{
		LoadScene("Title");
		EngineHost.Frame();
		PurchaseManager.instance.PurchaseItem("com.popstar2.psaitem.coin.2");
		EngineHost.Frame();
		Assert.Equal(0, coins);

		UnityPurchasing.PayNextPurchase();
		PurchaseManager.instance.PurchaseItem("com.popstar2.psaitem.coin.2");
		EngineHost.Frame();
		Assert.Equal(300, coins);
		Assert.Equal(300, PlayerPrefs.GetInt("Item/Coin"));
	}

	[Fact]
	public void ScreenEventReachesEveryAnalyticsService()
	{
		FB.sentEvents.Clear();
		Flurry.sentEvents.Clear();
		GameAnalytics.sentEvents.Clear();
		LoadScene("Title");
		Assert.Equal(new[] { "Screen_Title" }, FB.sentEvents);
		Assert.Equal(new[] { "Screen.Title" }, Flurry.sentEvents);
		Assert.Equal(new[] { "Title" }, GameAnalytics.sentEvents);
	}
}
