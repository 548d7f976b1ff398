/*
 * Supplies random or fixed fake data for driving GUI screens in tests: monster and spell counts,
 * bonuses, campaigns, gifts, offers, a dev level and a game logic object. Most values come from
 * UnityEngine.Random.Range, whose int form excludes the upper bound, and from Utils.GetRandomEnum.
 * A static counter hands out increasing test serials for the whole session. The On... callbacks
 * only log, except the two that push fake friends to the payment service when
 * The.setup.fakeFriends is set.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public static class GuiTestUtils
{
    /// <summary>
    /// Shared by all callers and never reset, so serials keep rising across tests.
    /// </summary>
    static int testArtifactSerialGenerator = 0;

    public static List<MonsterKind> GetRandomMonsterList()
    {
        return new List<MonsterKind>(GetRandomMonsterDictionary().Keys);
    }

	public static List<SpellKind> GetRandomSpellList()
	{
		return new List<SpellKind>(GetRandomSpellDictionary().Keys);
	}

    /// <summary>
    /// returns only AddTime or AddMoves spell kinds
    /// </summary>
    public static SpellKind GetRandomSpellKind()
    {
        var spells = new List<SpellKind> {SpellKind.AddTime, SpellKind.AddMoves};
        // Range(0, 2) yields 0 or 1, so each of the two kinds is equally likely.
        return spells[UnityEngine.Random.Range(0, spells.Count)];
    }

    public static Dictionary<MonsterKind, int> GetRandomMonsterDictionary()
	{
		var monsters = new Dictionary<MonsterKind, int>();
		// The random size is replaced by 5 on the next line, so five draws are made; draws of None
		// or of a kind already present add nothing, leaving zero to five entries, each with a
		// count from 1 to 49.
		var size = UnityEngine.Random.Range(0, 18);

        size = 5;

		for (var i = 0; i < size; i++)
		{
			var monsterKind = Utils.GetRandomEnum<MonsterKind>();
			if (!monsters.ContainsKey(monsterKind) && monsterKind != MonsterKind.None)
			{
				monsters.Add(monsterKind, UnityEngine.Random.Range(1, 50));
			}
		}

		return monsters;
	}

	public static Dictionary<SpellKind, int> GetRandomSpellDictionary()
	{
		var spells = new Dictionary<SpellKind, int>();
		// Makes 0 to 17 draws; None and repeated kinds are skipped, so the dictionary can be empty
		// and holds at most one entry per kind.
		var size = UnityEngine.Random.Range(0, 18);

		for (var i = 0; i < size; i++)
		{
			var spellKind = Utils.GetRandomEnum<SpellKind>();
			if (!spells.ContainsKey(spellKind) && spellKind != SpellKind.None)
			{
				spells.Add(spellKind, UnityEngine.Random.Range(1, 50));
			}
		}

		return spells;
	}

    public static int GenerateTestArtifactSerial()
    {
        // Pre-increment, so the first call returns 1, the second 2.
        return ++testArtifactSerialGenerator;
    }

    public static BonusResponse GetRandomBonus(BonusType bonusType)
    {
        // Amount is 0 to 9999 and day 0 to 6.
        var rewardAmount = UnityEngine.Random.Range(0, 10000);
        return new BonusResponse
        {
            completed = true,
            amount = rewardAmount,
            rewardType = Utils.GetRandomEnum<RewardType>(),
            name = "HydraulicServoAmplifier",
            bonusType = bonusType,
            day = UnityEngine.Random.Range(0, 7)
        };
    }

    public static Dictionary<string, int> GetRandomCampaigns()
    {
        var result = new Dictionary<string, int>();
        // Every Campaign value gets an entry keyed by its name, with a value of 0, 1 or 2.
        foreach (var campaign in System.Enum.GetValues(typeof (Campaign)))
        {
            result.Add(campaign.ToString(), UnityEngine.Random.Range(0, 3));
        }

        return result;
    }

    public static string GenerateRandomFullName()
    {
        return FriendsTest.GenerateRandomName() + " " + FriendsTest.GenerateRandomLastName();
    }

    public static LevelConfigAbstract GetDevLevel()
    {
        // Time and move limits are fixed at 42 and 51; only the win condition and the campaign
        // passed to SetCampaignIndex with index 12 vary.
        var config = new LevelConfigTest
        {
            WinCondition = Utils.GetRandomEnum<WinCondition>(),
            TimeLimit = 42,
            MoveLimit = 51
        };
        config.SetCampaignIndex(Utils.GetRandomEnum<Campaign>(), 12);

        return config;
    }

    public static GameLogicTest GenerateRandomGameLogic()
    {
        var gameObj = new GameObject();
        // The object is deactivated before the component is added, so Unity does not run the
        // component's Awake while the object stays inactive.
        gameObj.SetActive(false);
        var gameLogic = gameObj.AddComponent<GameLogicTest>();

        gameLogic.score = UnityEngine.Random.Range(0, 1000000);

        return gameLogic;
    }

    private static GiftResponse RandomGiftResponse(GiftType giftType, string id)
    {
        return
            new GiftResponse
            {
                id = id,
                sender = "sender",
                data = "data",
                type = giftType,
                uid = "uid" + UnityEngine.Random.Range(0, 7)
            };
    }

    /// <summary>
    /// Picks a random gift of the requested type from the list; a null list or one without that
    /// type yields a freshly made gift with id "id".
    /// </summary>
    public static GiftResponse GetRandomGiftResponse(List<GiftResponse> gifts, GiftType giftType)
    {
        var filteredGifts = new List<GiftResponse>();
        if (gifts != null)
        {
            foreach (var gift in gifts)
            {
                if (gift.type == giftType)
                {
                    filteredGifts.Add(gift);
                }
            }
        }

        if (filteredGifts.Count == 0)
        {
            return RandomGiftResponse(giftType, "id");
        }

        return filteredGifts[UnityEngine.Random.Range(0, filteredGifts.Count)];
    }

    public static List<GiftResponse> GetRandomGifts()
    {
        var result = new List<GiftResponse>();

        var counter = 0;

        // Each GiftType gets one to three gifts; the counter runs across all types, so ids read
        // "id 0", "id 1" and so on without repeats.
        foreach (GiftType giftType in Enum.GetValues(typeof(GiftType)))
        {
            var giftCount = UnityEngine.Random.Range(1, 4);
            for (var i = 0; i < giftCount; i++)
                result.Add(RandomGiftResponse(giftType, "id " + counter++));
        }

        return result;
    }

    public static void OnLoginFailed(string s)
    {
        Debug.Log("OnLoginFailed:" + s);
    }

    public static void OnLoadFromBackup()
    {
        Debug.Log("OnLoadFromBackup");
    }


    public static void OnFriendsReceived()
    {
        Debug.Log("OnFriendsReceived");
    }

    public static void OnPaymentSystemInit()
    {
        Debug.Log("OnPaymentSystemInit");
    }

    public static void SyncAllLoginButtons()
    {
        Debug.Log("SyncAllLoginButtons");
    }

    public static void ShowGiftsAndBonusesPopup()
    {
        Debug.Log("ShowGiftsAndBonusesPopup");
    }


    public static void OnConnectionFailed(string errorMessage)
    {
        Debug.Log("OnConnectionFailed:" + errorMessage);

        // With fake friends on, a failed connection still syncs a generated friend list.
        if (The.setup.fakeFriends)
        {
            The.paymentService.SyncFriends(FriendsTest.GetSyncFriendsString());
        }
    }

    public static void OnProgressReady()
    {
        Debug.Log("OnProgressReady");

        if (The.setup.fakeFriends)
        {
            The.paymentService.SyncFriends(FriendsTest.GetSyncFriendsString());
        }
    }

    public static BonusResponse GetRandomDailyBonus()
    {
        var bonus = The.bonusSetup.GetBonus(BonusKind.ChainedBonus) as ChainedBonus;
        // The chosen day indexes the chained bonus rewards; Range(0, Count) keeps it within the
        // list.
        var usedDay = UnityEngine.Random.Range(0, bonus.rewards.Count);
        var result = BonusResponse.GetAsBonusResponse(bonus, usedDay);

        Debug.Log("Day:" + usedDay);
        return result;
    }

    public static OfferData GetRandomSpecialOffer()
    {
        var result = new OfferData
        {
            originProductId = PurchaseKind.purchase_1500_rubies_playstore,
            targetProductId = PurchaseKind.purchase_120_rubies_playstore,
            chance = 78,
        };
        return result;
    }

    public static OfferData GetRandomStarterPack()
    {
        var result = new OfferData
        {
            originProductId = PurchaseKind.limited_offer_n3,
            targetProductId = PurchaseKind.limited_offer_n3,
            rewards = new List<Reward> {new Reward(RewardType.RUBIES, 2000), new Reward(RewardType.UNLIMITED_LIVES, 4), new Reward(SpellKind.Killer, 1)},
            chance = 78
        };
        return result;
    }

    public static OfferData GetRandomSpecialTextureOffer()
    {
        Texture2D texture = null;
        texture = GuiSettings.GetAdministratorTexture();

        var result = new OfferData
        {
            originProductId = PurchaseKind.purchase_1500_rubies_playstore,
            targetProductId = PurchaseKind.purchase_120_rubies_playstore,
            chance = 78,
            imageUrl = "http://i.gyazo.com/1f53044a4c49e3c01ea44fde5123ffd3.png",
            Image = texture
        };
        return result;
    }

    /// <summary>
    /// Returns a countdown: the deadline is fixed at call time as the current Utils.GetUnixTime
    /// plus 320, and each call of the lambda gives what remains, e.g. 220 once the clock has moved
    /// on by 100, turning negative after the deadline.
    /// </summary>
    public static Func<float> GetRandomSpecialOfferDuration()
    {
        var random = Utils.GetUnixTime();
        var activeTill = random + 320;

        return () => activeTill - Utils.GetUnixTime();
    }
}
