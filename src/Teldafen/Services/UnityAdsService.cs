/*
 * Adapts the Unity Ads SDK to the advertisement service interface. Rewarded requests use the
 * rewardedVideo placement and other requests use the SDK default. PlayAd shows an ad with
 * HandleShowResult as its callback. That callback reports finished, skipped or failed outcomes to
 * the shared advertisements object on TeldafenServiceStack.instance. Setup does no work and always
 * returns true.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace Teldafen.Services
{
  public class UnityAdsService : TeldafenService, IAdvertisementService
  {
    static string LOGTAG;
    
    public override bool Setup(GameObject hostGO)
    {
      return true;
    }

    public bool IsInitialized()
    {
      return Advertisement.isInitialized;
    }

    public void CacheAd()
    {
      //Unity manages the cache
    }

    public bool IsAdReady(bool rewarded)
    {      
      return rewarded ? Advertisement.IsReady("rewardedVideo") : Advertisement.IsReady();
    }

    public void PlayAd(bool rewarded)
    {
      LogEvent(LogType.Log, "UnityAdService:PlayAd");

      var options = new ShowOptions { resultCallback = HandleShowResult };
      // A rewarded ad is shown only when its placement is ready. Otherwise a warning is logged and
      // no callback runs, so no ad result is reported.
      if (rewarded)
      {
          if (Advertisement.IsReady("rewardedVideo"))
          {
          Advertisement.Show("rewardedVideo", options);
          }
          else
          {
          LogEvent(LogType.Warning, string.Format("Ads not ready for zone '{0}'", "rewardedVideo"));
          }
      }
      else
      {
        // Non-rewarded ads skip the readiness check, and the null placement id targets the default
        // placement.
        Advertisement.Show(null, options);
      }
    }

    public string AdvertiserName
    {
      get
      {
        return "UNITY_ADS";
      }
    }

    public string AdvertiserId
    {
      get
      {
        return Advertisement.gameId;
      }
    }

    public bool WaitingOnCached()
    {
      // Checks only the default placement, not rewardedVideo.
      return Advertisement.IsReady();
    }
    
    public bool IsAnyVisible()
    {
      return Advertisement.isShowing;
    }
    
    /// <summary>
    /// Runs after a shown ad ends and maps each ShowResult to the matching AdResultEnum value.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
      LogEvent(LogType.Log, "HandleShowResult");

      switch (result)
      {
          case ShowResult.Finished:
            TeldafenServiceStack.instance.sharedAdvertisements.LogAdResult(AdResultEnum.FINISHED);
            break;
          case ShowResult.Skipped:
            TeldafenServiceStack.instance.sharedAdvertisements.LogAdResult(AdResultEnum.SKIPPED);
            break;
          case ShowResult.Failed:
            TeldafenServiceStack.instance.sharedAdvertisements.LogAdResult(AdResultEnum.FAILURE);
            break;
          }
    }
  }
}
