using System;
using System.Text;
using System.Reflection;

using NorneFen;
using NorneFen.Data;
using NorneFen.SNS;

using UnityEngine;

public class Statistics<T>
{
    /// <summary>
    /// 統計資料
    /// </summary>
    public T StatisticsData;

    /// <summary>
    /// 月幣購買1, 點數購買2, 公會儲值3, 禮物4, 公會扣款5, 分享6, 玩家儲值7, 贊助8, 廣播9, 問候10, 祝賀11, 買場地12, 打賞13, 遺物14, 購買道具15, 道具使用16, 道具獲得17, 購買上坐台18,
    /// </summary>
    public int Type;

    /// <summary>
    /// 封包編號
    /// 未知為0, 月幣購買1, 點數購買2, 公會儲值3, 禮物4, 公會扣款5, 分享6, 玩家儲值7, 贊助8, 廣播9, 問候10, 祝賀11, 買場地12, 打賞13, 遺物14, 購買道具15, 道具使用16, 道具獲得17, 購買上坐台18,
    /// </summary>
    public int PacketId;

    /// <summary>
    /// SNS類型
    /// </summary>
    public string SNS;

    /// <summary>
    /// 遊戲名
    /// </summary>
    public string GameName;

    /// <summary>
    /// OpenId
    /// </summary>
    public string UserId;

    /// <summary>
    /// 場次資訊編號
    /// </summary>
    public int SessionId;

    /// <summary>
    /// 簽名檔 類型(Type), 包編號(PacketId), SNS類型(SNS), 遊戲名(GameName), 使用者帳號(UserId),
    /// 場次編號(SessionId), 統計時戳(TimeStamp), 包內容緊接在一起, 再結合GameConfig.mStaticKeySrc, 進行MD5運算後的16進位字
    /// </summary>
    public string Sig;

    // 時戳, 4byte 亂數
    public int TimeStamp;

    private StringBuilder strBuilder = new StringBuilder();


    public Statistics(T data, int type, int packetId, string openId)
    {
        StatisticsData = data;
        Type = type;
        PacketId = packetId;
        SNS = NorneFen.ManagerLogic<SNSManager, Status>.instance.snsType;
        GameName = ManagerBase<AppManager>.instance.appName;
        UserId = openId;
        SessionId = 0;
        // A random value in [0, int.MaxValue), not a clock reading, so equal payloads still get
        // different signatures.
        TimeStamp = UnityEngine.Random.Range(0, int.MaxValue);

        System.Type dataInfo = typeof(T);
        PropertyInfo[] dataProperties =  dataInfo.GetProperties(BindingFlags.Public | BindingFlags.Instance);
        foreach (PropertyInfo property in dataProperties)
        {
            Debug.Log(property.GetValue(data, null));
            // Only public instance properties go into the signature; fields do not. A null value
            // appends nothing.
            strBuilder.Append(property.GetValue(data, null));
        }

        // Order: property values, Type, PacketId, SNS, GameName, UserId, SessionId, TimeStamp,
        // then the MD5 of the static key. With Type 16 and PacketId 16, "1616" follows the data
        // values. Reordering changes Sig.
        Sig = strBuilder.ToString() + Type + PacketId + SNS + GameName + UserId + SessionId + TimeStamp.ToString()+ GameConfig.GetMD5Hash(GameConfig.mStaticKeySrc);
        Sig = GameConfig.GetMD5Hash(Sig);

        // Clears the builder so it keeps none of the signing text.
        strBuilder.Remove(0, strBuilder.Length);
        
    }

}
