/*
 * An analytics sink: events by category and action, optionally with a label or payload dictionary,
 * plus purchases and screen views.
 */
using System.Collections.Generic;

namespace Teldafen.Services
{
	public interface IAnalyticsService
	{
		void LogEvent(string category, string action);
		void LogEvent(string category, string action, string label);
		void LogEvent(string category, string action, Dictionary<string, object> payload);
		void LogInAppPurchase(string transactionID, string sku, string name, float price, string currencyCode, int quantity);
		void LogScreen(string identifier);
	}
}
