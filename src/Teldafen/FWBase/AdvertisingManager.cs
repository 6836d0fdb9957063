using NorneFen;
using Teldafen.Services;

namespace Teldafen.FWBase
{
	/// <summary>
	/// Plays a rewarded ad through the service stack and hands its result to the caller.
	/// </summary>
	public class AdvertisingManager : ManagerBase<AdvertisingManager>
	{
		public void PlayAdForCallback(PlayAdCallback callback)
		{
			TeldafenServiceStack.instance.sharedAdvertisements.PlayAd(true, callback);
		}
	}
}
