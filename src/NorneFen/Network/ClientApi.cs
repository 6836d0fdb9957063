/*
 * Sends requests to a game server in batches (ClientNVP), or answers them locally without a server
 * (ClientQQ, ClientTest). In ClientNVP, SendRequest wraps each request's data in a header
 * dictionary and QueuePacket adds it as a PacketUnit to a Packet. Update polls the queue every
 * frame and starts ProcessSendPacket for each packet that is new or due for a resend. That
 * coroutine posts the packet's JSON array and hands the reply to OnSendResult, which matches reply
 * entries to units by PacketId and removes each unit once it is accepted. The isProcessing flag
 * shared by these steps keeps a packet in flight from being changed or sent again.
 */
namespace NorneFen.Network
{
    using NorneFen.Util;
    using MiniJSON;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class ClientNVP : ClientApi
    {
        public const string TAG_SENDPACKET = "ClientNVP.ProcessSendPacket";
        public const string TAG_RECEIVEPACKET = "ClientNVP.ReceivePacket";
        /// <summary>
        /// Packets in send order; only the last one can take new units, and only while it is not in
        /// flight and holds fewer than maxUnitsInPacket units.
        /// </summary>
        private List<Packet> mSendQueue = new List<Packet>();
        /// <summary>
        /// Sent as SessionId in every header; LogOut sets it back to 0.
        /// </summary>
        private int mSessionId;
        private WWW mWWW;
        /// <summary>
        /// Seconds a sent packet waits, counted from sentTime, before CheckPacket lets it be sent
        /// again.
        /// </summary>
        public float packetDelay = 10f;
        /// <summary>
        /// Cap on units per batch; QueuePacket opens a new Packet once the last one holds this
        /// many.
        /// </summary>
        public int maxUnitsInPacket = 10;
        /// <summary>
        /// Seconds ProcessSendPacket tolerates an unchanged download progress before it gives up
        /// with no response.
        /// </summary>
        public float responseThreshold = 5f;
        /// <summary>
        /// Read once when the component is constructed, so later changes to GameConfig.gameUrl do
        /// not reach this client.
        /// </summary>
        private string serverURL = GameConfig.gameUrl;

        protected virtual void Awake()
        {
        }

        protected void ClearPackets()
        {
            // Pending requests are discarded here without their delegates being invoked.
            this.mSendQueue.Clear();
        }

        /// <summary>
        /// Decides whether a packet that is not in flight should be sent now. A sentTime of 0 means
        /// it has never gone out or has gained a unit since, so it is sent at once. Otherwise
        /// expired units are failed and removed first; if none remain, drop is set so Update
        /// removes the packet. If units remain, the packet is resent once packetDelay has passed:
        /// sent at 12 s with a delay of 10, it goes again on the first frame at or after 22 s.
        /// </summary>
        private bool CheckPacket(Packet packet, out bool drop)
        {
            drop = false;
            if (packet.sentTime == 0f)
            {
                return true;
            }
            for (int i = 0; i < packet.packetUnits.Count; i++)
            {
                if (packet.packetUnits[i].IsExpired())
                {
                    Logger.LogWarning("ClientNVP.Update() warning : packet dropped '" + packet.packetUnits[i].request.packetType.ToString() + "'");
                    packet.packetUnits[i].request.InvokeDelegates();
                    // The post-decrement removes the current unit and steps i back, so the next
                    // pass reads the unit that slid into this index.
                    this.RemovePacketUnit(packet.packetUnits[i--]);
                }
            }
            if (packet.packetUnits.Count == 0)
            {
                drop = true;
                return false;
            }
            if ((Time.time - packet.sentTime) < this.packetDelay)
            {
                return false;
            }
            return true;
        }

        protected PacketUnit MakePacketUnit(Dictionary<string, object> json)
        {
            // queueTime records when the unit was made; QueuePacket fills in packet and request.
            return new PacketUnit { json = json, queueTime = Time.time };
        }

        /// <summary>
        /// check and remove expired packet and send packet after delay
        /// </summary>
        protected virtual void Update()
        {
            if (this.mSendQueue.Count != 0)
            {
                for (int i = 0; i < this.mSendQueue.Count; i++)
                {
                    // Packets in flight are skipped. ProcessSendPacket sets isProcessing before
                    // its first yield, and Unity runs a started coroutine up to that yield at
                    // once, so later frames do not start the same packet again.
                    if (!this.mSendQueue[i].isProcessing)
                    {
                        bool drop;
                        if (!this.CheckPacket(this.mSendQueue[i], out drop))
                        {
                            if (drop)
                            {
                                // RemoveAt with i-- keeps the loop on the packet that moves into
                                // this index.
                                this.mSendQueue.RemoveAt(i--);
                            }
                        }
                        else
                        {
                            base.StartCoroutine(this.ProcessSendPacket(this.mSendQueue[i]));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starting a session discards anything still queued, then reports success straight away;
        /// no server call is made to log in.
        /// </summary>
        public override void LogIn()
        {
            this.ClearPackets();
            base.OnLoggedIn();
        }

        public override void LogOut()
        {
            this.mSessionId = 0;
            this.ClearPackets();
            base.OnLoggedOut();
        }

        /// <summary>
        /// Builds the header that every unit carries; SendRequest then writes the request's own
        /// data into this same dictionary.
        /// </summary>
        protected Dictionary<string, object> PreparePacket(int packetType, int packetId)
        {
            var packetDictionary = new Dictionary<string, object>();
            packetDictionary["Type"] = packetType;
            packetDictionary["PacketId"] = packetId;
            packetDictionary["SNS"] = ManagerLogic<NorneFen.SNS.SNSManager, NorneFen.SNS.Status>.instance.snsType;
            packetDictionary["GameName"] = mGameName;
            packetDictionary["UserId"] = ManagerLogic<NorneFen.SNS.SNSManager, NorneFen.SNS.Status>.instance.selfId;
            packetDictionary["SessionId"] = mSessionId;
            return packetDictionary;
        }

        /// <summary>
        /// Appends the unit to the last packet unless that packet is in flight or full, in which
        /// case a new packet is opened. With maxUnitsInPacket 10, an eleventh request queued before
        /// the first batch goes out starts a second packet. Adding a unit resets sentTime to 0, so
        /// the next Update sends the packet at once even if it was waiting out packetDelay for a
        /// resend. SetDirty makes json rebuild with the new unit.
        /// </summary>
        protected virtual PacketUnit QueuePacket(Dictionary<string,object> json,_RequestPacketBase request)
        {
            PacketUnit packetUnit = MakePacketUnit(json);
            Packet packet = null;
            if (this.mSendQueue.Count > 0)
            {
                packet = this.mSendQueue[this.mSendQueue.Count - 1];
                if (packet.isProcessing || (packet.packetUnits.Count >= this.maxUnitsInPacket))
                {
                    packet = null;
                }
            }
            if (packet == null)
            {
                packet = new Packet {
                    queueTime = Time.time
                };
                this.mSendQueue.Add(packet);
            }
            packetUnit.packet = packet;
            packetUnit.request = request;
            packet.sentTime = 0f;
            packet.packetUnits.Add(packetUnit);
            // Dictionary.Add throws if this packet already has a unit with the same packetId;
            // SendRequest catches and logs that exception.
            packet.packetUnitDict.Add(packetUnit.request.packetId, packetUnit);
            packet.sentCount = 0;
            packet.SetDirty();
            return packetUnit;
        }

        protected void RemovePacket(Packet packet)
        {
            this.mSendQueue.Remove(packet);
        }

        /// <summary>
        /// Keeps the list and the id lookup in step and marks json for rebuild, so a resend carries
        /// only the units still pending.
        /// </summary>
        protected void RemovePacketUnit(PacketUnit packetUnit)
        {
            packetUnit.packet.packetUnits.Remove(packetUnit);
            packetUnit.packet.packetUnitDict.Remove(packetUnit.request.packetId);
            packetUnit.packet.SetDirty();
        }

        /// <summary>
        /// Any failure while building or queueing is logged and swallowed here, so
        /// NetworkManager.SendRequest's catch never sees it and no delegates are invoked for it.
        /// </summary>
        public override void SendRequest(_RequestPacketBase request)
        {
            try
            {
                var preparePacket = PreparePacket(request.packetType, request.packetId);
                MiniJSON.Converter.SerializeClass(preparePacket, request.packetDataBase);
                QueuePacket(preparePacket, request);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Runs one send of a packet as a coroutine. It marks the packet in flight, stamps sentTime
        /// and counts one more attempt on every unit, which is the count IsExpired checks. It then
        /// posts json as the form field Packet and waits frame by frame. Afterwards responseError
        /// and responseText are filled and OnSendResult runs; isProcessing is cleared last, so
        /// Update can consider the packet again.
        /// </summary>
        protected virtual IEnumerator ProcessSendPacket(Packet packet)
        {
            PerfTimer.Reset(TAG_SENDPACKET);
            PerfTimer.Start(TAG_SENDPACKET);
            _Debug.Log("ClientNVP.ProcessSendPacket() : " + packet.json);
            packet.isProcessing = true;
            packet.sentTime = Time.time;
            foreach (PacketUnit unit in packet.packetUnits)
            {
                unit.sentCount++;
            }
            packet.form = new WWWForm();
            packet.form.AddField("Packet", packet.json);
            packet.www = new WWW(this.serverURL, packet.form);
            PerfTimer.AddItem("Prepare", TAG_SENDPACKET);
            
            // elapsed measures how long progress has stood still, not the total time, because any
            // change in progress resets it. With responseThreshold 5, a transfer stuck at the same
            // progress for 5 s of frame time is abandoned, however long it ran before.
            float elapsed = 0f;
            float progress = 0f;
            while (true)
            {
                yield return null;
                if (packet.www.isDone)
                {
                    break;
                }
                if (progress == packet.www.progress)
                {
                    elapsed += Time.deltaTime;
                    if (elapsed >= this.responseThreshold)
                    {
                        break;
                    }
                }
                else
                {
                    elapsed = 0f;
                }
                progress = packet.www.progress;
            }
            PerfTimer.AddItem("Send/Receive", TAG_SENDPACKET, false, false);
            try
            {
                // Three outcomes: the watchdog abandoned the transfer (WWW's error, or No Response
                // when there is none), the transfer finished with an error, or it finished with
                // text.
                if (!packet.www.isDone)
                {
                    packet.responseError = string.IsNullOrEmpty(packet.www.error) ? "No Response" : packet.www.error;
                    packet.responseText = string.Empty;
                }
                else if (!string.IsNullOrEmpty(packet.www.error))
                {
                    packet.responseError = packet.www.error;
                    packet.responseText = string.Empty;
                }
                else
                {
                    packet.responseError = string.Empty;
                    packet.responseText = packet.www.text;
                }
                // A resend creates a new WWW, so the finished one is no longer referenced by the
                // packet.
                packet.www = null;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            PerfTimer.AddItem("FetchResult", TAG_SENDPACKET);
            try
            {
                this.OnSendResult(packet);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            PerfTimer.AddItem("OnSendResult", TAG_SENDPACKET);
            packet.isProcessing = false;
            PerfTimer.Stop(TAG_SENDPACKET);
        }

        /// <summary>
        /// On a transport error the packet stays queued with all its units, so Update resends it
        /// after packetDelay until its units expire. On success the reply is parsed. When
        /// OnReceive(packet) returns true, every unit still in the packet fails with NORESPONSE and
        /// the packet is removed. Otherwise the packet stays queued: accepted units are already
        /// gone, an emptied packet is dropped by CheckPacket on a later frame, and any unit left
        /// over is resent after packetDelay.
        /// </summary>
        protected virtual void OnSendResult(Packet packet)
        {
            PerfTimer.Reset(TAG_RECEIVEPACKET);
            PerfTimer.Start(TAG_RECEIVEPACKET);
            try
            {
                if (string.IsNullOrEmpty(packet.responseError))
                {
                    _Debug.Log("ClientNVP.OnSendResult() ok returned : " + packet.responseText);
                    packet.serverOKCount++;
                    if (this.OnReceive(packet) && (packet.queueTime != 0f))
                    {
                        foreach (PacketUnit unit in packet.packetUnits)
                        {
                            _Debug.LogWarning("ClientNVP.OnSendResult() warning : packet unit is not empty '" + unit.request.packetId.ToString() + "' !!!");
                            unit.request.InvokeDelegates(ErrorCode.NORESPONSE, "No Response");
                        }
                        this.RemovePacket(packet);
                    }
                    PerfTimer.AddItem("OnReceive", TAG_RECEIVEPACKET);
                }
                else
                {
                    Logger.LogWarning("ClientNVP.OnSendResult() warning : error returned - " + packet.responseError);
                    packet.serverErrorCount++;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("ClientNVP.OnSendResult() exception !!!");
                Logger.LogException(ex);
            }
            PerfTimer.AddItem("End", TAG_RECEIVEPACKET);
        }

        /// <summary>
        /// The reply must be a JSON array of objects; text that is not an array returns false. flag
        /// starts true and turns false on any element that is not an object or any element that
        /// OnReceive(packet, dictionary) accepts. So it stays true only when nothing was accepted,
        /// an empty array included. For example, one accepted entry and one rejected entry give
        /// false, leaving the rejected unit queued.
        /// </summary>
        private bool OnReceive(Packet packet)
        {
            bool flag = true;
            string responseText = packet.responseText;
            _Debug.Log("OnReceive:" + responseText);
            List<object> list = Json.Deserialize(responseText) as List<object>;
            if (list == null)
            {
                _Debug.LogError("ClientNVP.OnReceive() error : can't parse packet '" + packet.responseText + "' !!!");
                return false;
            }
            PerfTimer.AddItem("Deserialize", TAG_RECEIVEPACKET);
            for (int i = 0; i < list.Count; i++)
            {
                Dictionary<string, object> dictionary = list[i] as Dictionary<string, object>;
                if (dictionary == null)
                {
                    flag = false;
                }
                else if (this.OnReceive(packet, dictionary))
                {
                    flag = false;
                }
            }
            PerfTimer.AddItem("OnReceiveJson", TAG_RECEIVEPACKET);
            return flag;
        }

        /// <summary>
        /// Matches one reply object to a unit of this packet by PacketId and builds the response
        /// from the reply's Type, not the request's type, then fills it from the same object. Any
        /// Result other than OK marks the response as a server error before it is passed on. The
        /// unit leaves the packet only if ClientApi's OnReceive(response) accepts it, so a rejected
        /// unit stays to be resent or to expire.
        /// </summary>
        private bool OnReceive(Packet packet, Dictionary<string, object> data)
        {
            bool accepted = false;
            int packetId = 0;
            int packetType = 0;
            string result = string.Empty;
            PacketUnit unit = null;
            try
            {
                if ((!MiniJSON.Util.ParseInt(data, "PacketId", ref packetId) || !MiniJSON.Util.ParseInt(data, "Type", ref packetType)) || !MiniJSON.Util.ParseString(data, "Result", ref result))
                {
                    _Debug.LogError("ClientNVP.OnReceive() error : can't parse packet '" + Json.Serialize(data) + "' !!!");
                    return false;
                }
                if (!packet.packetUnitDict.TryGetValue(packetId, out unit))
                {
                    _Debug.LogError("ClientNVP.OnReceive() error : can't find PacketUnit '" + Json.Serialize(data) + "' ," + packetId.ToString() + " !!!");
                    return false;
                }
                _ResponsePacketBase response = NewResponsePacket(packetType, unit.request);
                if (response == null)
                {
                    _Debug.LogError("ClientNVP.OnReceive() error : NewResponsePacket() failed '" + Json.Serialize(data) + "' ," + packetType.ToString() + " !!!");
                    return false;
                }
                MiniJSON.Converter.DeserializeClass(data, response.packetDataBase);
                if (result != "OK")
                {
                    response.errorCode = ErrorCode.SERVER;
                    response.errorString = (result == null) ? "<null>" : result;
                }
                accepted = this.OnReceive(response);
            }
            catch (Exception exception)
            {
                // An exception from parsing or from the handler leaves accepted false, so the unit
                // is kept.
                _Debug.LogException(exception);
            }
            if (accepted && (unit != null))
            {
                this.RemovePacketUnit(unit);
            }
            return accepted;
        }

        /// <summary>
        /// NetworkManager's clientType setter matches this string to select this client.
        /// </summary>
        public override string clientType
        {
            get
            {
                return "NorneFen_NVP";
            }
        }

        /// <summary>
        /// One queued request inside a batch; sentCount is kept per unit, so a unit added to a
        /// packet later starts its own count.
        /// </summary>
        public class PacketUnit
        {
            public Packet packet;
            public _RequestPacketBase request;
            public float queueTime;
            public int sentCount;
            /// <summary>
            /// The header-plus-data dictionary that becomes this unit's element of the batch array.
            /// </summary>
            public Dictionary<string, object> json;
            public object arg;

            /// <summary>
            /// A maxSendCount of zero or less, or no handler, means the unit never expires by send
            /// count.
            /// </summary>
            public bool IsExpired()
            {
                if ((this.request.handler != null) && (this.request.handler.maxSendCount > 0) && (this.sentCount >= this.request.handler.maxSendCount))
                {
                    Logger.LogError("XXXXXX: TimeOut");
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// A batch sent as one HTTP post. packetUnits keeps send order for the JSON array, and
        /// packetUnitDict finds a unit by packetId when a reply arrives. serverOKCount and
        /// serverErrorCount tally sends that came back without and with a transport error.
        /// </summary>
        public class Packet
        {
            public WWW www;
            public WWWForm form = new WWWForm();
            public string responseError;
            public string responseText;
            public List<PacketUnit> packetUnits = new List<PacketUnit>();
            public Dictionary<int, PacketUnit> packetUnitDict = new Dictionary<int, PacketUnit>();
            public float queueTime;
            public float sentTime;
            public int sentCount;
            public bool isProcessing;
            private bool mIsDirty;
            private string mJson;
            public int serverOKCount;
            public int serverErrorCount;

            /// <summary>
            /// Serialized lazily: after SetDirty, the next read rebuilds mJson from the current
            /// units, so several QueuePacket calls in one frame cost one serialization.
            /// </summary>
            public string json
            {
                get
                {
                    if (this.mIsDirty)
                    {
                        this.UpdateJson();
                    }
                    return this.mJson;
                }
            }

            public void UpdateJson()
            {
                List<object> list = new List<object>();
                foreach (PacketUnit unit in this.packetUnits)
                {
                    list.Add(unit.json);
                }
                this.mJson = Json.Serialize(list);
                this.mIsDirty = false;
            }

            public void SetDirty()
            {
                this.mIsDirty = true;
            }
        }
    }

    /// <summary>
    /// Answers every request locally: after a random wait of 0.1 to 1 second, it passes a fresh
    /// response built by NewResponsePacket to OnReceive.
    /// </summary>
    public class ClientQQ : ClientApi
    {
        public override string clientType
        {
            get
            {
                return "QQ";
            }
        }

        public override void LogIn()
        {
            // Login succeeds immediately without contacting any server.
            base.OnLoggedIn();
        }

        public override void LogOut()
        {
            base.OnLoggedOut();
        }

        private IEnumerator ProcessResponse(_RequestPacketBase request)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 1f));
            // Without a handler, the response type is taken as packetType + 1, the pairing every
            // handler in this code uses, such as 0x35 answered by 0x36.
            _ResponsePacketBase response = NewResponsePacket(request.handler != null ? request.handler.responsePacketType : request.packetType + 1, request);
            OnReceive(response);
        }

        public override void SendRequest(_RequestPacketBase request)
        {
            base.StartCoroutine(this.ProcessResponse(request));
        }
    }

    /// <summary>
    /// Same local reply as ClientQQ; only clientType differs.
    /// </summary>
    public class ClientTest : ClientApi
    {
        public override string clientType
        {
            get
            {
                return "Test";
            }
        }

        public override void LogIn()
        {
            base.OnLoggedIn();
        }

        public override void LogOut()
        {
            base.OnLoggedOut();
        }

        private IEnumerator ProcessResponse(_RequestPacketBase request)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 1f));
            _ResponsePacketBase response = NewResponsePacket(request.handler != null ? request.handler.responsePacketType : request.packetType + 1, request);
            OnReceive(response);
        }

        public override void SendRequest(_RequestPacketBase request)
        {
            base.StartCoroutine(this.ProcessResponse(request));
        }
    }
}
