/*
 * Holds a campaign and level index for a level button and copies them onto it, using levelButton
 * and subLevelIndex from the base class. The generated name encodes the campaign number, the level
 * and, when positive, the sub-level: campaign 2, level 7, sub-level 3 gives
 * "LevelButtonLoaderUnity2-7_3". GetTotalLevelIndex returns 0 when no index can be built.
 */
using UnityEngine;

public class LevelButtonNewLoaderUnity : LevelButtonLoaderUnityAbstract
{
    public int levelIndex = 0;

    public Campaign campaign = Campaign.None;

    protected override string GenerateDesiredButtonName()
    {
        if (subLevelIndex > 0)
        {
            return "LevelButtonLoaderUnity" + (int)campaign + "-" + levelIndex + "_" + subLevelIndex;
        }
        return "LevelButtonLoaderUnity" + (int)campaign + "-" + levelIndex;
    }

    public override void SetLevelToInternalLevelButton()
    {
        levelButton.SetCampaignAndLevelIndex(campaign, levelIndex, subLevelIndex);
    }

    public override int GetTotalLevelIndex()
    {
        CampaignLevelIndex cli = CampaignLevelIndex.ConstructCorrectLevelIndex(campaign, levelIndex);

        if (cli != null)
        {
            return cli.GetTotalIndex();
        }
        else
        {
            return 0;
        }
    }
};
