/*
 * Holds one match-three level and moves it between memory and JSON. DeserializeJson fills an
 * instance the caller supplies, key by key, and SerializeJson writes back only values that are not
 * defaults, so the two methods must keep the same key names. The board is stored as rows of
 * CellConfig and read through offsetX and offsetY, so GetCell, the item counters and Check all see
 * the same logical window. Goal and failure texts come from localization keys built from the win
 * condition. Two hash methods digest the serialized cells and settings. The counters read start
 * items only, so cells still in an old cell-kind form are missed until FixLevelFormat has
 * converted them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine;

#pragma warning disable 0108
/// <summary>
/// Extends LevelConfigBoard. The shared level fields (star factors, target candies, item
/// generators, tutorial, rewards, requirements, limits, score and enums) are not declared here, but
/// this class reads and writes them in the same flat JSON object as its own board fields.
/// </summary>
public class LevelConfig : LevelConfigBoard
{
    /// <summary>
    /// Logical board width. The stored rows may hold offsetX extra cells in front, and every
    /// per-cell counter loops from 0 up to this value.
    /// </summary>
    [Header("Match3")] public int numberOfColumns;
    /// <summary>
    /// Logical board height. Check pads rows until there are numberOfRows + offsetY of them.
    /// </summary>
    public int numberOfRows;
    /// <summary>
    /// Starts at 6 on a new instance. DeserializeJson still assigns it from the JSON every time,
    /// and SerializeJson leaves the key out when the value is 0.
    /// </summary>
    public int numberOfColours = 6;
    public float addTimeForEveryMove;
    public bool ignoreComboOnMove;
    /// <summary>
    /// Any value above 0 makes IsChocolateTimer true. An exact 0 is not written to JSON.
    /// </summary>
    public float ChocolateSpawnDelay;
    /// <summary>
    /// Stored grid, indexed rows[r].cells[c], padding included. Check pads it to numberOfRows +
    /// offsetY rows, each with numberOfColumns + offsetX cells.
    /// </summary>
    public List<Row> rows;
    /// <summary>
    /// Added to a logical column before indexing cells, so logical column 0 is stored at
    /// cells[offsetX].
    /// </summary>
    public int offsetX;
    /// <summary>
    /// Added to a logical row before indexing rows, so logical row 0 is stored at rows[offsetY].
    /// </summary>
    public int offsetY;
    public int defaultBombLife;
    /// <summary>
    /// A parallel grid of TestCell with the same shape as rows. GetTestCell builds it on first use,
    /// and AddRow and RemoveRow insert and remove its rows at the same index as the board.
    /// </summary>
    public Test test;

    /// <summary>
    /// Starts as an empty list. DeserializeJson replaces it only when the JSON has this array, so
    /// otherwise the empty list stays and GetFullHash can still enumerate it.
    /// </summary>
    public List<CandyWeight> ChangelingWeights = new List<CandyWeight>();
    [Header("Milk Monsters")]
    public List<WinTarget> winTargets;
    public List<BoosterCount> freeBoosters = new List<BoosterCount>();
    public List<Gate> gate = new List<Gate>();
    public bool doNotGenerateNormalCandies;
    public bool disableDynamicBorderGenerators;
    /// <summary>
    /// Has no initializer, so it stays null unless the JSON carries the array or it is assigned
    /// elsewhere. GetFullHash enumerates it directly.
    /// </summary>
    public List<Checkpoint> checkpoints;

    public LevelConfig()
    {
    }

    /// <summary>
    /// Parses the text and fills the given instance. If parsing gives null, DeserializeJson returns
    /// null instead of the instance.
    /// </summary>
    public static LevelConfig Deserialize(string s, LevelConfig result)
    {
        var json = JsonObject.Parse(s);
        return DeserializeJson(json, result);
    }
    /// <summary>
    /// Copies every known key from source onto result and returns that same instance. Each key is
    /// handled on its own. Floats are kept only when they are not NaN. A list field is replaced by
    /// a new list only when its array is present, otherwise result keeps its current list. Each
    /// enum field is set to its default before it is parsed. The key names must match SerializeJson
    /// exactly.
    /// </summary>
    public static LevelConfig DeserializeJson(JsonObject source, LevelConfig result)
    {
        if (source == null) { return null; }

        // Integer keys are cast from long to int and assigned with no guard, unlike the floats,
        // which are checked for NaN.
        result.numberOfColumns = (int)source.GetLong("numberOfColumns");

        result.numberOfRows = (int)source.GetLong("numberOfRows");

        result.numberOfColours = (int)source.GetLong("numberOfColours");

        // When the number reads as NaN, nothing is assigned and result keeps whatever value it had
        // before.
        var addTimeForEveryMove = (float)source.GetNumber("addTimeForEveryMove");
        if(!Single.IsNaN(addTimeForEveryMove)) {result.addTimeForEveryMove = addTimeForEveryMove;}

        result.ignoreComboOnMove = source.GetBoolean("ignoreComboOnMove");

        var chocolateSpawnDelay = (float)source.GetNumber("ChocolateSpawnDelay");
        if(!Single.IsNaN(chocolateSpawnDelay)) {result.ChocolateSpawnDelay = chocolateSpawnDelay;}

        var rowsJsonElements = source.GetArray("rows");
        if(rowsJsonElements != null)
        {
            // A new list is built each time, so rows left from an earlier fill of the same
            // instance are discarded, not merged.
            result.rows = new List<Row>();
            foreach(var rowKey in rowsJsonElements)
            {
                var obj = Row.DeserializeJson(rowKey.Obj);
                result.rows.Add(obj);
            }
        }

        result.offsetX = (int)source.GetLong("offsetX");

        result.offsetY = (int)source.GetLong("offsetY");

        var ChangelingWeightsJsonElements = source.GetArray("ChangelingWeights");
        if(ChangelingWeightsJsonElements != null)
        {
            result.ChangelingWeights = new List<CandyWeight>();
            foreach(var weightJson in ChangelingWeightsJsonElements)
            {
                var obj = CandyWeight.DeserializeJson(weightJson.Obj);
                result.ChangelingWeights.Add(obj);
            }
        }

        result.defaultBombLife = (int)source.GetLong("defaultBombLife");

        var freeBoostersJsonElements = source.GetArray("freeBoosters");
        if(freeBoostersJsonElements != null)
        {
            result.freeBoosters = new List<BoosterCount>();
            foreach(var boosterJson in freeBoostersJsonElements)
            {
                var obj = BoosterCount.DeserializeJson(boosterJson.Obj);
                result.freeBoosters.Add(obj);
            }
        }

        // Read as a single object, not an array. When it is absent, test stays as it was, and
        // GetTestCell can build it later from rows.
        var testJsonElements = source.GetObject("test");
        if(testJsonElements != null)
        {
            result.test = Test.DeserializeJson(testJsonElements);
        }

        var winTargetsJsonElements = source.GetArray("winTargets");
        if(winTargetsJsonElements != null)
        {
            result.winTargets = new List<WinTarget>();
            foreach(var targetJson in winTargetsJsonElements)
            {
                var obj = WinTarget.DeserializeJson(targetJson.Obj);
                result.winTargets.Add(obj);
            }
        }

        var gateJsonElements = source.GetArray("gate");
        if(gateJsonElements != null)
        {
            result.gate = new List<Gate>();
            foreach(var gateJson in gateJsonElements)
            {
                var obj = Gate.DeserializeJson(gateJson.Obj);
                result.gate.Add(obj);
            }
        }

        result.doNotGenerateNormalCandies = source.GetBoolean("doNotGenerateNormalCandies");

        result.disableDynamicBorderGenerators = source.GetBoolean("disableDynamicBorderGenerators");

        var checkpointsJsonElements = source.GetArray("checkpoints");
        if(checkpointsJsonElements != null)
        {
            result.checkpoints = new List<Checkpoint>();
            foreach(var checkpointJson in checkpointsJsonElements)
            {
                var obj = Checkpoint.DeserializeJson(checkpointJson.Obj);
                result.checkpoints.Add(obj);
            }
        }

        // From here on the fields belong to the base class, but they are stored as plain keys in
        // the same JSON object.
        var secondStarKoef = (float)source.GetNumber("secondStarKoef");
        if(!Single.IsNaN(secondStarKoef)) {result.secondStarKoef = secondStarKoef;}

        var thirdStarKoef = (float)source.GetNumber("thirdStarKoef");
        if(!Single.IsNaN(thirdStarKoef)) {result.thirdStarKoef = thirdStarKoef;}

        var TargetCandiesJsonElements = source.GetArray("TargetCandies");
        if(TargetCandiesJsonElements != null)
        {
            result.TargetCandies = new List<ItemCount>();
            foreach(var targetCandyJson in TargetCandiesJsonElements)
            {
                var obj = ItemCount.DeserializeJson(targetCandyJson.Obj);
                result.TargetCandies.Add(obj);
            }
        }

        var ItemGeneratorJsonElements = source.GetArray("ItemGenerator");
        if(ItemGeneratorJsonElements != null)
        {
            result.ItemGenerator = new List<ItemGeneratorConfig>();
            foreach(var generatorJson in ItemGeneratorJsonElements)
            {
                var obj = ItemGeneratorConfig.DeserializeJson(generatorJson.Obj);
                result.ItemGenerator.Add(obj);
            }
        }

        var tutorialJsonElements = source.GetArray("tutorial");
        if(tutorialJsonElements != null)
        {
            result.tutorial = new List<TutorialStep>();
            foreach(var stepJson in tutorialJsonElements)
            {
                var obj = TutorialStep.DeserializeJson(stepJson.Obj);
                result.tutorial.Add(obj);
            }
        }

        result.tutorialRandomSeed = (int)source.GetLong("tutorialRandomSeed");

        result.IndexTotal = (int)source.GetLong("IndexTotal");

        // Every enum field follows this pattern. Set the default, decode the stored text with
        // Utils.DecodeEncodedNonAsciiCharacters (SerializeJson uses
        // Utils.EncodeNonAsciiCharacters) and parse it by name. An empty string keeps the default.
        // An unknown name makes Enum.Parse throw; the exception is caught and logged, the default
        // stays, and the rest of the load continues.
        result.Campaign = Campaign.None;
        try{
            var decodedName = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("Campaign"));
            if(decodedName != String.Empty)
            {
                result.Campaign = (Campaign)Enum.Parse(typeof(Campaign), decodedName);
            }
        } catch(Exception ex) {
            Debug.LogError("Enum parse error "+ex);
        }

        result.Index = (int)source.GetLong("Index");

        result.levelType = LevelType.Normal;
        try{
            var decodedName = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("levelType"));
            if(decodedName != String.Empty)
            {
                result.levelType = (LevelType)Enum.Parse(typeof(LevelType), decodedName);
            }
        } catch(Exception ex) {
            Debug.LogError("Enum parse error "+ex);
        }

        result.actionAfterLevelKind = ActionAfterLevelKind.NextLevel;
        try{
            var decodedName = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("actionAfterLevelKind"));
            if(decodedName != String.Empty)
            {
                result.actionAfterLevelKind = (ActionAfterLevelKind)Enum.Parse(typeof(ActionAfterLevelKind), decodedName);
            }
        } catch(Exception ex) {
            Debug.LogError("Enum parse error "+ex);
        }

        // Strings are assigned as the getter returns them, with no empty or null check, unlike the
        // enum fields above.
        result.IntroScene = source.GetString("IntroScene");

        var requirementsJsonElements = source.GetObject("requirements");
        if(requirementsJsonElements != null)
        {
            result.requirements = LevelRequirements.DeserializeJson(requirementsJsonElements);
        }

        var requirementsAutomaticJsonElements = source.GetObject("requirementsAutomatic");
        if(requirementsAutomaticJsonElements != null)
        {
            result.requirementsAutomatic = LevelRequirements.DeserializeJson(requirementsAutomaticJsonElements);
        }

        var rewardsJsonElements = source.GetArray("rewards");
        if(rewardsJsonElements != null)
        {
            result.rewards = new List<Reward>();
            foreach(var rewardJson in rewardsJsonElements)
            {
                var obj = Reward.DeserializeJson(rewardJson.Obj);
                result.rewards.Add(obj);
            }
        }

        var dynamicDifficultyBonus = (float)source.GetNumber("dynamicDifficultyBonus");
        if(!Single.IsNaN(dynamicDifficultyBonus)) {result.dynamicDifficultyBonus = dynamicDifficultyBonus;}

        var dynamicDifficultyFailInterval = (float)source.GetNumber("dynamicDifficultyFailInterval");
        if(!Single.IsNaN(dynamicDifficultyFailInterval)) {result.dynamicDifficultyFailInterval = dynamicDifficultyFailInterval;}

        result.levelDifficultyCategory = LevelDifficultyCategory.None;
        try{
            var decodedName = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("levelDifficultyCategory"));
            if(decodedName != String.Empty)
            {
                result.levelDifficultyCategory = (LevelDifficultyCategory)Enum.Parse(typeof(LevelDifficultyCategory), decodedName);
            }
        } catch(Exception ex) {
            Debug.LogError("Enum parse error "+ex);
        }

        result.TargetScore = (int)source.GetLong("TargetScore");

        result.author = source.GetString("author");

        result.authorEmail = source.GetString("authorEmail");

        result.id = source.GetString("id");

        result.description = source.GetString("description");

        result.WinCondition = WinCondition.None;
        try{
            var decodedName = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("WinCondition"));
            if(decodedName != String.Empty)
            {
                result.WinCondition = (WinCondition)Enum.Parse(typeof(WinCondition), decodedName);
            }
        } catch(Exception ex) {
            Debug.LogError("Enum parse error "+ex);
        }

        result.MoveLimit = (int)source.GetLong("MoveLimit");

        result.TimeLimit = (int)source.GetLong("TimeLimit");

        // version and patchVersion are plain integers here; nothing in this class compares them or
        // acts on them.
        result.version = (int)source.GetLong("version");

        result.patchVersion = (int)source.GetLong("patchVersion");

        result.backgroundKind = BackgroundKind.None;
        try{
            var decodedName = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("backgroundKind"));
            if(decodedName != String.Empty)
            {
                result.backgroundKind = (BackgroundKind)Enum.Parse(typeof(BackgroundKind), decodedName);
            }
        } catch(Exception ex) {
            Debug.LogError("Enum parse error "+ex);
        }

        // This is the same object that was passed in, now filled, so a caller can chain the call
        // or ignore the return value.
        return result;
    }

    /// <summary>
    /// Text form of SerializeJson; Deserialize reads this text back.
    /// </summary>
    public override string Serialize()
    {
        return SerializeJson().ToString();
    }
    /// <summary>
    /// Builds a new JsonObject that holds only values which are not defaults. Numbers equal to 0,
    /// false booleans and null strings or lists are left out. The six enum fields are always
    /// written by name. Key names and the values that get skipped must stay in step with
    /// DeserializeJson.
    /// </summary>
    public JsonObject SerializeJson()
    {
        var result = new JsonObject();

        if(numberOfColumns != 0)
        {
            result.Add("numberOfColumns", (long) numberOfColumns);
        }

        if(numberOfRows != 0)
        {
            result.Add("numberOfRows", (long) numberOfRows);
        }

        if(numberOfColours != 0)
        {
            result.Add("numberOfColours", (long) numberOfColours);
        }

        // Only an exact 0.0 is skipped. Any other float is widened to double for the JSON number.
        if(addTimeForEveryMove != 0)
        {
            result.Add("addTimeForEveryMove", (double) addTimeForEveryMove);
        }

        // A false flag is left out, so the key appears in JSON only when the flag is true.
        if(ignoreComboOnMove != default(bool))
        {
            result.Add("ignoreComboOnMove", ignoreComboOnMove);
        }

        if(ChocolateSpawnDelay != 0)
        {
            result.Add("ChocolateSpawnDelay", (double) ChocolateSpawnDelay);
        }

        // An empty list is still written as an empty array; only a null list drops the key.
        if(rows != null)
        {
            var rowsJsonElements = new JSONArray();
            foreach(var row in rows)
            {
                if(row != null)
                {
                    rowsJsonElements.Add(row.SerializeJson());
                }
                else
                {
                    // A null element is written as JSON null rather than dropped, so every later
                    // element keeps its position; for rows that position is the row index.
                    rowsJsonElements.Add(new JSONValue((JsonObject) null));
                }
            }
            result.Add("rows", rowsJsonElements);
        }

        if(offsetX != 0)
        {
            result.Add("offsetX", (long) offsetX);
        }

        if(offsetY != 0)
        {
            result.Add("offsetY", (long) offsetY);
        }

        if(ChangelingWeights != null)
        {
            var ChangelingWeightsJsonElements = new JSONArray();
            foreach(var weight in ChangelingWeights)
            {
                if(weight != null)
                {
                    ChangelingWeightsJsonElements.Add(weight.SerializeJson());
                }
                else
                {
                    ChangelingWeightsJsonElements.Add(new JSONValue((JsonObject) null));
                }
            }
            result.Add("ChangelingWeights", ChangelingWeightsJsonElements);
        }

        if(defaultBombLife != 0)
        {
            result.Add("defaultBombLife", (long) defaultBombLife);
        }

        if(freeBoosters != null)
        {
            var freeBoostersJsonElements = new JSONArray();
            foreach(var booster in freeBoosters)
            {
                if(booster != null)
                {
                    freeBoostersJsonElements.Add(booster.SerializeJson());
                }
                else
                {
                    freeBoostersJsonElements.Add(new JSONValue((JsonObject) null));
                }
            }
            result.Add("freeBoosters", freeBoostersJsonElements);
        }

        // test is written as one nested object, matching the GetObject read in DeserializeJson.
        if(test != null)
        {
            result.Add("test", test.SerializeJson());
        }

        if(winTargets != null)
        {
            var winTargetsJsonElements = new JSONArray();
            foreach(var target in winTargets)
            {
                if(target != null)
                {
                    winTargetsJsonElements.Add(target.SerializeJson());
                }
                else
                {
                    winTargetsJsonElements.Add(new JSONValue((JsonObject) null));
                }
            }
            result.Add("winTargets", winTargetsJsonElements);
        }

        if(gate != null)
        {
            var gateJsonElements = new JSONArray();
            foreach(var gateEntry in gate)
            {
                if(gateEntry != null)
                {
                    gateJsonElements.Add(gateEntry.SerializeJson());
                }
                else
                {
                    gateJsonElements.Add(new JSONValue((JsonObject) null));
                }
            }
            result.Add("gate", gateJsonElements);
        }

        if(doNotGenerateNormalCandies != default(bool))
        {
            result.Add("doNotGenerateNormalCandies", doNotGenerateNormalCandies);
        }

        if(disableDynamicBorderGenerators != default(bool))
        {
            result.Add("disableDynamicBorderGenerators", disableDynamicBorderGenerators);
        }

        if(checkpoints != null)
        {
            var checkpointsJsonElements = new JSONArray();
            foreach(var checkpoint in checkpoints)
            {
                if(checkpoint != null)
                {
                    checkpointsJsonElements.Add(checkpoint.SerializeJson());
                }
                else
                {
                    checkpointsJsonElements.Add(new JSONValue((JsonObject) null));
                }
            }
            result.Add("checkpoints", checkpointsJsonElements);
        }

        if(secondStarKoef != 0)
        {
            result.Add("secondStarKoef", (double) secondStarKoef);
        }

        if(thirdStarKoef != 0)
        {
            result.Add("thirdStarKoef", (double) thirdStarKoef);
        }

        if(TargetCandies != null)
        {
            var TargetCandiesJsonElements = new JSONArray();
            foreach(var targetCandy in TargetCandies)
            {
                if(targetCandy != null)
                {
                    TargetCandiesJsonElements.Add(targetCandy.SerializeJson());
                }
                else
                {
                    TargetCandiesJsonElements.Add(new JSONValue((JsonObject) null));
                }
            }
            result.Add("TargetCandies", TargetCandiesJsonElements);
        }

        if(ItemGenerator != null)
        {
            var ItemGeneratorJsonElements = new JSONArray();
            foreach(var generator in ItemGenerator)
            {
                if(generator != null)
                {
                    ItemGeneratorJsonElements.Add(generator.SerializeJson());
                }
                else
                {
                    ItemGeneratorJsonElements.Add(new JSONValue((JsonObject) null));
                }
            }
            result.Add("ItemGenerator", ItemGeneratorJsonElements);
        }

        if(tutorial != null)
        {
            var tutorialJsonElements = new JSONArray();
            foreach(var step in tutorial)
            {
                if(step != null)
                {
                    tutorialJsonElements.Add(step.SerializeJson());
                }
                else
                {
                    tutorialJsonElements.Add(new JSONValue((JsonObject) null));
                }
            }
            result.Add("tutorial", tutorialJsonElements);
        }

        if(tutorialRandomSeed != 0)
        {
            result.Add("tutorialRandomSeed", (long) tutorialRandomSeed);
        }

        if(IndexTotal != 0)
        {
            result.Add("IndexTotal", (long) IndexTotal);
        }

        // Enum values are always written, even when they equal the default, as their name passed
        // through Utils.EncodeNonAsciiCharacters.
        result.Add("Campaign", Utils.EncodeNonAsciiCharacters(this.Campaign.ToString()));

        if(Index != 0)
        {
            result.Add("Index", (long) Index);
        }

        result.Add("levelType", Utils.EncodeNonAsciiCharacters(this.levelType.ToString()));

        result.Add("actionAfterLevelKind", Utils.EncodeNonAsciiCharacters(this.actionAfterLevelKind.ToString()));

        // A string is skipped only when it is null, so an empty string is still written.
        if(IntroScene != null)
        {
            result.Add("IntroScene", IntroScene);
        }

        if(requirements != null)
        {
            result.Add("requirements", requirements.SerializeJson());
        }

        if(requirementsAutomatic != null)
        {
            result.Add("requirementsAutomatic", requirementsAutomatic.SerializeJson());
        }

        if(rewards != null)
        {
            var rewardsJsonElements = new JSONArray();
            foreach(var reward in rewards)
            {
                if(reward != null)
                {
                    rewardsJsonElements.Add(reward.SerializeJson());
                }
                else
                {
                    rewardsJsonElements.Add(new JSONValue((JsonObject) null));
                }
            }
            result.Add("rewards", rewardsJsonElements);
        }

        if(dynamicDifficultyBonus != 0)
        {
            result.Add("dynamicDifficultyBonus", (double) dynamicDifficultyBonus);
        }

        if(dynamicDifficultyFailInterval != 0)
        {
            result.Add("dynamicDifficultyFailInterval", (double) dynamicDifficultyFailInterval);
        }

        result.Add("levelDifficultyCategory", Utils.EncodeNonAsciiCharacters(this.levelDifficultyCategory.ToString()));

        if(TargetScore != 0)
        {
            result.Add("TargetScore", (long) TargetScore);
        }

        if(author != null)
        {
            result.Add("author", author);
        }

        if(authorEmail != null)
        {
            result.Add("authorEmail", authorEmail);
        }

        if(id != null)
        {
            result.Add("id", id);
        }

        if(description != null)
        {
            result.Add("description", description);
        }

        result.Add("WinCondition", Utils.EncodeNonAsciiCharacters(this.WinCondition.ToString()));

        if(MoveLimit != 0)
        {
            result.Add("MoveLimit", (long) MoveLimit);
        }

        if(TimeLimit != 0)
        {
            result.Add("TimeLimit", (long) TimeLimit);
        }

        if(version != 0)
        {
            result.Add("version", (long) version);
        }

        if(patchVersion != 0)
        {
            result.Add("patchVersion", (long) patchVersion);
        }

        result.Add("backgroundKind", Utils.EncodeNonAsciiCharacters(this.backgroundKind.ToString()));

        return result;
    }

    /// <summary>
    /// An iterator, so nothing runs until it is enumerated. It yields the top-level goal first, as
    /// a new WinTarget built from WinCondition and TargetCandies, but only when WinCondition is not
    /// None. It then yields every entry of winTargets in list order. For example, DestroyAllJelly
    /// with two winTargets gives three items, and each pass builds a new WinTarget for the first
    /// one.
    /// </summary>
    public IEnumerable<WinTarget> allWinTargets
    {
        get
        {
            if(this.WinCondition != WinCondition.None)
            {
                yield return new WinTarget
                                 {WinCondition=this.WinCondition, TargetCandies = this.TargetCandies};
            }

            foreach(var t in winTargets)
            {
                yield return t;
            }
        }
    }

    /// <summary>
    /// Same order and the same None rule as allWinTargets, but it yields only the conditions and
    /// builds no WinTarget objects.
    /// </summary>
    public override IEnumerable<WinCondition> AllWinConditions
    {
        get
        {
            if(this.WinCondition != WinCondition.None)
            {
                yield return this.WinCondition;
            }

            foreach(var t in winTargets)
            {
                yield return t.WinCondition;
            }
        }
    }

    /// <summary>
    /// The larger of the two logical dimensions. 8 columns and 9 rows give 9; when they are equal,
    /// that shared value is returned.
    /// </summary>
    public int MaxSize
    {
        get { return numberOfColumns > numberOfRows ? numberOfColumns : numberOfRows; }
    }

    /// <summary>
    /// True only for a strictly positive delay, so 0 and negative values both mean no timer.
    /// </summary>
    public bool IsChocolateTimer
    {
        get { return ChocolateSpawnDelay > 0; }
    }

    /// <summary>
    /// Takes logical coordinates and shifts them by the offsets. With offsetX = 1 and offsetY = 2,
    /// GetCell(0, 0) reads rows[2].cells[1]. There is no bounds check, so an index outside the
    /// stored grid throws from the list indexer.
    /// </summary>
    public CellConfig GetCell(int column, int row)
    {
        return rows[row + offsetY].cells[column + offsetX];
    }

    /// <summary>
    /// Builds the test grid on demand when it is null or has no rows, then indexes it with the same
    /// offsets as GetCell. The grid is built from rows, so rows must already be padded (see Check)
    /// for the index to exist.
    /// </summary>
    public TestCell GetTestCell(int column, int row)
    {
        if (test == null || test.rows.Count == 0)
        {
            CreateTest();
        }

        return test.rows[row + offsetY].cells[column + offsetX];
    }

    /// <summary>
    /// Replaces test with a new grid shaped like rows: one TestRow per stored row, built from the
    /// row index and that row's cell count. Because padding is included, the test grid takes the
    /// same offset indexing as rows.
    /// </summary>
    void CreateTest()
    {
        test = new Test();
        for (int i = 0; i < rows.Count; i++)
        {
            var testRow = new TestRow(i, rows[i].cells.Count);
            test.rows.Add(testRow);
        }
    }

    /// <summary>
    /// Picks a localization key from the win condition and the active limits, then fills it with
    /// the target item lines, the score, the time text and the moves text. Trim removes the blank
    /// edges left by arguments that are empty.
    /// </summary>
    public override string GetFullTargetText()
    {
        string result = string.Empty;

        string limitSuffix = string.Empty;
        // The suffixes join in a fixed order. DestroyTargetItems with both limits gives the key
        // "WinConditionDestroyTargetItemsTimeLimitMoveLimit", and the same condition with no limit
        // gives "WinConditionDestroyTargetItems".
        if (IsTimeLimit) limitSuffix += "TimeLimit";
        if (IsMoveLimit) limitSuffix += "MoveLimit";
        string locId = "WinCondition" + this.WinCondition + limitSuffix;
        
        StringBuilder tmp = new StringBuilder();
        switch (this.WinCondition)
        {
            case WinCondition.None:
                break;
            case WinCondition.Scores:
                
                break;
            
            case WinCondition.DestroyTargetItems:
            case WinCondition.CollectTargetItems:
            case WinCondition.ShowTargetItems:
                // Each target item count becomes one line in tmp through Utils.AppendLine. For
                // every other condition tmp stays empty, and the template text alone describes the
                // goal.
                foreach (var wave in TargetCandies)
                {
                    Utils.AppendLine(tmp, CandyHelper.GetItemCountDescription(wave));
                }
                break;
                
                
            case WinCondition.DestroyAllJelly:
            case WinCondition.DestroyAllChocolate:
            case WinCondition.DestroyAllMovingJelly:
            case WinCondition.DestroyAllCakeCandy:
            case WinCondition.DestroyAllCreme:
            case WinCondition.DestroyAllChangeling:
                break;
        }


        string timeLimit = string.Empty;
        // The check uses the raw TimeLimit field, but the text is formatted from GetTimeLimit(),
        // so the value shown is whatever that method returns.
        if (TimeLimit > 0)
        {
            timeLimit = LanguageUtils.ToFullStringTime(GetTimeLimit());
        }

        string moveLimit = string.Empty;
        if (MoveLimit > 0)
        {
            // Builds the moves text from GetMoveLimit(), its digits and the "Moves" unit key,
            // using "{0} {1}" as the pattern.
            moveLimit = LanguageUtils.GetUnits(GetMoveLimit(), GetMoveLimit().ToString(), "Moves",
                "{0} {1}");
        }

        // Template placeholders are {0} item lines, {1} TargetScore, {2} time text and {3} moves
        // text. A template may use any subset of them, because string.Format ignores arguments it
        // has no placeholder for.
        result = string.Format(Localization.Get(locId), tmp, TargetScore, timeLimit, moveLimit);

        return result.Trim();
    }

    /// <summary>
    /// Uses the key "WinCondition&lt;condition&gt;Short". Only {0} (the item list) and {1}
    /// (TargetScore) are available to the template; the limits are not included.
    /// </summary>
    public override string GetShortTargetText()
    {
        string result = string.Empty;

        string locId = "WinCondition" + this.WinCondition + "Short";

        string locals = string.Empty;

        switch (this.WinCondition)
        {
            case WinCondition.None:
                break;
            case WinCondition.Scores:

                break;

            case WinCondition.DestroyTargetItems:
            case WinCondition.CollectTargetItems:
            case WinCondition.ShowTargetItems:
                foreach (var wave in TargetCandies)
                {
                    // Each description gets a newline in front, and one more newline is added
                    // after the loop. Two targets A and B give "\nA\nB\n", so the list sits on its
                    // own lines inside the template. An empty description still adds a blank line.
                    locals += "\n" + CandyHelper.GetItemCountDescription(wave);
                }
                locals += "\n";
                break;


            case WinCondition.DestroyAllJelly:
            case WinCondition.DestroyAllChocolate:
            case WinCondition.DestroyAllMovingJelly:
            case WinCondition.DestroyAllCakeCandy:
            case WinCondition.DestroyAllCreme:
            case WinCondition.DestroyAllChangeling:
                break;
        }

        result = string.Format(Localization.Get(locId), locals, TargetScore);

        return result.Trim();
    }

    /// <summary>
    /// Builds the failure text from the key "WinCondition&lt;condition&gt;Failed", filled the same
    /// way as the short text, and then puts a localized reason line above it when lostCondition is
    /// one of the three handled cases.
    /// </summary>
    public override string GetLostTargetText(LostCondition lostCondition)
    {
        string result = string.Empty;

        string locId = "WinCondition" + this.WinCondition + "Failed";

        string locals = string.Empty;

        switch (this.WinCondition)
        {
            case WinCondition.None:
                break;
            case WinCondition.Scores:

                break;

            case WinCondition.DestroyTargetItems:
            case WinCondition.CollectTargetItems:
            case WinCondition.ShowTargetItems:
                foreach (var wave in TargetCandies)
                {
                    var itemCount = CandyHelper.GetItemCountDescription(wave);
                    // Empty descriptions are skipped here, so a target with no text adds no blank
                    // line to the failure message.
                    if (!string.IsNullOrEmpty(itemCount))
                    {
                        locals += "\n" + itemCount;
                    }
                }
                locals += "\n";
                break;


            case WinCondition.DestroyAllJelly:
            case WinCondition.DestroyAllChocolate:
            case WinCondition.DestroyAllMovingJelly:
            case WinCondition.DestroyAllCakeCandy:
            case WinCondition.DestroyAllCreme:
            case WinCondition.DestroyAllChangeling:
                break;
        }

        result = string.Format(Localization.Get(locId), locals, TargetScore);

        // The reason heading goes on its own line above the goal text. Any other lost condition
        // leaves the text without a heading.
        switch (lostCondition)
        {
            case LostCondition.TimeOut:
                result = Localization.Get("TimeOut") + "\n" + result;
                break;
            case LostCondition.MovesOut:
                result = Localization.Get("MovesOut") + "\n" + result;
                break;
            case LostCondition.ManualLost:
                result = Localization.Get("ManualLost") + "\n" + result;
                break;
        }

        return result.Trim();
    }

    /// <summary>
    /// Pads the stored grid so that every logical coordinate plus offset can be indexed. It only
    /// adds, never trims, so rows or cells beyond the required size are kept.
    /// </summary>
    public override void Check()
    {
        if (rows.Count < numberOfRows + offsetY)
        {
            Debug.LogWarning(transform.name+ ": rows.Count < numberOfRows - Adding missing rows");
            // With numberOfRows 9, offsetY 1 and 8 stored rows, n = 9 + 1 − 8 = 2 empty rows are
            // appended at the end.
            var n = numberOfRows + offsetY - rows.Count;
            for (int i = 0; i < n; i++)
            {
                rows.Add(new Row {cells = new List<CellConfig>()});
            }
        }

        // Runs after the rows are padded, so the rows just added, which start with no cells, are
        // also filled to full width here.
        foreach (var row in rows)
        {
            if (row.cells.Count < numberOfColumns + offsetX)
            {
                Debug.LogWarning(transform.name + ": rows[].cells.Count < numberOfColumns - Adding missing columns");
                // With numberOfColumns 8, offsetX 0 and 6 cells, two default cells are appended at
                // the end of that row.
                var n = numberOfColumns + offsetX - row.cells.Count;
                for (int i = 0; i < n; i++)
                {
                    row.cells.Add(GetDefaultCell());
                }
            }
        }
    }

    public override int GetScene()
    {
        return 2;
    }

    /// <summary>
    /// Digests only the board cells, one serialized cell per line in row-major order including
    /// padding, followed by the win condition. Changing limits, score or generators leaves this
    /// digest unchanged, while any cell edit or a change in grid shape changes it.
    /// </summary>
    public override string GetStructureHash()
    {
        StringBuilder sb = new StringBuilder();

        foreach (var row in rows)
        {
            foreach (var cell in row.cells)
            {
                Utils.AppendLine(sb, cell.Serialize());
            }
        }
        Utils.AppendLine(sb, this.WinCondition.ToString());

        return Encryption.Sha1ToBase64(sb.ToString());
    }

    /// <summary>
    /// Extends the structure-digest input with goals, scoring, background, star factors,
    /// generators, tutorial, board settings, gates, boosters, win targets and checkpoints, one
    /// value per line in this fixed order. Reordering or reformatting any line changes every
    /// digest, so stored digests stop matching. Every list enumerated here must be non-null, or the
    /// loop throws.
    /// </summary>
    public override string GetFullHash()
    {
        StringBuilder sb = new StringBuilder();

        foreach (var row in rows)
        {
            foreach (var cell in row.cells)
            {
                Utils.AppendLine(sb, cell.Serialize());
            }
        }
        Utils.AppendLine(sb, this.WinCondition.ToString());
        Utils.AppendLine(sb, TargetScore.ToString());
        Utils.AppendLine(sb, backgroundKind.ToString());
        Utils.AppendLine(sb, secondStarKoef.ToString());
        Utils.AppendLine(sb, thirdStarKoef.ToString());
        foreach (var wave in TargetCandies)
        {
            Utils.AppendLine(sb, wave.Serialize());
        }
        foreach (var wave in ItemGenerator)
        {
            Utils.AppendLine(sb, wave.Serialize());
        }
        foreach (var tut in tutorial)
        {
            Utils.AppendLine(sb, tut.Serialize());
        }
        Utils.AppendLine(sb, tutorialRandomSeed.ToString());
        Utils.AppendLine(sb, numberOfColumns.ToString());
        Utils.AppendLine(sb, numberOfRows.ToString());
        Utils.AppendLine(sb, numberOfColours.ToString());
        Utils.AppendLine(sb, addTimeForEveryMove.ToString());
        Utils.AppendLine(sb, ignoreComboOnMove.ToString());
        Utils.AppendLine(sb, ChocolateSpawnDelay.ToString());
        foreach (var wave in gate)
        {
            Utils.AppendLine(sb, wave.Serialize());
        }
        Utils.AppendLine(sb, offsetX.ToString());
        Utils.AppendLine(sb, offsetY.ToString());

        foreach (var wave in ChangelingWeights)
        {
            Utils.AppendLine(sb, wave.Serialize());
        }
        Utils.AppendLine(sb, defaultBombLife.ToString());
        foreach (var wave in freeBoosters)
        {
            Utils.AppendLine(sb, wave.Serialize());
        }
        foreach (var wave in winTargets)
        {
            Utils.AppendLine(sb, wave.Serialize());
        }
        foreach (var wave in gate)
        {
            Utils.AppendLine(sb, wave.Serialize());
        }
        Utils.AppendLine(sb, doNotGenerateNormalCandies.ToString());
        Utils.AppendLine(sb, disableDynamicBorderGenerators.ToString());
        foreach (var wave in checkpoints)
        {
            Utils.AppendLine(sb, wave.Serialize());
        }

        return Encryption.Sha1ToBase64(sb.ToString());
    }

    /// <summary>
    /// Scans only the logical window (columns 0 to numberOfColumns − 1, rows 0 to numberOfRows − 1)
    /// through GetCell, so padding is ignored; an 8 by 9 board checks 72 cells. Cells whose
    /// isAvalable is false are skipped. Each of the four jelly cell kinds counts as one.
    /// </summary>
    internal int GetTotalNoOfJellies()
    {
        var result = 0;
        for (var c = 0; c < numberOfColumns; c++){
            for (var r = 0; r < numberOfRows; r++){
                var cell = GetCell(c,r);
                if(cell.isAvalable){
                    switch(cell.cellKind){
                        case CellKind.Jelly1:
                        case CellKind.Jelly2:
                        case CellKind.Jelly3:
                        case CellKind.Jelly4:
                            result++;
                            break;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Counts start items only, on available cells. A cell that still uses the Flowerpot1 cell kind
    /// is not counted until FixLevelFormat has turned it into a Chocolate start item.
    /// </summary>
    internal int GetTotalNoOfChocolate()
    {
        var result = 0;
        for (var c = 0; c < numberOfColumns; c++){
            for (var r = 0; r < numberOfRows; r++){
                var cell = GetCell(c,r);
                if(cell.isAvalable){
                    if(cell.startItem == ItemKind.Chocolate){
                        result++;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Same window and availability rules as the jelly counter, but only the MovingJelly cell kind
    /// counts.
    /// </summary>
    internal int GetTotalNoOfMovingJellies()
    {
        var result = 0;
        for (var c = 0; c < numberOfColumns; c++){
            for (var r = 0; r < numberOfRows; r++){
                var cell = GetCell(c,r);
                if(cell.isAvalable){
                    switch(cell.cellKind){
                        case CellKind.MovingJelly:
                            result++;
                            break;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Counts available cells in the window whose start item is Cake.
    /// </summary>
    internal int GetTotalNoOfCakes()
    {
        var result = 0;
        for (var c = 0; c < numberOfColumns; c++){
            for (var r = 0; r < numberOfRows; r++){
                var cell = GetCell(c,r);
                if(cell.isAvalable){
                    if(cell.startItem == ItemKind.Cake){
                        result++;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Counts every cell in the window whose start item is one of the four creme kinds. Cells still
    /// marked with the Creme1 cell kind are counted only after FixLevelFormat.
    /// </summary>
    internal int GetTotalNoOfCreme()
    {
        var result = 0;
        for (var c = 0; c < numberOfColumns; c++){
            for (var r = 0; r < numberOfRows; r++){
                var cell = GetCell(c,r);
                switch(cell.startItem){
                    case ItemKind.Creme1:
                    case ItemKind.Creme2:
                    case ItemKind.Creme3:
                    case ItemKind.Creme4:
                        result++;
                        break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Accepts both forms of a changeling, the changeling flag and the NormalWithChangeling start
    /// item. A cell that has both still counts once, so the total is the same before and after
    /// FixLevelFormat.
    /// </summary>
    internal int GetTotalNoOfChangelings()
    {
        var result = 0;
        for (var c = 0; c < numberOfColumns; c++){
            for (var r = 0; r < numberOfRows; r++){
                var cell = GetCell(c,r);
                if(cell.changeling || (cell.startItem == ItemKind.NormalWithChangeling) ) {
                    result++;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Rewrites old encodings in place across every stored cell, padding included, unlike the
    /// counters, which see only the logical window. Some items that were once written as cell kinds
    /// move into startItem, and the changeling start item becomes a flag. Returns true when at
    /// least one cell changed. A second run finds nothing to convert and returns false.
    /// </summary>
    public bool FixLevelFormat()
    {
        bool hasChanges = false;
        for (var r = 0; r < rows.Count; r++) {
            for (var c = 0; c < rows[r].cells.Count; c++) {
                var cell = rows[r].cells[c];
                
                // A cell that matches here can still be rewritten by the cell-kind switch below;
                // the two conversions apply independently.
                if(cell.startItem == ItemKind.NormalWithChangeling){
                    
                    cell.startItem = ItemKind.Normal;
                    cell.changeling = true;
                    hasChanges = true;
                }   
                switch(cell.cellKind) {
                    case CellKind.Flowerpot1:
                        cell.cellKind = CellKind.Normal;
                        cell.startItem = ItemKind.Chocolate;
                        hasChanges = true;
                        break;
                    case CellKind.ChocolateGenerator:
                        cell.cellKind = CellKind.Normal;
                        cell.startItem = ItemKind.ChocolateGenerator;
                        hasChanges = true;
                        break;
                    case CellKind.Creme1:
                        cell.cellKind = CellKind.Normal;
                        cell.startItem = ItemKind.Creme1;
                        hasChanges = true;
                        break;
                    // These two kinds become Jelly2 cells that carry a creme start item, instead
                    // of Normal cells like the cases above. Generator 2 maps to Creme1 and
                    // generator 3 maps to Creme2.
                    case CellKind.CremeGenerator2:
                        cell.startItem = ItemKind.Creme1;
                        cell.cellKind = CellKind.Jelly2;
                        hasChanges = true;
                        break;
                    case CellKind.CremeGenerator3:
                        cell.startItem = ItemKind.Creme2;
                        cell.cellKind = CellKind.Jelly2;
                        hasChanges = true;
                        break;
                }
            }
        }
        return hasChanges;
    }
    /// <summary>
    /// Inserts a blank row at stored index i into the board, the test grid and every tutorial grid,
    /// then raises numberOfRows. The width comes from the first existing row, or from
    /// numberOfColumns when there are none. test must not be null when this is called.
    /// </summary>
    public void AddRow(int i)
    {
        var newRow = new Row(rows.Count, rows.Count > 0 ? rows[0].cells.Count : numberOfColumns);
        rows.Insert(i, newRow);
        // List.Insert accepts any index up to Count, hence the >= check. A grid shorter than i is
        // left without the new row rather than throwing.
        if (test.rows.Count >= i)
        {
            var testRow = new TestRow(rows.Count, rows.Count > 0 ? rows[0].cells.Count : numberOfColumns);
            test.rows.Insert(i, testRow);
        }
        foreach (var tutorial in tutorial)
        {
            if (tutorial.rows.Count >= i)
            {
                var testRow = new TutorialRow(rows.Count, rows.Count > 0 ? rows[0].cells.Count : numberOfColumns);
                tutorial.rows.Insert(i, testRow);
            }
        }
        numberOfRows++;
    }

    /// <summary>
    /// Removes stored row i from the board, and from the test and tutorial grids where they have
    /// that row, then lowers numberOfRows. Nothing happens when the board is empty or numberOfRows
    /// is already 0.
    /// </summary>
    public void RemoveRow(int i)
    {
        if (rows.Count > 0 && numberOfRows > 0)
        {
            rows.RemoveAt(i);
            // Strictly greater here, because RemoveAt needs an index that exists.
            if (test.rows.Count > i)
            {
                test.rows.RemoveAt(i);
            }
            foreach (var tutorial in tutorial)
            {
                if (tutorial.rows.Count > i)
                {
                    tutorial.rows.RemoveAt(i);
                }
            }
            numberOfRows--;
        }
    }

    /// <summary>
    /// Adds one rule before the base checks. A DestroyAllChocolate level must start with at least
    /// one Chocolate start item on an available cell in the window. Otherwise it returns a message
    /// naming the object, and the base checks are not run.
    /// </summary>
    public string GetIntegrityCheckError()
    {
        //need at least 1 chocolates
        if(this.WinCondition == WinCondition.DestroyAllChocolate){
            LevelConfig lc = this;
            int chocCount = lc.GetTotalNoOfChocolate();
            if(chocCount <=0) {  
                return "0 chocolate in "+this.name;
            }   
        }
        return base.GetIntegrityCheckError();
    }

    /// <summary>
    /// Writes "Level: &lt;Index&gt;" and then one segment for each entry of allWinTargets. Each
    /// segment is the condition name, then ", &lt;ItemKind&gt; &lt;Color&gt; x &lt;Count&gt;" for
    /// every entry of the level's top-level TargetCandies, then a semicolon.
    /// </summary>
    public override string GetWinConditionDescription()
    {
        StringBuilder res = new StringBuilder();
        res.AppendFormat("Level: {0}", Index);
        foreach(var wt in allWinTargets) {
            res.Append(wt.WinCondition);
            foreach(var targetCandy in TargetCandies){
                res.AppendFormat(", {1} {2} x {0}",targetCandy.Count,targetCandy.ItemKind,targetCandy.Color);
            }
            res.AppendFormat(";");
        }
        return res.ToString();
    } 
}
#pragma warning restore 0108
