/*
 * Turns each game statistic in an update into a call to the Kakao SDK's Avocado logging API,
 * chosen by the stat's runtime type. Every call passes the client uid from Auth, then slash-joined
 * fields. Currency changes use the {1:+0;-0} format, so a delta of 3 prints "+3", -5 prints "-5"
 * and 0 prints "+0", because a two-section format sends zero to the first section. Init, Shutdown
 * and SetUserId do nothing, so the reporter keeps no state between writes.
 */
using System;
using UnityEngine;

class KakaoStatisticReporter : AbstractStatisticReporter
{
	public KakaoStatisticReporter()
	{
	}

	public override void Write( GameUpdate gameUpdate)
	{
		// Stats are tested by an if/else chain, so a stat that matches none of the listed types is
		// skipped without any log, and if one type derives from another, the test listed first
		// wins.
		foreach (GameStat stat in gameUpdate.stats)
		{
			if (stat is LevelStat)
			{
				LevelStat levelStat = (LevelStat)stat;
				if (levelStat.win)
				{
					// A win logs level/score/stars, e.g. level 12 with score 4500 and 3 stars
					// gives "12/4500/3", plus rubies as start/delta/final such as "40/-10/30".
					KakaoPaymentServiceUnity.CallSdkApiAvocado("log_level_win", Auth.GetClientUid(),
					                                           string.Format("{0}/{1}/{2}", levelStat.indexTotal, levelStat.score, levelStat.stars),
					                                           string.Format("{0}/{1:+0;-0}/{2}", levelStat.startingRubies, levelStat.deltaRubies, levelStat.finalRubies));
				}
				else
				{
					// A loss leaves out stars and sends only level/score.
					KakaoPaymentServiceUnity.CallSdkApiAvocado("log_level_failed", Auth.GetClientUid(),
					                                           string.Format("{0}/{1}", levelStat.indexTotal, levelStat.score),
					                                           string.Format("{0}/{1:+0;-0}/{2}", levelStat.startingRubies, levelStat.deltaRubies, levelStat.finalRubies));
					
				}
			}
			else if (stat is UnregisterStat)
			{
				UnregisterStat unregStat = (UnregisterStat)stat;
				// Unregistering has no ruby change, so the gold field repeats the amount around a
				// fixed zero delta, e.g. 250 gold gives "250/+0/250".
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_unregister", Auth.GetClientUid(),
				                                           unregStat.maxLevel.ToString(),
				                                           string.Format("{0}/{1:+0;-0}/{2}", unregStat.goldAmount, 0, unregStat.goldAmount));
			}
			else if (stat is PurchaseItemStat)
			{
				PurchaseItemStat pis = (PurchaseItemStat)stat;
				// The item id is sent on its own and again inside the item/delta/final amount
				// field.
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_item_purchase", Auth.GetClientUid(), pis.item,
				                                           pis.level.ToString(),
				                                           string.Format("{0}/{1}/{2}", pis.item, pis.deltaAmount, pis.finalAmount),
				                                           string.Format("{0}/{1:+0;-0}/{2}", pis.startRubies, pis.deltaRubies, pis.finalRubies));
			}
			else if (stat is PurchaseEventStat)
			{
				PurchaseEventStat purchaseStat = (PurchaseEventStat)stat;
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_payment", Auth.GetClientUid(), purchaseStat.productId, purchaseStat.orderId,
				                                           purchaseStat.localizedPrice,
				                                           purchaseStat.maxLevelIndex.ToString(),
				                                           string.Format("{0}/{1:+0;-0}/{2}", purchaseStat.startAmount, purchaseStat.deltaAmount, purchaseStat.finalAmount));
			}
			else if (stat is ActivateBooster)
			{
				ActivateBooster boosterStat = (ActivateBooster)stat;
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_item_use", Auth.GetClientUid(),
				                                           boosterStat.indexTotal.ToString(),
				                                           string.Format("{0}/{1}/{2}", boosterStat.boosterName, boosterStat.usedAmount, boosterStat.finalAmount),
				                                           string.Format("{0}/{1:+0;-0}/{2}", boosterStat.startingRubies, boosterStat.deltaRubies, boosterStat.finalRubies));
			}
			else if (stat is GameInit)
			{
				GameInit gameInit = (GameInit)stat;
				CampaignLevelIndex maxLevel = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
				// Reports the highest unlocked level's total index, or "0" when no level is
				// unlocked, along with the config version and the diamond count from the init
				// stat.
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_login", Auth.GetClientUid(), The.config.Version, maxLevel != null ? maxLevel.GetTotalIndex().ToString() : "0", gameInit.diamonds.ToString());
			}
			else if (stat is StartLevelStat)
			{
				StartLevelStat lifeStat = (StartLevelStat)stat;
				// Lives are logged with the wealth type's name as the first field, e.g.
				// "LIVES/-1/4" for one life spent out of five.
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_level_start", Auth.GetClientUid(), lifeStat.level.ToString(),
				                                           lifeStat.maxLevel.ToString(),
				                                           string.Format("{0}/{1:+0;-0}/{2}", WealthType.LIVES.ToString(), lifeStat.livesDelta, lifeStat.livesCount),
				                                           string.Format("{0}/{1:+0;-0}/{2}", lifeStat.goldStart, lifeStat.goldDelta, lifeStat.goldFinal));
			}
			else if (stat is InviteFriendStat)
			{
				var inviteStat = (InviteFriendStat)stat;
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_player_invited", Auth.GetClientUid(),
				                                           string.Format("{0}/{1}/{2}", inviteStat.friendUid, inviteStat.friendCount, inviteStat.totalInvitedCount),
				                                           inviteStat.maxLevel.ToString());
			}
			else if (stat is PassGateStat)
			{
				var passGate = (PassGateStat)stat;
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_player_invited", Auth.GetClientUid(), passGate.gatePassed, string.Format("{0}/{1:+0;-0}/{2}", passGate.startingRubies, passGate.deltaRubies, passGate.finalRubies));
			}



		}
	}

	public override void Init()
	{}
	public override void Shutdown()
	{}

	public override void SetUserId(string userId)
	{}
}
