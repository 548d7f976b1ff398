/*
 * Level configuration stub for tests: every star count needs a score of 100, and all text,
 * serialization and hash methods return empty strings.
 */
using UnityEngine;

public class LevelConfigTest : LevelConfigAbstract
{
    public override int GetNeededScoreFor(int stars)
    {
        return 100;
    }

    public override string GetLostTargetText(LostCondition lostCondition)
    {
        return string.Empty;
    }
    public override string GetShortTargetText()
    {
        return string.Empty;
    }

    public override string GetFullTargetText()
    {
        return string.Empty;
    }

    public override string Serialize()
    {
        return string.Empty;
    }

    public override string GetStructureHash()
    {
        return string.Empty;
    }

    public override string GetFullHash()
    {
        return string.Empty;
    }
}
