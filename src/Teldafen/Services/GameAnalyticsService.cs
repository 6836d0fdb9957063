/*
 * Forwards analytics calls to the GameAnalytics SDK. Setup clones the assigned SDK prefab under
 * the host object and reports failure when none is assigned. Category, action, label and screen
 * identifiers are each cut to sixteen characters and joined with colons into design event ids.
 * Purchases become business events priced in whole cents.
 */
using UnityEngine;
using GameAnalyticsSDK;
using System.Collections.Generic;

namespace Teldafen.Services
{
  public class GameAnalyticsService : TeldafenService, IAnalyticsService
  {
    public GameAnalytics gameAnalyticsPrefab;
    /// <summary>
    /// Sent as the cart type of every business event that LogInAppPurchase sends.
    /// </summary>
    public string IAPCartType = "Default";  //Funnel that the player has come through, Default is Casual.

    public override bool Setup(GameObject hostGO)
    {
      // The base result is kept and set to false only when the prefab is missing, so a base
      // failure still reaches the caller.
      bool baseService = base.Setup(hostGO);
      if (gameAnalyticsPrefab != null)
      {
        GameObject gameAnalyticsPrefabObj = Object.Instantiate(gameAnalyticsPrefab.gameObject);
        // Parenting the clone under hostGO places it in the host's hierarchy.
        gameAnalyticsPrefabObj.transform.SetParent(hostGO.transform);
      }
      else
      {
        baseService = false;
        Debug.LogError("GameAnalyticsService failed to initialize. gameAnalyticsPrefab is null");
      }

      return baseService;
    }

    public void LogEvent(string category, string action)
    {
      GameAnalytics.NewDesignEvent(string.Format("{0}:{1}", Truncate(category), Truncate(action)));
    }

    public void LogEvent(string category, string action, Dictionary<string, object> payload)
    {
      // The payload is dropped, so the event is the same as the one the two-argument overload
      // sends.
      Debug.LogWarning("Analytics event payload is not supported by GameAnalyticsService");

      GameAnalytics.NewDesignEvent(string.Format("{0}:{1}", Truncate(category), Truncate(action)));
    }

    public void LogEvent(string category, string action, string label)
    {
      GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", Truncate(category), Truncate(action), Truncate(label)));
    }

    /// <summary>
    /// Price is converted to cents by rounding: 4.99f * 100 is about 498.99997, which Math.Round
    /// turns into 499.
    /// </summary>
    public void LogInAppPurchase(string transactionID, string sku, string name, float price, string currencyCode, int quantity)
    {
      // https://deploy.gameanalytics.com/docs/api-v1/methods/event/design-events.html#design-events-format
      // https://deploy.gameanalytics.com/docs/api-v1/methods/event/business-events.html
      //        	currency: example USD, gems or gold
      //        	amount: in cents
      //        	‘Item Type’:  Good or bundle
      //        	‘Item ID’:  Item/package name
      //        	Cart type: (Optional) Store  or funnel that the player has come through 

      GameAnalytics.NewBusinessEvent(currencyCode, (int)System.Math.Round(price * 100), name, sku, IAPCartType);
    }

    public void LogScreen(string identifier)
    {
      GameAnalytics.NewDesignEvent(Truncate(identifier));
    }

    /// <summary>
    /// Keeps the first 16 characters, so "LevelCompletedHard" (18 characters) becomes
    /// "LevelCompletedHa". A null str reaches .Length and throws.
    /// </summary>
    private string Truncate(string str)
    {
      if (str.Length <= 16)
      {
        return str;
      }
      else
      {
        return str.Substring(0, 16);
      }
    }
    
  }
}
