/*
 * Shows one level on the zone map and places friends' face buttons beside it. Each button stores
 * its campaign, level and sub-level. SetCampaignAndLevelIndex stores those indices and then calls
 * the virtual SetLevelIndex, which subclasses override to redraw; the base version only logs. Two
 * static dictionaries shared by every button map a friend uid to that friend's single face button
 * and to the level button holding it, so AddFriend moves an existing face from another level
 * instead of creating a second one. Each instance also keeps its own uid maps, which
 * RepositionAllButtons lays out in rows around the button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Used to display levels on the zone map.
/// </summary>
public class LevelButtonNew : MonoBehaviour
{
    /// <summary>
    /// Shared across all level buttons so a friend has at most one face on the map; this class adds
    /// entries in AddFriend and removes them only in ClearFriendsOnMap.
    /// </summary>
    private static Dictionary<string, FriendButtonUnity> friendsOnLevelsButtons = new Dictionary<string, FriendButtonUnity>();

    // This contains mappping from uid => LevelButtonNew for levels with friends on them
    // This is used for picking the level with the most worthy friend 
    // where most worthy friend is the one with highest score
    private static Dictionary<string, LevelButtonNew> friendsOnLevels = new Dictionary<string, LevelButtonNew>();

    [HideInInspector]
    internal int levelIndex = 0;

    [HideInInspector]
    internal Campaign campaign = Campaign.None;

    [HideInInspector]
    public int subLevelIndex = 0;

    public GameObject textureOnCompleted = null;

    public GameObject disableTextureOnCompleted = null;

    public GameObject textureOnActive = null;

    // the gameObject that is only active for the current level
    public GameObject currentGameObject;

    [HideInInspector]
    internal LevelConfigAbstract currentLevel = null;

    /// <summary>
    /// Per-level map of friends; its Count is checked against maxFriendsPerLevelCount, and it is
    /// added to and removed from together with friendButtonsOnThisLevel.
    /// </summary>
    private Dictionary<string, FriendInfo> friendsOnThisLevel = new Dictionary<string, FriendInfo>();

    /// <summary>
    /// The buttons actually laid out by RepositionAllButtons, keyed by the same uids as
    /// friendsOnThisLevel.
    /// </summary>
    private Dictionary<string, FriendButtonUnity> friendButtonsOnThisLevel = new Dictionary<string, FriendButtonUnity>();

    /// <summary>
    /// Re-runs SetLevelIndex with the stored index so an override can redraw from current progress
    /// without changing indices.
    /// </summary>
    public void ResetLevelIndex()
    {
        SetLevelIndex(levelIndex);
    }

    internal virtual void SetLevelIndex(int index)
    {
        Debug.Log("Setting level index for button" + index);
    }

    internal void SetCampaignAndLevelIndex(Campaign newCampaign, int newLevelIndex, int newSubLevelIndex)
    {
        // The fields are set before SetLevelIndex because overrides read campaign and
        // subLevelIndex while redrawing.
        levelIndex = newLevelIndex;
        campaign = newCampaign;
        subLevelIndex = newSubLevelIndex;
        SetLevelIndex(newLevelIndex);
    }

    /// <summary>
    /// Example: subLevelIndex 2 looks up sub-level 1 of the same level. Sub-level 0 asks for
    /// sub-level 5 of the previous level; if that level has fewer sub-levels, the closest-match
    /// search falls back to its highest sub-level that is 5 or lower, which may be its plain
    /// sub-level 0 button.
    /// </summary>
    internal LevelButtonNew GetPrevLevelButtonIndex()
    {
        if (subLevelIndex > 0)
        {
            CampaignLevelIndex cli = CampaignLevelIndex.ConstructCorrectLevelIndex(campaign, levelIndex);
            int prevLevelSubIndex = subLevelIndex - 1;
            return GetLevelButtonIndex(cli, prevLevelSubIndex);
        }
        else
        {
            CampaignLevelIndex prevCampaignLevelIndex = CampaignLevelIndex.GetPrevLevelIndex(campaign, levelIndex);
            //three boss levels, always five sub levels
            return GetLevelButtonIndex(prevCampaignLevelIndex, 5);
        }
    }

    // expensive because of FindObjectsOfType
    private static LevelButtonNew GetLevelButtonIndex(CampaignLevelIndex campaignLevelIndex, int subIndex = 0)
    {
        // Uses the world map's own lookup when one exists; otherwise it scans every LevelButtonNew
        // in the scene.
        if (WorldMapLogic.GetInstance() != null)
        {
            return WorldMapLogic.GetInstance().GetLevelButton(campaignLevelIndex, subIndex);
        }
        else
        {
            LevelButtonNew[] levelButtons = FindObjectsOfType(typeof(LevelButtonNew)) as LevelButtonNew[];
            return FindButtonByClosestIndex(campaignLevelIndex, subIndex, new List<LevelButtonNew>(levelButtons));
        }
    }

    /// <summary>
    /// Returns null for a null index, a negative level index, a negative subIndex or a null list.
    /// An exact campaign, level and sub-level match ends the search at once. When subIndex &gt; 0
    /// and there is no exact match, the result is the matching button with the largest sub-level
    /// below subIndex. Example: sub-levels 0, 1 and 3 with subIndex 2 give sub-level 1. With
    /// subIndex 0 there is no fallback.
    /// </summary>
    public static LevelButtonNew FindButtonByClosestIndex(CampaignLevelIndex campaignLevelIndex, int subIndex, List<LevelButtonNew> levelButtons)
    {
        //levelbuttons are buttons for regular levels and buttons for friend levels

        if (campaignLevelIndex == null)
        {
            return null;
        }

        if (campaignLevelIndex.levelIndex < 0)
        {
            //friend buttons use -1
            //we don't want to get friend button here
            return null;
        }

        if (subIndex < 0)
        {
            return null;
        }

        if (levelButtons != null)
        {
            LevelButtonNew closestMatchingSubLevelButton = null;

            foreach (LevelButtonNew levelButton in levelButtons)
            {
                if (levelButton == null)
                {
                    Debug.LogError("Null levelbutton in list!");
                    continue;
                }

                // Buttons of any other campaign or level are skipped entirely, even when their
                // sub-level matches.
                if ((levelButton.levelIndex == campaignLevelIndex.levelIndex)
                    && (levelButton.campaign == campaignLevelIndex.campaign))
                {
                    if (levelButton.subLevelIndex == subIndex)
                    {
                        closestMatchingSubLevelButton = levelButton;
                        break;
                    }
                    else if ((subIndex > 0) && (levelButton.subLevelIndex <= subIndex))
                    {
                        //we're looking for sublevel an there is no sublevel matching index
                        //but we found a sublevel with smaller index
                        //we'll look for all subLevels, and if there is no matching sublevel in the end
                        //we'll select the one with the largest subLevel index

                        if (closestMatchingSubLevelButton == null)
                        {
                            closestMatchingSubLevelButton = levelButton;
                        }
                        else if (closestMatchingSubLevelButton.subLevelIndex < levelButton.subLevelIndex)//must be smaller than the index we are looking for
                        {
                            closestMatchingSubLevelButton = levelButton;
                        }
                    }
                }
            }

            return closestMatchingSubLevelButton;
        }

        return null;
    }

    /// <summary>
    /// Reads friendInfo.uid, so friendInfo must not be null; an unknown uid returns null.
    /// </summary>
    public static FriendButtonUnity GetFriendButton(FriendInfo friendInfo)
    {
        if (friendsOnLevelsButtons.ContainsKey(friendInfo.uid))
        {
            return friendsOnLevelsButtons[friendInfo.uid];
        }

        return null;
    }

    public static LevelButtonNew GetLevelButton(FriendInfo friendInfo)
    {
        if (friendsOnLevels.ContainsKey(friendInfo.uid))
        {
            return friendsOnLevels[friendInfo.uid];
        }

        return null;
    }

    /// <summary>
    /// Empties only the shared static maps; per-level dictionaries and the face objects themselves
    /// are left as they are.
    /// </summary>
    public static void ClearFriendsOnMap()
    {
        if (The.config.HasFlag(Flag.MapLog))
        {
            Debug.Log("ClearFriendsOnMap");
        }
        friendsOnLevelsButtons.Clear();
        friendsOnLevels.Clear();
    }

    /// <summary>
    /// A friend is placed only when it is not already on this level and the level holds fewer than
    /// maxFriendsPerLevelCount friends. Otherwise, including when the level is full, it only syncs
    /// the friend's existing shared button wherever that button sits. Every path ends with an
    /// animated re-layout.
    /// </summary>
    internal void AddFriend(FriendButtonUnity friendButtonPrefab, FriendInfo friendInfo, bool instant, bool thisIsMe)
    {
        if (friendButtonPrefab == null)
        {
            Debug.LogError("FriendButtonPrefab is null: " + friendInfo.GetName());
            return;
        }

        if (!friendsOnThisLevel.ContainsKey(friendInfo.uid)
            && friendsOnThisLevel.Count < CampaignMapUnity.GetInstance().maxFriendsPerLevelCount)
        {
            //not contained, we place it into correct buttons and make sure it's not located on another level
            if (The.config.HasFlag(Flag.MapLog))
            {
                Debug.LogError("Adding friend " + friendInfo.GetName() + " to level: before was: " + friendsOnThisLevel.Count);
            }

            FriendButtonUnity friendButton = GetFriendButton(friendInfo);

            if (friendButton == null)
            {
                // A new face is created as a child of this button, registered in the shared map,
                // scaled to faceScale at the local origin, and then moved into place by the
                // re-layout.
                friendButton = NGUITools.AddChild(FriendsParent(), friendButtonPrefab.gameObject).GetComponent<FriendButtonUnity>();
                Debug.Log("Adding " + friendInfo.uid + ":" + friendButton);
                friendsOnLevelsButtons.Add(friendInfo.uid, friendButton);
                friendButton.SetFriendInfo(friendInfo, MonsterKind.None, 48, 48);
                friendButton.transform.localScale = Vector3.one * CampaignMapUnity.GetInstance().faceScale;
                friendButton.transform.localPosition = Vector3.zero;
            }
            else
            {
                // In Unity, setting transform.parent keeps the world transform, so the local scale
                // would change under a new parent; it is saved here and restored after
                // reparenting.
                var storedScale = friendButton.transform.localScale;

                LevelButtonNew existingLevelButton = GetLevelButton(friendInfo);
                // When the face sits on another level, that level drops it from its own maps and
                // re-tweens its remaining faces to close the gap.
                if (existingLevelButton != this)
                {
                    existingLevelButton.RemoveFriend(friendInfo, friendButton);
                    existingLevelButton.RepositionAllButtons(false);
                }

                //SEEME: it would be to assume that touch input script ignores new parent so we set it again manually
                //this prevents touch input to move friend button to (0,0,0)
                friendButton.transform.parent = FriendsParent().transform;
                friendButton.transform.localScale = storedScale;
            }

            // Dictionary.Add throws on a duplicate key, so the old level mapping is removed first;
            // afterwards the shared map points at this button.
            if (friendsOnLevels.ContainsKey(friendInfo.uid))
            {
                friendsOnLevels.Remove(friendInfo.uid);
            }

            friendsOnLevels.Add(friendInfo.uid, this);
            friendsOnThisLevel.Add(friendInfo.uid, friendInfo);

            friendButtonsOnThisLevel.Add(friendInfo.uid, friendButton);

            // The instant snap places every face at once; the final call below still starts
            // tweens, but toward the same target positions.
            if (instant)
            {
                RepositionAllButtons(instant: true);
            }
        }
        else
        {
            //contained, we only sync it

            FriendButtonUnity oldButton = GetFriendButton(friendInfo);
            if (oldButton != null)
            {
                oldButton.Sync(friendInfo);
            }
            else
            {
                Debug.LogError("Friend button not found for:" + friendInfo);
            }
            if (The.config.HasFlag(Flag.MapLog))
            {
                Debug.LogWarning("Friend already found on this level:" + levelIndex + " :" + friendInfo.name + " :" + friendInfo.photo);
            }
        }

        RepositionAllButtons(false);
    }

    private GameObject FriendsParent()
    {
        return gameObject;
    }

    /// <summary>
    /// Lays faces out in rows of maxFriendsRow, centred around the button and starting at y =
    /// faceOffset, in the dictionary's enumeration order. Scale shrinks once numFriends exceeds
    /// maxFriendsResize / faceScale. Example: faceScale 1, maxFriendsResize 4, maxFriendsRow 3 and
    /// five friends give scale 0.8, offsetX 0.96, offsetY 1.04 and leftMargin 0.96. Faces 0–2 land
    /// at x −0.96, 0 and 0.96; faces 3–4 land on the next row at y + 1.04.
    /// </summary>
    internal void RepositionAllButtons(bool instant, string instantUid = "")
    {
        if (friendButtonsOnThisLevel != null && friendButtonsOnThisLevel.Count > 0)
        {
            int i = 0;
            int numFriends = friendButtonsOnThisLevel.Count;
            int maxFriendsResize = CampaignMapUnity.GetInstance().maxFriendsResize;
            int maxFriendsRow = CampaignMapUnity.GetInstance().maxFriendsRow;

            float scale = Math.Min(CampaignMapUnity.GetInstance().faceScale, (float)maxFriendsResize / numFriends);
            float offsetX = 1.2f * scale;
            float offsetY = 1.3f * scale;
            float baseY = CampaignMapUnity.GetInstance().faceOffset;

            float leftMargin = ((Math.Min(maxFriendsRow, numFriends) - 1) * offsetX) / 2f;

            foreach (var kp in friendButtonsOnThisLevel)
            {
                FriendButtonUnity button = kp.Value;

                //my button should go first
                float delay = 0.5f;
                
                FriendInfo myInfo = Friends.GetMyInfo();
                if ((myInfo != null) && button.friendInfo.uid == myInfo.uid)
                {
                    delay = 3.5f;
                }

                // Integer division picks the row: with three per row, index 4 falls in row 1 and
                // column 1.
                float row = (i / maxFriendsRow) * offsetY;
                int x = i % maxFriendsRow;

                Vector2 position = new Vector2(offsetX * x - leftMargin, baseY + row);

                if (instant)
                {
                    // An empty instantUid snaps every face; a given uid snaps only that face, and
                    // the rest are tweened as usual.
                    if (button.friendInfo.uid == instantUid || instantUid == string.Empty)
                    {
                        TweenPosition tp = button.GetComponent<TweenPosition>();

                        // Running tweens are disabled so they cannot overwrite the snapped
                        // position or scale on their next update.
                        if (tp != null)
                        {
                            tp.enabled = false;
                        }

                        TweenScale ts = button.GetComponent<TweenScale>();

                        if (ts != null)
                        {
                            ts.enabled = false;
                        }

                        button.transform.localPosition = position;
                        button.transform.localScale = scale * Vector3.one;
                        i++;
                        continue;
                    }
                }

                var tweenPos = TweenPosition.Begin(button.gameObject, delay, position);
                tweenPos.method = UITweener.Method.EaseOut;

                TweenScale.Begin(button.gameObject, 0.5f, scale * Vector3.one);
                i++;
            }
        }        
    }    

    /// <summary>
    /// Only this level's maps are touched; the face object stays alive, and the shared maps are
    /// left for AddFriend to repoint.
    /// </summary>
    private void RemoveFriend(FriendInfo friendInfo, FriendButtonUnity friendButton)
    {
        if (friendsOnThisLevel.ContainsKey(friendInfo.uid))
        {
            friendsOnThisLevel.Remove(friendInfo.uid);
            friendButtonsOnThisLevel.Remove(friendInfo.uid);
        }
    }
}
