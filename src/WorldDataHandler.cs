/*
 * Saves and restores one world's progress. Building blocks, decoration blocks, bonus items, ghost
 * objects and menu buttons are each flattened into ';'-separated rows of ','-separated fields,
 * with '|' between vector, quaternion and color parts. StoreChapterInformation keeps these strings
 * per chapter. SaveDataToFile packs them with the counters into a PersistentData object, and
 * ReviseData binary-serializes it through a Rijndael stream into a file named by save slot and
 * world. LoadDataFromFile decrypts the file, clears the scene, copies the fields back and rebuilds
 * the chosen chapter in a coroutine that can spread the work over seconds. Start must run first,
 * since every path uses the "Scripts" object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine;

// Used to save the user progress in the game incrementally and store it on the hard drive,
// as well as to retrieve the stored data and use it on the current game.

public class WorldDataHandler : MonoBehaviour
{
    /// <summary>
    /// Static handle claimed by the first instance to wake; any later instance destroys its own
    /// GameObject. ClearScene reaches the ghost list through this handle, which after Awake is the
    /// same object as this.
    /// </summary>
    public static WorldDataHandler worldDataHandler;
    /// <summary>
    /// Looked up by name in Start. TimerLogic and ObjectCreationLogic are read from it by almost
    /// every method here, so no save, load, clear or rebuild may run before Start has set it.
    /// </summary>
    private GameObject scriptsGameObject;
    /// <summary>
    /// Receives the object that ReviseData returns in LoadDataFromFile. SaveDataToFile builds its
    /// own local PersistentData and never writes to this field.
    /// </summary>
    private PersistentData gameData;
    /// <summary>
    /// When set, StringToBuildingBlocks writes one PNG per parsed entry into persistentDataPath as
    /// screenshot1.png, screenshot2.png and so on, at twice the screen resolution.
    /// </summary>
    public bool takeScreenshots; // Used for the TimeLapse video generation
    /// <summary>
    /// While true, StringToBuildingBlocks pauses between placements and LoadDataFromFile shows
    /// stage borders before rebuilding. The coroutine sets it back to false once every entry is
    /// placed, so each delayed rebuild needs the flag raised again.
    /// </summary>
    public bool constructionDelayed;
    /// <summary>
    /// Total seconds a delayed rebuild is meant to take. StringToBuildingBlocks divides it by the
    /// entry count to get the pause per block, then clamps that pause to 0.01–0.05 s.
    /// </summary>
    public float constructionTime = 5.0f;

    /// <summary>
    /// Stage of the chapter now on screen. StoreChapterInformation copies it into that chapter's
    /// stage field, and LoadChapterInformation overwrites it from that field.
    /// </summary>
    public int currentStage = 1;
    /// <summary>
    /// This counter and the general values below it are copied one-to-one into PersistentData on
    /// save and back from it on load; no method here changes them otherwise.
    /// </summary>
    public int worldPoints = 0;
    public int dataVersion = 1;
    public int lastLevelHadRed = 0;
    /// <summary>
    /// Points per chapter, one field for each of chapters 1–6, saved and restored as they are.
    /// </summary>
    public int chapter1Points = 0;
    public int chapter2Points = 0;
    public int chapter3Points = 0;
    public int chapter4Points = 0;
    public int chapter5Points = 0;
    public int chapter6Points = 0;
    /// <summary>
    /// Starting stage of each chapter until a save or chapter snapshot replaces it; the defaults
    /// step by 20, from 1 up to 101.
    /// </summary>
    public int chapter1CurrentStage = 1;
    public int chapter2CurrentStage = 21;
    public int chapter3CurrentStage = 41;
    public int chapter4CurrentStage = 61;
    public int chapter5CurrentStage = 81;
    public int chapter6CurrentStage = 101;
    /// <summary>
    /// Carried through save and load unchanged; no method here reads or updates these per-chapter
    /// overflow counts.
    /// </summary>
    public int chapter1BonusItemOverflow = 0;
    public int chapter2BonusItemOverflow = 0;
    public int chapter3BonusItemOverflow = 0;
    public int chapter4BonusItemOverflow = 0;
    public int chapter5BonusItemOverflow = 0;
    public int chapter6BonusItemOverflow = 0;

    /// <summary>
    /// Per-chapter snapshots in the row formats that BonusItemsToString, DecorationBlocksToString
    /// and BuildingBlocksToString produce. StoreChapterInformation or a file load fills them, and
    /// LoadChapterInformation turns them back into scene objects. An empty string rebuilds nothing.
    /// </summary>
    private string chapter1BonusItemsString = string.Empty;
    private string chapter2BonusItemsString = string.Empty;
    private string chapter3BonusItemsString = string.Empty;
    private string chapter4BonusItemsString = string.Empty;
    private string chapter5BonusItemsString = string.Empty;
    private string chapter6BonusItemsString = string.Empty;
    public string chapter1DecorationBlocksString = string.Empty;
    public string chapter2DecorationBlocksString = string.Empty;
    public string chapter3DecorationBlocksString = string.Empty;
    public string chapter4DecorationBlocksString = string.Empty;
    public string chapter5DecorationBlocksString = string.Empty;
    public string chapter6DecorationBlocksString = string.Empty;
    public string chapter1BuildingBlocksString = string.Empty;
    public string chapter2BuildingBlocksString = string.Empty;
    public string chapter3BuildingBlocksString = string.Empty;
    public string chapter4BuildingBlocksString = string.Empty;
    public string chapter5BuildingBlocksString = string.Empty;
    public string chapter6BuildingBlocksString = string.Empty;

    public int blocksLeftInStage = 0;
    /// <summary>
    /// Save slot number used in the file name gameData{slot}World{world}.dat. On load, -1 switches
    /// to the autosave name from TimerLogic, and slot 4 in world 1 can select the bundled demo
    /// save.
    /// </summary>
    public int activeSavegameId = 0;
    /// <summary>
    /// Seeded in Start from TimerLogic's top camera border offset, then saved and restored like the
    /// other world values.
    /// </summary>
    public float worldTopCameraBorder = 0;

    /// <summary>
    /// Live building blocks that BuildingBlocksToString serializes. StringToBuildingBlocks clears
    /// and refills it, and ClearScene empties it.
    /// </summary>
    public List<GameObject> completeBuildingBlockList = new List<GameObject>();
    /// <summary>
    /// Decoration blocks that DecorationBlocksToString serializes; ClearScene empties it.
    /// </summary>
    public List<GameObject> completeDecorationBlockList = new List<GameObject>();
    /// <summary>
    /// Removable ghost objects that GhostObjectsToString serializes; ClearScene destroys every
    /// entry and then clears the list.
    /// </summary>
    public List<GameObject> ghostObjectList = new List<GameObject>();

    /// <summary>
    /// Per-chapter lists that the rebuild methods append to only when called with populateSubLists
    /// true. Any chapter number outside 1–6 lands in the chapter 1 list.
    /// </summary>
    public List<GameObject> chapter1BuildingBlockList = new List<GameObject> { };
    public List<GameObject> chapter2BuildingBlockList = new List<GameObject> { };
    public List<GameObject> chapter3BuildingBlockList = new List<GameObject> { };
    public List<GameObject> chapter4BuildingBlockList = new List<GameObject> { };
    public List<GameObject> chapter5BuildingBlockList = new List<GameObject> { };
    public List<GameObject> chapter6BuildingBlockList = new List<GameObject> { };
    public List<GameObject> chapter1DecorationBlockList = new List<GameObject> { };
    public List<GameObject> chapter2DecorationBlockList = new List<GameObject> { };
    public List<GameObject> chapter3DecorationBlockList = new List<GameObject> { };
    public List<GameObject> chapter4DecorationBlockList = new List<GameObject> { };
    public List<GameObject> chapter5DecorationBlockList = new List<GameObject> { };
    public List<GameObject> chapter6DecorationBlockList = new List<GameObject> { };
    /// <summary>
    /// Collects recreated blocks tagged "Fixed Building Block" and decoration blocks tagged "Old
    /// Decoration Block" whenever a rebuild runs with enlistBlocksToDelete true; nothing in this
    /// class removes entries from it.
    /// </summary>
    public List<GameObject> blocksToDeleteList = new List<GameObject> { };

    public int currentWorld = 1;   // Used to determine which world the player is in
    public int currentChapter = 1; // Used to determine which chapter the player is in
    public int reachedChapter = 1; // Used to determine how far the player can advance
    /// <summary>
    /// Twenty general-purpose integers saved and restored as one array. After a load, the field
    /// holds whatever array the loaded data carried, so its length comes from the file.
    /// </summary>
    public int[] localMultiPurposeStorage = new int[20];
    public int lastDecoLimitReached = 0;

    void Awake()
    {
        // Controls the presence of only one World card active at once
        if (worldDataHandler == null)
        {
            // Only the first instance to wake keeps the static handle.
            worldDataHandler = this;
        }
        else
        {
            // Destroys the whole GameObject, so any other components on the duplicate go with it,
            // not only this script.
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // GameObject.Find matches only an active object with exactly this name. The component read
        // on the next line is used as the starting camera border value.
        scriptsGameObject = GameObject.Find("Scripts");
        worldTopCameraBorder = scriptsGameObject.GetComponent<TimerLogic>().topCameraBorderOffset;
    }

    string Vector3ToString(Vector3 inputVector)
    {
        // Invariant culture always writes '.' as the decimal point, so a number can never contain
        // the ',' and ';' used as separators. For example, (1.5, -2, 0) becomes "1.5|-2|0";
        // StringToVector3 reads it back.
        return inputVector.x.ToString(CultureInfo.InvariantCulture) + "|" + inputVector.y.ToString(CultureInfo.InvariantCulture) + "|" + inputVector.z.ToString(CultureInfo.InvariantCulture);
    }

    Vector3 StringToVector3(string inputString)
    {
        // Expects the "x|y|z" layout; parts beyond the third are ignored, and fewer than three
        // make the indexing below throw.
        string[] tempV3Data = inputString.Split('|');
        Vector3 outputV3 = new Vector3(Convert.ToSingle(tempV3Data[0], CultureInfo.InvariantCulture),
            Convert.ToSingle(tempV3Data[1], CultureInfo.InvariantCulture),
            Convert.ToSingle(tempV3Data[2], CultureInfo.InvariantCulture));
        return outputV3;
    }

    // Determines the current amount of elements in the Building Menu and writes it to a string.
    public string MenuButtonsToString(List<AdvancedBuildingBlockButton> buttonList)
    {
        // Writes one row per button: name, blockLimit, blocksLeft, limitReached, unlocked,
        // unlimitedUse, usedAfterUnlock, ending with ';'. A button named Brick with limit 5, 3
        // left and only unlocked and usedAfterUnlock set gives "Brick,5,3,False,True,False,True;".
        // An empty list gives an empty string.
        string buttonString = string.Empty;
        foreach (AdvancedBuildingBlockButton buttonItem in buttonList)
        {
            buttonString += buttonItem.name + "," +
                            buttonItem.blockLimit.ToString() + "," +
                            buttonItem.blocksLeft.ToString() + "," +
                            buttonItem.limitReached.ToString() + "," +
                            buttonItem.unlocked.ToString() + "," +
                            buttonItem.unlimitedUse.ToString() + "," +
                            buttonItem.usedAfterUnlock.ToString() + ";";
        }
        return buttonString;
    }

    // If the row of data is valid, checks for the given Menu item name,
    // and readjusts the limit and/or confirmation state to be the same as the one which was stored.
    public void StringToMenuButtons(string input, List<AdvancedBuildingBlockButton> buttonList)
    {
        // Rows are restored by finding each named button in the scene, then visibility and
        // limited-block height are refreshed for the whole list. The trailing ';' leaves a final
        // empty entry, which the length check below skips.
        string[] buttonEntries = input.Split(';');

        // Limits are zeroed first, so a listed button with no saved row ends with a limit of 0,
        // while its other flags keep their current values.
        foreach (AdvancedBuildingBlockButton buttonItem in buttonList)
        {
            buttonItem.blockLimit = 0;
        }

        foreach (string buttonEntry in buttonEntries)
        {
            string[] entryParts = buttonEntry.Split(',');
            // This check only screens out empty entries; a real row must carry all seven fields
            // for the indexing below.
            if (entryParts.Length > 1)
            {
                string buttonName = entryParts[0];
                int buttonLimit = Convert.ToInt32(entryParts[1]);
                int buttonBlocksLeft = Convert.ToInt32(entryParts[2]);
                // Convert.ToBoolean accepts "True" and "False" in any letter case, which matches
                // what bool.ToString wrote.
                bool buttonLimitReached = Convert.ToBoolean(entryParts[3]);
                bool buttonUnlocked = Convert.ToBoolean(entryParts[4]);
                bool buttonUnlimitedUse = Convert.ToBoolean(entryParts[5]);
                bool buttonUsedAfterUnlock = Convert.ToBoolean(entryParts[6]);
                // Unity names an instantiated copy after its prefab with "(Clone)" appended;
                // stripping it turns a saved "Brick(Clone)" back into "Brick", the name the scene
                // lookup expects.
                if (buttonName.Contains("(Clone)"))
                {
                    buttonName = buttonName.Replace("(Clone)", string.Empty);
                }
                // The lookup is by name across the scene, not within buttonList, and
                // GameObject.Find skips inactive objects. A row whose button can't be found is
                // ignored.
                GameObject foundButtonObject = GameObject.Find(buttonName);
                AdvancedBuildingBlockButton foundButton = foundButtonObject != null ? foundButtonObject.GetComponent<AdvancedBuildingBlockButton>() : null;
                if (foundButton != null)
                {
                    foundButton.blockLimit = buttonLimit;
                    foundButton.blocksLeft = buttonBlocksLeft;
                    foundButton.limitReached = buttonLimitReached;
                    foundButton.unlocked = buttonUnlocked;
                    foundButton.unlimitedUse = buttonUnlimitedUse;
                    foundButton.usedAfterUnlock = buttonUsedAfterUnlock;
                    // Always treat decoration blocks as unlimitedUse
                    if (foundButton.tag.Contains("Deco"))
                    {
                        foundButton.unlimitedUse = true;
                        foundButton.limitReached = false;
                    }
                }
            }
        }
        // Runs after every row has been applied, so each button's visibility is refreshed against
        // its restored state.
        foreach (AdvancedBuildingBlockButton buttonItem in buttonList)
        {
            buttonItem.HandleMenuVisibility(false);
            if (!buttonItem.isColorPickerButton)
            {
                // Writes onto the prefab asset, not onto a scene copy, so Limited blocks
                // instantiated from that prefab afterwards start with TimerLogic's current minimal
                // height.
                if (buttonItem.GetComponent<AdvancedBuildingBlockButton>().blockPrefab.name.Contains("Limited"))
                {
                    buttonItem.GetComponent<AdvancedBuildingBlockButton>().blockPrefab.GetComponent<LimitedBuildingBlock>().minimalHeight = scriptsGameObject.GetComponent<TimerLogic>().currentMinimalHeight;
                }
            }
        }
    }

    // Determines the current amount of BonusItems in the scene and writes it to a string.
    private string BonusItemsToString(List<GameObject> bonusItemList)
    {
        // Writes one row per item: name, then position, rotation as raw quaternion components, and
        // local scale, each as '|'-joined invariant-culture numbers. An unrotated item at (2, 3,
        // 0) with unit scale gives "Item(Clone),2|3|0,0|0|0|1,1|1|1;".
        string bonusItemString = string.Empty;
        foreach (GameObject bonusItemObject in bonusItemList)
        {
            bonusItemString += bonusItemObject.name + "," +
                                bonusItemObject.transform.position.x.ToString(CultureInfo.InvariantCulture) + "|" +
                                bonusItemObject.transform.position.y.ToString(CultureInfo.InvariantCulture) + "|" +
                                bonusItemObject.transform.position.z.ToString(CultureInfo.InvariantCulture) + "," +
                                bonusItemObject.transform.rotation.x.ToString(CultureInfo.InvariantCulture) + "|" +
                                bonusItemObject.transform.rotation.y.ToString(CultureInfo.InvariantCulture) + "|" +
                                bonusItemObject.transform.rotation.z.ToString(CultureInfo.InvariantCulture) + "|" +
                                bonusItemObject.transform.rotation.w.ToString(CultureInfo.InvariantCulture) + "," +
                                bonusItemObject.transform.localScale.x.ToString(CultureInfo.InvariantCulture) + "|" +
                                bonusItemObject.transform.localScale.y.ToString(CultureInfo.InvariantCulture) + "|" +
                                bonusItemObject.transform.localScale.z.ToString(CultureInfo.InvariantCulture) + ";";
        }
        return bonusItemString;
    }

    // If the row of data is valid, creates a BonusItem at the given position.
    private void StringToBonusItems(string input)
    {
        // Recreated items are only appended to TimerLogic's bonus item list; this method neither
        // clears that list nor removes items already in the scene. An empty string splits into one
        // empty entry and creates nothing.
        string[] singleBonusItemEntries = input.Split(';');
        foreach (string singleBonusItemEntry in singleBonusItemEntries)
        {
            // valuePairs[0]: Bonus Item name
            // valuePairs[1]: Position
            // valuePairs[2]: Rotation
            // valuePairs[3]: localScale
            string[] bonusItemEntryParts = singleBonusItemEntry.Split(',');
            // Only empty entries are skipped; a real row needs all four fields and every '|' part
            // for the conversions below.
            if (bonusItemEntryParts.Length > 1)
            {
                string bonusItemName = bonusItemEntryParts[0];
                string[] positionVector = bonusItemEntryParts[1].Split('|');
                string[] rotationQuaternion = bonusItemEntryParts[2].Split('|');
                string[] localScaleVector = bonusItemEntryParts[3].Split('|');

                Vector3 position = new Vector3(Convert.ToSingle(positionVector[0], CultureInfo.InvariantCulture),
                    Convert.ToSingle(positionVector[1], CultureInfo.InvariantCulture),
                    Convert.ToSingle(positionVector[2], CultureInfo.InvariantCulture));
                Quaternion rotation = new Quaternion(Convert.ToSingle(rotationQuaternion[0], CultureInfo.InvariantCulture),
                    Convert.ToSingle(rotationQuaternion[1], CultureInfo.InvariantCulture),
                    Convert.ToSingle(rotationQuaternion[2], CultureInfo.InvariantCulture),
                    Convert.ToSingle(rotationQuaternion[3], CultureInfo.InvariantCulture));
                Vector3 localScale = new Vector3(Convert.ToSingle(localScaleVector[0], CultureInfo.InvariantCulture),
                    Convert.ToSingle(localScaleVector[1], CultureInfo.InvariantCulture),
                    Convert.ToSingle(localScaleVector[2], CultureInfo.InvariantCulture));

                if (bonusItemName.Contains("(Clone)"))
                {
                    bonusItemName = bonusItemName.Replace("(Clone)", string.Empty);
                }
                // Loads the prefab from Resources/Prefabs/BonusItems/ by the stripped name. A name
                // with no matching prefab gives null, and Instantiate throws on a null original.
                GameObject recreatedBonusItem = Instantiate(Resources.Load("Prefabs/BonusItems/" + bonusItemName), position, rotation) as GameObject;
                // Instantiate sets only position and rotation, so the saved scale is applied
                // afterwards.
                recreatedBonusItem.transform.localScale = localScale;
                scriptsGameObject.GetComponent<TimerLogic>().bonusItemList.Add(recreatedBonusItem);
            }
        }
    }

    // Determines the current amount of DecorationBlocks in the scene and writes it to a string.
    public string DecorationBlocksToString()
    {
        // Writes one row per block in completeDecorationBlockList: name, tag, position, rotation,
        // scale and color r|g|b|a. Keeping the tag is what lets an "Old Decoration Block" keep
        // that status after a reload.
        string decorationBlockString = string.Empty;
        foreach (GameObject decorationBlockObject in completeDecorationBlockList)
        {
            // GetComponentInChildren checks the object itself before its children, so the color
            // comes from the first SpriteRenderer found; the rebuild writes back to the renderer
            // found the same way.
            Color decorationBlockColor = decorationBlockObject.GetComponentInChildren<SpriteRenderer>().color;
            decorationBlockString += decorationBlockObject.name + "," +
                                    decorationBlockObject.tag + "," +
                                    decorationBlockObject.transform.position.x.ToString(CultureInfo.InvariantCulture) + "|" +
                                    decorationBlockObject.transform.position.y.ToString(CultureInfo.InvariantCulture) + "|" +
                                    decorationBlockObject.transform.position.z.ToString(CultureInfo.InvariantCulture) + "," +
                                    decorationBlockObject.transform.rotation.x.ToString(CultureInfo.InvariantCulture) + "|" +
                                    decorationBlockObject.transform.rotation.y.ToString(CultureInfo.InvariantCulture) + "|" +
                                    decorationBlockObject.transform.rotation.z.ToString(CultureInfo.InvariantCulture) + "|" +
                                    decorationBlockObject.transform.rotation.w.ToString(CultureInfo.InvariantCulture) + "," +
                                    decorationBlockObject.transform.localScale.x.ToString(CultureInfo.InvariantCulture) + "|" +
                                    decorationBlockObject.transform.localScale.y.ToString(CultureInfo.InvariantCulture) + "|" +
                                    decorationBlockObject.transform.localScale.z.ToString(CultureInfo.InvariantCulture) + "," +
                                    decorationBlockColor.r.ToString(CultureInfo.InvariantCulture) + "|" +
                                    decorationBlockColor.g.ToString(CultureInfo.InvariantCulture) + "|" +
                                    decorationBlockColor.b.ToString(CultureInfo.InvariantCulture) + "|" +
                                    decorationBlockColor.a.ToString(CultureInfo.InvariantCulture) + ";";
        }
        return decorationBlockString;
    }

    // If the row of data is valid, creates a DecorationBlock at the given position,
    // with the given color, and determines whether it can be removed or not.
    private void StringToDecorationBlocks(string input, int activeChapter, bool populateSubLists, bool enlistBlocksToDelete)
    {
        // Rebuilds decoration rows at their saved transform and color. populateSubLists decides
        // whether each block is also added to the chapter list picked by activeChapter, and
        // enlistBlocksToDelete decides whether Old blocks go to blocksToDeleteList.
        string[] singleDecorationBlockEntries = input.Split(';');
        foreach (string singleDecorationBlockEntry in singleDecorationBlockEntries)
        {
            // valuePairs[0]: Block name
            // valuePairs[1]: Decoration Block affiliation - if outdated, store it for deletion
            // valuePairs[2]: Position
            // valuePairs[3]: Rotation
            // valuePairs[4]: localScale
            // valuePairs[5]: Color
            string[] decorationBlockEntryParts = singleDecorationBlockEntry.Split(',');
            // Only empty entries are skipped; a real row must carry all six fields.
            if (decorationBlockEntryParts.Length > 1)
            {
                string decorationBlockName = decorationBlockEntryParts[0];
                string decorationBlockAffiliation = decorationBlockEntryParts[1];
                string[] positionVector = decorationBlockEntryParts[2].Split('|');
                string[] rotationQuaternion = decorationBlockEntryParts[3].Split('|');
                string[] localScaleVector = decorationBlockEntryParts[4].Split('|');
                string[] colorVector = decorationBlockEntryParts[5].Split('|');

                Vector3 position = new Vector3(Convert.ToSingle(positionVector[0], CultureInfo.InvariantCulture),
                    Convert.ToSingle(positionVector[1], CultureInfo.InvariantCulture),
                    Convert.ToSingle(positionVector[2], CultureInfo.InvariantCulture));
                Quaternion rotation = new Quaternion(Convert.ToSingle(rotationQuaternion[0], CultureInfo.InvariantCulture),
                    Convert.ToSingle(rotationQuaternion[1], CultureInfo.InvariantCulture),
                    Convert.ToSingle(rotationQuaternion[2], CultureInfo.InvariantCulture),
                    Convert.ToSingle(rotationQuaternion[3], CultureInfo.InvariantCulture));
                Vector3 localScale = new Vector3(Convert.ToSingle(localScaleVector[0], CultureInfo.InvariantCulture),
                    Convert.ToSingle(localScaleVector[1], CultureInfo.InvariantCulture),
                    Convert.ToSingle(localScaleVector[2], CultureInfo.InvariantCulture));
                Color color = new Color(Convert.ToSingle(colorVector[0], CultureInfo.InvariantCulture),
                    Convert.ToSingle(colorVector[1], CultureInfo.InvariantCulture),
                    Convert.ToSingle(colorVector[2], CultureInfo.InvariantCulture),
                    Convert.ToSingle(colorVector[3], CultureInfo.InvariantCulture));

                if (decorationBlockName.Contains("(Clone)"))
                {
                    decorationBlockName = decorationBlockName.Replace("(Clone)", string.Empty);
                }
                // Prefab path is Resources/Prefabs/Blocks/Decoration/ plus the stripped name.
                GameObject recreatedDecorationBlock = Instantiate(Resources.Load("Prefabs/Blocks/Decoration/" + decorationBlockName), position, rotation) as GameObject;
                // Only the "Old Decoration Block" tag is re-applied; any other saved tag leaves
                // the prefab's own tag in place.
                if (decorationBlockAffiliation.Equals("Old Decoration Block"))
                {
                    recreatedDecorationBlock.tag = "Old Decoration Block";
                    if (enlistBlocksToDelete)
                    {
                        blocksToDeleteList.Add(recreatedDecorationBlock);
                    }
                }
                recreatedDecorationBlock.transform.localScale = localScale;
                recreatedDecorationBlock.GetComponentInChildren<SpriteRenderer>().color = color;
                // Tests the new instance's name, which carries the "(Clone)" suffix, for
                // "Particle". Such blocks have their particle system stopped, recolored and
                // restarted, so emission begins again in the restored color.
                if (recreatedDecorationBlock.name.Contains("Particle"))
                {
                    ParticleSystem recreatedDecorationBlockParticles = recreatedDecorationBlock.GetComponentInChildren<ParticleSystem>();
                    recreatedDecorationBlockParticles.Stop();
                    recreatedDecorationBlockParticles.startColor = color;
                    recreatedDecorationBlockParticles.Play();
                }
                // Chapter numbers outside 1–6 fall to the chapter 1 list.
                if (populateSubLists)
                {
                    switch (activeChapter)
                    {
                        case 1:
                            chapter1DecorationBlockList.Add(recreatedDecorationBlock);
                            break;
                        case 2:
                            chapter2DecorationBlockList.Add(recreatedDecorationBlock);
                            break;
                        case 3:
                            chapter3DecorationBlockList.Add(recreatedDecorationBlock);
                            break;
                        case 4:
                            chapter4DecorationBlockList.Add(recreatedDecorationBlock);
                            break;
                        case 5:
                            chapter5DecorationBlockList.Add(recreatedDecorationBlock);
                            break;
                        case 6:
                            chapter6DecorationBlockList.Add(recreatedDecorationBlock);
                            break;
                        default:
                            chapter1DecorationBlockList.Add(recreatedDecorationBlock);
                            break;
                    }
                }
            }
        }
    }

    // If mode == 1, data is saved to disk, else if mode == 2, data is loaded from disk.
    // Modes 3 and 4 do the same with an encrypted savefile.
    PersistentData ReviseData(int mode, PersistentData gameData)
    {
        // Modes 2 and 4 return the deserialized object. Modes 1 and 3 return the argument
        // unchanged, and so does any other mode value, which touches no file.
        byte[] encryptionKey = new byte[32]; // Placeholder: the real 32-byte key goes here
        RijndaelManaged rijndaelManaged = new RijndaelManaged();
        rijndaelManaged.Key = encryptionKey;
        rijndaelManaged.IV = new byte[16]; // Fixed beside the placeholder key, so a save is read back with the IV it was written with
        // CBC with PKCS7 padding means the encryptor pads the last block, which is why mode 3 must
        // flush the final block before closing.
        rijndaelManaged.Mode = CipherMode.CBC;
        rijndaelManaged.Padding = PaddingMode.PKCS7;
        if (mode == 1)
        {
            // Saves current game progress
            BinaryFormatter formatter = new BinaryFormatter();
            // Slot 2 in world 1 gives persistentDataPath + "/gameData2World1.dat". File.Create
            // truncates any existing file. Modes 1 and 3 write the same name, so a file must be
            // read back with the matching mode, 2 or 4.
            FileStream file = File.Create(Application.persistentDataPath + "/gameData" + activeSavegameId.ToString() + "World" + currentWorld.ToString() + ".dat");

            // Normal, not encrypted method
            formatter.Serialize(file, gameData);
            file.Close();
        }
        else if (mode == 2)
        {
            // Loads and returns saved game progress
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream file;
            // Normal, not encrypted method
            if (activeSavegameId == -1)
            {
                // Slot -1 reads the autosave, persistentDataPath + TimerLogic.GetAutoSaveString()
                // + world + ".dat", the same name SaveDataToFile copies to.
                file = File.Open(Application.persistentDataPath + scriptsGameObject.GetComponent<TimerLogic>().GetAutoSaveString() + currentWorld.ToString() + ".dat", FileMode.Open);
            }
            else
            {
                file = File.Open(Application.persistentDataPath + "/gameData" + activeSavegameId.ToString() + "World" + currentWorld.ToString() + ".dat", FileMode.Open);
            }
            // If Deserialize throws, the finally block still closes the file and the exception
            // then reaches the caller.
            try
            {
                gameData = (PersistentData)(formatter.Deserialize(file));
            }
            finally
            {
                file.Close();
            }
        }
        else if (mode == 3)
        {
            // Saves current game progress, encrypted
            BinaryFormatter formatter = new BinaryFormatter();
            // SaveDataToFile always writes through this mode, and LoadDataFromFile reads through
            // mode 4, so the two must keep the same cipher settings.
            FileStream file = File.Create(Application.persistentDataPath + "/gameData" + activeSavegameId.ToString() + "World" + currentWorld.ToString() + ".dat");
            ICryptoTransform cryptoTransform = rijndaelManaged.CreateEncryptor();
            CryptoStream cryptoStream = new CryptoStream(file, cryptoTransform, CryptoStreamMode.Write);
            formatter.Serialize(cryptoStream, gameData);
            // Writes the final padded block; without it the file would end short of a full block
            // and decrypting it would fail.
            cryptoStream.FlushFinalBlock();
            file.Close();
            cryptoStream.Close();
        }
        else if (mode == 4)
        {
            // Loads and returns saved game progress, decrypted
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream file;
            ICryptoTransform cryptoTransform = rijndaelManaged.CreateDecryptor();

            // The read-only demo file in streamingAssetsPath is used only when the demo flag is
            // on, the slot is 4 and the world is 1; otherwise the usual slot or autosave file is
            // opened.
            if (ConsistentDataHandler.consistentDataHandler.useDemoSave && activeSavegameId == 4 && currentWorld == 1)
            {
                file = File.OpenRead(Application.streamingAssetsPath + "/demoData.dat");
            }
            else if (activeSavegameId == -1)
            {
                file = File.Open(Application.persistentDataPath + scriptsGameObject.GetComponent<TimerLogic>().GetAutoSaveString() + currentWorld.ToString() + ".dat", FileMode.Open);
            }
            else
            {
                file = File.Open(Application.persistentDataPath + "/gameData" + activeSavegameId.ToString() + "World" + currentWorld.ToString() + ".dat", FileMode.Open);
            }
            // Decrypts while Deserialize reads, so no plain copy of the save is written anywhere.
            CryptoStream cryptoStream = new CryptoStream(file, cryptoTransform, CryptoStreamMode.Read);
            // Closed also when a corrupt save makes Deserialize throw.
            try
            {
                gameData = (PersistentData)(formatter.Deserialize(cryptoStream));
            }
            finally
            {
                file.Close();
                cryptoStream.Close();
            }
        }
        return gameData;
    }

    // Determines the current amount of BuildingBlocks in the scene and writes it to a string, with their properties.
    public string BuildingBlocksToString()
    {
        // Writes one row per block in completeBuildingBlockList: name, tag, position, rotation,
        // the Rigidbody2D freezeRotation flag as "True" or "False", and color. No scale is stored,
        // so rebuilt blocks take the prefab's scale.
        string buildingBlockString = string.Empty;
        foreach (GameObject buildingBlockItem in completeBuildingBlockList)
        {
            Color buildingBlockColor = buildingBlockItem.GetComponentInChildren<SpriteRenderer>().color;
            buildingBlockString += buildingBlockItem.name + "," +
                                    buildingBlockItem.tag + "," +
                                    buildingBlockItem.transform.position.x.ToString(CultureInfo.InvariantCulture) + "|" +
                                    buildingBlockItem.transform.position.y.ToString(CultureInfo.InvariantCulture) + "|" +
                                    buildingBlockItem.transform.position.z.ToString(CultureInfo.InvariantCulture) + "," +
                                    buildingBlockItem.transform.rotation.x.ToString(CultureInfo.InvariantCulture) + "|" +
                                    buildingBlockItem.transform.rotation.y.ToString(CultureInfo.InvariantCulture) + "|" +
                                    buildingBlockItem.transform.rotation.z.ToString(CultureInfo.InvariantCulture) + "|" +
                                    buildingBlockItem.transform.rotation.w.ToString(CultureInfo.InvariantCulture) + "," +
                                    buildingBlockItem.GetComponent<Rigidbody2D>().freezeRotation + "," +
                                    buildingBlockColor.r.ToString(CultureInfo.InvariantCulture) + "|" +
                                    buildingBlockColor.g.ToString(CultureInfo.InvariantCulture) + "|" +
                                    buildingBlockColor.b.ToString(CultureInfo.InvariantCulture) + "|" +
                                    buildingBlockColor.a.ToString(CultureInfo.InvariantCulture) + ";";
        }
        return buildingBlockString;
    }

    // If the row of data is valid, creates a BuildingBlock as if it had been 'picked up' at the previous position
    // with the same color, and makes a Regular or Limited Block fixed (invulnerable) if applicable.
    public IEnumerator StringToBuildingBlocks(string input, string decorationBlocksString, int activeChapter, bool populateSubLists, bool enlistBlocksToDelete)
    {
        // Set only in delayed mode; it decides whether bonus items are re-enabled once the rebuild
        // ends.
        bool refreshBonusItems = false;
        // This first yield hands control back as soon as StartCoroutine is called, so nothing is
        // built in the calling frame and the caller's next statements run before any block exists.
        yield return 0;
        int iterationsCount = 1;
        int blocksPerIteration = 1;
        // Cleared after that yield, so during the caller's frame the list still holds its old
        // entries.
        completeBuildingBlockList.Clear();
        string[] singleBuildingBlockEntries = input.Split(';');
        // The entry count includes the empty entry after the trailing ';'. With constructionTime
        // 5: 200 entries give 0.025 s each; 50 give 0.1, clamped to 0.05, about 2.5 s in all; 1000
        // give 0.005, raised to 0.01.
        float waitingTime = constructionTime / singleBuildingBlockEntries.Length;
        if (waitingTime > 0.05f)
        {
            waitingTime = 0.05f;
        }
        else if (waitingTime < 0.01f)
        {
            waitingTime = 0.01f;
            // Groups blocks so the total stays near constructionTime despite the 0.01 s floor. For
            // 1000 entries: 1000 / (5 / 0.01) = 2, one pause per 2 blocks; for 1201 entries, 2.402
            // rounds up to 3.
            blocksPerIteration = Mathf.CeilToInt(singleBuildingBlockEntries.Length / (constructionTime / waitingTime));
        }
        int screenshotCounter = 1;
        // Raised for the whole rebuild and lowered only after the decoration blocks are placed.
        scriptsGameObject.GetComponent<TimerLogic>().ignoreTriggerEvents = true;
        foreach (string buildingBlockEntry in singleBuildingBlockEntries)
        {
            // Pacing happens only in delayed mode; otherwise every block is placed within one
            // frame after the first yield.
            if (constructionDelayed)
            {
                if (blocksPerIteration > 1)
                {
                    // iterationsCount starts at 1, so with 3 blocks per pause the waits fall after
                    // the 3rd, 6th, 9th and later entries.
                    if (iterationsCount % blocksPerIteration == 0)
                    {
                        yield return new WaitForSeconds(waitingTime);
                    }
                }
                else
                {
                    yield return new WaitForSeconds(waitingTime);
                }
                iterationsCount++;
                refreshBonusItems = true;
            }
            if (takeScreenshots) // Used for the TimeLapse video generation
            {
                // Captured before the entry is parsed, so the trailing empty entry also yields a
                // screenshot.
                ScreenCapture.CaptureScreenshot(Application.persistentDataPath + "/screenshot" + screenshotCounter.ToString() + ".png", 2);
                screenshotCounter++;
            }
            // valuePairs[0]: Building Block name
            // valuePairs[1]: Building Block affiliation - Whether it is an Active or Fixed Building Block
            // valuePairs[2]: Position
            // valuePairs[3]: Rotation
            // valuePairs[4]: State of freezeRotation which was modified by ObjectRotation and FlipObject
            // valuePairs[5]: Color
            string[] entryParts = buildingBlockEntry.Split(',');
            // Only empty entries are skipped; a real row needs all six fields, and the freeze flag
            // must parse as a boolean.
            if (entryParts.Length > 1)
            {
                string buildingBlockName = entryParts[0];
                string buildingBlockAffiliation = entryParts[1];
                string[] positionVector = entryParts[2].Split('|');
                string[] rotationQuaternion = entryParts[3].Split('|');
                bool freezeRotationBool = Convert.ToBoolean(entryParts[4]);
                string[] colorVector = entryParts[5].Split('|');

                Vector3 position = new Vector3(Convert.ToSingle(positionVector[0], CultureInfo.InvariantCulture),
                    Convert.ToSingle(positionVector[1], CultureInfo.InvariantCulture),
                    Convert.ToSingle(positionVector[2], CultureInfo.InvariantCulture));
                Quaternion rotation = new Quaternion(Convert.ToSingle(rotationQuaternion[0], CultureInfo.InvariantCulture),
                    Convert.ToSingle(rotationQuaternion[1], CultureInfo.InvariantCulture),
                    Convert.ToSingle(rotationQuaternion[2], CultureInfo.InvariantCulture),
                    Convert.ToSingle(rotationQuaternion[3], CultureInfo.InvariantCulture));
                Color color = new Color(Convert.ToSingle(colorVector[0], CultureInfo.InvariantCulture),
                    Convert.ToSingle(colorVector[1], CultureInfo.InvariantCulture),
                    Convert.ToSingle(colorVector[2], CultureInfo.InvariantCulture),
                    Convert.ToSingle(colorVector[3], CultureInfo.InvariantCulture));

                if (buildingBlockName.Contains("(Clone)"))
                {
                    buildingBlockName = buildingBlockName.Replace("(Clone)", string.Empty);
                }
                // Prefab path is Resources/Prefabs/Blocks/ plus the stripped name.
                GameObject recreatedBlock = Instantiate(Resources.Load("Prefabs/Blocks/" + buildingBlockName), position, rotation) as GameObject;
                // Fixed blocks get their tag and outline back; any other saved tag leaves the
                // prefab's tag, which is what the Active check after the loop reads.
                if (buildingBlockAffiliation.Equals("Fixed Building Block"))
                {
                    recreatedBlock.tag = "Fixed Building Block";
                    if (enlistBlocksToDelete)
                    {
                        blocksToDeleteList.Add(recreatedBlock);
                    }
                    recreatedBlock.GetComponent<BasicBuildingBlock>().ToggleBlockOutline(true);
                }
                recreatedBlock.GetComponentInChildren<SpriteRenderer>().color = color;
                if (recreatedBlock.name.Contains("Lantern"))
                {
                    // The base child takes the block color with a fixed alpha of 0.9375, while the
                    // third child takes the color unchanged.
                    Color lampbaseColor = new Color(color.r, color.g, color.b, 0.9375f);
                    recreatedBlock.transform.GetChild(0).GetComponentInChildren<SpriteRenderer>().color = lampbaseColor;
                    recreatedBlock.transform.GetChild(2).GetComponentInChildren<SpriteRenderer>().color = color;
                }
                // Setting constraints replaces every freeze flag, including rotation, so
                // freezeRotation has to be assigned after it or the saved value would be lost.
                recreatedBlock.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX;
                recreatedBlock.GetComponent<Rigidbody2D>().freezeRotation = freezeRotationBool;
                // Every block stays Static while the rest appear, so none can move or fall before
                // its neighbours exist.
                recreatedBlock.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                completeBuildingBlockList.Add(recreatedBlock);
                if (populateSubLists)
                {
                    switch (activeChapter)
                    {
                        case 1:
                            chapter1BuildingBlockList.Add(recreatedBlock);
                            break;
                        case 2:
                            chapter2BuildingBlockList.Add(recreatedBlock);
                            break;
                        case 3:
                            chapter3BuildingBlockList.Add(recreatedBlock);
                            break;
                        case 4:
                            chapter4BuildingBlockList.Add(recreatedBlock);
                            break;
                        case 5:
                            chapter5BuildingBlockList.Add(recreatedBlock);
                            break;
                        case 6:
                            chapter6BuildingBlockList.Add(recreatedBlock);
                            break;
                        default:
                            chapter1BuildingBlockList.Add(recreatedBlock);
                            break;
                    }
                }
            }
        }
        // Resets the flag, so the next rebuild runs at once unless it is set again.
        constructionDelayed = false;
        foreach (GameObject buildingBlockObject in completeBuildingBlockList)
        {
            // Only blocks tagged "Active Building Block" whose name lacks "Fixed" are switched to
            // Dynamic; Fixed blocks stay Static. X movement stays frozen from the constraints set
            // above.
            if (buildingBlockObject != null && buildingBlockObject.tag.Equals("Active Building Block") && !buildingBlockObject.name.Contains("Fixed")) // just in case, to prevent accidental issues
            {
                buildingBlockObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            }
        }
        // Decoration blocks are rebuilt in one pass, without pacing, after all building blocks
        // exist.
        StringToDecorationBlocks(decorationBlocksString, activeChapter, populateSubLists, enlistBlocksToDelete);
        scriptsGameObject.GetComponent<TimerLogic>().ignoreTriggerEvents = false;
        // Called with true after the rebuild, just as LoadDataFromFile does beforehand in delayed
        // mode.
        scriptsGameObject.GetComponent<TimerLogic>().HandleStageBorderStatus(true);
        if (refreshBonusItems)
        {
            refreshBonusItems = false;
            foreach (GameObject bonusItemObject in scriptsGameObject.GetComponent<TimerLogic>().bonusItemList)
            {
                // Turning each item off and on again runs its OnDisable and OnEnable, after a
                // delayed rebuild has placed blocks around it.
                bonusItemObject.SetActive(false);
                bonusItemObject.SetActive(true);
            }
        }
        // The game resumes only after blocks, decorations and borders are restored.
        scriptsGameObject.GetComponent<TimerLogic>().ContinueGame();
    }

    // Determines the current amount of Removable Ghost Objects in the scene and writes it to a string.
    public string GhostObjectsToString()
    {
        // Uses the same row layout as decoration blocks: name, tag, position, rotation, scale and
        // color.
        string ghostObjectString = string.Empty;
        foreach (GameObject ghostObject in ghostObjectList)
        {
            Color ghostObjectColor = ghostObject.GetComponentInChildren<SpriteRenderer>().color;
            ghostObjectString += ghostObject.name + "," +
                                ghostObject.tag + "," +
                                ghostObject.transform.position.x.ToString(CultureInfo.InvariantCulture) + "|" +
                                ghostObject.transform.position.y.ToString(CultureInfo.InvariantCulture) + "|" +
                                ghostObject.transform.position.z.ToString(CultureInfo.InvariantCulture) + "," +
                                ghostObject.transform.rotation.x.ToString(CultureInfo.InvariantCulture) + "|" +
                                ghostObject.transform.rotation.y.ToString(CultureInfo.InvariantCulture) + "|" +
                                ghostObject.transform.rotation.z.ToString(CultureInfo.InvariantCulture) + "|" +
                                ghostObject.transform.rotation.w.ToString(CultureInfo.InvariantCulture) + "," +
                                ghostObject.transform.localScale.x.ToString(CultureInfo.InvariantCulture) + "|" +
                                ghostObject.transform.localScale.y.ToString(CultureInfo.InvariantCulture) + "|" +
                                ghostObject.transform.localScale.z.ToString(CultureInfo.InvariantCulture) + "," +
                                ghostObjectColor.r.ToString(CultureInfo.InvariantCulture) + "|" +
                                ghostObjectColor.g.ToString(CultureInfo.InvariantCulture) + "|" +
                                ghostObjectColor.b.ToString(CultureInfo.InvariantCulture) + "|" +
                                ghostObjectColor.a.ToString(CultureInfo.InvariantCulture) + ";";
        }
        return ghostObjectString;
    }

    // If the row of data is valid, creates a Removable Ghost Object at the given position.
    private void StringToGhostObjects(string input)
    {
        // A null string creates nothing; an empty one splits into a single empty entry that the
        // length check skips.
        if (input != null)
        {
            string[] singleGhostObjectEntries = input.Split(';');
            foreach (string singleGhostObjectEntry in singleGhostObjectEntries)
            {
                // valuePairs[0]: Block name
                // valuePairs[1]: Ghost Object affiliation - of Removable type
                // valuePairs[2]: Position
                // valuePairs[3]: Rotation
                // valuePairs[4]: localScale
                // valuePairs[5]: Color
                string[] ghostObjectEntryParts = singleGhostObjectEntry.Split(',');
                if (ghostObjectEntryParts.Length > 1)
                {
                    string ghostObjectName = ghostObjectEntryParts[0];
                    string ghostObjectAffiliation = ghostObjectEntryParts[1];
                    string[] positionVector = ghostObjectEntryParts[2].Split('|');
                    string[] rotationQuaternion = ghostObjectEntryParts[3].Split('|');
                    string[] localScaleVector = ghostObjectEntryParts[4].Split('|');
                    string[] colorVector = ghostObjectEntryParts[5].Split('|');

                    Vector3 position = new Vector3(Convert.ToSingle(positionVector[0], CultureInfo.InvariantCulture),
                        Convert.ToSingle(positionVector[1], CultureInfo.InvariantCulture),
                        Convert.ToSingle(positionVector[2], CultureInfo.InvariantCulture));
                    Quaternion rotation = new Quaternion(Convert.ToSingle(rotationQuaternion[0], CultureInfo.InvariantCulture),
                        Convert.ToSingle(rotationQuaternion[1], CultureInfo.InvariantCulture),
                        Convert.ToSingle(rotationQuaternion[2], CultureInfo.InvariantCulture),
                        Convert.ToSingle(rotationQuaternion[3], CultureInfo.InvariantCulture));
                    Vector3 localScale = new Vector3(Convert.ToSingle(localScaleVector[0], CultureInfo.InvariantCulture),
                        Convert.ToSingle(localScaleVector[1], CultureInfo.InvariantCulture),
                        Convert.ToSingle(localScaleVector[2], CultureInfo.InvariantCulture));
                    Color color = new Color(Convert.ToSingle(colorVector[0], CultureInfo.InvariantCulture),
                        Convert.ToSingle(colorVector[1], CultureInfo.InvariantCulture),
                        Convert.ToSingle(colorVector[2], CultureInfo.InvariantCulture),
                        Convert.ToSingle(colorVector[3], CultureInfo.InvariantCulture));

                    if (ghostObjectName.Contains("(Clone)"))
                    {
                        ghostObjectName = ghostObjectName.Replace("(Clone)", string.Empty);
                    }
                    // Prefab path is Resources/Prefabs/Removables/. The saved tag is applied as it
                    // stands, whatever its value.
                    GameObject recreatedGhostObject = Instantiate(Resources.Load("Prefabs/Removables/" + ghostObjectName), position, rotation) as GameObject;
                    recreatedGhostObject.tag = ghostObjectAffiliation;
                    recreatedGhostObject.transform.localScale = localScale;
                    recreatedGhostObject.GetComponentInChildren<SpriteRenderer>().color = color;
                }
            }
        }
    }

    // Removes all GameObjects from the scene which are either BuildingBlocks, BonusItems, DecorationBlocks or Ghost Objects,
    // so that incoming data won't overwrite the new objects and cause errors.
    public void ClearScene()
    {
        // Ghost objects carry none of these five tags; they are removed through ghostObjectList
        // below.
        string[] affiliationTypes = { "Active Building Block", "Fixed Building Block", "Bonus Item", "New Decoration Block", "Old Decoration Block" };
        foreach (string affiliationType in affiliationTypes)
        {
            // FindGameObjectsWithTag returns only active objects, so inactive ones with these tags
            // stay in the scene.
            GameObject[] tempList = GameObject.FindGameObjectsWithTag(affiliationType);
            for(int i = 0; i < tempList.Length; i++)
            {
                if (tempList[i] != null)
                {
                    // ClearValues runs once for each object found, just before that object is
                    // destroyed.
                    scriptsGameObject.GetComponent<TimerLogic>().ClearValues(); // May safeguard undesired enumeration issues
                    // Destroy takes effect at the end of the frame, so the objects stay in the
                    // scene until then.
                    Destroy(tempList[i]);
                }
            }
        }
        foreach (GameObject ghostObject in worldDataHandler.ghostObjectList)
        {
            Destroy(ghostObject);
        }
        worldDataHandler.ghostObjectList.Clear();
        scriptsGameObject.GetComponent<TimerLogic>().removableZoneFadingList.Clear();
        scriptsGameObject.GetComponent<TimerLogic>().outlineFadingList.Clear();
        scriptsGameObject.GetComponent<TimerLogic>().activeBuildingBlockList.Clear();
        // Emptying these lists keeps the next save from serializing objects that are about to be
        // destroyed.
        completeBuildingBlockList.Clear();
        completeDecorationBlockList.Clear();
    }

    // Takes all available information and appends it to a string which is uniquely identifiable by chapter number.
    public void StoreChapterInformation(int chapter)
    {
        // Snapshots the live bonus items, decoration blocks, building blocks and current stage
        // into one chapter's fields; points and overflow counts are left alone. Any chapter
        // outside 1–6 is stored as chapter 1.
        switch (chapter)
        {
            case 1:
                chapter1BonusItemsString = BonusItemsToString(scriptsGameObject.GetComponent<TimerLogic>().bonusItemList);
                chapter1DecorationBlocksString = DecorationBlocksToString();
                chapter1BuildingBlocksString = BuildingBlocksToString();
                chapter1CurrentStage = currentStage;
                break;
            case 2:
                chapter2BonusItemsString = BonusItemsToString(scriptsGameObject.GetComponent<TimerLogic>().bonusItemList);
                chapter2DecorationBlocksString = DecorationBlocksToString();
                chapter2BuildingBlocksString = BuildingBlocksToString();
                chapter2CurrentStage = currentStage;
                break;
            case 3:
                chapter3BonusItemsString = BonusItemsToString(scriptsGameObject.GetComponent<TimerLogic>().bonusItemList);
                chapter3DecorationBlocksString = DecorationBlocksToString();
                chapter3BuildingBlocksString = BuildingBlocksToString();
                chapter3CurrentStage = currentStage;
                break;
            case 4:
                chapter4BonusItemsString = BonusItemsToString(scriptsGameObject.GetComponent<TimerLogic>().bonusItemList);
                chapter4DecorationBlocksString = DecorationBlocksToString();
                chapter4BuildingBlocksString = BuildingBlocksToString();
                chapter4CurrentStage = currentStage;
                break;
            case 5:
                chapter5BonusItemsString = BonusItemsToString(scriptsGameObject.GetComponent<TimerLogic>().bonusItemList);
                chapter5DecorationBlocksString = DecorationBlocksToString();
                chapter5BuildingBlocksString = BuildingBlocksToString();
                chapter5CurrentStage = currentStage;
                break;
            case 6:
                chapter6BonusItemsString = BonusItemsToString(scriptsGameObject.GetComponent<TimerLogic>().bonusItemList);
                chapter6DecorationBlocksString = DecorationBlocksToString();
                chapter6BuildingBlocksString = BuildingBlocksToString();
                chapter6CurrentStage = currentStage;
                break;
            default:
                chapter1BonusItemsString = BonusItemsToString(scriptsGameObject.GetComponent<TimerLogic>().bonusItemList);
                chapter1DecorationBlocksString = DecorationBlocksToString();
                chapter1BuildingBlocksString = BuildingBlocksToString();
                chapter1CurrentStage = currentStage;
                break;
        }
    }

    // Takes all available information and adds it to the world by recreating back the BonusItems, BuildingBlocks and DecorationBlocks.
    public void LoadChapterInformation(int chapter, bool performedFullLoad)
    {
        // Bonus items are recreated at once, while the building and decoration rebuild starts as a
        // coroutine with populateSubLists and enlistBlocksToDelete both false. currentStage is
        // restored right away. Any chapter outside 1–6 loads chapter 1's data.
        switch (chapter)
        {
            case 1:
                StringToBonusItems(chapter1BonusItemsString);
                StartCoroutine(StringToBuildingBlocks(chapter1BuildingBlocksString, chapter1DecorationBlocksString, 1, false, false));
                currentStage = chapter1CurrentStage;
                break;
            case 2:
                StringToBonusItems(chapter2BonusItemsString);
                StartCoroutine(StringToBuildingBlocks(chapter2BuildingBlocksString, chapter2DecorationBlocksString, 2, false, false));
                currentStage = chapter2CurrentStage;
                break;
            case 3:
                StringToBonusItems(chapter3BonusItemsString);
                StartCoroutine(StringToBuildingBlocks(chapter3BuildingBlocksString, chapter3DecorationBlocksString, 3, false, false));
                currentStage = chapter3CurrentStage;
                break;
            case 4:
                StringToBonusItems(chapter4BonusItemsString);
                StartCoroutine(StringToBuildingBlocks(chapter4BuildingBlocksString, chapter4DecorationBlocksString, 4, false, false));
                currentStage = chapter4CurrentStage;
                break;
            case 5:
                StringToBonusItems(chapter5BonusItemsString);
                StartCoroutine(StringToBuildingBlocks(chapter5BuildingBlocksString, chapter5DecorationBlocksString, 5, false, false));
                currentStage = chapter5CurrentStage;
                break;
            case 6:
                StringToBonusItems(chapter6BonusItemsString);
                StartCoroutine(StringToBuildingBlocks(chapter6BuildingBlocksString, chapter6DecorationBlocksString, 6, false, false));
                currentStage = chapter6CurrentStage;
                break;
            default:
                StringToBonusItems(chapter1BonusItemsString);
                StartCoroutine(StringToBuildingBlocks(chapter1BuildingBlocksString, chapter1DecorationBlocksString, 1, false, false));
                currentStage = chapter1CurrentStage;
                break;
        }
        // Runs in the same frame that started the coroutine, so the stage border is placed before
        // any building block has been rebuilt.
        scriptsGameObject.GetComponent<TimerLogic>().HandleStageBorderPosition(currentStage, performedFullLoad);
    }

    // Stores relevant information on the HDD.
    // Where "relevant" valid info is refers to information which needs to be stored in the file system rather than RAM,
    // as the HDD serves as long term storage, any information which needs to be kept after the game is closed or the RAM cleared up.
    public void SaveDataToFile(bool useAutoSave)
    {
        // Writes the whole world state through ReviseData mode 3 and, when asked, copies the
        // result to the autosave file.
        PersistentData gameData = new PersistentData();
        gameData.dataVersion = dataVersion;
        gameData.currentChapter = currentChapter;
        gameData.reachedChapter = reachedChapter;
        gameData.worldPoints = worldPoints;
        gameData.worldTopCameraBorder = worldTopCameraBorder;
        gameData.lastLevelHadRed = lastLevelHadRed;
        gameData.lastDecoLimitReached = lastDecoLimitReached;
        gameData.localMultiPurposeStorage = localMultiPurposeStorage;
        // Level information - consolidate current chapter information into list
        gameData.menuButtonsString = MenuButtonsToString(scriptsGameObject.GetComponent<ObjectCreationLogic>().buttonList);
        gameData.ghostObjectsString = GhostObjectsToString();
        // Must run before the chapter strings are copied below, so the current chapter's snapshot
        // matches the scene now; other chapters keep the snapshot taken when they were last stored
        // or loaded.
        StoreChapterInformation(currentChapter);
        gameData.chapter1Points = chapter1Points;
        gameData.chapter2Points = chapter2Points;
        gameData.chapter3Points = chapter3Points;
        gameData.chapter4Points = chapter4Points;
        gameData.chapter5Points = chapter5Points;
        gameData.chapter6Points = chapter6Points;
        gameData.chapter1CurrentStage = chapter1CurrentStage;
        gameData.chapter2CurrentStage = chapter2CurrentStage;
        gameData.chapter3CurrentStage = chapter3CurrentStage;
        gameData.chapter4CurrentStage = chapter4CurrentStage;
        gameData.chapter5CurrentStage = chapter5CurrentStage;
        gameData.chapter6CurrentStage = chapter6CurrentStage;
        gameData.chapter1BonusItemOverflow = chapter1BonusItemOverflow;
        gameData.chapter2BonusItemOverflow = chapter2BonusItemOverflow;
        gameData.chapter3BonusItemOverflow = chapter3BonusItemOverflow;
        gameData.chapter4BonusItemOverflow = chapter4BonusItemOverflow;
        gameData.chapter5BonusItemOverflow = chapter5BonusItemOverflow;
        gameData.chapter6BonusItemOverflow = chapter6BonusItemOverflow;
        gameData.chapter1BonusItemsString = chapter1BonusItemsString;
        gameData.chapter2BonusItemsString = chapter2BonusItemsString;
        gameData.chapter3BonusItemsString = chapter3BonusItemsString;
        gameData.chapter4BonusItemsString = chapter4BonusItemsString;
        gameData.chapter5BonusItemsString = chapter5BonusItemsString;
        gameData.chapter6BonusItemsString = chapter6BonusItemsString;
        gameData.chapter1BuildingBlocksString = chapter1BuildingBlocksString;
        gameData.chapter2BuildingBlocksString = chapter2BuildingBlocksString;
        gameData.chapter3BuildingBlocksString = chapter3BuildingBlocksString;
        gameData.chapter4BuildingBlocksString = chapter4BuildingBlocksString;
        gameData.chapter5BuildingBlocksString = chapter5BuildingBlocksString;
        gameData.chapter6BuildingBlocksString = chapter6BuildingBlocksString;
        gameData.chapter1DecorationBlocksString = chapter1DecorationBlocksString;
        gameData.chapter2DecorationBlocksString = chapter2DecorationBlocksString;
        gameData.chapter3DecorationBlocksString = chapter3DecorationBlocksString;
        gameData.chapter4DecorationBlocksString = chapter4DecorationBlocksString;
        gameData.chapter5DecorationBlocksString = chapter5DecorationBlocksString;
        gameData.chapter6DecorationBlocksString = chapter6DecorationBlocksString;
        ReviseData(3, gameData); // Save to HDD
        if (useAutoSave)
        {
            // Copy current gameData savefile to autosave savefile if autosave is enabled
            try
            {
                // Copies the slot file just written to the autosave name for this world,
                // overwriting any older copy. Any exception, such as a missing source file, is
                // swallowed, and the save itself still stands.
                File.Copy(Application.persistentDataPath + "/gameData" + activeSavegameId.ToString() + "World" + currentWorld.ToString() + ".dat", Application.persistentDataPath + scriptsGameObject.GetComponent<TimerLogic>().GetAutoSaveString() + currentWorld.ToString() + ".dat", true);
            }
            catch (Exception)
            {
                // If file doesn't exist, skip.
            }
        }
    }

    // Takes information from the HDD and assigns it to variables currently stored in RAM.
    public void LoadDataFromFile(int chapterToLoad)
    {
        // Reading comes before ClearScene, so if the file is missing or fails to decrypt the
        // exception leaves the current scene untouched.
        gameData = ReviseData(4, gameData); // Load from HDD
        ClearScene();
        // General variables
        dataVersion = gameData.dataVersion;
        currentChapter = gameData.currentChapter;
        reachedChapter = gameData.reachedChapter;
        worldPoints = gameData.worldPoints;
        worldTopCameraBorder = gameData.worldTopCameraBorder;
        lastLevelHadRed = gameData.lastLevelHadRed;
        lastDecoLimitReached = gameData.lastDecoLimitReached;
        // Values are copied before ghost objects and the chapter are rebuilt, which read no
        // counters but rely on a cleared scene.
        localMultiPurposeStorage = gameData.localMultiPurposeStorage;
        // Level information
        StringToGhostObjects(gameData.ghostObjectsString);
        // 0 means the chapter that was current when the file was saved.
        if (chapterToLoad == 0) // as in initial
        {
            chapterToLoad = currentChapter;
        }
        if (constructionDelayed) // When this flag is set, we force Stage Borders to appear on map loads, for a cool looking animation.
        {
            scriptsGameObject.GetComponent<TimerLogic>().HandleStageBorderStatus(true);
        }
        chapter1Points = gameData.chapter1Points;
        chapter2Points = gameData.chapter2Points;
        chapter3Points = gameData.chapter3Points;
        chapter4Points = gameData.chapter4Points;
        chapter5Points = gameData.chapter5Points;
        chapter6Points = gameData.chapter6Points;
        chapter1CurrentStage = gameData.chapter1CurrentStage;
        chapter2CurrentStage = gameData.chapter2CurrentStage;
        chapter3CurrentStage = gameData.chapter3CurrentStage;
        chapter4CurrentStage = gameData.chapter4CurrentStage;
        chapter5CurrentStage = gameData.chapter5CurrentStage;
        chapter6CurrentStage = gameData.chapter6CurrentStage;
        chapter1BonusItemOverflow = gameData.chapter1BonusItemOverflow;
        chapter2BonusItemOverflow = gameData.chapter2BonusItemOverflow;
        chapter3BonusItemOverflow = gameData.chapter3BonusItemOverflow;
        chapter4BonusItemOverflow = gameData.chapter4BonusItemOverflow;
        chapter5BonusItemOverflow = gameData.chapter5BonusItemOverflow;
        chapter6BonusItemOverflow = gameData.chapter6BonusItemOverflow;
        chapter1BonusItemsString = gameData.chapter1BonusItemsString;
        chapter2BonusItemsString = gameData.chapter2BonusItemsString;
        chapter3BonusItemsString = gameData.chapter3BonusItemsString;
        chapter4BonusItemsString = gameData.chapter4BonusItemsString;
        chapter5BonusItemsString = gameData.chapter5BonusItemsString;
        chapter6BonusItemsString = gameData.chapter6BonusItemsString;
        chapter1BuildingBlocksString = gameData.chapter1BuildingBlocksString;
        chapter2BuildingBlocksString = gameData.chapter2BuildingBlocksString;
        chapter3BuildingBlocksString = gameData.chapter3BuildingBlocksString;
        chapter4BuildingBlocksString = gameData.chapter4BuildingBlocksString;
        chapter5BuildingBlocksString = gameData.chapter5BuildingBlocksString;
        chapter6BuildingBlocksString = gameData.chapter6BuildingBlocksString;
        chapter1DecorationBlocksString = gameData.chapter1DecorationBlocksString;
        chapter2DecorationBlocksString = gameData.chapter2DecorationBlocksString;
        chapter3DecorationBlocksString = gameData.chapter3DecorationBlocksString;
        chapter4DecorationBlocksString = gameData.chapter4DecorationBlocksString;
        chapter5DecorationBlocksString = gameData.chapter5DecorationBlocksString;
        chapter6DecorationBlocksString = gameData.chapter6DecorationBlocksString;
        // Must follow the copying of every chapter field, because it reads the chapter strings and
        // stage just restored.
        LoadChapterInformation(chapterToLoad, true);
        // Menu buttons are restored in this frame, while the building blocks keep appearing over
        // later frames.
        StringToMenuButtons(gameData.menuButtonsString, scriptsGameObject.GetComponent<ObjectCreationLogic>().buttonList);
        scriptsGameObject.GetComponent<ObjectCreationLogic>().ResetActiveButton();
        scriptsGameObject.GetComponent<TimerLogic>().masterMenuButton.refreshChildMenus = true;
    }
}
