/*
 * A test component that MD5-hashes testText two ways: from its UTF-8 bytes, and from each char cut
 * to one byte. Both byte lists and both hex digests go into inspector fields. If a server URL is
 * set, EncodeAndSend also posts those fields as a form and stores the reply.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

namespace PopStarArcade
{
	[ExecuteInEditMode]
	public class MD5Encryptor : MonoBehaviour
	{
		public string responseText;
		public string serverURL;

		public string testText = string.Empty;
		public string multiBytes = string.Empty;
		public string resultText = string.Empty;
		public string utf8Bytes = string.Empty;
		public string resultTextUtf8 = string.Empty;

		public void EncodeAndSend()
		{
			// Both calls also refill utf8Bytes and multiBytes, which ProcessSend posts later.
			resultText = GetMD5Hash(testText, false);
			resultTextUtf8 = GetMD5Hash(testText, true);

			if (!string.IsNullOrEmpty(serverURL))
			{
				StartCoroutine(ProcessSend());
			}
		}

		IEnumerator ProcessSend()
		{
			var form = new WWWForm();
			form.AddField("text", testText);
			form.AddField("utf8Bytes", utf8Bytes);
			form.AddField("resultTextUtf8", resultTextUtf8);
			form.AddField("multiBytes", multiBytes);
			form.AddField("resultText", resultText);

			var www = new WWW(serverURL, form);
			yield return www;

			responseText = www.text;
		}

		public string GetMD5Hash(string input, bool useUtf8)
		{
			MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();

			byte[] bs;

			if (useUtf8)
			{
				bs = UTF8Encoding.UTF8.GetBytes(input);
				
				utf8Bytes = string.Empty;
				for (int i = 0; i < bs.Length; ++i)
				{
					if (i != 0)
					{
						utf8Bytes += ",";
					}

					utf8Bytes += bs[i].ToString();
				}
			}
			else
			{
				multiBytes = string.Empty;
				bs = new byte[input.Length];
				for (int i = 0; i < input.Length; ++i)
				{
					// Casting a UTF-16 char to byte keeps only its low 8 bits.
					bs[i] = (byte)input[i];

					if (i != 0)
					{
						multiBytes += ",";
					}
									
					multiBytes += bs[i].ToString();
				}
			}

			bs = x.ComputeHash(bs);
			
			System.Text.StringBuilder s = new System.Text.StringBuilder();
			for (int i = 0; i < bs.Length; ++i)
			{
				// "x2" gives two lowercase hex digits per byte, so the 16-byte digest becomes 32
				// characters.
				s.Append(bs[i].ToString("x2"));
			}
			
			return s.ToString();
		}
	}
}
