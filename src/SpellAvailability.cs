/*
 * Ties a SpellKind to a level number and converts it to and from JSON, writing the spell by its
 * encoded enum name.
 */
using Boomlagoon.JSON;
using System;

[System.Serializable()]
public class SpellAvailability {
    public SpellKind spell;

    public int level;

    public SpellAvailability () {
    }

    /// <summary>
    /// Sets both fields directly; no range check is made on level.
    /// </summary>
    public SpellAvailability(SpellKind spell, int level) {
        this.spell = spell;
        this.level = level;
    }

    public static SpellAvailability Deserialize (string s) {
        JsonObject jsonObject = JsonObject.Parse(s);
        return DeserializeJson(jsonObject);
    }

    public static SpellAvailability DeserializeJson(JsonObject source) {
        if (source == null) {
            return null;
        }
        SpellAvailability retval = new SpellAvailability();
        // SpellKind.None is kept when the name is empty or Enum.Parse throws. The exception is
        // logged, and level is still read.
        retval.spell = SpellKind.None;
        try {
            string decodedName = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("spell"));
            if (decodedName != string.Empty) {
                retval.spell = (SpellKind)System.Enum.Parse(typeof(SpellKind), decodedName);
            }
        }
        catch(Exception ex) {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
        retval.level = (int)source.GetLong("level");
        return retval;
    }

    public string Serialize() {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject retval = new JsonObject();
        retval.Add("spell", Utils.EncodeNonAsciiCharacters(spell.ToString()));
        // spell is always written, even as None, while a level of zero is omitted, so the output
        // for level 0 carries no level key.
        if (level != default(int)) {
            retval.Add("level", level);
        }
        return retval;
    }
}
