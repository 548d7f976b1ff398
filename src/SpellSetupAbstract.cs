/*
 * Keeps which spells are available and at what starting level; InitAvailableSpellsFromConfig fills
 * this from The.config. By default every spell is unlocked and no initial boosters are given.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpellSetupAbstract
{ 
    public Dictionary<SpellKind, int> AvailableSpells;

    public virtual int GetStartLevel(SpellKind spell)
    {
        // 1 is returned only when AvailableSpells is null; for a missing spell, TryGetValue sets
        // level to 0.
        var level = 1;
        if(AvailableSpells != null)
            AvailableSpells.TryGetValue(spell, out level);
        return level;
    }

    public virtual bool IsSpellUnlocked(SpellKind spellKind)
    {
        return true;
    }

    public virtual Dictionary<SpellKind, int> GetInitialBoosters()
    {
        return new Dictionary<SpellKind, int>();
    }

    public void InitAvailableSpellsFromConfig()
    {
        if (The.config.avaibleSpells == null)
        {
            Debug.LogError("No avaible spells(boosters) found! Did you forgot to select the game in build menu ?");
            return;
        }

        if (AvailableSpells == null)
            AvailableSpells = new Dictionary<SpellKind, int>();
        else
            AvailableSpells.Clear();

        foreach (var spellAvailability in The.config.avaibleSpells)
        {
            // Dictionary.Add throws if the config lists the same spell twice.
            AvailableSpells.Add(spellAvailability.spell, spellAvailability.level);
        }
    }
}
