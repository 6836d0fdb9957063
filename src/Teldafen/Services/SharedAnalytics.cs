/*
 * Fans each analytics call out to every analytics service of a service stack. Services present at
 * construction are collected then, and services the stack later reports as initialized are
 * appended through the onServiceInitialized handler. Each logging method walks the list from last
 * to first, so services receive calls in reverse order of collection. With an empty list, nothing
 * is logged.
 */
using UnityEngine;
using Teldafen.Services;
using System.Collections.Generic;

namespace Teldafen.Services
{
    public class SharedAnalytics
    {
        private List<IAnalyticsService> _analyticsServices;
        private TeldafenServiceStack _serviceStack;

        public SharedAnalytics(TeldafenServiceStack serviceStack)
        {
            _serviceStack = serviceStack;
            _analyticsServices = new List<IAnalyticsService>();

            foreach (TeldafenService service in serviceStack.services)
            {
                if (service is IAnalyticsService)
                    _analyticsServices.Add((IAnalyticsService)service);
            }

            _serviceStack.onServiceInitialized += Handle_OnServiceInitialize;
        }

        ~SharedAnalytics()
        {
            _serviceStack = null;
            _analyticsServices.Clear();
            _analyticsServices = null;
        }

        private void Handle_OnServiceInitialize(TeldafenService service)
        {
            // There is no duplicate check, so a service collected at construction and reported
            // again receives each call twice.
            if (service is IAnalyticsService)
                _analyticsServices.Add((IAnalyticsService)service);
        }

        public void LogEvent(string category, string action)
        {
            for (int i = _analyticsServices.Count - 1; i > -1; --i)
            {
                _analyticsServices[i].LogEvent(category, action);
            }
        }

        public void LogEvent(string category, string action, string label)
        {
            for (int i = _analyticsServices.Count - 1; i > -1; --i)
            {
                _analyticsServices[i].LogEvent(category, action, label);
            }
        }

        public void LogEvent(string category, string action, Dictionary<string, object> payload)
        {
            for (int i = _analyticsServices.Count - 1; i > -1; --i)
            {
                _analyticsServices[i].LogEvent(category, action, payload);
            }
        }

        /// <summary>
        /// quantity defaults to 1 and is passed unchanged to every service.
        /// </summary>
        public void LogInAppPurchase(string transactionID, string sku, string name, float price, string currencyCode, int quantity = 1)
        {
            for (int i = _analyticsServices.Count - 1; i > -1; --i)
            {
                _analyticsServices[i].LogInAppPurchase(transactionID, sku, name, price, currencyCode, quantity);
            }
        }

        public void LogScreen(string identifier)
        {
            for (int i = _analyticsServices.Count - 1; i > -1; --i)
            {
                _analyticsServices[i].LogScreen(identifier);
            }
        }
    }
}
