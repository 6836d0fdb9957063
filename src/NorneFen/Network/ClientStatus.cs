/*
 * NetworkManager's status steps, with separate failures for login and info loading.
 */
namespace NorneFen.Network
{
    public enum ClientStatus
    {
        None,
        LoggingIn,
        LoginFailed,
        LoadingInfo,
        LoadInfoFailed,
        LoggedIn,
        LoggingOut,
    }
}
