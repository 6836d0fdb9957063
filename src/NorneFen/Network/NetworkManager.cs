/*
 * Owns the selected ClientApi and the login status, and keeps two registries shared by all packet
 * handlers: requests not yet accepted, by packetId, and handlers, by response packet type. LogIn
 * enters LoggingIn and asks the client to log in, and OnLoggedIn moves to LoadingInfo, where self
 * data and friend data are requested together. LoggedIn is entered only after both come back OK,
 * in either order, and the first failure enters LoadInfoFailed. SendRequest registers a request
 * and passes it to the client. Responses from NewResponsePacket reach OnReceive, which lets the
 * handler take them, fires the request's delegates and unregisters the request once accepted.
 */
namespace NorneFen.Network
{
    using NorneFen.SNS;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class NetworkManager : ManagerLogic<NetworkManager, ClientStatus>
    {
        /// <summary>
        /// Requests sent and not yet accepted, keyed by packetId; SendRequest refuses an id already
        /// present.
        /// </summary>
        private Dictionary<int, _RequestPacketBase> mRequestPackets = new Dictionary<int, _RequestPacketBase>();
        /// <summary>
        /// One handler per response packet type; NewResponsePacket looks handlers up here.
        /// </summary>
        private Dictionary<int, PacketHandlerBase> mPacketHandlers = new Dictionary<int, PacketHandlerBase>();
        /// <summary>
        /// Last issued packet id.
        /// </summary>
        private int mPacketCount;
        public EventDelegates0 onChangedClientType = new EventDelegates0();
        public ClientApi[] apis = new ClientApi[0];
        /// <summary>
        /// Index into apis of the active client, -1 for none; api maps any out-of-range value to
        /// null.
        /// </summary>
        protected int mSelectedApi = -1;
        private PHSelfData mPHSelfData;
        private PHUploadSelfData mPHUploadSelfData;
        private PHDeleteSelfData mPHDeleteSelfData;
        private PHFriendData mPHFriendData;
        private PHLogCount mPHLogCount;
        private bool mLoadedSelfData;
        private bool mLoadedFriendData;
        private ErrorCode mErrorCode;
        private string mErrorString = string.Empty;
        /// <summary>
        /// Key in self data under which mail send times are stored; see LoadMailInfos.
        /// </summary>
        public string keyMailInfos = "mailSendInfos";

        protected override void Awake()
        {
            base.Awake();
            this.mPHSelfData = new PHSelfData();
            this.mPHUploadSelfData = new PHUploadSelfData();
            this.mPHDeleteSelfData = new PHDeleteSelfData();
            this.mPHFriendData = new PHFriendData();
            this.mPHLogCount = new PHLogCount();
            // Each assigned entry is enabled only if it is the selected one, so with mSelectedApi
            // at its initial -1 every client starts disabled until clientType is set. Unity's bool
            // conversion skips null or destroyed entries.
            for (int i = 0; i < this.apis.Length; i++)
            {
                if (apis[i])
                {
                    apis[i].enabled = this.mSelectedApi == i;
                }
            }
        }

        public string clientType {
            get {
                return this.api ? api.clientType : string.Empty;
            }
            // Switching client type logs out of the current client first, then enables only the
            // matching entry of apis; without one, no client stays selected.
            set {
                if (this.api && this.api.clientType == value)
                {
                    return;
                }
                if (this.api && (this.status != ClientStatus.None))
                {
                    this.LogOut();
                    this.EnterStatus(ClientStatus.None);
                }
                this.mSelectedApi = -1;
                // If several entries share the wanted clientType, all of them are enabled and the
                // last one becomes the selected index.
                for (int i = 0; i < this.apis.Length; i++)
                {
                    if (this.apis[i].clientType == value)
                    {
                        this.mSelectedApi = i;
                        this.apis[i].enabled = true;
                    }
                    else
                    {
                        this.apis[i].enabled = false;
                    }
                }
                UpdateData();
                this.onChangedClientType.Invoke();
            }
        }

        [DataObservable]
        public bool isDummy
        {
            get
            {
                // With no client selected the manager counts as dummy.
                return this.api ? api.isDummy : true;
            }
        }

        public ClientApi api
        {
            get
            {
                return ((this.mSelectedApi < 0) || (this.mSelectedApi >= this.apis.Length)) ? null : this.apis[this.mSelectedApi];
            }
        }

        public int packetCount
        {
            get
            {
                return this.mPacketCount;
            }
        }

        public int newPacketId
        {
            get
            {
                // Pre-increment: the first call returns 1 and the next returns 2, after which
                // packetCount reads 2.
                return ++this.mPacketCount;
            }
        }

        public ErrorCode errorCode
        {
            get
            {
                return this.mErrorCode;
            }
        }

        public string errorString
        {
            get
            {
                return this.mErrorString;
            }
        }

        protected override void Start()
        {
            base.Start();
            this.EnterLogic();
        }

        public override ClientStatus GetNextStatus(ClientStatus status)
        {
            return status;
        }

        public void LogIn()
        {
            // The flags are cleared before entering LoggingIn, so this login waits for fresh self
            // and friend data instead of reusing results from an earlier one.
            this.mLoadedSelfData = false;
            this.mLoadedFriendData = false;
            this.EnterStatus(ClientStatus.LoggingIn);
            this.api.LogIn();
        }

        public void LogOut()
        {
            this.EnterStatus(ClientStatus.LoggingOut);
            this.api.LogOut();
        }

        public void OnLoggedIn()
        {
            this.EnterStatus(ClientStatus.LoadingInfo);
        }

        public void OnLoggedOut()
        {
            this.mLoadedSelfData = false;
            this.mLoadedFriendData = false;
            this.EnterStatus(ClientStatus.None);
        }

        public void OnLoginFailed()
        {
            this.EnterStatus(ClientStatus.LoginFailed);
        }

        protected virtual void OnEnterNone()
        {
        }

        /// <summary>
        /// When the client sets ignoreDownload, login finishes without fetching anything; otherwise
        /// both requests go out at once and their callbacks decide the next status.
        /// </summary>
        protected virtual void OnEnterLoadingInfo()
        {
            if (this.api.ignoreDownload)
            {
                this.EnterStatus(ClientStatus.LoggedIn);
            }
            else
            {
                this.mPHSelfData.RequestSelfData(string.Empty, new Action<SelfDataRequest, SelfDataResponse>(this.OnResponseSelfData));
                this.mPHFriendData.RequestFriendData(SNSManager.instance.GetFriendIds(true), string.Empty, new Action<FriendDataRequest, FriendDataResponse>(this.OnResponseFriendData));
            }
        }

        /// <summary>
        /// Each callback records its error and sets its own flag, and whichever OK response arrives
        /// second enters LoggedIn. A failure enters LoadInfoFailed only if the status is not
        /// already there, so a second failure does not enter it again. errorCode and errorString
        /// end up holding whichever response came last.
        /// </summary>
        private void OnResponseSelfData(SelfDataRequest request, SelfDataResponse response)
        {
            this.mErrorCode = response.errorCode;
            this.mErrorString = response.errorString;
            if (response.errorCode == ErrorCode.OK)
            {
                this.mLoadedSelfData = true;
                // Mail times are restored before LoggedIn can be entered, whichever response
                // arrives first.
                this.LoadMailInfos();
                if (this.mLoadedFriendData)
                {
                    this.EnterStatus(ClientStatus.LoggedIn);
                }
            }
            else if (this.status != ClientStatus.LoadInfoFailed)
            {
                this.EnterStatus(ClientStatus.LoadInfoFailed);
            }
        }

        /// <summary>
        /// Puts back on each friend when a mail of each content type was last sent to them, as the self
        /// data keeps it under keyMailInfos: {friend id: {content type: UTC time}}.
        /// </summary>
        private void LoadMailInfos()
        {
            DataStorageValue infos;
            if (!this.mPHSelfData.selfData.TryGetValue(this.keyMailInfos, out infos))
            {
                return;
            }
            // rawData is parsed as a JSON object; anything else leaves every friend untouched.
            var friends = MiniJSON.Json.Deserialize(infos.rawData) as Dictionary<string, object>;
            if (friends == null)
            {
                return;
            }
            foreach (var friendInfos in friends)
            {
                // Ids that GetFriend does not resolve, and values that are not objects, are
                // skipped.
                SNSUser friend = SNSManager.instance.GetFriend(friendInfos.Key);
                var times = friendInfos.Value as Dictionary<string, object>;
                if (friend == null || times == null)
                {
                    continue;
                }
                foreach (var time in times)
                {
                    // Times are read with the invariant culture and converted to UTC. A value
                    // DateTime.Parse cannot read throws out of this method, and so out of
                    // OnResponseSelfData before it can enter LoggedIn.
                    friend.SetMailSentTime(time.Key, DateTime.Parse(Convert.ToString(time.Value), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal));
                }
            }
        }

        /// <summary>
        /// Mirror of OnResponseSelfData for friend data, without restoring mail times.
        /// </summary>
        private void OnResponseFriendData(FriendDataRequest request, FriendDataResponse response)
        {
            this.mErrorCode = response.errorCode;
            this.mErrorString = response.errorString;
            if (response.errorCode == ErrorCode.OK)
            {
                this.mLoadedFriendData = true;
                if (this.mLoadedSelfData)
                {
                    this.EnterStatus(ClientStatus.LoggedIn);
                }
            }
            else if (this.status != ClientStatus.LoadInfoFailed)
            {
                this.EnterStatus(ClientStatus.LoadInfoFailed);
            }
        }

        protected virtual void OnEnterLoginFailed()
        {
        }

        protected virtual void OnEnterLoggedIn()
        {
        }

        // packet
        public _RequestPacketBase GetRequest(int packetId)
        {
            _RequestPacketBase request;
            // Returns null for ids never sent or already accepted and removed.
            return this.mRequestPackets.TryGetValue(packetId, out request) ? request : null;
        }

        /// <summary>
        /// Returns null when no handler is registered for the type. With a request, the response
        /// and request are linked both ways, so repeated replies to one request gather in
        /// request.responses.
        /// </summary>
        public _ResponsePacketBase NewResponsePacket(int responsePacketType, _RequestPacketBase request)
        {
            PacketHandlerBase handler;
            if (!this.mPacketHandlers.TryGetValue(responsePacketType, out handler))
            {
                return null;
            }
            _ResponsePacketBase response = handler.NewResponse();
            if (request != null)
            {
                response.request = request;
                request.responses.Add(response);
            }
            return response;
        }

        /// <summary>
        /// A response that carries an error only fires its delegates and returns false, leaving the
        /// request registered. Otherwise the handler decides acceptance, and the delegates fire
        /// whether or not it accepted. The request is unregistered only when it was accepted and
        /// errorCode is still OK after the handler ran. Any exception counts as not accepted.
        /// </summary>
        public bool OnReceive(_ResponsePacketBase response)
        {
            bool accepted = false;
            try
            {
                this.mErrorCode = response.errorCode;
                this.mErrorString = response.errorString;
                if (response.errorCode != ErrorCode.OK)
                {
                    response.InvokeDelegates();
                    return accepted;
                }
                accepted = response.handler.ReceiveResponse(response);
                response.InvokeDelegates();
                if (accepted && (response.errorCode == ErrorCode.OK))
                {
                    this.RemoveRequest(response.packetId);
                }
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
                accepted = false;
            }
            return accepted;
        }

        public void RegisterPacketHandler(PacketHandlerBase handler)
        {
            try
            {
                // Dictionary.Add throws on a second handler for the same response type; the
                // exception is logged and the first handler stays registered.
                this.mPacketHandlers.Add(handler.responsePacketType, handler);
            }
            catch (Exception exception)
            {
                Logger.LogError("NetworkManager.RegisterPacketHandler() exception : already added PacketType '" + handler.responsePacketType.ToString() + "' !!!");
                Logger.LogException(exception);
            }
        }

        public void RemoveRequest(int packetId)
        {
            this.mRequestPackets.Remove(packetId);
        }

        /// <summary>
        /// Without a client, or when it throws, delegates fire at once with NOAPI; a reused packetId
        /// is logged and the request is not sent.
        /// </summary>
        public void SendRequest(_RequestPacketBase packet)
        {
            if (!this.api)
            {
                packet.InvokeDelegates(ErrorCode.NOAPI, "NetworkManager is not ready");
            }
            else
            {
                try
                {
                    // The request is registered before the client sees it. Dictionary.Add throws
                    // on an id already present, and then the request is neither sent nor are its
                    // delegates invoked.
                    this.mRequestPackets.Add(packet.packetId, packet);
                }
                catch (Exception exception)
                {
                    Logger.LogError("NetworkManager.SendRequest() exception : already added PacketId '" + packet.packetId.ToString() + "' !!!");
                    Logger.LogException(exception);
                    return;
                }
                try
                {
                    this.api.SendRequest(packet);
                }
                catch (Exception exception)
                {
                    Logger.LogError("NetworkManager.SendRequest() exception : packet type '" + packet.packetId.ToString() + "' !!!");
                    Logger.LogException(exception);
                    // If the client throws, the request is unregistered again so its id can be
                    // reused, and the caller gets NOAPI with the exception message.
                    this.RemoveRequest(packet.packetId);
                    packet.InvokeDelegates(ErrorCode.NOAPI, exception.Message);
                }
            }
        }

        public void RefreshClientApis()
        {
            // Replaces the array with the ClientApi components on this object and its children;
            // mSelectedApi is not reset, so the selected index now points into the new array.
            apis = GetComponentsInChildren<ClientApi>();
        }
    }
}
