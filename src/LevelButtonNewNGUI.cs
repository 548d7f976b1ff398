/*
 * Draws a level button's look with NGUI. SetLevelIndex resets the textures, loads the level config
 * and picks a LevelSprite from progress, and SetSprite then toggles the icon, stars, label,
 * current and lock objects and whether the button can be clicked. Clicking opens the difficulty
 * selector for the shown level. FlyAway and FlyIn slide the button off to the left and back in
 * from the right. PreSetCampaignAndLevelIndex stores new indices without redrawing, so the new
 * level appears when FlyIn runs.
 */
using UnityEngine;

/// <summary>
/// Used to display levels on the zone map (NGUI), the sprites are not sorted.
/// </summary>
public class LevelButtonNewNGUI : LevelButtonNew
{
    private const string LevelMapDone = "level-map-done";

    private const string LevelMapLocked = "level-map-locked";

    private const string LevelMapCurrent = "level-map-current";

    private const string LevelMapRequirements = "level-map-locked";

    private const string LevelMapHidden = "level-map-hidden";

    public UISprite icon = null;

    public UILabel levelLabel = null;

    public UISprite stars = null;

    public GameObject lockedObject = null;

    private void OnClick()
    {
        GuiBase.TryShowDifficultySelectorPopup(CampaignLevelIndex.ConvertLevelConfig(currentLevel));
    }

    private void DisableStars()
    {
        NGUITools.SetActiveSelf(stars.gameObject, false);
    }

    private void EnableStars()
    {
        NGUITools.SetActiveSelf(stars.gameObject, true);
    }

    private void DisableCurrentObject()
    {
        NGUITools.SetActiveSelf(currentGameObject, false);
    }

    private void EnableCurrentObject()
    {
        NGUITools.SetActiveSelf(currentGameObject, true);
    }

    private void DisableLockedObject()
    {
        NGUITools.SetActiveSelf(lockedObject, false);
    }

    private void EnableLockedObject()
    {
        NGUITools.SetActiveSelf(lockedObject, true);
    }

    private void DisableLabel()
    {
        NGUITools.SetActiveSelf(levelLabel.gameObject, false);
    }

    private void EnableLabel()
    {
        NGUITools.SetActiveSelf(levelLabel.gameObject, true);
    }

    /// <summary>
    /// Textures return to defaults first so a reused button does not keep the previous level's
    /// look. A missing config hides the button before the label is touched. Any sub-level above 0
    /// is always shown hidden. Being the current level wins over completed or unlocked; otherwise
    /// the sprite comes from the level type and unlock state.
    /// </summary>
    internal override void SetLevelIndex(int index)
    {
        if (textureOnActive != null)
        {
            NGUITools.SetActiveSelf(textureOnActive, false);
        }

        if (textureOnCompleted != null)
        {
            NGUITools.SetActiveSelf(textureOnCompleted, false);
        }

        if (disableTextureOnCompleted != null)
        {
            NGUITools.SetActiveSelf(disableTextureOnCompleted, true);
        }

        levelIndex = index;
        currentLevel = The.campaigns.GetLevelByIndex(campaign, levelIndex);
        if (currentLevel == null)
        {
            SetSprite(LevelSprite.Hidden);
            return;
        }

        // The label shows the level's total index from its parameters, not the campaign-local
        // levelIndex.
        levelLabel.text = (currentLevel.levelParameters.indexTotal).ToString();

        StarsWidget.SetStarCount(currentLevel, stars);

        EnableLabel();

        //State
        if (subLevelIndex == 0)
        {
            if (ProgressLogic.IsLevelCurrent(currentLevel))
            {
                SetSprite(LevelSprite.LevelMapCurrent);
            }
            else if (ProgressLogic.IsLevelCompleted(currentLevel) || ProgressLogic.IsLevelUnlocked(currentLevel))
            {
                SetSprite(LevelSprite.LevelMapDone);
            }
            else
            {
                UnlockState unlockState = ProgressLogic.GetLevelUnlockState(currentLevel);
                ProgressLogic.LevelSpriteConfig levelSpriteConfig = ProgressLogic.GetLevelStateConfig(currentLevel.levelParameters.levelType, unlockState);

                SetSprite(levelSpriteConfig.sprite);
            }
        }
        else
        {
            SetSprite(LevelSprite.Hidden);
        }
    }

    private void EnableButton()
    {
        UIUtils.SetEnabled(transform, true);
    }

    private void DisableButton()
    {
        UIUtils.SetEnabled(transform, false);
    }


    /// <summary>
    /// Only Done and the two locked states show textureOnCompleted and ask the campaign map to
    /// refresh its collider and size. Locked disables the button, while requirements-locked keeps
    /// it clickable and shows stars and label under the lock. Current registers with
    /// AutoFocusButton. Values not listed change nothing; textures are never switched off here,
    /// because SetLevelIndex does that first.
    /// </summary>
    private void SetSprite(LevelSprite levelSprite)
    {
        switch (levelSprite)
        {
            case LevelSprite.LevelMapDone:
                NGUITools.SetActiveSelf(icon.gameObject, true);
                SdUtils.SetSpriteName(icon.gameObject, LevelMapDone);
                icon.MakePixelPerfect();
                if (textureOnCompleted != null)
                {
                    NGUITools.SetActiveSelf(textureOnCompleted, true);
                    CampaignMapUnity.GetInstance().SetCollider();
                    CampaignMapUnity.GetInstance().Resize();
                }

                if (disableTextureOnCompleted != null)
                {
                    NGUITools.SetActiveSelf(disableTextureOnCompleted, false);
                }

                EnableStars();
                EnableLabel();
                DisableCurrentObject();
                DisableLockedObject();
                EnableButton();


                break;
            case LevelSprite.LevelMapCurrent:
                NGUITools.SetActiveSelf(icon.gameObject, true);
                SdUtils.SetSpriteName(icon.gameObject, LevelMapCurrent);
                icon.MakePixelPerfect();
                DisableStars();
                EnableLabel();
                if (textureOnActive != null)
                {
                    NGUITools.SetActiveSelf(textureOnActive, true);
                }

                AutoFocusButton.Set(gameObject);

                EnableCurrentObject();
                DisableLockedObject();
                EnableButton();

                break;

            case LevelSprite.LevelMapLocked:
                NGUITools.SetActiveSelf(icon.gameObject, true);
                SdUtils.SetSpriteName(icon.gameObject, LevelMapLocked);
                icon.MakePixelPerfect();
                if (textureOnCompleted != null)
                {
                    NGUITools.SetActiveSelf(textureOnCompleted, true);
                    CampaignMapUnity.GetInstance().SetCollider();
                    CampaignMapUnity.GetInstance().Resize();
                }

                if (disableTextureOnCompleted != null)
                {
                    NGUITools.SetActiveSelf(disableTextureOnCompleted, false);
                }

                DisableStars();
                DisableLabel();
                DisableCurrentObject();
                EnableLockedObject();
                DisableButton();
                break;

            case LevelSprite.LevelMapRequirementsLocked:
                NGUITools.SetActiveSelf(icon.gameObject, true);
                SdUtils.SetSpriteName(icon.gameObject, LevelMapLocked);
                icon.MakePixelPerfect();
                if (textureOnCompleted != null)
                {
                    NGUITools.SetActiveSelf(textureOnCompleted, true);
                    CampaignMapUnity.GetInstance().SetCollider();
                    CampaignMapUnity.GetInstance().Resize();
                }

                if (disableTextureOnCompleted != null)
                {
                    NGUITools.SetActiveSelf(disableTextureOnCompleted, false);
                }

                EnableStars();
                EnableLabel();
                DisableCurrentObject();
                EnableLockedObject();
                EnableButton();

                break;
            case LevelSprite.Hidden:
                NGUITools.SetActiveSelf(icon.gameObject, true);
                SdUtils.SetSpriteName(icon.gameObject, LevelMapHidden);
                icon.MakePixelPerfect();
                DisableCurrentObject();
                DisableLockedObject();
                DisableStars();
                DisableLabel();
                DisableButton();


                break;
        }
    }

    /// <summary>
    /// Slides to x = −1000 at the same y and z over 0.35–0.75 s. Listeners are cleared before FlyIn
    /// is attached so callbacks do not pile up across repeated calls; pos is the resting position
    /// to return to.
    /// </summary>
    public void FlyAway(Vector3 pos)
    {
        float t = 0.5f * Random.Range(0.7f, 1.5f);
        var tp = TweenPosition.Begin(gameObject, t, new Vector3(-1000, pos.y, pos.z));
        tp.method = UITweener.Method.EaseIn;
        tp.onFinished.Clear();
        EventDelegate.Set(tp.onFinished, delegate () { FlyIn(pos); });
    }

    public void FlyIn(Vector3 pos)
    {
        // Reapplying the stored indices draws any level set by PreSetCampaignAndLevelIndex while
        // the button was off screen.
        SetCampaignAndLevelIndex(campaign, levelIndex, subLevelIndex);
        float t = 0.5f * Random.Range(0.7f, 1f);
        var tp = TweenPosition.Begin(gameObject, t, pos);
        // Starts at x = 1000 so the button enters from the right, taking 0.35–0.5 s.
        tp.from = new Vector3(1000, pos.y, pos.z);
        tp.method = UITweener.Method.EaseOut;
        tp.onFinished.Clear();
    }

    /// <summary>
    /// No SetLevelIndex call, so nothing redraws until FlyIn or ResetLevelIndex runs.
    /// </summary>
    public void PreSetCampaignAndLevelIndex(Campaign newCampaign, int newLevelIndex, int newSubLevelIndex)
    {
        campaign = newCampaign;
        levelIndex = newLevelIndex;
        subLevelIndex = newSubLevelIndex;
    }
}
