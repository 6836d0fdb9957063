/*
 * Adapts a Unity social platform profile to ISocialUser. Id, name and image are read straight from
 * the wrapped profile on every access. Friends are wrapped once in the constructor, and only when
 * the profile is a local user; for any other profile friends stays null.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Teldafen.Services
{
    public class UnitySocialUser : ISocialUser
    {
        IUserProfile _userProfile;
        ISocialUser[] _friends;

        public UnitySocialUser(IUserProfile userprofile)
        {
            _userProfile = userprofile;

            if (userprofile is ILocalUser)
            {
                ILocalUser localUser = userprofile as ILocalUser;
                int friendsCount = localUser.friends.Length;
                _friends = new ISocialUser[friendsCount];

                for (int i = 0; i < friendsCount; i++)
                {
                    // The array is a snapshot taken here, so later changes to localUser.friends
                    // are not reflected.
                    _friends[i] = new UnitySocialUser(localUser.friends[i]);
                }
            }

        }

        #region ISocialUser implementation
        public string userID { get { return _userProfile.id; } }
        public string name { get { return _userProfile.userName; } }
        public Texture2D icon { get { return _userProfile.image; } }
        public ISocialUser[] friends { get { return _friends; } }
        #endregion

    }
}
