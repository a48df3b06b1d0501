/*
 * Holds settings and progress in one object that survives scene loads. The first instance to wake
 * becomes the static handle and reads the saved file, and later instances destroy themselves.
 * SaveData copies the kept fields (not testingMode, currentPlatform, gameServicesActivated or the
 * sign-in flag) into a ConsistentData record and writes it with BinaryFormatter to the persistent
 * data folder; LoadData copies them back. Achievements and leaderboard points are stored and saved
 * first and reported to Social only while userSignedInToGameServices is true;
 * UpdateGameServicesStates reports everything stored.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

// Keeps the app-wide settings and progress across scenes and launches. Every scene may hold one;
// only the first instance lives on.
public class ConsistentDataHandler : MonoBehaviour
{
    public static ConsistentDataHandler consistentDataHandler;

    private const int ACHIEVEMENT_COUNT = 27;

    public int gameMode = 1; // 1 story, 2 creative
    public bool soundActive = true;
    public bool musicActive = true;
    public int graphicsLevel = 2; // 1 low, 2 high
    public int[] worldsUnlocked = new int[2]; // Index k unlocks menu world k + 2
    public int[] globalMultiPurposeStorage = new int[10];
    public int ratingQuestionState = 1;
    public string[] savegameLabelsWorld1 = { "Empty", "Empty", "Empty" };
    public string[] savegameLabelsWorld2 = { "Empty", "Empty", "Empty" };
    public bool useDemoSave = false;
    public bool firstScreenshotTaken = false;
    public bool openShopOnFirstUpdate = false;
    public bool openSettingsOnFirstUpdate = false;
    public bool testingMode = false;
    public int currentPlatform = 1; // 1 Android / Google Play
    public bool gameServicesActivated = false; // Not saved: activation happens once per app run
    public bool gameServicesActive = false;
    public bool gameServicesMenuActive = true;
    public bool userSignedInToGameServices = false;
    /// <summary>
    /// Sized 27, so achievement ids run 0 to 26, until LoadData swaps in the array read from the
    /// file.
    /// </summary>
    public bool[] achievementsUnlocked = new bool[ACHIEVEMENT_COUNT];
    public int[] leaderboardPoints = new int[2];

    private void Awake()
    {
        // The first instance wins: it keeps the handle and loads the file once, so every later
        // scene shares its values.
        if (consistentDataHandler == null)
        {
            // Keeps this object through scene loads so the handle does not go stale.
            DontDestroyOnLoad(transform.gameObject);
            consistentDataHandler = this;
            LoadData();
        }
        else
        {
            // Removes the duplicate's whole game object, along with any other components on it.
            Destroy(gameObject);
        }
    }

    private static string DataPath()
    {
        return Application.persistentDataPath + "/consistentData.dat";
    }

    public void SaveData()
    {
        ConsistentData data = new ConsistentData();
        data.gameMode = gameMode;
        data.soundActive = soundActive;
        data.musicActive = musicActive;
        data.graphicsLevel = graphicsLevel;
        // Arrays go into the record by reference; Serialize writes their contents as they are at
        // that moment.
        data.worldsUnlocked = worldsUnlocked;
        data.globalMultiPurposeStorage = globalMultiPurposeStorage;
        data.ratingQuestionState = ratingQuestionState;
        data.savegameLabelsWorld1 = savegameLabelsWorld1;
        data.savegameLabelsWorld2 = savegameLabelsWorld2;
        data.useDemoSave = useDemoSave;
        data.firstScreenshotTaken = firstScreenshotTaken;
        data.openShopOnFirstUpdate = openShopOnFirstUpdate;
        data.openSettingsOnFirstUpdate = openSettingsOnFirstUpdate;
        data.gameServicesActive = gameServicesActive;
        data.gameServicesMenuActive = gameServicesMenuActive;
        data.achievementsUnlocked = achievementsUnlocked;
        data.leaderboardPoints = leaderboardPoints;

        // Does nothing when the folder already exists; without it, File.Create would fail on a
        // missing folder.
        Directory.CreateDirectory(Application.persistentDataPath);
        BinaryFormatter formatter = new BinaryFormatter();
        // File.Create truncates an existing file, so each save replaces the whole record.
        FileStream file = File.Create(DataPath());
        formatter.Serialize(file, data);
        file.Close();
    }

    private void LoadData()
    {
        // On first launch there is no file, and every field keeps its initial value.
        if (!File.Exists(DataPath()))
        {
            return;
        }
        BinaryFormatter formatter = new BinaryFormatter();
        FileStream file = File.Open(DataPath(), FileMode.Open);
        ConsistentData data = (ConsistentData)formatter.Deserialize(file);
        file.Close();

        gameMode = data.gameMode;
        soundActive = data.soundActive;
        musicActive = data.musicActive;
        graphicsLevel = data.graphicsLevel;
        // Arrays are replaced by the loaded ones, so their lengths come from the file, not from
        // the field initialisers.
        worldsUnlocked = data.worldsUnlocked;
        globalMultiPurposeStorage = data.globalMultiPurposeStorage;
        ratingQuestionState = data.ratingQuestionState;
        savegameLabelsWorld1 = data.savegameLabelsWorld1;
        savegameLabelsWorld2 = data.savegameLabelsWorld2;
        useDemoSave = data.useDemoSave;
        firstScreenshotTaken = data.firstScreenshotTaken;
        openShopOnFirstUpdate = data.openShopOnFirstUpdate;
        openSettingsOnFirstUpdate = data.openSettingsOnFirstUpdate;
        gameServicesActive = data.gameServicesActive;
        gameServicesMenuActive = data.gameServicesMenuActive;
        achievementsUnlocked = data.achievementsUnlocked;
        leaderboardPoints = data.leaderboardPoints;
    }

    /// <summary>
    /// Unlocks achievement id (0-26) for good and reports it when signed in; a signed-out unlock is
    /// reported later by UpdateGameServicesStates.
    /// </summary>
    public void UnlockAchievement(int id, bool incremental)
    {
        // Only the first unlock writes the file; repeated calls for the same id skip the save.
        if (!achievementsUnlocked[id])
        {
            achievementsUnlocked[id] = true;
            SaveData();
        }
        if (userSignedInToGameServices)
        {
            // The result is ignored. The unlock is already saved locally, so a failed report is
            // sent again only when UpdateGameServicesStates runs.
            Social.ReportProgress(AchievementName(id), 100.0, success => { });
        }
    }

    /// <summary>
    /// worldIndex is currentWorld - 1. The best points of each world are kept and reported when
    /// signed in.
    /// </summary>
    public void UpdateLeaderboard(int worldIndex, int points)
    {
        // Strictly greater: if 50 is stored and 40 arrives, nothing is saved, yet 40 is still
        // reported below when signed in.
        if (points > leaderboardPoints[worldIndex])
        {
            leaderboardPoints[worldIndex] = points;
            SaveData();
        }
        if (userSignedInToGameServices)
        {
            Social.ReportScore(points, LeaderboardName(worldIndex), success => { });
        }
    }

    /// <summary>
    /// Called after a sign-in: reports what was unlocked and scored while signed out.
    /// </summary>
    public void UpdateGameServicesStates()
    {
        for (int i = 0; i < achievementsUnlocked.Length; i++)
        {
            if (achievementsUnlocked[i])
            {
                Social.ReportProgress(AchievementName(i), 100.0, success => { });
            }
        }
        for (int i = 0; i < leaderboardPoints.Length; i++)
        {
            // A board with no points still holds 0 and is skipped, as is any value below 1.
            if (leaderboardPoints[i] > 0)
            {
                Social.ReportScore(leaderboardPoints[i], LeaderboardName(i), success => { });
            }
        }
    }

    private static string AchievementName(int id)
    {
        // Id 5 gives "achievement_5".
        return "achievement_" + id;
    }

    private static string LeaderboardName(int worldIndex)
    {
        // Index 0 gives "leaderboard_world_1", matching worldIndex = currentWorld - 1.
        return "leaderboard_world_" + (worldIndex + 1);
    }
}

/// <summary>
/// The saved part of ConsistentDataHandler, written as one record like PersistentData.
/// </summary>
[System.Serializable]
internal class ConsistentData
{
    /// <summary>
    /// A field added here must also be copied in SaveData and LoadData. BinaryFormatter fails on
    /// files written before that field existed unless the field is marked OptionalField.
    /// </summary>
    public int gameMode;
    public bool soundActive;
    public bool musicActive;
    public int graphicsLevel;
    public int[] worldsUnlocked;
    public int[] globalMultiPurposeStorage;
    public int ratingQuestionState;
    public string[] savegameLabelsWorld1;
    public string[] savegameLabelsWorld2;
    public bool useDemoSave;
    public bool firstScreenshotTaken;
    public bool openShopOnFirstUpdate;
    public bool openSettingsOnFirstUpdate;
    public bool gameServicesActive;
    public bool gameServicesMenuActive;
    public bool[] achievementsUnlocked;
    public int[] leaderboardPoints;
}
