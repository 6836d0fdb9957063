/*
 * Wraps data in a Statistics record, which computes the signature, and serializes it once at
 * construction so that GetJson returns the cached string.
 */
using System.Security.Cryptography;

using NorneFen;

using UnityEngine;

public class EventStatistics<T>
{
    private string json;
    
    public EventStatistics(T data, int type, int packetId, string openId)
    {

        Statistics<T> sta = new Statistics<T>(data, type, packetId, openId);

        json = MiniJSON.Json.Serialize(sta);
    }


    public string GetJson()
    {
        return json;
    }


}
