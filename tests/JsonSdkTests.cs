/*
 * Checks that the game's record types survive a Serialize/Deserialize round trip, that loading
 * keeps what it can from records holding unknown keys, that a Mailbox turns gift responses into
 * items with rewards, message and sender, and that JSONClass parses, edits and writes nested JSON.
 * Each test builds or parses values, then compares them field by field through tuples.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using com.adjust.sdk;
using Xunit;

// The JSON libraries as the game's records use them.
public class JsonSdkTests : EngineTest
{
	[Fact]
	public void RecordsWrittenWithSerializeJsonReadBackWithTheirValues()
	{
		// completionTime is above the int range, so the round trip also shows it is not narrowed.
		var level = new LevelProgress(2500, 3) { TimesFailed = 4, Keys = 1, state = LevelStatus.Completed, completionTime = 1700000000123L };
		LevelProgress levelBack = LevelProgress.Deserialize(level.Serialize());
		// The star count is cast to int? because stars is nullable; without the cast the two
		// tuples would have different types and never be equal.
		Assert.Equal((2500, 4, 1, LevelStatus.Completed, (int?)3, 1700000000123L),
			(levelBack.MaxScores, levelBack.TimesFailed, levelBack.Keys, levelBack.state, levelBack.stars, levelBack.completionTime));

		var tx = new Transaction(WealthType.LIVES, -1, 4, TransactionType.SpendLife);
		Transaction txBack = Transaction.Deserialize(tx.Serialize());
		// txType comes back as the name of the TransactionType, "SpendLife", not as the enum.
		Assert.Equal((WealthType.LIVES, -1, 4, "SpendLife"), (txBack.type, txBack.delta, txBack.balance, txBack.txType));

		// The name holds a non-ASCII letter and quotes, so the round trip goes through string
		// escaping; requestData is keyed by an enum.
		var friend = new FriendInfo
		{
			uid = "fb:42", name = "Zoë \"Z\"", photo = "http://127.0.0.1/p.png", online = true, giftAfter = 86400000L,
			requestData = new Dictionary<GiftType, long> { { GiftType.GIFT, 1700000000999L } },
		};
		FriendInfo friendBack = FriendInfo.Deserialize(friend.Serialize());
		Assert.Equal((friend.uid, friend.name, friend.photo, true, 86400000L), (friendBack.uid, friendBack.name, friendBack.photo, friendBack.online, friendBack.giftAfter));
		Assert.Equal(friend.requestData, friendBack.requestData);
	}

	// Saves and server answers from another version hold keys that this one does not know; the
	// rest of the record still loads, and a star count of 0 is kept.
	[Fact]
	public void RecordsWithKeysThisVersionDoesNotKnowKeepTheRest()
	{
		Progress progress = Progress.Deserialize("{\"RewardStatus\":{\"OldBonus\":{\"state\":\"None\"},\"VipBonusRubies\":{\"state\":\"Received\"}},"
			+ "\"ProgressByCampaign\":{\"Moon\":{},\"Mars\":{}}}");
		// Only the VipBonusRubies entry is checked; the other bonus and the campaign entries just
		// must not stop the load.
		Assert.True(progress.RewardStatus[BonusKind.VipBonusRubies].IsReceived());

		ServerSynchronizedWealth wealth = ServerSynchronizedWealth.Deserialize("{\"Resources\":{\"GEMS\":99,\"RUBIES\":10},\"enchants\":[\"GEMS\"],\"enchantsDict\":{\"GEMS\":{}}}");
		// RUBIES keeps its 10, and the GEMS enchant entries give RUBIES no enchant.
		Assert.Equal((10, false), (wealth.Get(WealthType.RUBIES), wealth.HasEnchant(WealthType.RUBIES)));

		// The "_t" tag and the SUPER entry are read past, and LIFE's 1 comes back as a long.
		Assert.Equal(1L, FriendInfo.Deserialize("{\"_t\":\"FriendInfo\",\"uid\":\"a\",\"requestData\":{\"LIFE\":1,\"SUPER\":2}}").requestData[GiftType.LIFE]);
		// Level keys arrive as strings, so "1" under FirstCampaign becomes level index 1.
		Assert.Equal(3, GetStarsResponse.Deserialize("{\"stars\":{\"FirstCampaign\":{\"1\":3},\"Moon\":{\"1\":2},\"Mars\":{\"2\":1}}}").stars[Campaign.FirstCampaign][1]);
		// A zero star count comes back as 0, not null.
		Assert.Equal(0, LevelProgress.Deserialize(new LevelProgress(100, 0).Serialize()).stars);
	}

	[Fact]
	public void MailboxReadsTheRewardsMessageAndSenderFromAGiftsData()
	{
		// data is a JSON document held inside a JSON string, so it is escaped twice: each \\\" in
		// the source becomes \" in the outer JSON and a plain quote in the inner one.
		GiftResponse gift = GiftResponse.Deserialize("{\"_t\":\"GiftResponse\",\"id\":\"g1\",\"type\":\"GIFT\",\"uid\":\"fb:7\",\"sender\":\"Ann\",\"date\":1700000000000,"
			+ "\"data\":\"{\\\"items\\\":[{\\\"type\\\":\\\"RUBIES\\\",\\\"amount\\\":5,\\\"item\\\":\\\"\\\"},{\\\"type\\\":\\\"SPELL\\\",\\\"amount\\\":2,\\\"item\\\":\\\"AddMoves\\\"}],"
			+ "\\\"message\\\":\\\"Happy birthday\\\",\\\"sender\\\":\\\"Ann\\\"}\"}");
		var mailbox = new Mailbox();
		mailbox.Add(gift);
		// data is empty here, so the mailbox has no reward list to read for this gift.
		mailbox.Add(new GiftResponse { id = "g2", type = GiftType.LIFE, uid = "fb:8", data = "" });

		MailboxItem item = mailbox.GetItems()[0];
		Assert.Equal(("Happy birthday", "Ann"), (item.message, item.sender));
		// Items are turned into tuples so both sides compare element by element.
		Assert.Equal(new[] { ("RUBIES", 5, ""), ("SPELL", 2, "AddMoves") }, item.items.ConvertAll(i => (i.type, i.amount, i.item)));
		// A gift without data is one of its own kind.
		Assert.Equal(new[] { ("LIFE", 1, "") }, mailbox.GetItems()[1].items.ConvertAll(i => (i.type, i.amount, i.item)));
	}

	[Fact]
	public void JSONClassParsesAndWritesANestedObject()
	{
		const string text = "{\"app\":{\"token\":\"abc\",\"events\":[\"start\",{\"n\":2}]},\"ok\":true}";
		var node = (JSONClass)JSONNode.Parse(text);
		Assert.Equal("abc", node["app"]["token"].Value);
		// The number 2 is read through Value as the string "2".
		Assert.Equal("2", node["app"]["events"][1]["n"].Value);

		// The assigned token holds a quote, which must be escaped when written.
		node["app"]["token"] = "x\"y";
		node.Add("sdk", "4.1");
		// The written text is parsed again with System.Text.Json so the comparison ignores spacing
		// and key formatting; the added "sdk" entry is expected after the existing ones.
		var written = JsonNode.Parse(node.ToString());
		Assert.True(JsonNode.DeepEquals(JsonNode.Parse("{\"app\":{\"token\":\"x\\\"y\",\"events\":[\"start\",{\"n\":2}]},\"ok\":true,\"sdk\":\"4.1\"}"), written), node.ToString());
	}
}
