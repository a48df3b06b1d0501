/// <summary>
/// A serializable save record for player progress. It holds the current and reached chapter, world
/// points, int flags, a camera border and encoded strings, followed by one field per chapter for
/// six chapters in each group, and a general-purpose int array. The Serializable attribute lets
/// Unity and .NET serializers write its public fields.
/// </summary>
[System.Serializable]
internal class PersistentData
{
    public int dataVersion;
    public int currentChapter;
    public int reachedChapter;
    public int worldPoints;
    public int lastLevelHadRed;
    public int lastDecoLimitReached;
    public float worldTopCameraBorder;
    public string menuButtonsString;
    public string ghostObjectsString;

    /// <summary>
    /// Each per-chapter group has exactly six numbered fields, so supporting another chapter means
    /// adding a field to every group.
    /// </summary>
    public int chapter1Points;
    public int chapter2Points;
    public int chapter3Points;
    public int chapter4Points;
    public int chapter5Points;
    public int chapter6Points;

    public int chapter1CurrentStage;
    public int chapter2CurrentStage;
    public int chapter3CurrentStage;
    public int chapter4CurrentStage;
    public int chapter5CurrentStage;
    public int chapter6CurrentStage;

    public int chapter1BonusItemOverflow;
    public int chapter2BonusItemOverflow;
    public int chapter3BonusItemOverflow;
    public int chapter4BonusItemOverflow;
    public int chapter5BonusItemOverflow;
    public int chapter6BonusItemOverflow;

    public string chapter1BonusItemsString;
    public string chapter2BonusItemsString;
    public string chapter3BonusItemsString;
    public string chapter4BonusItemsString;
    public string chapter5BonusItemsString;
    public string chapter6BonusItemsString;

    public string chapter1DecorationBlocksString;
    public string chapter2DecorationBlocksString;
    public string chapter3DecorationBlocksString;
    public string chapter4DecorationBlocksString;
    public string chapter5DecorationBlocksString;
    public string chapter6DecorationBlocksString;

    public string chapter1BuildingBlocksString;
    public string chapter2BuildingBlocksString;
    public string chapter3BuildingBlocksString;
    public string chapter4BuildingBlocksString;
    public string chapter5BuildingBlocksString;
    public string chapter6BuildingBlocksString;

    /// <summary>
    /// A new record starts with a 20-slot array of zeros; deserialized data supplies its own array.
    /// </summary>
    public int[] localMultiPurposeStorage = new int[20];
}
