/*
 * Rebuilds an intro scene from data stored in a Resources TextAsset. LoadDataFromFile deserializes
 * a PersistentData, optionally clears the tagged blocks, and starts StringToBuildingBlocks. That
 * coroutine places the building blocks, sometimes spread over time, and hands off to
 * StringToDecorationBlocks, which places decorations, resets the play button and calls
 * IntroLogic.OnBuildFinished. Entries are separated by ';', fields by ',' and vector components by
 * '|'. The intro step decides clearing, delay, black tinting and the removal of trailing blocks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters;

public class IntroDataHandler : MonoBehaviour
{

    private PersistentData gameData;
    public string decorationBlocksString = string.Empty;
    public string buildingBlocksString = string.Empty;
    /// <summary>
    /// Cleared at the start of each rebuild. It holds that run's blocks, some of which may be
    /// destroyed later.
    /// </summary>
    public List<GameObject> completeBuildingBlockList = new List<GameObject>();
    public List<GameObject> completeDecorationBlockList = new List<GameObject>();
    public List<GameObject> blocksToDeleteList = new List<GameObject>();
    /// <summary>
    /// Set only by LoadDataFromFile and read by the building coroutine.
    /// </summary>
    private int currentIntroStep;
    /// <summary>
    /// Points to the first instance that ran Awake.
    /// </summary>
    public static IntroDataHandler introDataHandler;
    public GameObject introPlayButton;
    public bool constructionDelayed;
    /// <summary>
    /// Target total seconds for a delayed build, before the per-block wait is clamped.
    /// </summary>
    public float constructionTime = 5.0f;

    void Awake()
    {
        // The first instance keeps the static reference. Any later one destroys its whole
        // GameObject.
        if (introDataHandler == null)
        {
            introDataHandler = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Each entry reads name, an ignored field, position x|y|z, rotation x|y|z|w, scale x|y|z and
    /// colour r|g|b|a. An entry with one field or none, such as the empty text after a trailing
    /// ';', is skipped. Numbers use the invariant culture.
    /// </summary>
    private void StringToDecorationBlocks(string input)
    {
        string[] singleBuildingBlockEntries = input.Split(new string[] { ";" },
        System.StringSplitOptions.None);
        foreach (string buildingBlockEntry in singleBuildingBlockEntries)
        {
            string[] entryParts = buildingBlockEntry.Split(new string[] { "," },
            System.StringSplitOptions.None);
            if (entryParts.Length > 1)
            {
                string name = entryParts[0];
                string[] posParts = entryParts[2].
                    Split(new string[] { "|" }, System.StringSplitOptions.None);
                string[] rotParts = entryParts[3].
                    Split(new string[] { "|" }, System.StringSplitOptions.None);
                string[] scaleParts = entryParts[4].
                    Split(new string[] { "|" }, System.StringSplitOptions.None);
                string[] colorParts = entryParts[5].
                    Split(new string[] { "|" }, System.StringSplitOptions.None);
                // The data is written with '.' as decimal separator, so it is parsed with the
                // invariant culture whatever the device's locale.
                Vector3 pos = new Vector3(System.Convert.ToSingle(posParts[0], System.Globalization.CultureInfo.InvariantCulture),
                    System.Convert.ToSingle(posParts[1], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToSingle(posParts[2], System.Globalization.CultureInfo.InvariantCulture));
                Quaternion rot = new Quaternion(System.Convert.ToSingle(rotParts[0], System.Globalization.CultureInfo.InvariantCulture),
                    System.Convert.ToSingle(rotParts[1], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToSingle(rotParts[2], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToSingle(rotParts[3], System.Globalization.CultureInfo.InvariantCulture));
                Vector3 scale = new Vector3(System.Convert.ToSingle(scaleParts[0], System.Globalization.CultureInfo.InvariantCulture),
                    System.Convert.ToSingle(scaleParts[1], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToSingle(scaleParts[2], System.Globalization.CultureInfo.InvariantCulture));
                Color color = new Color(System.Convert.ToSingle(colorParts[0], System.Globalization.CultureInfo.InvariantCulture),
                System.Convert.ToSingle(colorParts[1], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToSingle(colorParts[2], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToSingle(colorParts[3], System.Globalization.CultureInfo.InvariantCulture));

                // Saved names can carry Unity's "(Clone)" suffix. It is removed so the Resources
                // path matches the prefab name.
                if (name.Contains("(Clone)"))
                {
                    name = name.Replace("(Clone)", string.Empty);
                }
                GameObject recreatedDecorationBlock = Instantiate(Resources.Load("Prefabs/Blocks/Decoration/" + name),
                    pos, rot) as GameObject;
                // Destroy takes effect later in the frame, not at once, so the DecorationBlock
                // component is still attached during this call.
                Destroy(recreatedDecorationBlock.GetComponent<DecorationBlock>());
                recreatedDecorationBlock.transform.localScale = scale;
                recreatedDecorationBlock.GetComponentInChildren<SpriteRenderer>().color = color;
            }
        }
        // Runs after every decoration is placed, so OnBuildFinished marks the end of the whole
        // rebuild.
        introPlayButton.GetComponent<IntroPlayButton>().ResetButtonPosition();
        gameObject.GetComponent<IntroLogic>().OnBuildFinished();
    }

    void ClearScene()
    {
        // GameObject.FindGameObjectsWithTag returns only active objects, so inactive ones with
        // these tags stay.
        string[] buildingBlockTags = { "Active Building Block", "Fixed Building Block", "Bonus Item", "New Decoration Block"
            , "Old Decoration Block" };
        for (int i = 0; i < buildingBlockTags.Length; i++)
        {
            GameObject[] allObjects = GameObject.FindGameObjectsWithTag(buildingBlockTags[i]);//find all
            for (int j = 0; j < allObjects.Length; j++)
            {
                if (allObjects[j] != null)
                {
                    Destroy(allObjects[j]);
                }
            }
        }
    }

    public IEnumerator StringToBuildingBlocks(string input, string decorationBlocksString)
    {
        // Waiting one frame lets the objects destroyed by ClearScene in the same frame disappear
        // before new blocks are added.
        yield return 0;
        int iterationsCount = 1;
        int blocksPerIteration = 1;
        completeBuildingBlockList.Clear();
        string[] singleBuildingBlockEntries = input.Split(new string[] { ";" },
        System.StringSplitOptions.None);
        // 200 entries over 5 seconds gives 0.025 seconds per block. 50 entries gives 0.1, clamped
        // to 0.05. 1000 entries gives 0.005, clamped to 0.01, with blocksPerIteration
        // ceil(1000/500) = 2. The split count includes an empty trailing entry.
        float waitingTime = constructionTime / singleBuildingBlockEntries.Length;
        if (waitingTime > 0.05f)
        {
            waitingTime = 0.05f;
        }
        else if (waitingTime < 0.01f)
        {
            waitingTime = 0.01f;
            blocksPerIteration = Mathf.CeilToInt(singleBuildingBlockEntries.Length / (constructionTime / waitingTime));
        }
        foreach (string buildingBlockEntry in singleBuildingBlockEntries)
        {
            // The wait comes before parsing, so empty entries also cost time.
            if (constructionDelayed)
            {
                if (blocksPerIteration > 1)
                {
                    // With 2 blocks per wait, iterationsCount starts at 1, so the pause comes
                    // after every second entry.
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
            }
            string[] entryParts = buildingBlockEntry.Split(new string[] { "," },
                System.StringSplitOptions.None);
            if (entryParts.Length > 1)
            {
                string name = entryParts[0];
                string tag = entryParts[1];
                string[] posParts = entryParts[2].Split(new string[] { "|" }, System.StringSplitOptions.None);
                string[] rotParts = entryParts[3].Split(new string[] { "|" }, System.StringSplitOptions.None);
                // Building entries read name, tag, position, rotation, a boolean text for
                // freezeRotation, and colour.
                bool freezeRotation = System.Convert.ToBoolean(entryParts[4]);
                string[] colorParts = entryParts[5].Split(new string[] { "|" }, System.StringSplitOptions.None);
                Vector3 pos = new Vector3(System.Convert.ToSingle(posParts[0], System.Globalization.CultureInfo.InvariantCulture),
                    System.Convert.ToSingle(posParts[1], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToSingle(posParts[2], System.Globalization.CultureInfo.InvariantCulture));
                Quaternion rot = new Quaternion(System.Convert.ToSingle(rotParts[0], System.Globalization.CultureInfo.InvariantCulture),
                    System.Convert.ToSingle(rotParts[1], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToSingle(rotParts[2], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToSingle(rotParts[3], System.Globalization.CultureInfo.InvariantCulture));
                Color color = new Color(System.Convert.ToSingle(colorParts[0], System.Globalization.CultureInfo.InvariantCulture),
                System.Convert.ToSingle(colorParts[1], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToSingle(colorParts[2], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToSingle(colorParts[3], System.Globalization.CultureInfo.InvariantCulture));

                if (name.Contains("(Clone)"))
                {
                    name = name.Replace("(Clone)", string.Empty);
                }
                GameObject recreatedBlock = Instantiate(Resources.Load("Prefabs/Blocks/" + name),
                    pos, rot) as GameObject;
                Destroy(recreatedBlock.GetComponent<BasicBuildingBlock>());
                if (recreatedBlock.name.Contains("Limited") && recreatedBlock.GetComponent<LimitedBuildingBlock>() != null)
                {
                    Destroy(recreatedBlock.GetComponent<LimitedBuildingBlock>());
                }
                recreatedBlock.GetComponentInChildren<SpriteRenderer>().color = color;
                // Only freezeRotation is restored; the body is made Static at once so
                // blocks stay still until the whole set has been placed.
                recreatedBlock.GetComponent<Rigidbody2D>().freezeRotation = freezeRotation;
                recreatedBlock.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                // Steps 0 and 1 show every block black, overriding the saved colour.
                if (currentIntroStep < 2)
                {
                    recreatedBlock.GetComponentInChildren<SpriteRenderer>().color = Color.black;
                }
                // Only the fixed tag is copied. Other blocks keep the tag of their prefab.
                if (tag.Equals("Fixed Building Block"))
                {
                    recreatedBlock.tag = "Fixed Building Block";
                }
                completeBuildingBlockList.Add(recreatedBlock);
            }
        }
        for (int i = 0; i < completeBuildingBlockList.Count; i++)
        {
            GameObject buildingBlock = completeBuildingBlockList[i];
            if (buildingBlock != null)
            {
                // Switching to Dynamic only after all blocks are placed makes physics start for
                // the whole set at once. Blocks whose name contains "Fixed" stay Static.
                if (buildingBlock.tag.Equals("Active Building Block") && !buildingBlock.name.Contains("Fixed"))
                {
                    buildingBlock.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                    // For steps below 2, non-roof active blocks among the last six list entries
                    // are removed: with 20 blocks, indexes 14 to 19.
                    if (currentIntroStep < 2 && i > completeBuildingBlockList.Count - 7 && !buildingBlock.name.Contains("Roof"))
                    {
                        Destroy(buildingBlock);
                    }
                }
            }
        }
        StringToDecorationBlocks(decorationBlocksString);
    }

    /// <summary>
    /// Step 2 is run as step 3 without clearing, so its blocks are added to those already present.
    /// Steps 3 to 6, including that remapped step 2, build with delays. Whatever fileToLoad is,
    /// only the chapter-one strings are used.
    /// </summary>
    public void LoadDataFromFile(int fileToLoad, bool clearScene, int introStep)
    {
        
        if(introStep == 2)
        {
            introStep = 3;
            clearScene = false;
        }

        currentIntroStep = introStep;
        if (clearScene) //deleting currently existing blocks
        {
            ClearScene();
        }
        BinaryFormatter bf = new BinaryFormatter();
        TextAsset asset = Resources.Load("introData" + fileToLoad) as TextAsset; //Reading the introPersistentData file
        Stream s = new MemoryStream(asset.bytes);
        // The asset's bytes must be a BinaryFormatter stream of PersistentData.
        gameData = (PersistentData)bf.Deserialize(s);

        s.Close();

        buildingBlocksString = gameData.chapter1BuildingBlocksString;
        decorationBlocksString = gameData.chapter1DecorationBlocksString;
        if(currentIntroStep > 2 && currentIntroStep < 7)
        {
            constructionDelayed = true;
        }
        else
        {
            constructionDelayed = false;
        }
        // Returns right away. The rebuild finishes later, when OnBuildFinished is called.
        StartCoroutine(StringToBuildingBlocks(buildingBlocksString, decorationBlocksString));
    }
}
