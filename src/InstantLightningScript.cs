/*
 * Freezes every block currently tagged "Active Building Block" when clicked. Each one becomes
 * static, blocks whose name lacks "Lantern" turn black along with their stored originalColor, and
 * the tag changes to "Fixed Building Block" so later tag searches skip it. Pressing raises
 * ObjectCreationLogic's spawning and destruction flags like the other menu buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using GameIDs;

public class InstantLightningScript : MonoBehaviour
{

    private GameObject scriptsGameObject;
    private List<GameObject> activeBuildingBlockList = new List<GameObject>();

    void Start()
    {
        scriptsGameObject = GameObject.Find("Scripts");
    }

    void OnMouseDown()
    {
        scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawning = true;
        // Used to keep track of the should-be-avoided case of destroying outlines by touching a GUI button several times
        scriptsGameObject.GetComponent<ObjectCreationLogic>().blockDestruction = true;
    }

    void OnMouseUp()
    {
    }

    void OnMouseUpAsButton()
    {
        activeBuildingBlockList.AddRange(GameObject.FindGameObjectsWithTag("Active Building Block"));
        foreach (GameObject activeBlock in activeBuildingBlockList)
        {
            activeBlock.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            if (!activeBlock.name.Contains("Lantern"))
            {
                activeBlock.GetComponentInChildren<SpriteRenderer>().color = Color.black;
                // Storing black as originalColor as well keeps the block black wherever that field
                // is used to restore its color.
                activeBlock.GetComponent<BasicBuildingBlock>().originalColor = Color.black;
            }
            activeBlock.tag = "Fixed Building Block";
        }
        // The list is a field and AddRange appends, so it is cleared here or the next click would
        // process this click's blocks again.
        activeBuildingBlockList.Clear();
        if (scriptsGameObject.GetComponent<TimerLogic>().soundActive)
            scriptsGameObject.GetComponent<TimerLogic>().soundLogic.PlayMenuClickSound();
    }
}
