/*
 * Lets the player choose a race with a popup list, previous and next buttons, or the mouse wheel,
 * and shows that race's icon, name and unit image. SetPrefsKey must be called before use. It
 * builds the allowed list with Race.None first, then the setup's races, binds the integer
 * preference and restores the saved choice. Every path ends in SetRace, which stores the choice,
 * keeps the popup list in step and raises OnChange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaceSelector : MonoBehaviour
{
    public UIPopupList list;
    public UIButton prevButton;
    public UIButton nextButton;
    public UI2DSprite texture;
    public UI2DSprite unitTexture;
    public UILabel raceName;
    public List<RaceIcon> raceIcons;
    /// <summary>
    /// The preference the race is kept under; Start binds it.
    /// </summary>
    public string prefsKey = "PlayerRace";

    /// <summary>
    /// Filled from raceIcons in Awake with Add, so two inspector entries for the same race throw
    /// there.
    /// </summary>
    private Dictionary<Race, RaceIcon> dictRaceIcons = new Dictionary<Race, RaceIcon>();

    private List<Race> allowedRaces = new List<Race>();

    private Dictionary<string, Race> racesDics = new Dictionary<string, Race>();

    private Race currentRace;

    public Action<Race> OnChange;

    private PrefsInt PrefsData;

    private void Awake()
    {
        dictRaceIcons.Clear();
        foreach (var raceIcon in raceIcons)
        {
            dictRaceIcons.Add(raceIcon.race, raceIcon);
        }

        EventDelegate.Set(prevButton.onClick, PrevRace);
        EventDelegate.Set(nextButton.onClick, NextRace);
        EventDelegate.Set(list.onChange, ChangeList);

        UIEventListener.Get(list.gameObject).onScroll = Scroll;
        UIEventListener.Get(prevButton.gameObject).onScroll = Scroll;
        UIEventListener.Get(nextButton.gameObject).onScroll = Scroll;
    }

    private void Start()
    {
        SetPrefsKey(prefsKey);
    }

    private void Scroll(GameObject go, float delta)
    {
        // A positive wheel delta steps back; zero or negative steps forward.
        if (delta > 0)
            PrevRace();
        else
            NextRace();
    }

    private void ChangeList()
    {
        string race = UIPopupList.current.value;
        SetRace(racesDics[race]);
    }

    internal Race GetRace()
    {
        return currentRace;
    }

    /// <summary>
    /// Steps the race's position in the allowed list and wraps it within the list's size: with
    /// three entries, position 2 goes to 0.
    /// </summary>
    private void NextRace()
    {
        int race = allowedRaces.IndexOf(currentRace);
        int newRace = race + 1;
        if (newRace >= allowedRaces.Count)
            newRace = 0;
        
        SetRace(allowedRaces[newRace]);
    }

    private void PrevRace()
    {
        int race = allowedRaces.IndexOf(currentRace);
        int newRace = race - 1;
        if (newRace < 0)
            newRace = allowedRaces.Count - 1;

        SetRace(allowedRaces[newRace]);
    }

    private void SetTextureForRace(Race race)
    {
        if (dictRaceIcons.ContainsKey(race))
        {
            texture.sprite2D = dictRaceIcons[race].icon;
        }
        else
        { 
            Debug.Log("Image for race not found");
        }
    }

    private void SetRace(Race race)
    {
        SetTextureForRace(race);
        currentRace = race;
        // The stored value is the race's list position, clamped to 0 to Count-1, so SetAllowedRaces
        // and Races.GetRaceFromPrefs read it back as a list index.
        PrefsData.SetValue(Mathf.Clamp(allowedRaces.IndexOf(race), 0, allowedRaces.Count - 1));
        string raceKey = Races.RaceKey(currentRace);

        // Assigning only when the key differs stops the loop. The popup's onChange calls
        // ChangeList, which comes back here with an equal key.
        if (list.value != raceKey)
            list.value = raceKey;

        raceName.text = Races.RaceString(race);

        SetUnitTexture();

        if (OnChange != null)
            OnChange(race);
    }

    private void SetUnitTexture()
    {
        if (unitTexture != null)
        {
            SetUnitTexture(unitTexture, GetMonster());
        }
    }

    public static void SetUnitTexture(UI2DSprite unitTexture, MonsterKind unitMonsterKind)
    {
        // Loads the small versus image for the monster, then restarts any TweenPosition on the
        // sprite from its start.
        VersusImages.SetTexture(unitTexture, ref unitMonsterKind, VersusImageKind.Small);
        TweenPosition tweenPos = unitTexture.GetComponent<TweenPosition>();
        if (tweenPos != null)
        {
            tweenPos.tweenFactor = 0;
            tweenPos.PlayForward();
            tweenPos.enabled = true;
        }
    }

    public MonsterKind GetMonster()
    {
        return Races.RaceMonster(currentRace);
    }

    internal void SetPrefsKey(string newPrefKey, bool useSessionPlayer = false)
    {
        // Race.None is always the first entry, so preference value 0 selects it.
        List<Race> allowded = new List<Race> { Race.None };
        allowded.AddRange(The.setup.AllowedRaces);
        
        PrefsData = new PrefsInt(newPrefKey, 0);
        SetAllowedRaces(allowded, useSessionPlayer);
    }

    private void SetAllowedRaces(List<Race> races, bool useSessionPlayer = false)
    {
        allowedRaces = races;

        var raceKeys = new List<string>();

        foreach (var race in allowedRaces)
        {
            var raceKey = Races.RaceKey(race);
            raceKeys.Add(raceKey);
            // Keys are added with Add, so a second SetAllowedRaces on the same instance, or two
            // races sharing a key, throws.
            racesDics.Add(raceKey, race);
        }

        list.items = raceKeys;
     
        // A saved value outside the list only logs, and currentRace keeps its default.
        if (allowedRaces.Count > PrefsData)
        {
            currentRace = allowedRaces[PrefsData];
            SetRace(currentRace);
        }
        else
        {
            Debug.Log("Current race not found:" + PrefsData);
        }
    }

    /// <summary>
    /// Shows the unit image for a race read from a preference key. useSessionPlayer and maxHeight
    /// do not affect the result.
    /// </summary>
    public static void GetPrefsTexture(UI2DSprite leftUnit, string newPrefKey, bool useSessionPlayer = false, int maxHeight = 0)
    {
        Race race = Races.GetRaceFromPrefs(newPrefKey);
        MonsterKind unitMonsterKind = Races.RaceMonster(race);
        SetUnitTexture(leftUnit, unitMonsterKind);
    }
}
