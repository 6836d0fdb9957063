/*
 * Sends analytics events to the Flurry SDK. Setup creates a GameObject that carries a Flurry
 * component, logs the app version and starts a session with both platform keys. It returns true
 * whatever base.Setup returned. Every logging method goes through the stored component, so Setup
 * must run first. Event names join category and action with ConcatStr, while purchases and screens
 * use their own prefixes.
 */
using UnityEngine;
using Teldafen.Services;
using FlurrySDK;
using System.Collections.Generic;

namespace Teldafen.Services
{
    public class FlurryAnalyticsService : TeldafenService, IAnalyticsService
    {
        public string iOS_Key;
        public string Android_Key;

        /// <summary>
        /// With the default prefixes, a purchase of sku "gems_100" is logged as "IAP.gems_100", and
        /// a screen "Shop" is logged as "Screen.Shop".
        /// </summary>
        public string IAPPrefix = "IAP.";
        public string ScreenPrefix = "Screen.";

        public string ConcatStr = "_";

        private Flurry _flurryInstance;

        public FlurryAnalyticsService()
        {
        }

        public override bool Setup(GameObject hostGO)
        {
            base.Setup(hostGO);

            GameObject go = new GameObject("Flurry", new System.Type[] { typeof(Flurry) });
            _flurryInstance = go.GetComponent<Flurry>();

            // The check looks at Android_Key alone, and the warning is logged on every platform
            // when that key is empty.
            if (string.IsNullOrEmpty(Android_Key)) { Debug.LogWarning("Flurry SDK has no API key for this platform (Android)!"); }

            _flurryInstance.LogAppVersion(Application.version);

            _flurryInstance.StartSession(iOS_Key, Android_Key);

            return true;
        }

        #region IAnalyticsService implementation

        public void LogEvent(string category, string action)
        {
            _flurryInstance.LogEvent(category + ConcatStr + action);
        }

        public void LogEvent(string category, string action, Dictionary<string, object> payload)
        {
            Dictionary<string, string> convertedPayload = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> pair in payload)
            {
                // Values are converted with ToString, so every payload value must be non-null.
                convertedPayload.Add(pair.Key, pair.Value.ToString());
            }

            _flurryInstance.LogEvent(category + ConcatStr + action, convertedPayload);
        }

        public void LogEvent(string category, string action, string label)
        {
            // Unlike the other overloads, the category alone is the event name and action becomes
            // the parameter key. For example, ("Menu", "Open", "Settings") logs event "Menu" with
            // Open = Settings.
            _flurryInstance.LogEvent(category, new Dictionary<string, string>()
            {
                { action, label }
            });
        }

        public void LogInAppPurchase(string transactionID, string sku, string name, float price, string currencyCode, int quantity)
        {
            // transactionID is not sent. Price and quantity are converted with ToString, which
            // follows the current culture.
            Dictionary<string, string> payLoad = new Dictionary<string, string>()
            {
                { "sku", sku },
                { "name", name },
                { "price", price.ToString() },
                { "currencyCode", currencyCode },
                { "quantity", quantity.ToString() }
            };
            _flurryInstance.LogEvent(IAPPrefix + sku, payLoad);
        }

        public void LogScreen(string identifier)
        {
            _flurryInstance.LogEvent(ScreenPrefix + identifier);
        }

        #endregion
    }
}
