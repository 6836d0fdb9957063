// Stand-in of the game's server (not the game's code). Speaks the packet protocol of ClientNVP: a POST whose form
// field "Packet" is a JSON array of units {Type, PacketId, SNS, UserId, ...}; the answer is a JSON array with one
// {PacketId, Type (request type + 1), Result, ...} per unit. Keeps players' values, mails and notices in memory; a mail to
// customer service is printed, and customer service answers through MailFromCustomerService.
// A statistics packet (a JSON object) and POST .../report are taken and answered with nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
	public sealed class Server
	{
		const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
		const int Friends = 1, CustomerService = 1, Received = 1, Deleted = 2;

		class Value { public string value; public int access; }
		class Mail { public string guid, sender, receiver, contentType, contentValue; public int senderType, status; public DateTime sentTime; }
		class Notice { public int seq; public string id, subject, content; public DateTime time; }

		readonly HttpListener listener = new HttpListener();
		readonly object gate = new object();
		readonly Dictionary<string, Dictionary<string, Value>> values = new Dictionary<string, Dictionary<string, Value>>();
		readonly List<Mail> mails = new List<Mail>();
		readonly List<Notice> notices = new List<Notice>();
		// The notice shown after the seven-day reward is chosen; by id only, not in the list.
		readonly Notice afterNotice = new Notice { id = "AfterRewards", content = "Thanks for playing today. Come back tomorrow for the next day's reward!" };

		public string url { get; private set; }

		/// <summary>
		/// Listens on 127.0.0.1:port (0: a free port) and answers on its own threads until Stop.
		/// </summary>
		public static Server Start(int port)
		{
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			var server = new Server();
			server.url = "http://127.0.0.1:" + port + "/";
			server.listener.Prefixes.Add(server.url);
			server.listener.Start();
			DateTime now = DateTime.UtcNow;
			string[] subjects = { "Welcome", "Send hearts to your friends", "Weekly ranking is open" };
			for (int i = 0; i < subjects.Length; i++)
				server.notices.Add(new Notice { seq = i + 1, id = "notice" + (i + 1), subject = subjects[i], content = subjects[i] + ": see the game for details.", time = now.AddDays(i - subjects.Length) });
			Task.Run(server.Listen);
			return server;
		}

		/// <summary>
		/// Customer service writes to a player (user as printed: "SNS/UserId"): a mail with the message only.
		/// </summary>
		public void MailFromCustomerService(string user, string message)
		{
			lock (gate)
				mails.Add(new Mail { guid = Guid.NewGuid().ToString("N"), sender = "CustomerService", senderType = CustomerService, receiver = user, contentType = "Item",
					contentValue = JsonSerializer.Serialize(new Dictionary<string, string> { { "Message", message } }), sentTime = DateTime.UtcNow });
		}

		public void Stop()
		{
			listener.Close();
		}

		async Task Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Answer(context));
			}
		}

		void Answer(HttpListenerContext context)
		{
			string reply = "[]";
			try
			{
				string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
				string packet = HttpUtility.ParseQueryString(body)["Packet"];
				if (!context.Request.Url.AbsolutePath.EndsWith("/report") && packet != null && packet.TrimStart().StartsWith("["))
				{
					var answers = new List<Dictionary<string, object>>();
					using (JsonDocument doc = JsonDocument.Parse(packet))
					{
						lock (gate)
						{
							foreach (JsonElement unit in doc.RootElement.EnumerateArray())
								answers.Add(AnswerUnit(unit));
						}
					}
					reply = JsonSerializer.Serialize(answers);
				}
			}
			catch (Exception e)
			{
				context.Response.StatusCode = 400;
				reply = e.Message;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		static string Str(JsonElement e, string key) { JsonElement v; return e.TryGetProperty(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : string.Empty; }
		static int Int(JsonElement e, string key) { JsonElement v; return e.TryGetProperty(key, out v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : 0; }

		Dictionary<string, Value> ValuesOf(string user)
		{
			Dictionary<string, Value> userValues;
			if (!values.TryGetValue(user, out userValues))
				values[user] = userValues = new Dictionary<string, Value>();
			return userValues;
		}

		Dictionary<string, object> AnswerUnit(JsonElement unit)
		{
			int type = Int(unit, "Type");
			string sns = Str(unit, "SNS"), user = sns + "/" + Str(unit, "UserId"), key = Str(unit, "Key");
			var answer = new Dictionary<string, object> { { "PacketId", Int(unit, "PacketId") }, { "Type", type + 1 }, { "Result", "OK" } };
			switch (type)
			{
				case 11: // self data: every value of the player, or the one Key; with RewardDay, the player's day (0-6) of the
					// seven-day reward, counted from FirstDay, the day the player was first seen
					Dictionary<string, Value> own = ValuesOf(user);
					if (!own.ContainsKey("FirstDay"))
						own["FirstDay"] = new Value { value = DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) };
					own["RewardDay"] = new Value { value = ((DateTime.UtcNow.Date - DateTime.ParseExact(own["FirstDay"].value, "yyyy-MM-dd", CultureInfo.InvariantCulture)).Days % 7).ToString() };
					answer["Datas"] = own.Where(p => key == string.Empty || p.Key == key).ToDictionary(p => p.Key, p => p.Value.value);
					break;
				case 13: // upload self data
					ValuesOf(user)[key] = new Value { value = Str(unit, "Value"), access = Int(unit, "AccessLevel") };
					break;
				case 17: // friend data: what each friend shares with friends
					var datas = new Dictionary<string, object>();
					JsonElement ids;
					if (unit.TryGetProperty("FriendIds", out ids) && ids.ValueKind == JsonValueKind.Array)
						foreach (JsonElement id in ids.EnumerateArray())
							datas[id.GetString()] = ValuesOf(sns + "/" + id.GetString()).Where(p => p.Value.access >= Friends && (key == string.Empty || p.Key == key)).ToDictionary(p => p.Key, p => p.Value.value);
					answer["Datas"] = datas;
					break;
				case 19: // log count: taken, nothing is kept
					break;
				case 31: // send mail
					var mail = new Mail { guid = Guid.NewGuid().ToString("N"), sender = Str(unit, "UserId"), receiver = Int(unit, "ReceiverType") == CustomerService ? "CustomerService" : sns + "/" + Str(unit, "ReceiverId"), contentType = Str(unit, "ContentType"), contentValue = Str(unit, "ContentValue"), sentTime = DateTime.UtcNow };
					mails.Add(mail);
					if (mail.receiver == "CustomerService")
						Console.WriteLine("to customer service from " + user + ": " + mail.contentValue);
					answer["Guid"] = mail.guid;
					break;
				case 33: // mail status: received (once) or deleted
					Mail found = mails.Find(m => m.guid == Str(unit, "Guid") && m.receiver == user && m.status != Deleted);
					if (found == null)
						answer["Result"] = "NO_MAIL";
					else if (found.status == Received && Int(unit, "Status") == Received)
						answer["Result"] = "ALREADY_RECEIVED";
					else
						found.status = Int(unit, "Status");
					break;
				case 35: // mail list
					int days = Int(unit, "ExpirationDay");
					answer["Mails"] = mails.Where(m => m.receiver == user && m.status != Deleted && (days <= 0 || m.sentTime > DateTime.UtcNow.AddDays(-days))).Select(m => new Dictionary<string, object> {
						{ "Guid", m.guid }, { "SenderId", m.sender }, { "SenderType", m.senderType }, { "SentTime", m.sentTime.ToString(TimeFormat, CultureInfo.InvariantCulture) },
						{ "Status", m.status }, { "ContentType", m.contentType }, { "ContentValue", m.contentValue } }).ToList();
					break;
				case 65: // notice list: newest first from NoticeSeq down
					int from = Int(unit, "NoticeSeq");
					answer["Notices"] = notices.Where(n => from <= 0 || n.seq <= from).OrderByDescending(n => n.seq).Take(Math.Max(0, Int(unit, "Count"))).Select(n => new Dictionary<string, object> {
						{ "noticeSeq", n.seq }, { "noticeId", n.id }, { "noticedTime", n.time.ToString(TimeFormat, CultureInfo.InvariantCulture) }, { "subject", n.subject } }).ToList();
					break;
				case 67: // notice content
					Notice notice = notices.Find(n => n.id == Str(unit, "NoticeId")) ?? (afterNotice.id == Str(unit, "NoticeId") ? afterNotice : null);
					if (notice == null)
						answer["Result"] = "NO_NOTICE";
					else
					{
						answer["Id"] = notice.id;
						answer["Content"] = notice.content;
					}
					break;
				default:
					answer["Result"] = "UNKNOWN_TYPE";
					break;
			}
			return answer;
		}
	}
}
