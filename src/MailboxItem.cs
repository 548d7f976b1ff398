/*
 * Represents one mailbox entry: its id, gift type, sender, expiry and the bonuses it grants. The
 * data constructor decodes a JSON payload into bonus items, message and sender. When there is no
 * payload, it uses a single bonus that names the gift type with amount 1. SerializeJson leaves out
 * null and zero fields and encodes the type name. DeserializeJson reads these fields back and
 * falls back to LIFE when the type is empty or cannot be parsed.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class MailboxItem
{
	public string id;
	public GiftType type;
	public string senderUid;
	public string data;
	public long expires;
	public long sentTime;
	public List<BonusItem> items;
	public string message;
	public string sender;

	public MailboxItem(string id, GiftType type, string senderUid, string data, long expires, long sentTime)
	{
		this.id = id;
		this.type = type;
		this.senderUid = senderUid;
		this.data = data;
		this.expires = expires;
		this.sentTime = sentTime;
		ParseData(data);
	}

	public MailboxItem(string id, GiftType type, string senderUid, long expires, long sentTime, List<BonusItem> items)
	{
		this.id = id;
		this.type = type;
		this.senderUid = senderUid;
		this.expires = expires;
		this.items = items;
		this.sentTime = sentTime;
	}

	public MailboxItem()
	{
	}

	private void ParseData(string json)
	{
		if (!string.IsNullOrEmpty(json))
		{
			items = new List<BonusItem>();
			// The decoded root is cast to Hashtable, so a payload whose root is not an object
			// makes the cast throw.
			var dataObj = (System.Collections.Hashtable)JSON.JsonDecode(json);
			if (dataObj != null)
			{
				foreach (System.Collections.Hashtable i in (System.Collections.IEnumerable)dataObj["items"])
				{
					var item = new BonusItem
					{
						type = (string)i["type"],
						amount = (int)i["amount"],
						item = (string)i["item"]
					};
					items.Add(item);
				}

				message = (string)dataObj["message"];
				sender = (string)dataObj["sender"];
			}
		}
		else
		{
			items = new List<BonusItem>();
			// With empty data, the gift type's name becomes the bonus type, e.g. an UNLOCK gift
			// yields a bonus typed "UNLOCK" with amount 1.
			items.Add(new BonusItem {type = type.ToString(), amount = 1, item = string.Empty});
		}
	}

	public bool Expired()
	{
		// An item counts as expired only once the current time has passed expires; at exactly that
		// millisecond it is still valid.
		return expires < Utils.UnixTimeMillis();
	}

	public static MailboxItem Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static MailboxItem DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }

		var res = new MailboxItem();

		res.id = (source.GetString("id"));

		// LIFE stays as the type when the stored string is empty or Enum.Parse throws, and the
		// error is only logged.
		res.type = GiftType.LIFE;
		try
		{
			var giftTypeStr = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("type"));
			if (giftTypeStr != string.Empty)
			{
				res.type = (GiftType) System.Enum.Parse(typeof (GiftType), giftTypeStr);
			}
		}
		catch (System.Exception e)
		{
			Debug.LogError("Enum parse error " + e);
		}

		res.senderUid = (source.GetString("senderUid"));

		res.data = (source.GetString("data"));

		res.expires = (source.GetLong("expires"));

		res.sentTime = (source.GetLong("sentTime"));

		var sourceItemsValue = source.GetArray("items");
		if (sourceItemsValue != null)
		{
			res.items = new List<BonusItem>();
			foreach (var jsonValue in sourceItemsValue)
			{
				var item = BonusItem.DeserializeJson(jsonValue.Obj);
				res.items.Add(item);
			}
		}

		res.message = (source.GetString("message"));

		res.sender = (source.GetString("sender"));

		return res;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var res = new JsonObject();
		res.Add("_t", typeof(MailboxItem).Name);

		if (id != null)
		{
			res.Add("id", id);
		}

		// The name is passed through EncodeNonAsciiCharacters, and DeserializeJson reverses it
		// with DecodeEncodedNonAsciiCharacters before parsing.
		res.Add("type", Utils.EncodeNonAsciiCharacters(type.ToString()));

		if (senderUid != null)
		{
			res.Add("senderUid", senderUid);
		}

		if (data != null)
		{
			res.Add("data", data);
		}

		// Zero timestamps are not written at all, so a zero value and an absent field look the
		// same in the output.
		if (expires != 0L)
		{
			res.Add("expires", expires);
		}

		if (sentTime != 0L)
		{
			res.Add("sentTime", sentTime);
		}

		if (items != null)
		{
			var outputItems = new JSONArray();
			foreach (var item in items)
			{
				if (item != null)
				{
					outputItems.Add(item.SerializeJson());
				}
				else
				{
					// Null bonuses are kept as explicit null entries, so the array length matches
					// the list.
					outputItems.Add(new JSONValue((JsonObject)null));
				}
			}

			res.Add("items", outputItems);
		}

		if (message != null)
		{
			res.Add("message", message);
		}

		if (sender != null)
		{
			res.Add("sender", sender);
		}

		return res;
	}
}
