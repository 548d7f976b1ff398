/*
 * Keeps the player's gift items in a list that is pruned of expired or null entries every time it
 * is read, and calls Saves.SaveProgress after changes. Add(GiftResponse) turns a gift into a
 * MailboxItem and skips gifts whose id is already present. When 30 items are held, it drops the
 * one that expires first. It grants negative-amount bonuses at once, and it does not store a
 * second unlock gift from the same sender. The list round-trips through JSON objects.
 */
using System.Collections.Generic;
using System.Linq;
using Boomlagoon.JSON;
using UnityEngine;

public class Mailbox
{
	/// <summary>
	/// Added to the current Unix time in milliseconds, so 259200000 ms gives each new gift 72
	/// hours, or three days.
	/// </summary>
	private const long ExpirationTime = 259200000L;
	private const int Capacity = 30;

	public List<MailboxItem> items = new List<MailboxItem>();

	public List<MailboxItem> GetItems()
	{
		Expire();
		return items;
	}

	public void CleanAll()
	{
		items = new List<MailboxItem>();
	}

	/// <summary>
	/// Builds a fresh list instead of removing in place, and saves only when the count shrank, so
	/// reads that drop nothing cause no save.
	/// </summary>
	private void Expire()
	{
		var previousItems = items;
		items = new List<MailboxItem>();
		foreach (var item in previousItems)
		{
			if (item != null && !item.Expired())
			{
				items.Add(item);
			}
			else
			{
				Debug.Log(item + " expired");
			}
		}

		if (items.Count != previousItems.Count)
		{
			Saves.SaveProgress();
		}
	}

	public int Count()
	{
		Expire();
		return items.Count;
	}

	public bool Contains(GiftResponse gift)
	{
		Expire();
		foreach (var item in items)
		{
			// Matches by id alone, which is the identity used for duplicate checks and removal.
			if (gift.id == item.id)
			{
				return true;
			}
		}

		return false;
	}

	public bool Add(MailboxItem item)
	{
		items.Add(item);
		Saves.SaveProgress();
		return true;
	}

	public bool Add(GiftResponse gift)
	{
		if (Contains(gift))
		{
			return false;
		}

		// Runs before the new item is built, so a full mailbox never grows past 30.
		FreeOldestMailIfFull();
		var expiresAt = Utils.UnixTimeMillis() + ExpirationTime;
		var mailboxItem = new MailboxItem(gift.id, gift.type, gift.uid, gift.data, expiresAt, gift.date);
		// Iterates a copy because matching bonuses are removed from mailboxItem.items inside the
		// loop.
		var bonuses = new List<BonusItem>(mailboxItem.items);
		foreach (var bonus in bonuses)
		{
			// Bonuses with a negative amount are handed to RewardHelper right away and taken off
			// the item. One whose processing throws stays in the item and is only logged.
			if (bonus.amount < 0)
			{
				try
				{
					RewardHelper.Process(bonus.GetRewardType(), bonus.amount, bonus.GetSpellKind(), bonus.GetArtifactKind(), bonus.GetHours());
					mailboxItem.items.Remove(bonus);
				}
				catch (System.Exception)
				{
					Debug.Log("Wrong bonus type:" + bonus.type);
				}
			}
		}

		if (gift.type == GiftType.UNLOCK)
		{
			// An unlock gift is dropped when an unlock item whose senderUid equals the gift's
			// sender is already stored, though any rewards processed above have already been
			// applied.
			foreach (var item in items)
			{
				if (item.type == GiftType.UNLOCK && item.senderUid == gift.sender)
				{
					Saves.SaveProgress();
					return true;
				}
			}
		}

		Add(mailboxItem);
		Saves.SaveProgress();
		return true;
	}

	private void FreeOldestMailIfFull()
	{
		Expire();
		if (items.Count > 0 && items.Count >= Capacity)
		{
			// The earliest expires value is evicted. Every item gets the same window here, so that
			// is the earliest added.
			var oldest = items.OrderBy(x => x.expires).First();
			items.Remove(oldest);
		}
	}

	public void RemoveByMailboxItem(MailboxItem toRemove)
	{
		if (Count() == 0)
		{
			return;
		}

		foreach (var item in items)
		{
			if (item.id == toRemove.id)
			{
				Debug.Log("Removing:" + item);
				items.Remove(item);
				// Leaving the loop right after Remove matters, because continuing to enumerate a
				// list that was just modified would throw.
				break;
			}
		}

		Saves.SaveProgress();
	}

	public void RemoveByGiftResponse(GiftResponse gift)
	{
		if (!Contains(gift))
		{
			return;
		}

		if (items.RemoveAll(item => item.id == gift.id) > 0)
		{
			Saves.SaveProgress();
		}
	}

	public static bool ShowMailBox()
	{
		var show = The.config.HasFlag(Flag.ShowMailBox);
		if (!show)
		{
			Debug.LogError("Todo: Morgan, add mailbox");
		}

		return show;
	}

	public static Mailbox Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static Mailbox DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }

		var res = new Mailbox();

		var sourceItemsValue = source.GetArray("items");
		if (sourceItemsValue != null)
		{
			res.items = new List<MailboxItem>();
			foreach (var jsonValue in sourceItemsValue)
			{
				var item = MailboxItem.DeserializeJson(jsonValue.Obj);
				res.items.Add(item);
			}
		}

		return res;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var res = new JsonObject();
		res.Add("_t", typeof(Mailbox).Name);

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
					outputItems.Add(new JSONValue((JsonObject)null));
				}
			}

			res.Add("items", outputItems);
		}

		return res;
	}
}
