namespace Teldafen.Services
{
	/// <summary>
	/// An ad provider; it reports each shown ad's result to the stack's sharedAdvertisements.
	/// </summary>
	public interface IAdvertisementService
	{
		bool IsInitialized();
		void CacheAd();
		bool IsAdReady(bool rewarded);
		void PlayAd(bool rewarded);
		string AdvertiserName { get; }
		string AdvertiserId { get; }
		bool WaitingOnCached();
		bool IsAnyVisible();
	}
}
