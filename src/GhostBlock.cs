using UnityEngine;
using System.Collections.Generic;
using GameIDs;

/// <summary>
/// Clickable outline for a placed block; a tap asks the in-game menu to turn it into a real block.
/// </summary>
public class GhostBlock : MonoBehaviour {

    private Vector3 startPosition = new Vector3();
    private TimerLogic timerLogic;
    private ObjectCreationLogic objectCreationLogic;
    private InGameMenuLogic inGameMenuLogic;
    private SpriteRenderer outline;
    private Color unmarkedColor;
    private Color activeColor;

    private bool checkInitialCollisions = true;
    private float startingTime;
    public int objectType;

    public GameObject solidBlockPrefab;
	
	void Start()
	{
        startingTime = Time.time;
        GameObject scriptsGameObject = GameObject.Find("Scripts");
        timerLogic = scriptsGameObject.GetComponent<TimerLogic>();
        objectCreationLogic = scriptsGameObject.GetComponent<ObjectCreationLogic>();
        inGameMenuLogic = scriptsGameObject.GetComponent<InGameMenuLogic>();
        outline = transform.GetComponent<SpriteRenderer>();
        if (timerLogic.hideLevelSpecificObjects)
            outline.enabled = false;
        activeColor = timerLogic.activeButtonColor;
        // Doubling the button colour makes a pressed outline stand out more brightly.
        activeColor *= 2;
        Color outlineColor = outline.color;
        outlineColor.a = timerLogic.alphaValue;
        outline.color = outlineColor;
        timerLogic.outlineFadingList.Add(outline);
        // Each outline joins the fade list and the world ghost list here, and OnDestroy removes it
        // from both.
        WorldDataHandler.worldDataHandler.ghostObjectList.Add(this.gameObject);

	}

    void OnTriggerEnter2D(Collider2D other)
    {
        // Prohibits spawning ghost objects on already existing building blocks
        // This works, yet it sometimes removes outline blocks belonging to the lantern if the player uses the block destruction feature
        // Since this is the block used by blocks placed with the instant lightning, it's a rather annoying bug to have
        // Hence, another control check is applied, and the block has to spawn for 0.25 sec as BBB before collisions are considered in the deletion
        if (checkInitialCollisions)
        {
            // Overlaps only count in the first 0.25 s; after that the check turns off for good, so
            // later contacts never remove the outline.
            if (Time.time < startingTime + 0.25f)
            {
                if (!other.name.Contains("Wind") && !other.tag.Equals("New Decoration Block") && !other.tag.Equals("Active Building Block"))
                {
                    Destroy(gameObject);
                }
            }
            else
                checkInitialCollisions = false;
        }
    }

    void OnDestroy()
    {
        timerLogic.outlineFadingList.Remove(outline);
        WorldDataHandler.worldDataHandler.ghostObjectList.Remove(this.gameObject);
    }

    void OnMouseDown()
    {
        if (!objectCreationLogic.activeGUI)
        {
            startPosition = Input.mousePosition;
            unmarkedColor = outline.color;
            // Destruction, endless spawning, photo mode and pinch zoom all block outline taps.
            if (!objectCreationLogic.blockDestruction && !objectCreationLogic.blockSpawningIndefinitely && !objectCreationLogic.photoModeActive
                && !objectCreationLogic.pinchZooming)
            {
                // The color picker is a pain here, because there is no distinction between GUI screen elements
                // How ever, things that have to be closed can always call dibs since only one can be open at a time
                if (timerLogic.colorPickerActive)
                    objectCreationLogic.colorPickerOpenedRecently = true;
                else
                {
                    objectCreationLogic.blockSpawning = true;
                    outline.color = activeColor;
                }
            }
        }
    }

    void OnMouseUp()
    {
        if (!objectCreationLogic.activeGUI)
        {
            Vector3 finalDistance = Input.mousePosition;
            outline.color = unmarkedColor;
            // The optimal way to spawn a block via the outline would be through "OnMouseUpAsButton", but since we use the 2D Collider && a Meshrenderer
            // this method is not called, wich is why we have to do it manually
            if (Vector3.Distance(startPosition, finalDistance) <= objectCreationLogic.scrollingThreshold && !objectCreationLogic.blockDestruction
                && !objectCreationLogic.blockSpawningIndefinitely && !objectCreationLogic.photoModeActive && !objectCreationLogic.pinchZooming)
            {
                // The first release after a press made while the picker was open only clears the
                // flag and spawns nothing.
                if (objectCreationLogic.colorPickerOpenedRecently)
                    objectCreationLogic.colorPickerOpenedRecently = false;
                else
                {
                    // The "LastOutlinedObject" saves the clicked upon ghost outline. The method ion Timerlogic takes care of its disapearance with the vitalize button
                    timerLogic.lastOutlinedObjectType = objectType;
                    timerLogic.lastOutlinedObject = this.gameObject;
                    // Creation can be refused should the player have reached the quota already. It that's the case, a menu message pops up.
                    inGameMenuLogic.ToggleInGameMenu((int)InGameMenuIDs.OUTLINE_TOUCHED);
                }
            }
        }
    }
}
