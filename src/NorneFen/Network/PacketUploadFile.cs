/*
 * Data shapes for a file upload request, carrying a URL and a binary payload, and for its URL
 * reply.
 */
using UnityEngine;
using NorneFen.Network;


namespace NorneFen.Network
{
	public class UploadFileRequest : PacketDataBase
	{
		public string Url;
		public PacketBinaryData UploadFile = new PacketBinaryData();
	}


	public class UploadFileResponse : ResponsePacketDataBase
	{
		public string Url;
	};

}
