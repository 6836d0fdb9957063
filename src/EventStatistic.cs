/*
 * Queues JSON packets and posts each one to GameConfig.gameUrl as a form field named Packet. Start
 * stores this instance in a static field that Get returns, so Get gives null until Start has run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;


public class EventStatistic : MonoBehaviour 
{
	private static EventStatistic eventStatistic;

    private Queue<Packet> packetQueue = new Queue<Packet>();

	void Start()
	{
		eventStatistic = this;
	}

	//EventStatistic
	public static EventStatistic Get {
		get {
			return eventStatistic;
		}
	}

	//添加对列
	public void AddQueueJson(string json , WWWCallBack callBack)
    {
        Packet packet = new Packet();
        packet.json = json;
        packet.callBack = callBack;
        packetQueue.Enqueue(packet);
     }
	
     public void Update()
     {
       if (packetQueue.Count > 0)
       {
         // Only one packet is dequeued per Update, so five queued packets take five frames to
         // start, and their sends can overlap.
         StartCoroutine (SendPacket (packetQueue.Dequeue ()));
       }
     }


     private IEnumerator SendPacket(Packet packet)
     {
        // create form
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("Packet", packet.json);

        WWW www = new WWW(GameConfig.gameUrl, wwwForm);
        yield return www;

        // A failed request is not retried or logged here.
        if (www.error == null)
        {
            if (packet.callBack != null)
            {

            }
            Logger.Log("SendPacket :success!" + www.text);

        }
	}
}
