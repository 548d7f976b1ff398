/*
 * Drives one level button on the campaign map: its icon, level label, star sprite, and the dots
 * and line joining it to the previous button. SetLevelIndex is the entry point. In play mode or a
 * build, it looks up the level, writes the label and picks stars, then chooses an icon from
 * ProgressLogic state and finishes with EnableButton or DisableButton, which colour the dots and
 * switch the colliders. In the editor outside play mode, it instead lays out dots and a rotated
 * line to the previous button. Hover and click handlers do nothing while a popup is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Relies on inherited state set before or during SetLevelIndex: campaign, levelIndex,
/// subLevelIndex, currentLevel and the optional texture objects.
/// </summary>
public class LevelButtonNewUnity : LevelButtonNew
{
	/// <summary>
	/// Receives the sprite chosen by SetSprite and is the target of the hover and pulse tweens;
	/// SetSprite and EnableButton use it without a null check, so it must be assigned.
	/// </summary>
	public SpriteRenderer icon;
	public TextLabel levelLabel;
	/// <summary>
	/// Shows one of StarMap0 to StarMap3, as picked by SetStarsActiveMap from the level's score.
	/// </summary>
	public SpriteRenderer starsDone;
	/// <summary>
	/// Parent of the dot sprites and of an optional child named "Line"; the runtime colouring
	/// methods accept null, but the editor layout path iterates it directly.
	/// </summary>
	public Transform dots;
	
	/// <summary>
	/// These sprites are returned unchanged by the private getters below, which SetSprite uses to
	/// fill the icon.
	/// </summary>
	[Required("Should be: level-map-done")] public Sprite LevelMapDone;
	[Required("Should be: level-map-locked")] public Sprite LevelMapLocked;
	[Required("Should be: level-map-current")] public Sprite LevelMapCurrent;
	[Required("Should be: level-map-requirements-locked")] public Sprite LevelMapRequirementsLocked;
	[Required("Should be: level-map-requirements-locked")] public Sprite LevelMapRequirementsLockedMet;
	[Required("Should be: level-map-requirements-current")] public Sprite LevelMapRequirementsCurrentLocked;
	[Required("Should be: level-map-requirements-current")] public Sprite LevelMapRequirementsCurrentMet;
	[Required("Should be: level-map-requirements-current")] public Sprite LevelMapRequirementsMetUnlocked;
	[Required("Should be: level-map-requirements-done")] public Sprite LevelMapRequirementsDone;
	/// <summary>
	/// Used only for the three bonus LevelSprite values in SetSprite.
	/// </summary>
	public Sprite LevelMapBonusCurrent;
	public Sprite LevelMapBonusDone;
	public Sprite LevelMapBonusLocked;
	/// <summary>
	/// Besides colouring dots, it is also the icon for the Hidden state, so sub-level buttons look
	/// like map dots.
	/// </summary>
	[Required("Should be: red-map-dot")] public Sprite RedMapDot;
	[Required("Should be: blue-map-dot")] public Sprite BlueMapDot;
	
	/// <summary>
	/// Indexed by star count: 0 when the score is below the one-star threshold, up to 3 at or above
	/// the three-star threshold.
	/// </summary>
	[Required("Should be: star-map-0")] public Sprite StarMap0;
	[Required("Should be: star-map-1")] public Sprite StarMap1;
	[Required("Should be: star-map-2")] public Sprite StarMap2;
	[Required("Should be: star-map-3")] public Sprite StarMap3;
	
	/// <summary>
	/// Switched on only in the two done cases of SetSprite; nothing in this class switches it off.
	/// </summary>
	public GameObject activateOnCompleted;

	
	/// <summary>
	/// Hover target scale; OriginalScale is where OnMouseExit returns the icon, so the icon's
	/// resting scale is taken to be one.
	/// </summary>
	private Vector3 ScaleTo = new Vector3(1.2f, 1.2f, 1.2f);
	private Vector3 OriginalScale = Vector3.one;

	/// <summary>
	/// Grows the icon to 1.2 over 0.2 seconds.
	/// </summary>
	private void OnMouseEnter()
	{
		if(IngamePopupGeneral.PopupsShown())
		{
			return;
		}

		if(icon != null)
		{
			TweenScale.Begin(icon.gameObject, 0.2f, ScaleTo);
		}
	}

	/// <summary>
	/// Shrinks the icon back to unit scale over 0.3 seconds, slightly slower than the grow.
	/// </summary>
	private void OnMouseExit()
	{
		if(IngamePopupGeneral.PopupsShown())
		{
			return;
		}

		if(icon != null)
		{
			TweenScale.Begin(icon.gameObject, 0.3f, OriginalScale);
		}
	}

	/// <summary>
	/// On a 2D map the click is passed to the campaign map. On either 3D volume it opens the
	/// difficulty selector for this level. ResetLevelIndex runs after any volume, including one
	/// matching no case.
	/// </summary>
	void OnMouseDown()
	{
		if(IngamePopupGeneral.PopupsShown())
		{
			return;
		}

		CampaignMapUnity campaignMap = CampaignMapUnity.GetInstance();
		switch(campaignMap.mapVolume)
		{
		case MapVolume._2D:
			campaignMap.OnMouseDown();
			break;
		case MapVolume._3DMap:
		case MapVolume._3D:
			GuiBase.TryShowDifficultySelectorPopup(CampaignLevelIndex.ConvertLevelConfig(currentLevel));
			break;
		}
		ResetLevelIndex();
	}
	
	/// <summary>
	/// These four helpers only change the active-self flag, so an inactive parent still hides the
	/// object.
	/// </summary>
	private void DisableStars()
	{
		NGUITools.SetActiveSelf(starsDone.gameObject, false);
	}
	
	private void EnableStars()
	{
		NGUITools.SetActiveSelf(starsDone.gameObject, true);
	}
	
	private void DisableLabel()
	{
		NGUITools.SetActiveSelf(levelLabel.gameObject, false);
	}
	
	private void EnableLabel()
	{
		NGUITools.SetActiveSelf(levelLabel.gameObject, true);
	}

	#region implemented abstract members of LevelButtonNew

	/// <summary>
	/// Has two branches. The first applies progress-based state at runtime. The second builds
	/// editor layout (dots, line and object name) when the scene is open in the editor but not
	/// playing.
	/// </summary>
	internal override void SetLevelIndex (int index)
	{
        // False only in the editor outside play mode; builds and editor play mode take this
        // branch.
        if (!Application.isEditor || Application.isPlaying)
        {
           

		// Resets the three optional textures to their default before state is chosen: active and
		// completed off, disable-on-completed on. Later steps may switch them back.
		if (textureOnActive != null)
		{
			NGUITools.SetActiveSelf(textureOnActive, false);
		}

		if (textureOnCompleted != null)
		{
			NGUITools.SetActiveSelf(textureOnCompleted, false);
			// Hiding the completed texture changes the map's shape, so the map collider and size
			// are refreshed after it.
			CampaignMapUnity.GetInstance().SetCollider();
			CampaignMapUnity.GetInstance().Resize();
		}

		if (disableTextureOnCompleted != null)
		{
			NGUITools.SetActiveSelf(disableTextureOnCompleted, true);
		}
		
		levelIndex = index;
		// If no level exists at this index, the method stops with only the texture reset applied.
		currentLevel = The.campaigns.GetLevelByIndex(campaign, levelIndex);
		
		if(currentLevel == null)
		{
			return;
		}

		// Normal levels show their total index. Other level types that need stars show earned over
		// needed; for example, 14 stars against a requirement of 20 gives "14/20". Any other level
		// gets an empty label.
		if (currentLevel.levelType == LevelType.Normal)
		{
			levelLabel.SetText(currentLevel.levelParameters.indexTotal);
		}
		else if(currentLevel.requirementsAutomatic.stars > 0)
		{
			levelLabel.SetText(ProgressLogic.GetTotalStars() + "/" + currentLevel.requirementsAutomatic.stars);
		}
		else
		{
			levelLabel.SetText(string.Empty);
		}
		
		// Active map stars sprites
		SetStarsActiveMap();

		EnableLabel();
			
		// Zero marks the main button of a level; any other sub-level index is drawn as a plain
		// hidden dot further down.
		if (subLevelIndex == 0)
		{
			// If no levels then disable it.
			if (currentLevel == null)
			{
				Debug.LogError("Disable missing level!");
				SetSprite(LevelSprite.LevelMapLocked);
				DisableStars();
				DisableLabel();
				if(dots != null)
				{
					SpriteRenderer[] sprites = dots.GetComponentsInChildren<SpriteRenderer>();
					foreach (SpriteRenderer tmp in sprites)
					{
						tmp.sprite = GetRedMapDot();
						tmp.color = new Color(1, 1, 1, 0.5f);
					}
				}
				
				DisableButton();
				return;
			}
			
			// Get level data.
			var levelUnlockState = ProgressLogic.GetLevelUnlockState(currentLevel);
			var levelIsCompleted = ProgressLogic.IsLevelCompleted(currentLevel);
			var isCurrentLevel = ProgressLogic.IsLevelCurrent(currentLevel);
			var levelHasRequirements = ProgressLogic.IsLevelWithRequirements(currentLevel);
			
			// The config pairs a LevelSprite with a LevelButtonAction, chosen from the level type
			// and unlock state; SetSpriteFromState passes both to SetSprite.
			var levelConfig = ProgressLogic.GetLevelStateConfig(currentLevel.levelParameters.levelType, levelUnlockState);
			SetSpriteFromState(levelConfig);
			
			// The current level pulses, shows its active texture and red dots, and stays
			// clickable. The early return keeps the branch below from overriding that.
			if (isCurrentLevel)
			{
				DisableStars();
				EnableLabel();
				EnableOnActiveTexture();
				StartScaleAnimation();
				SetRedMapDots();
				EnableButton();
				
				return;
			}
			
			// Greyed out only when the level is neither completed nor unlocked and its config
			// offers no action; a locked level whose config has an action still takes the enabled
			// branch.
			if (!levelIsCompleted && !ProgressLogic.IsLevelUnlocked(currentLevel) && levelConfig.action == LevelButtonAction.NoAction)
			{
				DisableStars();
				DisableLabel();
				// DisableButton runs next and resets every dot's alpha to 0.3, so the 0.5 set here
				// does not last on this path.
				SetRedMapDotsWithAlpha();
				DisableButton();
			}
			else
			{
				// Together these two calls invert the earlier reset: the completed texture is
				// shown and the disable-on-completed texture is hidden. Star visibility is not
				// changed on this path.
				EnableOnCompletedTexture();
				DisableOnCompletedTexture();
				EnableLabel();
				SetBlueMapDots();
				EnableButton();
			}
		}
		else
		{
			// Sub-level buttons get the red dot as their icon, with stars, label and colliders
			// turned off.
			SetSprite(LevelSprite.Hidden);
			DisableStars();
			DisableLabel();
			DisableButton();
		}

        } else
        {
            // The last argument is true here because this branch runs only outside play mode.
            levelIndex = index;
            levelLabel.SetText(CampaignLevelIndex.GetLevelNumber(campaign, index, !Application.isPlaying));
            bool addDots = true;
                bool addDistance = true;
            if (addDots && CampaignMapUnity.GetInstance() != null && CampaignMapUnity.GetInstance().dotPrefab != null)
            {

                // Existing dot children, except the line, are renamed "Dot-1", "Dot-2" and so on
                // in child order and collected for reuse.
                int i = 0;
                List<Transform> existDotsAlready = new List<Transform>();
                foreach (Transform dot in dots)
                {
                    if (dot.name == "Line") continue;
                    i++;
                    dot.name = "Dot-" + i;
                    existDotsAlready.Add(dot);
                }

                // Null for a button with no predecessor; dots and line are then left as they are.
                LevelButtonNew prev = GetPrevLevelButtonIndex();
                if (prev != null)
                {
                    Vector3 prevPos = prev.transform.position;
                    Vector3 thisPos = transform.position;
                    float dist = Vector3.Distance(prevPos, thisPos);
                    if (addDistance)
                    {
                        float dotSize = 0.5f;
                        // One dot per half unit of distance, minus two, clamped to 2..20. A
                        // distance of 3.2 gives ceil(6.4) = 7, minus 2, so 5 dots; 0.4 gives -1,
                        // raised to 2; 15 gives 28, capped at 20.
                        int dotsCount = Math.Min(20, Math.Max(2, (int)Math.Ceiling(dist / dotSize) - 2));
                        // Adds prefab copies or destroys dots from the end until the count
                        // matches. DestroyImmediate is used because this runs outside play mode.
                        while (existDotsAlready.Count < dotsCount)
                        {
                            GameObject newDot = NGUITools.AddChild(dots.gameObject, CampaignMapUnity.GetInstance().dotPrefab);
                            NGUITools.SetActiveSelf(newDot, true);
                            existDotsAlready.Add(newDot.transform);
                        }

                        while (existDotsAlready.Count > dotsCount)
                        {
                            Transform dotToRemove = existDotsAlready[existDotsAlready.Count - 1];
                            existDotsAlready.Remove(dotToRemove);
                            NGUITools.DestroyImmediate(dotToRemove.gameObject);
                        }
                    }
                    int dotsCount2 = existDotsAlready.Count;
                    i = 0;
                    for (; i < dotsCount2; i++)
                    {

                        // Spreads dots evenly between the two buttons, excluding both ends; with 5
                        // dots the fractions are 1/6 through 5/6.
                        float progress = (float)(i + 1) / (float)(dotsCount2 + 1);
                        Vector3 suppPos = Vector3.Lerp(prevPos, thisPos, progress);
                        existDotsAlready[i].position = suppPos;
                    }
                }
                else if (campaign > Campaign.FirstCampaign && levelIndex > 1)
                {
                    // Logged only where a predecessor is expected, meaning past the first level of
                    // a later campaign.
                    Debug.Log("Not found prev for adding dots:" + campaign + " " + levelIndex + " " + subLevelIndex);
                }
            }

            bool addLines = true;
            if(addLines && CampaignMapUnity.GetInstance() != null && CampaignMapUnity.GetInstance().linePrefab != null)
            {
                LevelButtonNew prev = GetPrevLevelButtonIndex();
                if (prev != null)
                {
                    Vector3 prevPos = prev.transform.position;
                    Vector3 thisPos = transform.position;
                    float dist = Vector3.Distance(prevPos, thisPos);

                    // Reuses the single child named "Line" if present; otherwise it creates one
                    // from the prefab and gives it that name so later calls find it.
                    Transform line = dots.FindChild("Line");
                    if(line == null)
                    {
                        line = NGUITools.AddChild(dots.gameObject, CampaignMapUnity.GetInstance().linePrefab).transform;
                        line.name = "Line";
                    }


                    
                    NGUITools.SetActiveSelf(line.gameObject, true);
                    // The arcsine gives -90 to 90 degrees, and the x comparison extends this to a
                    // full turn. Prev (0,0) and this (3,4): dist 5, sinus 0.8, about 53.13
                    // degrees, then minus 180 gives about -126.87. Prev (3,0) and this (0,4): same
                    // arcsine, negated to about -53.13.
                    float sinus = (thisPos.y - prevPos.y) / dist;
                    float angle = Mathf.Asin(sinus) * Mathf.Rad2Deg;
                    if (thisPos.x < prevPos.x)
                    {
                        angle = -angle;
                    }
                    else
                    {
                        angle = angle - 180f;
                    }
                                     
                    float spriteSize = line.GetComponent<SpriteRenderer>().sprite.bounds.size.y;
                    Debug.Log("prevPos" + prevPos + "spriteSize" + spriteSize + " : thisPos" + thisPos + " : dist " + dist + " : sinus " + sinus + " : angle " + angle);
                    // Stretches the line along local x by distance over the sprite's bounds
                    // height; a distance of 5 with a height of 0.5 gives a scale of 10.
                    line.localScale = new Vector3(dist / spriteSize, 1, 1);
                    line.localRotation = Quaternion.Euler(0, 0, angle);

                }
                else if (campaign > Campaign.FirstCampaign && levelIndex > 1)
                {
                    Debug.Log("Not found prev for adding lines:" + campaign + " " + levelIndex + " " + subLevelIndex);
                }
            }


            // The editor preview ignores progress: every main button shows as done, with label and
            // stars.
            if (subLevelIndex == 0)
            {
                // Set to enabled
                SetSprite(LevelSprite.LevelMapDone);
                EnableLabel();
                EnableStars();
                SetStarsActiveMap();
                EnableButton();
            }
            else
            {
                SetSprite(LevelSprite.Hidden);
                DisableStars();
                DisableLabel();
                DisableButton();
            }

            // Campaign 2, level 7 and sub-level 3 give "LevelButton2-7_3"; a main button is
            // "LevelButton2-7".
            if (subLevelIndex > 0)
            {
                gameObject.name = "LevelButton" + (int)campaign + "-" + levelIndex + "_" + subLevelIndex;
            }
            else
            {
                gameObject.name = "LevelButton" + (int)campaign + "-" + levelIndex;
            }

        }
	}

    /// <summary>
    /// Unlike SetRedMapDots, it does not skip the child named "Line", so every SpriteRenderer under
    /// dots is changed.
    /// </summary>
    private void SetRedMapDotsWithAlpha()
    {
        if (dots != null)
        {
            SpriteRenderer[] sprites = dots.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer tmp in sprites)
            {
                tmp.sprite = GetRedMapDot();
                tmp.color = new Color(1, 1, 1, 0.5f);
            }
        }
    }

	/// <summary>
	/// Refreshes the map collider and size after showing the texture, as the reset in SetLevelIndex
	/// does after hiding it.
	/// </summary>
	private void EnableOnCompletedTexture()
	{
		if (textureOnCompleted != null)
		{
			NGUITools.SetActiveSelf(textureOnCompleted, true);
			CampaignMapUnity.GetInstance().SetCollider();
			CampaignMapUnity.GetInstance().Resize();
		}
	}
	
	private void DisableOnCompletedTexture()
	{
		if (disableTextureOnCompleted != null)
		{
			NGUITools.SetActiveSelf(disableTextureOnCompleted, false);
		}
	}
	
	private void EnableOnActiveTexture()
	{
		if (textureOnActive != null)
		{
			NGUITools.SetActiveSelf(textureOnActive, true);
		}
	}
	
	/// <summary>
	/// Pulses the icon towards 1.1 and back every second with ping-pong easing; it replaces any
	/// hover tween running on the icon.
	/// </summary>
	private void StartScaleAnimation()
	{
		TweenScale tween = TweenScale.Begin(icon.gameObject, 1.0f, new Vector2(1.1f, 1.1f));
		tween.style = UITweener.Style.PingPong;
		tween.method = UITweener.Method.EaseOut;
	}

	/// <summary>
	/// The line child keeps its own sprite; only dots turn red. SetBlueMapDots below works the same
	/// way.
	/// </summary>
	private void SetRedMapDots()
	{
		if(dots != null)
		{
			SpriteRenderer[] sprites = dots.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer tmp in sprites)
			{
				if (tmp.name == "Line") continue;
				tmp.sprite = GetRedMapDot();
			}
		}
	}
	
	private void SetBlueMapDots()
	{
		if(dots != null)
		{
			SpriteRenderer[] sprites = dots.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer tmp in sprites)
			{
				if (tmp.name == "Line") continue;
				tmp.sprite = GetBlueMapDot();
			}
		}
	}
	
	private void SetSpriteFromState(ProgressLogic.LevelSpriteConfig levelSpriteConfig)
	{
		SetSprite (levelSpriteConfig.sprite, levelSpriteConfig.action);
	}
	
	// Adjust sprite for level
	public void SetStarsActiveMap()
	{
		Sprite starSp0 = GetStarMap0();
		Sprite starSp1 = GetStarMap1();
		Sprite starSp2 = GetStarMap2();
		Sprite starSp3 = GetStarMap3();

		if (currentLevel != null)
		{
			int levelScore = ProgressLogic.GetLevelScores(currentLevel.levelParameters.campaign, currentLevel.levelParameters.index);
			if(levelScore > 2 && levelScore < currentLevel.GetNeededScoreFor(1) && The.progress != null && ProgressLogic.IsLevelCompleted(currentLevel))
			{
				// Hack For minimum one star for completed .........
				levelScore = currentLevel.GetNeededScoreFor(1);
			}

			if (levelScore >= currentLevel.GetNeededScoreFor(1))
			{
				if (levelScore >= currentLevel.GetNeededScoreFor(2))
				{
					if (levelScore >= currentLevel.GetNeededScoreFor(3))
					{
						starsDone.sprite = starSp3;
					}
					else
					{
						starsDone.sprite = starSp2;
					}
				}
				else
				{
					starsDone.sprite = starSp1;
				}
			}
			else
			{
				starsDone.sprite = starSp0;
			}
		}
		else
		{
			starsDone.sprite = starSp0;
		}
	}
	
	/// <summary>
	/// Restores full opacity on every dot, including the line, enables the icon, and turns on
	/// whichever 3D or 2D collider exists, so mouse events reach this button again.
	/// </summary>
	private void EnableButton()
	{
		if(dots != null)
		{
			NGUITools.SetActiveSelf(dots.gameObject, true);
			SpriteRenderer[] sprites = dots.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer tmp in sprites)
			{
				tmp.color = new Color(1, 1, 1, 1);
			}
		}
		
		UIUtils.SetEnabled(transform, true);
		icon.enabled = true;
		Collider collider = transform.GetComponent<Collider>();
		if(collider != null)
		{
			collider.enabled = true;
		}
		Collider2D collider2d = transform.GetComponent<Collider2D>();
		if(collider2d != null)
		{
			collider2d.enabled = true;
		}
	}
	
	/// <summary>
	/// Hides label and stars and fades every dot to 0.3 alpha while keeping the dots active.
	/// Turning off the colliders stops OnMouseEnter, OnMouseExit and OnMouseDown from firing.
	/// </summary>
	private void DisableButton()
	{
		DisableLabel();
		if(dots != null)
		{
			NGUITools.SetActiveSelf(dots.gameObject, true);
			SpriteRenderer[] sprites = dots.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer tmp in sprites)
			{
				tmp.color = new Color(1, 1, 1, 0.3f);
			}
		}

		DisableStars();

		UIUtils.SetEnabled(transform, true);
		Collider collider = transform.GetComponent<Collider>();
		if(collider != null)
		{
			collider.enabled = false;
		}
		Collider2D collider2d = transform.GetComponent<Collider2D>();
		if(collider2d != null)
		{
			collider2d.enabled = false;
		}
	}
	
	/// <summary>
	/// Always activates the icon first, even for Hidden, then sets its sprite and shows
	/// currentGameObject only for the current states. Getter and field names differ in places:
	/// LevelMapRequirementsCurrentLocked is filled by GetLevelMapRequirementsCurrent, and
	/// LevelMapRequirementsCurrentMet by GetLevelMapRequirementsMet.
	/// </summary>
	private void SetSprite(LevelSprite levelSprite, LevelButtonAction action = LevelButtonAction.NoAction)
	{
		NGUITools.SetActiveSelf(icon.gameObject, true);

		switch(levelSprite)
		{
		case LevelSprite.LevelMapDone:
			icon.sprite = GetLevelMapDone();
			SetCurrent(false);
			if(activateOnCompleted)
			{
				activateOnCompleted.SetActive(true);
			}
			break;

		case LevelSprite.LevelMapRequirementsDone:
			icon.sprite = GetLevelMapRequirementsDone();
			SetCurrent(false);
			if(activateOnCompleted)
			{
				activateOnCompleted.SetActive(true);
			}
			break;
			
		case LevelSprite.LevelMapCurrent:
			icon.sprite = GetLevelMapCurrent();
			SetCurrent(true);
			break;
			
		case LevelSprite.LevelMapRequirementsCurrentMet:
			icon.sprite = GetLevelMapRequirementsMet();
			SetCurrent(true);
			break;

		case LevelSprite.LevelMapRequirementsCurrentUnlocked:
			icon.sprite = GetLevelMapRequirementsMetUnlocked();
			SetCurrent(true);
			break;
			
		case LevelSprite.LevelMapRequirementsCurrentLocked:
			icon.sprite = GetLevelMapRequirementsCurrent();
			SetCurrent(true);
			break;
			
		case LevelSprite.LevelMapLocked:
			icon.sprite = GetLevelMapLocked();
			SetCurrent(false);
			break;
			
		case LevelSprite.LevelMapRequirementsLocked:
			icon.sprite = GetLevelMapRequirementsLocked();
			SetCurrent(false);
			break;
			
		case LevelSprite.LevelMapRequirementsLockedMet:
			icon.sprite = GetLevelMapRequirementsLockedMet();
			SetCurrent(false);
			break;
			
		case LevelSprite.Hidden:
			icon.sprite = GetRedMapDot();
			SetCurrent(false);
			break;

		case LevelSprite.BonusLevelCurrent:
			icon.sprite = GetLevelMapBonusCurrent();
			SetCurrent(true);
			break;
			
		case LevelSprite.BonusLevelDone:
			icon.sprite = GetLevelMapBonusDone();
			SetCurrent(false);
			break;
			
		case LevelSprite.BonusLevelLocked:
			icon.sprite = GetLevelMapBonusLocked();
			SetCurrent(false);
			break;
			
		// An unlisted value leaves the previous sprite and the current marker unchanged.
		default:
			break;
		}
	}
	
	/// <summary>
	/// Accepts a null currentGameObject, in which case nothing is shown or hidden.
	/// </summary>
	private void SetCurrent(bool current)
	{
		if(currentGameObject != null)
		{
			NGUITools.SetActiveSelf(currentGameObject.gameObject, current);
		}
	}

	private Sprite GetStarMap3()
	{
		return StarMap3;
	}
	
	private Sprite GetStarMap2()
	{
		return StarMap2;
	}
	
	private Sprite GetStarMap1()
	{
		return StarMap1;
	}
	
	private Sprite GetStarMap0()
	{
		return StarMap0;
	}
	
	private Sprite GetBlueMapDot()
	{
		return BlueMapDot;
	}
	
	private Sprite GetLevelMapBonusCurrent()
	{
		return LevelMapBonusCurrent;
	}
	
	private Sprite GetLevelMapBonusDone()
	{
		return LevelMapBonusDone;
	}
	
	private Sprite GetLevelMapBonusLocked()
	{
		return LevelMapBonusLocked;
	}
	
	private Sprite GetLevelMapDone()
	{
		return LevelMapDone;
	}
	
	private Sprite GetLevelMapRequirementsLockedMet()
	{
		return LevelMapRequirementsLockedMet;
	}
	
	private Sprite GetLevelMapRequirementsLocked()
	{
		return LevelMapRequirementsLocked;
	}
	
	private Sprite GetLevelMapRequirementsMet()
	{
		return LevelMapRequirementsCurrentMet;
	}

	private Sprite GetLevelMapRequirementsMetUnlocked()
	{
		return LevelMapRequirementsMetUnlocked;
	}
	
	private Sprite GetLevelMapRequirementsDone()
	{
		return LevelMapRequirementsDone;
	}
	
	private Sprite GetLevelMapRequirementsCurrent()
	{
		return LevelMapRequirementsCurrentLocked;
	}
	
	private Sprite GetLevelMapCurrent()
	{
		return LevelMapCurrent;
	}
	
	private Sprite GetLevelMapLocked()
	{
		return LevelMapLocked;
	}
	
	private Sprite GetRedMapDot()
	{
		return RedMapDot;
	}
	#endregion
}
