/*
 * Mail attachment carrying an item template, a count and a message, kept in step with a JSON
 * contentValue. Each setter rebuilds the JSON through MakeContentText, and setting contentValue
 * parses it back through ParseContentText. ReceiveContent adds the items through ItemManager;
 * SendContent removes them from the sender when decreaseItem is set.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

namespace NorneFen.Mail
{
	public class MailContentItem : MailContentBase
	{
		public const string CONTENT_TYPE = "Item";
		
		protected string mContentText = string.Empty;
		protected ItemTemplate mItemTemplate;
		protected int mItemCount;
		protected string mMessage;

		protected string mNameMail;

		public bool decreaseItem = true;

		public MailContentItem()
		{
		}
		
		public MailContentItem(string msg, ItemTemplate template, int count)
		{
			mItemTemplate = template;
			mMessage = msg;
			mItemCount = count;
			
			MakeContentText();
		}
		
		public override string contentType { get { return CONTENT_TYPE; } }
		public override string contentValue
		{
			get { return mContentText; }
			set { mContentText = value; ParseContentText(); }
		}
		
		/// <summary>
		/// True once a template is set or resolved from the JSON.
		/// </summary>
		public override bool receivable { get { return mItemTemplate; } }
		public override bool hasMessage { get { return !string.IsNullOrEmpty(mMessage); } }
		
		public ItemTemplate itemTemplate
		{
			get { return mItemTemplate; }
			set
			{ 
				mItemTemplate = value; 
				MakeContentText();
				UpdateData("receivable", receivable); 
			}
		}

		public int itemCount
		{
			get { return mItemCount; }
			set { mItemCount = value; MakeContentText(); }
		}

		public string message
		{
			get { return mMessage; }
			set
			{ 
				mMessage = value;
				MakeContentText();
				UpdateData("hasMessage", hasMessage); 
			}
		}

		public override string nameAccept { get { return mNameMail; } }

		public string nameMail
		{
			get { return mNameMail; }
			// Besides rebuilding the text, it publishes the value under the data name "Name".
			set { mNameMail = value; MakeContentText(); UpdateData("Name", mNameMail); }
		}

		public override bool ReceiveContent()
		{
			if (!itemTemplate)
			{
				Logger.LogError("MailContentItem.ReceiveContent() error : can't receive empty item !!!");
				return false;
			}
			
			// A count of 0 skips AddItem but still fires onReceived and reports success.
			if (itemTemplate && itemCount != 0 && !ManagerBase<ItemManager>.instance.AddItem(itemTemplate, itemCount))
				return false;
			
			onReceived.Invoke(mailData);
			
			return true;
		}

		public override void SendContent()
		{
			// Adding the negated count removes, for example, 3 items when itemCount is 3.
			if (decreaseItem && itemTemplate)
				ManagerBase<ItemManager>.instance.AddItem(itemTemplate, -itemCount);
		}
		
		/// <summary>
		/// Template and message are reset first. The count is accepted as a JSON number or a
		/// numeric string, so "ItemCount":"5" gives 5. A count of 0, or one that cannot be parsed,
		/// drops the template with a warning.
		/// </summary>
		protected void ParseContentText()
		{
			mItemTemplate = null;
			mMessage = string.Empty;
			
			if (string.IsNullOrEmpty(mContentText))
				return;
			
			var data = Json.Deserialize(mContentText) as Dictionary<string, object>;
			if (data == null)
				return;
			
			var str = string.Empty;
			if (MiniJSON.Util.ParseString(data, CONTENT_TYPE, ref str) && !string.IsNullOrEmpty(str))
			{
				mItemTemplate = ManagerBase<ItemManager>.instance.GetTemplateByGuid(str);
				
				if (mItemTemplate && (!MiniJSON.Util.ParseInt(data, "ItemCount", ref mItemCount) || mItemCount == 0))
				{
					str = string.Empty;
					if (!MiniJSON.Util.ParseString(data, "ItemCount", ref str) || !int.TryParse(str, out mItemCount) || mItemCount == 0)
					{
						Logger.LogWarning("MailContentItem.ParseContentText() warning : item '" + mItemTemplate.itemName + "' count error !!!");
						mItemTemplate = null;
						mItemCount = 0;
					}
				}
			}
			
			// Message is read whether or not an item parsed.
			MiniJSON.Util.ParseString(data, "Message", ref mMessage);
		}
		
		protected void MakeContentText()
		{
			var data = new Dictionary<string, object>();
			// Item keys are written only for a template with a positive count; with count 0 or -2
			// only "Message" is stored.
			if (mItemTemplate && mItemCount > 0)
			{
				data.Add(CONTENT_TYPE, mItemTemplate.guid);
				data.Add("ItemCount", mItemCount);
			}
			data.Add("Message", mMessage);

			mContentText = Json.Serialize(data);
		}
	}
}
