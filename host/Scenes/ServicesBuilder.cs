/*
 * Builds the Title scene's service and shop objects in two steps that must run in order:
 * BuildStack creates the service stack and returns its in-app purchase service, and BuildManagers
 * takes that service and fills its product list while it builds the coin packs. Item puts every
 * GameItem on one shared "ItemManager" object, and the ItemManager component is added only after
 * all of them. Pack ties each coin pack to the store product it registers, so the store and the
 * purchase manager share the same product objects. SocialDialog builds the sign-in dialog from
 * UIRootBuilder helpers: one child for the logged-out state and one for the logged-in state.
 */
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;
using Teldafen;
using Teldafen.FWBase;
using Teldafen.Services;
using PopStarArcade;

// The Title scene's services, kept across scene loads: the Teldafen service stack with its service assets (first, so
// that it is there before anything logs analytics), then the ad manager, the game's items, inventory, coin shop and
// the coin packs sold in the store; and the Facebook sign-in dialog the lobby opens.
public static class ServicesBuilder
{
	public static UnityInAppPurchaseService BuildStack()
	{
		GameObject stackObject = new GameObject("TeldafenServiceStack");
		TeldafenServiceStack stack = stackObject.AddComponent<TeldafenServiceStack>();
		GameObject analyticsPrefab = new GameObject("GameAnalytics");
		analyticsPrefab.transform.parent = stackObject.transform;
		// The child is made inactive before the GameAnalytics component is added, so that
		// component does not wake here; the service only keeps a reference to it.
		analyticsPrefab.SetActive(false);
		GameAnalyticsService gameAnalytics = ScriptableObject.CreateInstance<GameAnalyticsService>();
		gameAnalytics.gameAnalyticsPrefab = analyticsPrefab.AddComponent<GameAnalytics>();
		UnityInAppPurchaseService store = ScriptableObject.CreateInstance<UnityInAppPurchaseService>();
		// This list starts empty; each Pack call in BuildManagers adds one product to it.
		store.products = new List<PurchaseItem>();
		stack.serviceAssets.AddRange(new TeldafenService[] { ScriptableObject.CreateInstance<FacebookService>(),
			ScriptableObject.CreateInstance<FlurryAnalyticsService>(), gameAnalytics, ScriptableObject.CreateInstance<UnityAdsService>(), store,
			ScriptableObject.CreateInstance<UnitySocialService>() });
		return store;
	}

	public static void BuildManagers(UnityInAppPurchaseService store)
	{
		new GameObject("AdvertisingManager").AddComponent<AdvertisingManager>();

		GameObject items = new GameObject("ItemManager");
		Item(items, 1, "Shuffle", ItemType.Game, GameItemFunction.Shuffle);
		Item(items, 2, "Hammer", ItemType.Game, GameItemFunction.Hammer).needCell = true;
		Item(items, 3, "Paint", ItemType.Game, GameItemFunction.Paint).needCell = true;
		Item(items, 10, "Coin", ItemType.Coin, GameItemFunction.None).shopSmallIconName = "Item_Icon_Coin_S";
		// Only the heart gets a maxCount (5) and, like the coin, a small shop icon name.
		GameItem heart = Item(items, 11, "Heart", ItemType.Heart, GameItemFunction.None);
		heart.maxCount = 5;
		heart.shopSmallIconName = "Item_Icon_Heart_S";
		// Retry, Save and Resurrect carry a coin cost (30, 10 and 30).
		Item(items, 12, "Retry", ItemType.Retry, GameItemFunction.None).coins = 30;
		Item(items, 13, "Save", ItemType.Save, GameItemFunction.None).coins = 10;
		Item(items, 14, "Resurrect", ItemType.Resurrect, GameItemFunction.None).coins = 30;
		// Added after the GameItem components it sits beside on this object.
		items.AddComponent<PopStarArcade.ItemManager>();
		new GameObject("InventoryManager").AddComponent<InventoryManager>();

		PowerupManager shop = new GameObject("PowerupManager").AddComponent<PowerupManager>();
		// Each single-tool bundle gives 3 of that tool for 20 coins, and the retry bundle gives 1
		// retry for 30. The value bundle gives 2 of each tool plus 1 retry for 60.
		shop.shuffleBundle = new PowerupManager.Bundle { price = 20, shuffles = 3 };
		shop.hammerBundle = new PowerupManager.Bundle { price = 20, hammers = 3 };
		shop.brushBundle = new PowerupManager.Bundle { price = 20, brushes = 3 };
		shop.retryBundle = new PowerupManager.Bundle { price = 30, retries = 1 };
		shop.valueBundle = new PowerupManager.Bundle { price = 60, shuffles = 2, hammers = 2, brushes = 2, retries = 1 };

		PurchaseManager purchases = new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
		// The packs give 100, 300 and 700 coins. They are appended to store.products in the same
		// order as in mProductList.
		purchases.mProductList = new[] { Pack(store, "com.popstar2.psaitem.coin.1", 100), Pack(store, "com.popstar2.psaitem.coin.2", 300),
			Pack(store, "com.popstar2.psaitem.coin.3", 700) };
	}

	// Logged out: Login. Logged in: the user's name and picture, Logout. Close.
	public static UISocialDialog SocialDialog(Transform prefabs)
	{
		UISocialDialog dialog = UIRootBuilder.Dialog<UISocialDialog>(prefabs, "Dialog(Social)");
		dialog.loggedOutState = UIRootBuilder.Child(dialog.transform, "LoggedOut");
		UIRootBuilder.Button(dialog.loggedOutState.transform, "Login", dialog.Login);
		dialog.loggedInState = UIRootBuilder.Child(dialog.transform, "LoggedIn");
		dialog.labelName = UIRootBuilder.Label(dialog.loggedInState.transform, "Name");
		dialog.texturePicture = UIRootBuilder.Child(dialog.loggedInState.transform, "Picture").AddComponent<UITexture>();
		UIRootBuilder.Button(dialog.loggedInState.transform, "Logout", dialog.Logout);
		UIRootBuilder.Button(dialog.transform, "Close", dialog.CloseDialog);
		return dialog;
	}

	static GameItem Item(GameObject items, int id, string name, ItemType type, GameItemFunction function)
	{
		GameItem item = items.AddComponent<GameItem>();
		// The template's serialized guid, the same on every start (a mail names its item by it).
		typeof(NorneFen.ItemTemplate).GetField("mGuid", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(item, "item" + id);
		item.itemId = id;
		item.itemName = name;
		item.itemType = type;
		item.itemFunction = function;
		return item;
	}

	// A coin pack and the store product it is sold as.
	static PurchaseManager.CoinPurchase Pack(UnityInAppPurchaseService store, string id, int coins)
	{
		// Consumable, so the same pack can be bought again.
		PurchaseItem product = new PurchaseItem { id = id, type = PurchaseItem.IAPTypeEnum.CONSUMABLE };
		store.products.Add(product);
		// purchaseItem is the very object added to store.products, not a copy.
		return new PurchaseManager.CoinPurchase { purchaseID = id, coinAmount = coins, purchaseItem = product };
	}
}
