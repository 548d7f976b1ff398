/*
 * Builds a plain-text progress report on click and shows it in a popup. The report covers the
 * partner kind, one line per campaign with its lock, completion, requirement and star state, and
 * totals for stars and completed levels. It also lists friends and whether the ruby unlocker
 * artifact is owned. It requests additional data for each friend, and every callback opens its own
 * popup describing that friend's response.
 */
using System.Collections.Generic;
using UnityEngine;

public class TechnicalHelpButton : SimpleButton
{
    private void OnClick()
    {
        string str = string.Empty;

        str += "Partner:" + Auth.GetCurrentPartnerKind() + "\n";

        foreach (Campaign c in The.campaigns.GetCampaigns())
        {
            // Each campaign yields a line such as Name=Unlocked,NotCompleted,Available,Stars=5
            // ending in CRLF.
            str += string.Empty + c + "=";
            if (ProgressLogic.IsCampaignUnlocked(c))
                str += "Unlocked,";
            else
                str += "locked,";

            if (ProgressLogic.IsCampaignCompleted(c))
                str += "Completed,";
            else
                str += "NotCompleted,";

            if (ProgressLogic.IsCampaignRequirementsNotMet(c))
                str += "NotMetRequirements,";
            else
                str += "Available,";

            str += "Stars=" + ProgressLogic.GetStarsInCampaign(c);
            str += "\r\n";
        }

        str += "Stars total: " + ProgressLogic.GetTotalStars();
        str += "\r\n";
        str += "Total completed levels: " + ProgressLogic.GetTotalCompletedLevelsCount(The.progress);
        str += "\r\n";
        str += "Friends: " + Friends.GetFriendsCount();
        str += "\r\n";

        foreach (var item in Friends.GetFriends())
        {
            // Friends are listed inline as name=uid, separated by commas.
            str += item.GetFullName() + "=" + item.uid + ", ";
            // The request and its popup are per friend, so three friends can open three popups
            // besides the summary.
            item.GetAdditionalData((response, thisFriendInfo) =>
                {
                    string additionalData = string.Empty;

                    additionalData += thisFriendInfo.GetFullName() + "\r\n";
                    if (response != null)
                    {
                        additionalData += "Got friend info response! for " + thisFriendInfo.name + " uid: " + thisFriendInfo.uid + " " + response.campaigns;

                        if (response.campaigns != null)
                        {
                            additionalData += "Got friend info response:" + response;
                            Dictionary<Campaign, CampaignInfo> dict = response.campaigns.levels;

                            // Only the campaign picked by GetMaxCampaignFromListWithLevels is
                            // detailed. If that key is not in the dictionary, no level details are
                            // appended.
                            Campaign maxCampaign = The.campaigns.GetMaxCampaignFromListWithLevels(dict);

                            if (dict.ContainsKey(maxCampaign))
                            {
                                CampaignInfo campaignInfo = dict[maxCampaign];

                                if (campaignInfo != null)
                                {
                                    additionalData += "campaignInfo = " + campaignInfo;

                                    // Reports the level after campaignInfo.lastLevel by its total
                                    // index, or BAD_LEVEL when GetNextLevelConfig returns null.
                                    CampaignLevelIndex nextLevelConfig = CampaignLevelIndex.GetNextLevelConfig(maxCampaign, campaignInfo.lastLevel);
                                    additionalData += "next total index = " + (nextLevelConfig != null ? nextLevelConfig.GetTotalIndex().ToString() : "BAD_LEVEL");
                                }
                                else
                                {
                                    additionalData += "campaignInfo = null";
                                }
                            }
                        }
                    }
                    else
                    {
                        additionalData += "response = null";
                    }

                    BigConfirmPopup.ShowPopup(additionalData);
                }
                , false, true);
        }
        str += "\r\n";
        str += "Has unlocker: " + ProgressLogic.HasArtifact(ArtifactKind.UnlockerRuby);
        str += "\r\n";
        BigConfirmPopup.ShowPopup(str);
    }
}
