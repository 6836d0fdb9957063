/*
 * Keeps a list of the service stack's advertisement services and forwards ad calls to one chosen
 * provider. The list is filled from the stack at construction and grows when the stack reports
 * newly initialized services; the first service found becomes the default. PlayAd stores the
 * caller's callback, and LogAdResult later logs the result and hands it to that callback. The
 * provider can be changed round-robin, at random, by name or by instance. All logging passes
 * through a bit mask of LogType values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Teldafen.Services;

namespace Teldafen.Services
{
    /// <summary>
    /// Routes ad calls to one current provider picked from the stack's advertisement services. Calls
    /// other than PlayAd, CacheAd and IsAdReady dereference currentProvider without a null check, so
    /// they throw while no provider is present.
    /// </summary>
    public class SharedAdvertisements
    {
        private List<IAdvertisementService> _adServices;
        private TeldafenServiceStack _serviceStack;
        private PlayAdCallback _mPlayAdCallback;

        private float lastAdCacheTime;
        /// <summary>
        /// Sets the minimum number of game-time seconds between cache requests. lastAdCacheTime
        /// starts at 0, so no cache request goes out in the first five seconds: CacheAd at
        /// Time.time 3 returns without caching.
        /// </summary>
        private float RECACHE_TIME = 5f;

        /// <summary>
        /// Each enabled LogType is the bit 1 &lt;&lt; value. In Unity's enum, Error is 0 and
        /// Warning is 2, so a mask of 5 lets errors and warnings through.
        /// </summary>
        private LogType _loggingMask;
        private int maxFailedCacheAttemptsPerProvider = 4;

        public List<IAdvertisementService> mServices { get { return _adServices; } }
        public IAdvertisementService currentProvider { get; private set; }

        public SharedAdvertisements(TeldafenServiceStack serviceStack, LogType loggingMask)
        {
            _loggingMask = loggingMask;

            _serviceStack = serviceStack;
            _adServices = new List<IAdvertisementService>();

            foreach (TeldafenService service in serviceStack.services)
            {
                if (service is IAdvertisementService)
                    _adServices.Add((IAdvertisementService)service);
            }
            LogEvent(LogType.Log, string.Format("SharedAdvertisements:Added {0} Services", _adServices.Count.ToString()));

            //default provider
            if (_adServices.Count > 0)
                currentProvider = _adServices[0];

            // Services that initialize later are added by this handler. It does not check for
            // duplicates, so a service found at construction and later reported again is listed
            // twice.
            _serviceStack.onServiceInitialized += _serviceStack_onServiceInitialized;
        }

        ~SharedAdvertisements()
        {
            _serviceStack = null;
            _adServices.Clear();
            _adServices = null;
        }

        public bool IsInitialized()
        {
            return currentProvider.IsInitialized();
        }

        public void CacheAd(bool rewarded)
        {
            // Nothing is requested when an ad is already ready. Otherwise the request still passes
            // through the throttle in CacheVideo.
            if (currentProvider != null && !IsAdReady(rewarded))
                CacheVideo();
        }

        public bool IsAdReady(bool rewarded)
        {
            return currentProvider != null && currentProvider.IsAdReady(rewarded);
        }

        public void PlayAd(bool rewarded, PlayAdCallback playAdCallback)
        {
            LogEvent(LogType.Log, "SharedAdvertisements:PlayAd");
            if (currentProvider == null)
            {
                LogEvent(LogType.Warning, "Current Ad Provider is Null!");
                return;
            }
            // While an ad is showing, the request is dropped without a warning and the callback is
            // not stored, so it is never called for this request.
            if (!IsAnyVisible())
            {
                // The callback stays stored after it runs, so later results reach it again until
                // another PlayAd replaces it.
                _mPlayAdCallback = playAdCallback;
                currentProvider.PlayAd(rewarded);
            }
        }

        public string AdvertiserName() { return currentProvider.AdvertiserName; }
        public string AdvertiserId() { return currentProvider.AdvertiserId; }
        public bool WaitingOnCached() { return currentProvider.WaitingOnCached(); }
        public bool IsAnyVisible() { return currentProvider.IsAnyVisible(); }

        public string GetProviderName(IAdvertisementService service)
        {
            // Matches by reference, scanning from the end. An unlisted service logs a warning and
            // returns an empty string.
            for (int i = _adServices.Count - 1; i > -1; --i)
            {
                if (_adServices[i] == service)
                    return _adServices[i].AdvertiserName;
            }
            LogEvent(LogType.Warning, "!!! No Matching Service Found");
            return string.Empty;
        }

        public string GetProviderId(IAdvertisementService service)
        {
            for (int i = _adServices.Count - 1; i > -1; --i)
            {
                if (_adServices[i] == service)
                    return _adServices[i].AdvertiserId;
            }
            LogEvent(LogType.Warning, "!!! No Matching Service Found");
            return string.Empty;
        }

        public bool GetProviderActive(IAdvertisementService service)
        {
            // Returns the service's own IsInitialized, or false when the service is not listed.
            for (int i = _adServices.Count - 1; i > -1; --i)
            {
                if (_adServices[i] == service)
                    return _adServices[i].IsInitialized();
            }
            LogEvent(LogType.Warning, "!!! No Matching Service Found");
            return false;
        }

        public void LogInitialized()
        {
            for (int i = _adServices.Count - 1; i > -1; --i)
            {
                // Logged at Warning level for every listed service, whether it is initialized or
                // not.
                LogEvent(LogType.Warning, string.Format("SharedAdvertisements initialized {0}", _adServices[i].AdvertiserName));
            }
        }

        public void LogAdResult(AdResultEnum result)
        {
            switch (result)
            {
                case AdResultEnum.FINISHED:
                    LogEvent(LogType.Log,"TELDAFEN: The ad was successfully shown.");
                    break;
                case AdResultEnum.SKIPPED:
                    LogEvent(LogType.Log,"TELDAFEN: The ad was skipped before reaching the end.");
                    break;
                case AdResultEnum.FAILURE:
                    LogEvent(LogType.Log,"TELDAFEN: The ad failed to be shown.");
                    break;
            }

            // The result is logged above even when no callback is stored.
            if (_mPlayAdCallback == null)
            {
                LogEvent(LogType.Warning, "_mPlayAdCallback is NULL - Please use the overridden method 'PlayAd(bool rewarded, PlayAdCallback _playAdCallback)'");
                return;
            }

            _mPlayAdCallback(result);
        }

        public void SetNextAdProvider()
        {
            // Round-robin: with three services and the current one at index 2, (2 + 1) % 3 selects
            // index 0. With no current provider, IndexOf gives -1 and index 0 is chosen. An empty
            // list makes the modulo divide by zero.
            int index = (_adServices.IndexOf(currentProvider) + 1) % _adServices.Count;
            currentProvider = _adServices[index];
        }

        public void SetRandomAdProvider()
        {
            // The int overload of Range excludes its upper bound, so any index from 0 to Count - 1
            // can be picked. An empty list makes the indexing throw.
            int index = UnityEngine.Random.Range(0, _adServices.Count);
            currentProvider = _adServices[index];
        }

        public void SetCurrentProvider(string name)
        {
            // The search runs from the end, so with duplicate names the last match wins. No match
            // leaves the provider unchanged.
            for (int i = _adServices.Count - 1; i > -1; --i)
            {
                if (_adServices[i].AdvertiserName.Equals(name))
                {
                    currentProvider = _adServices[i];
                    break;
                }
            }
        }

        public void SetCurrentProvider(IAdvertisementService service)
        {
            // Services not already in the list are ignored.
            if (_adServices.Contains(service))
                currentProvider = service;
        }

        /// <summary>
        /// Throttles cache requests to one per RECACHE_TIME seconds of game time. For example, a
        /// cache at 12 s blocks further requests until 17 s. The clock does not reset on level load.
        /// </summary>
        private void CacheVideo()
        {
            float timeSinceLastCache = UnityEngine.Time.time - lastAdCacheTime;
            // A provider still waiting on an earlier cache also blocks the request, and that skip
            // does not move lastAdCacheTime.
            if (currentProvider.WaitingOnCached() || timeSinceLastCache < RECACHE_TIME)
                return;
            lastAdCacheTime = Time.time;

            currentProvider.CacheAd();
        }

        private void _serviceStack_onServiceInitialized(TeldafenService service)
        {
            if (service is IAdvertisementService)
            {
                _adServices.Add((IAdvertisementService)service);
                // Only fills an empty provider slot; an existing choice is kept.
                if (currentProvider == null)
                  currentProvider = (IAdvertisementService)service;
            }
        }

        protected void LogEvent(LogType logType, string message)
        {
            int mask = 1 << (int)logType;

            if (((int)_loggingMask & mask) != 0)
            {
                // Assert and Exception messages can pass the mask but print nothing here.
                // Exceptions are logged through the Exception overload instead.
                switch (logType)
                {
                    case LogType.Assert:
                        break;
                    case LogType.Log:
                        Debug.Log(message);
                        break;
                    case LogType.Warning:
                        Debug.LogWarning(message);
                        break;
                    case LogType.Exception:
                        break;
                    case LogType.Error:
                        Debug.LogError(message);
                        break;
                    default:
                        break;
                }
            }
        }
        
        protected void LogEvent(Exception exception)
        {
            int mask = 1 << (int)LogType.Exception;

            if (((int)_loggingMask & mask) != 0)
            {
                Debug.LogException(exception);
            }
        }
    }
}
