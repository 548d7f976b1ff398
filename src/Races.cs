/*
 * Static helpers that map a Race to its localization key and text, read a saved race choice from
 * prefs, and look up the monster kind tied to a race.
 */
using System.Collections.Generic;

public static class Races
{
    public static string RaceString( Race race )
    {
        return Localization.Get( RaceKey( race ) );
    }

    public static string RaceKey( Race race )
    {
        if ( race == Race.None )
        {
            return "Random";
        }
        else
        {
            return race.ToString();
        }
    }

    public static Race GetRaceFromPrefs( string key )
    {
        // Index 0 of this list is Race.None, shown as Random, and the allowed races follow it, so
        // the saved integer is a position in this list: with allowed races A and B, a saved 2
        // selects B.
        List<Race> userRaces = new List<Race>() { Race.None };
        userRaces.AddRange( The.setup.AllowedRaces );

        PrefsInt PrefCurrentRace = new PrefsInt( key, 0 );
        Race currentRace = Race.None;
        // A saved index at or past the end of the list is logged and yields None.
        if ( userRaces.Count > (int)PrefCurrentRace )
        {
            currentRace = userRaces[(int)PrefCurrentRace];
        }
        else
        {
            UnityEngine.Debug.Log( "Current race not found:" + PrefCurrentRace );
        }

        return currentRace;
    }

    public static MonsterKind RaceMonster(Race currentRace)
    {
        if (currentRace == Race.None)
        {
            return MonsterKind.None;
        }
        else if (EnumHelper.RaceMonsterKinds.ContainsKey(currentRace))
        {
            return EnumHelper.RaceMonsterKinds[currentRace];
        }
        else
        {
            UnityEngine.Debug.LogWarning("Not found kind for race:" + currentRace);
            return MonsterKind.None;
        }
    }
}
