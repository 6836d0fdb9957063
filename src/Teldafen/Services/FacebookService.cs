/*
 * Wraps the Facebook Unity SDK as both an analytics and a social service. Setup starts FB.Init,
 * and onInitComplete moves the status to Initialized; until then every analytics call returns
 * without logging. Login either confirms or refreshes an existing token through
 * ReauthorizeAccessToken, or opens a read-permission login. It then fetches the user's profile and
 * friends before calling back. ReauthorizeAccessToken is also the gate for RequestUsersInfo and
 * ShareImage, and it is what sets the LoggedIn status. FacebookUser turns Graph API result
 * dictionaries into ISocialUser objects.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using Teldafen.Services;

namespace Teldafen.Services
{
    public class FacebookService : TeldafenService, IAnalyticsService, ISocialService
    {
        /// <summary>
        /// NotInitialized blocks analytics calls. LoggedIn together with a fetched _me makes
        /// isLoggedIn true.
        /// </summary>
        public enum Status { NotInitialized, Initialized, LoggedIn }
        /// <summary>
        /// With category "Menu" and action "Open", the event name is "Menu_Open".
        /// </summary>
        const string EVENT_FORMAT = "{0}_{1}";

        Status _currentStatus = Status.NotInitialized;
        /// <summary>
        /// Set only after the "me" request succeeds, and cleared by Logout. localUser returns it
        /// directly.
        /// </summary>
        FacebookUser _me;

        [Tooltip("The FacebookSettings Object")]
        public FacebookSettings facebookSettings;
        [Tooltip("Image to be used when app invite is sent")]
        public string appInviteImageURL;
        [Tooltip("The Read Permissions to request")]
        public List<string> readPermissions;
        [Tooltip("The temprorary user texture to use before the user icon textures are loaded")]
        public Texture2D tempUserTexture;

        public override bool Setup(GameObject hostGO)
        {
            // FB.Init runs only when base setup succeeds. The returned value comes from base.Setup
            // alone, because initialization completes later in onInitComplete.
            bool result = base.Setup(hostGO);
            if (result)
            {
                FB.Init(onInitComplete, onHideUnity);
            }
            return result;
        }

        void onInitComplete()
        {
            // If the SDK reports that it is not initialized, status stays NotInitialized and every
            // analytics call keeps returning early.
            if (FB.IsInitialized)
            {
                _currentStatus = Status.Initialized;

                // ActivateApp is called only on iOS and Android players.
                if (Application.platform == RuntimePlatform.IPhonePlayer ||
                    Application.platform == RuntimePlatform.Android)
                {
                    FB.ActivateApp();
                }
            }
        }

        void onHideUnity(bool isShowUnity)
        {

        }

        #region IAnalyticsService implementation

        public void LogEvent(string category, string action)
        {
            // Both Initialized and LoggedIn let events through. Only NotInitialized drops them,
            // and dropped events are not queued.
            if (_currentStatus == Status.NotInitialized)
            {
                return;
            }

            string eventVal = string.Format(EVENT_FORMAT, category, action);
            // The value to sum is 0, so the event carries only its name.
            FB.LogAppEvent(eventVal, 0);
        }

        public void LogEvent(string category, string action, string label)
        {
            if (_currentStatus == Status.NotInitialized)
            {
                return;
            }

            string eventVal = string.Format(EVENT_FORMAT, category, action);
            Dictionary<string, object> param = new Dictionary<string, object>();
            // The label travels as a single parameter named "Label".
            param.Add("Label", label);
            FB.LogAppEvent(eventVal, 0, param);
        }

        public void LogEvent(string category, string action, Dictionary<string, object> payload)
        {
            if (_currentStatus == Status.NotInitialized)
            {
                return;
            }

            string eventVal = string.Format(EVENT_FORMAT, category, action);
            // The caller's payload is passed on as it is, with no keys added.
            FB.LogAppEvent(eventVal, 0, payload);
        }

        public void LogInAppPurchase(string transactionID, string sku, string name, float price, string currencyCode, int quantity)
        {
            if (_currentStatus == Status.NotInitialized)
            {
                return;
            }

            // Price and currency go to LogPurchase as arguments. The other fields travel in the
            // parameter dictionary under fixed key names.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TransactionID", transactionID);
            param.Add("SKU", sku);
            param.Add("Name", name);
            param.Add("Quantity", quantity);
            FB.LogPurchase(price, currencyCode, param);
        }

        public void LogScreen(string identifier)
        {
            if (_currentStatus == Status.NotInitialized)
            {
                return;
            }

            // Screens become events named "Screen_" followed by the identifier.
            string eventVal = string.Format(EVENT_FORMAT, "Screen", identifier);
            FB.LogAppEvent(eventVal, 0);
        }

        #endregion

        #region ISocialService implementation

        public ISocialUser localUser { get { return _me; } }

        /// <summary>
        /// Both conditions are needed. ReauthorizeAccessToken can set LoggedIn while the profile
        /// request is still pending or after it failed, which leaves _me null.
        /// </summary>
        public bool isLoggedIn { get { return _currentStatus == Status.LoggedIn && _me != null; } }

        /// <summary>
        /// A logged-in status drops back to Initialized, and the user is forgotten.
        /// </summary>
        public void Logout()
        {
            FB.LogOut();
            _me = null;
            // Status only drops back from LoggedIn; NotInitialized stays as it is.
            if (_currentStatus == Status.LoggedIn)
                _currentStatus = Status.Initialized;
        }

        /// <summary>
        /// The callback runs once with the user on success, or with null and false on failure or
        /// cancel. An already logged-in status with a fetched user answers at once with that user.
        /// </summary>
        public void Login(LoginCallback callback)
        {
            // Answers synchronously, without any network call.
            if (isLoggedIn)
            {
                callback(this, _me, true);
                return;
            }

            Action getMyDetails = () =>
            {
                // Requests the id, the name and a 128 by 128 picture of the current user.
                FB.API("me?fields=id,name,picture.width(128).height(128)", HttpMethod.GET, meResult =>
                {
                    if (!meResult.Cancelled && string.IsNullOrEmpty(meResult.Error))
                    {
                        Debug.Log("Retrieved User Information");
                        // _me is set before friends are fetched, so isLoggedIn can already be true
                        // while the friend list is still empty.
                        _me = new FacebookUser((Dictionary<string, object>)meResult.ResultDictionary, tempUserTexture);
                        _me.UpdateFriends(tempUserTexture, success =>
                        {
                            // The success flag from UpdateFriends is ignored. The login is
                            // reported as successful even when the friend list could not be
                            // loaded.
                            callback(this, _me, true);
                        });
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(meResult.Error))
                        {
                            Debug.LogError(string.Format("Could not retrieve information about user. {0}", meResult.Error));
                        }
                        callback(this, null, false);
                    }
                });
            };

            // An existing token is checked or refreshed instead of showing the login dialog again.
            // ReauthorizeAccessToken sets LoggedIn itself on success.
            if (AccessToken.CurrentAccessToken != null)
            {
                ReauthorizeAccessToken(success =>
                {
                    if (success)
                    {
                        getMyDetails();
                    }
                    else
                    {
                        callback(this, null, false);
                    }
                });
            }
            else
            {
                FB.LogInWithReadPermissions(readPermissions, loginResult =>
                {
                    if (!loginResult.Cancelled && string.IsNullOrEmpty(loginResult.Error))
                    {
                        // Status is set before the profile is requested. If that request then
                        // fails, status stays LoggedIn with no _me, so isLoggedIn stays false.
                        _currentStatus = Status.LoggedIn;
                        Debug.Log("Facebook Login Success");
                        getMyDetails();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(loginResult.Error))
                        {
                            Debug.LogError(string.Format("Could not login to Facebook. {0}", loginResult.Error));
                        }
                        callback(this, null, false);
                    }
                });
            }
        }

        public void RequestUsersInfo(string[] userIDs, UsersCallback callback)
        {
            // The callback gets null when the token check fails or the request fails. Otherwise it
            // gets one FacebookUser per returned entry.
            ReauthorizeAccessToken(success =>
            {
                if (!success)
                {
                    callback(null);
                    return;
                }

                // An ids query returns one top-level entry per requested user, keyed by id, so
                // each value in ResultDictionary holds one user's fields.
                FB.API(string.Format("?ids={0}&fields=id,name,picture.width(128).height(128)", Utilities.ToCommaSeparateList(userIDs)), 
                 HttpMethod.GET, result =>
                {
                    if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
                    {
                        List<object> users = null;
                        try
                        {
                            users = new List<object>();
                            foreach (string key in result.ResultDictionary.Keys)
                            {
                                users.Add(result.ResultDictionary[key]);
                            }
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError(string.Format("FacebookService: Could not get users from data. {0}", ex.ToString()));
                        }

                        if (users != null)
                        {
                            // Array order follows the enumeration order of ResultDictionary, not
                            // the order of userIDs.
                            FacebookUser[] filteredUsers = new FacebookUser[users.Count];
                            for (int i = 0; i < filteredUsers.Length; i++)
                            {
                                FacebookUser user = new FacebookUser((Dictionary<string, object>)users[i], tempUserTexture);
                                filteredUsers[i] = user;
                            }
                            callback(filteredUsers);
                        }
                        else
                        {
                           callback(null);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(result.Error))
                        {
                            Debug.LogError(string.Format("FacebookService: Could not request users. {0}", result.Error));
                        }
                        callback(null);
                    }
                });
            });
        }

        public void AppInvite(System.Action<bool> callback)
        {
            // Unlike the other social calls, this one does not check the access token first. The
            // link uses the configured app id. The Uri constructor throws if appInviteImageURL is
            // null or not a valid URI.
            FB.Mobile.AppInvite(new Uri(string.Format("https://www.facebook.com/games/?app_id={0}", FacebookSettings.AppId)), 
                                new Uri(appInviteImageURL), result =>
            {
                callback(!result.Cancelled && string.IsNullOrEmpty(result.Error));
            });
        }

        public void ShareImage(Texture2D texture, string message, System.Action<bool> callback)
        {
            ReauthorizeAccessToken(success =>
            {
                if (!success)
                {
                    callback(false);
                    return;
                }

                Action shareImage = () =>
                {
                    // The texture is encoded only after the token check and any permission prompt.
                    // It must be readable, or EncodeToPNG fails.
                    byte[] tex = texture.EncodeToPNG();
                    WWWForm wwwForm = new WWWForm();
                    // The PNG is sent as a multipart field named "image" with a fixed file name,
                    // and the message goes as a separate field.
                    wwwForm.AddBinaryData("image", tex, "Testing.png");
                    wwwForm.AddField("message", message);
                    FB.API("me/photos", HttpMethod.POST, result =>
                    {
                        if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
                        {
                            callback(true);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(result.Error))
                            {
                                Debug.LogError(string.Format("FacebookService: Share Image Error. {0}", result.Error));
                            }
                            callback(false);
                        }
                    }, wwwForm);
                };

                // Permissions come from the token that ReauthorizeAccessToken has just confirmed,
                // so a current token exists at this point.
                List<string> permissions = (List<string>)AccessToken.CurrentAccessToken.Permissions;
                if (permissions.Contains("publish_actions"))
                {
                    shareImage();
                }
                else
                {
                    // If publish permission is missing, a second login asks for it, and the upload
                    // runs only if that login succeeds.
                    FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" }, loginResult =>
                    {
                        if (!loginResult.Cancelled && string.IsNullOrEmpty(loginResult.Error))
                        {
                            shareImage();
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(loginResult.Error))
                            {
                                Debug.LogError(string.Format("FacebookService: Permissions Error. {0}", loginResult.Error));
                            }
                            callback(false);
                        }
                    });
                }
            });
        }

        #endregion

        /// <summary>
        /// A token expiring later than now counts as valid without a network call; otherwise a
        /// refresh is attempted. A failed refresh drops status back to Initialized. Without a current
        /// token the callback gets false.
        /// </summary>
        void ReauthorizeAccessToken(System.Action<bool> callback)
        {
            var token = AccessToken.CurrentAccessToken;

            if (token == null)
            {
                callback(false);
                return;
            }

            // Both times are compared in UTC, so the device time zone does not affect the check. A
            // token that expires an hour from now passes at once.
            if (DateTime.Compare(token.ExpirationTime.ToUniversalTime(), System.DateTime.UtcNow) > 0)
            {
                _currentStatus = Status.LoggedIn;
                callback(true);
                return;
            }

            FB.Mobile.RefreshCurrentAccessToken(result =>
            {
                if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
                {
                    _currentStatus = Status.LoggedIn;
                    callback(true);
                }
                else
                {
                    if (!string.IsNullOrEmpty(result.Error))
                    {
                        Debug.LogError(string.Format("FacebookService: Failed to refresh Access Token. {0}", result.Error));
                    }
                    _currentStatus = Status.Initialized;
                    callback(false);
                }
            });
        }

    }

    class FacebookUser : ISocialUser
    {

        /// <summary>
        /// Each field is read only if its key exists, so a missing id or name leaves that property
        /// null. The icon URL is read from the path picture, then data, then url.
        /// </summary>
        public FacebookUser(Dictionary<string, object> result, Texture2D tempUserTexture)
        {
            if (result.ContainsKey("id"))
            {
                userID = (string)result["id"];
            }

            if (result.ContainsKey("name"))
            {
                name = (string)result["name"];
            }

            if (result.ContainsKey("picture"))
            { 
                string iconURL = null;

                try
                {
                    // A picture entry that does not have this nested shape is logged and leaves
                    // icon null.
                    var picture = (Dictionary<string, object>)result["picture"];
                    var dataDictionary = (Dictionary<string, object>)picture["data"];
                    iconURL = (string)dataDictionary["url"];
                }
                catch (Exception)
                {
                    Debug.LogError("Picture data does not match known format");
                }

                if (iconURL != null)
                {
                    // The icon is obtained from ImageLoader, which is given the URL together with
                    // tempUserTexture.
                    icon = Teldafen.Utility.ImageLoader.instance.LoadImage(iconURL, tempUserTexture);
                }
            }

            // friends starts as an empty array rather than null, and UpdateFriends replaces it.
            friends = new FacebookUser[0];
        }

        #region ISocialUser implementation

        public string userID { get; private set; }

        public string name { get; private set; }

        public ISocialUser[] friends { get; private set; }

        public Texture2D icon { get; private set; }
        #endregion

        public void UpdateFriends(Texture2D tempUserTexture, System.Action<bool> callback)
        {
            // A null placeholder falls back to Unity's built-in black texture before the friends
            // are built.
            if (tempUserTexture == null)
            {
                tempUserTexture = Texture2D.blackTexture;
            }

            // Relies on userID having been set from the "id" field. The request path is the user's
            // id followed by /friends.
            FB.API(string.Format("{0}/friends?fields=id,name,picture.width(128).height(128)", userID), HttpMethod.GET, friendResult =>
            {

                if (!friendResult.Cancelled && string.IsNullOrEmpty(friendResult.Error))
                {
                    Debug.Log("Retrieved Friends Successfully");
                    List<object> friendUsers = null;
                    try
                    {
                        // The friends result holds its list under "data". A missing key or a
                        // different type is logged and leaves friends unchanged.
                        friendUsers = (List<object>)friendResult.ResultDictionary["data"];
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(string.Format("Could not get friends from data. {0}", ex.ToString()));
                    }

                    if (friendUsers != null)
                    {
                        friends = new FacebookUser[friendUsers.Count];
                        for (int i = 0; i < friends.Length; i++)
                        {
                            // Friends are built with their own empty friend arrays; UpdateFriends
                            // is not called on them.
                            FacebookUser friend = new FacebookUser((Dictionary<string, object>)friendUsers[i], tempUserTexture);
                            friends[i] = friend;
                        }
                    }
                    // Reports true whenever the request itself succeeded, even if the list could
                    // not be read.
                    callback(true);
                }
                else
                {
                    if (!string.IsNullOrEmpty(friendResult.Error))
                    {
                        Debug.LogError(string.Format("Error retrieving friends {0}", friendResult.Error));
                    }
                    callback(false);
                }
            });
        }
        
    }
}
