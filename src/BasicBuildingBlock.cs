using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameIDs;

/// <summary>
/// Handles one building block's placement physics, click deletion, drag colouring, outline
/// highlighting and the colour fade shown on level completion.
/// </summary>
public class BasicBuildingBlock : MonoBehaviour
{
    private Vector3 startPosition = new Vector3();
    private bool freezeAfterContact = true;
    private TimerLogic timerLogic;
    private ObjectCreationLogic objectCreationLogic;
    private InGameMenuLogic inGameMenuLogic;
    private Color warningColor = Color.red;
    private bool colorFieldActive;

    private Color unmarkedColor;
    private Color activeColor;
    private SpriteRenderer outline;

    private bool initialUnfreezeActive = false;

    public bool ongoingDestruction = false;
    public bool outlined;
    public bool coloringAllowed;
    public Color originalColor;
    public bool indestructibleByPlayer;

    private void Awake()
    {
        // Tagging in Awake, before any Start or collision runs, lets the collision handler treat a
        // freshly spawned block as active from its first contact.
        this.gameObject.tag = "Active Building Block";
    }

    private void Start()
    {
        GameObject scripts = GameObject.Find("Scripts");
        timerLogic = scripts.GetComponent<TimerLogic>();
        objectCreationLogic = scripts.GetComponent<ObjectCreationLogic>();
        inGameMenuLogic = scripts.GetComponent<InGameMenuLogic>();

        // The first SpriteRenderer found in the children is treated as the block's body colour
        // here and in every colouring path below.
        originalColor = gameObject.GetComponentInChildren<SpriteRenderer>().color;

        if(outlined)
        {
            // Outlined blocks must have the outline sprite as child 0; OnDestroy and
            // ToggleBlockOutline rely on the same index.
            outline = transform.GetChild(0).GetComponent<SpriteRenderer>();
            Color newOutlineColor = outline.color;
            newOutlineColor.a = timerLogic.alphaValue;
            outline.color = newOutlineColor;
            // Registered here and removed again in OnDestroy, so the fading list never keeps a
            // renderer of a destroyed block.
            timerLogic.outlineFadingList.Add(outline);

            // Doubling a Color multiplies every channel, alpha included, so channels above 1 are
            // possible and come out brighter than the button colour.
            activeColor = timerLogic.activeButtonColor * 2;
        }
    }

    //Objects with a Rigidbody 2D component (that are not strategically frozen) act rather erratically as of now
    //It seems that they kind of need a small initial force to set them in motion
    //Contact with another block removes the constraints that were set in this Start method
    //As a work around, I'm setting a temporary freeze that will be lifted as soon as collision with another object is detected
    //I'm also making single objects (unless they're supposed to be obstacles) stop their simulation immediately upon collision
    //This is done to arrive at more stable simulation results (holding them in constant motion is ineffective, since the physics updates from the editor sometimes prevail)
    //I'm also making objects with collision abort their waiting phase, so that they may trigger chain reactions
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only blocks still tagged active react; blocks already tagged fixed never start these
        // coroutines.
        if(gameObject.tag.Equals("Active Building Block"))
        {
            if (initialUnfreezeActive && collision.gameObject.tag.Equals("Fixed Building Block"))
            {
                // initialUnfreezeActive is never set to true in this class, so this branch runs
                // only if other code sets it.
                StartCoroutine(TemporaryUnfreeze(0.1f));
            }

            if (freezeAfterContact && collision.gameObject.tag.Equals("Fixed Building Block"))
            {
                // freezeAfterContact is cleared inside the coroutine, so repeated contacts start
                // at most one freeze per block.
                StartCoroutine(TimedFreeze(3f));
            }
        }
    }

    IEnumerator TemporaryUnfreeze(float unfreezeTime)
    {
        // Cleared first so that several contacts in one step start only one unfreeze.
        initialUnfreezeActive = false;
        this.gameObject.GetComponent<Rigidbody2D>().freezeRotation = false;
        yield return new WaitForSeconds(unfreezeTime);
        this.gameObject.GetComponent<Rigidbody2D>().freezeRotation = true;
    }

    IEnumerator TimedFreeze(float freezeTime)
    {
        freezeAfterContact = false;
        yield return new WaitForSeconds(freezeTime);
        // Once the simulation has started, the freeze is skipped so the block keeps moving freely.
        if(!timerLogic.simulationStarted)
        {
            // Assigning constraints replaces every earlier flag; vertical movement stays free,
            // while horizontal drift and rotation stop.
            this.gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        }
    }

    private void OnMouseDown()
    {
        //Generates the blocks only if there's no GUI element active
        if(!objectCreationLogic.activeGUI)
        {
            // The press position is compared in OnMouseUp against scrollingThreshold to tell a tap
            // from a camera drag.
            startPosition = Input.mousePosition;

            // This branch and the matching one in OnMouseUp share the same condition, so the
            // outline saved here is always restored on release.
            if (outlined && this.gameObject.tag.Equals("Fixed Building Block") && !objectCreationLogic.activeButton.tag.Equals("Deco Item Button"))
            {
                unmarkedColor = outline.color;

                if(!objectCreationLogic.blockDestruction && !objectCreationLogic.blockSpawningIndefinitely && !objectCreationLogic.photoModeActive && !objectCreationLogic.pinchZooming)
                {
                    if(timerLogic.colorPickerActive)
                    {
                        // Remembers that this press only closed the colour picker, so the next
                        // release does not open the recolour menu.
                        objectCreationLogic.colorPickerOpenedRecently = true;
                    }
                    else
                    {
                        objectCreationLogic.blockSpawning = true;
                        outline.color = activeColor;
                    }
                }
            }
            else
            {
                //Disables the color picker for block selection to prevent unintended right click behavior
                colorFieldActive = timerLogic.colorFieldActive;

                //If coloring mode is active, get the color, the block was colored in, and store it, so that it can be reapplied when the player is done coloring for a break
                if (objectCreationLogic.currentlyColoring == true && colorFieldActive == false && objectCreationLogic.blockSpawning == false && objectCreationLogic.activeGUI == false)
                {                    
                    //If the block is a white/fixed one, disable the camera scrolling behaviour (allows right mouse down+drag to be used for color selection)
                    if (this.gameObject.tag.Equals("Fixed Building Block"))
                    {
                        // Holding the camera still lets the drag carry colouring across several
                        // blocks via OnMouseOver.
                        timerLogic.blockCameraScrolling = true;
                        
                        //If the player tries to get a decoration block while none are left, open the decoration item shortage menu
                        if(objectCreationLogic.activeButton != null && !objectCreationLogic.activeButton.unlimitedUse && objectCreationLogic.activeButton.tag.Contains("Deco") && objectCreationLogic.activeButton.limitReached)
                        {
                            // Menu 23 opens when a limited decoration button has run out.
                            objectCreationLogic.gameObject.GetComponent<InGameMenuLogic>().ToggleInGameMenu((int)InGameMenuIDs.BLOCK_DEPLETED);
                        }
                    }
                    else
                    {
                        //Otherwise display the warning color as hovering feedback
                        SpriteRenderer spriteRenderer = this.gameObject.GetComponentInChildren<SpriteRenderer>();
                        // The current colour is saved before the warning colour is shown, so
                        // OnMouseUp can put it back.
                        originalColor = spriteRenderer.color;
                        spriteRenderer.color = warningColor;
                    }
                }

                //If no coloring mode is enabled, allow block placement
                if(!objectCreationLogic.currentlyColoring)
                {
                    //Decoration prefabs are handled by the decoration logic
                    if(!objectCreationLogic.activeBlockPrefab.name.Contains("Deco"))
                    {
                        //Only in game mode 1, indicate the attempted deletion of a required basic building block through colored feedback
                        if (objectCreationLogic.gameMode == 1 && this.gameObject.tag.Equals("Fixed Building Block") && this.gameObject.name.Contains("Needed") && objectCreationLogic.blockSpawning == false && objectCreationLogic.activeGUI == false)
                        {
                            SpriteRenderer spriteRenderer = this.gameObject.GetComponentInChildren<SpriteRenderer>();
                            originalColor = spriteRenderer.color;
                            spriteRenderer.color = warningColor;
                        }

                        // Spawning is flagged even for blocks protected from deletion; only
                        // removal is refused in OnMouseUp.
                        objectCreationLogic.blockSpawning = true;
                    }
                }
                else
                {
                    objectCreationLogic.blockSpawning = true;
                }
            }
        }
    }

    private void OnMouseOver()
    {
        if(coloringAllowed && !objectCreationLogic.activeGUI)
        {
            // A second touch means a pinch, so colouring is ignored while more than one finger is
            // down.
            if (timerLogic.blockCameraScrolling && objectCreationLogic.blockDestruction == false && objectCreationLogic.blockSpawningIndefinitely == false && objectCreationLogic.photoModeActive == false && Input.touchCount <= 1)
            {
                if (objectCreationLogic.activeButton.limitReached == false)
                {
                    //Coloring mode starts to take effect upon moving the mouse over the target block
                    if (objectCreationLogic.coloringMode == 0)
                    {
                        // Mode 1 claims the drag for building blocks; DecorationBlock uses mode 2,
                        // so one drag never colours both kinds.
                        objectCreationLogic.coloringMode = 1;
                    }

                    if (objectCreationLogic.coloringMode == 1)
                    {
                        //Update undo step logic
                        objectCreationLogic.StartUndoSequenceStep(2);

                        if (!objectCreationLogic.undoMenuButtonList.Contains(objectCreationLogic.activeButton))
                        {
                            objectCreationLogic.undoMenuButtonList.Add(objectCreationLogic.activeButton);
                        }

                        // The button state is stored at the same index as the colour record, so
                        // undo can restore the counts together with the colour.
                        objectCreationLogic.undoMenuButtonStrings[objectCreationLogic.lastActionIndexPosition] = WorldDataHandler.worldDataHandler.MenuButtonsToString(objectCreationLogic.undoMenuButtonList);

                        objectCreationLogic.lastActionColoredBlocks[objectCreationLogic.lastActionIndexPosition] = this.gameObject;
                        objectCreationLogic.lastActionBlockOldColors[objectCreationLogic.lastActionIndexPosition] = gameObject.GetComponentInChildren<SpriteRenderer>().color;
                        objectCreationLogic.lastActionBlockNewColors[objectCreationLogic.lastActionIndexPosition] = timerLogic.chosenColor;
                        // Action code 8 marks a colour change; deletions use 4 or 5 below.
                        objectCreationLogic.lastActionCodes[objectCreationLogic.lastActionIndexPosition] = 8;

                        gameObject.GetComponentInChildren<SpriteRenderer>().color = timerLogic.chosenColor;
                        // Updated so the colour restored on mouse up is the new colour, not the
                        // old one.
                        originalColor = gameObject.GetComponentInChildren<SpriteRenderer>().color;

                        if(this.gameObject.name.Contains("Lantern"))
                        {
                            // The light circle keeps a fixed alpha of 240/256, about 0.94,
                            // whatever alpha the chosen colour has.
                            Color lightCircleColor = new Color(timerLogic.chosenColor.r, timerLogic.chosenColor.g, timerLogic.chosenColor.b, 240f / 256f);

                            transform.GetChild(0).GetComponentInChildren<SpriteRenderer>().color = lightCircleColor;
                            transform.GetChild(2).GetComponentInChildren<SpriteRenderer>().color = timerLogic.chosenColor;
                        }

                        objectCreationLogic.activeButton.BlockPlaced();
                        objectCreationLogic.SetButtonText(objectCreationLogic.activeButton);

                        // Counting stops at 101, so the achievement at exactly 100 unlocks once
                        // and the value can't grow without limit.
                        if(ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[2] < 101)
                        {
                            ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[2] += 1;

                            if(ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[2] == 100)
                            {
                                ConsistentDataHandler.consistentDataHandler.UnlockAchievement(9, false);
                            }
                        }
                    }
                }

                if (objectCreationLogic.coloringMode == 1)
                {
                    // Each block is coloured at most once per pass until coloringAllowed is set
                    // again elsewhere.
                    coloringAllowed = false;
                }
            }
        }
    }

    private void OnMouseUp()
    {
        if(!objectCreationLogic.activeGUI)
        {
            //Using the distance between the mouse down and mouse up should allow one to scroll across a block without deleting one
            Vector3 endPosition = Input.mousePosition;

            if(outlined && this.gameObject.tag.Equals("Fixed Building Block") && !objectCreationLogic.activeButton.tag.Equals("Deco Item Button"))
            {
                outline.color = unmarkedColor;

                // A release more than scrollingThreshold pixels from the press counts as a scroll;
                // for example, with a threshold of 50, a 60 pixel drag opens no menu.
                if(Vector3.Distance(startPosition, endPosition) <= objectCreationLogic.scrollingThreshold && !objectCreationLogic.blockDestruction && !objectCreationLogic.blockSpawningIndefinitely && !objectCreationLogic.photoModeActive && !objectCreationLogic.pinchZooming)
                {
                    if(objectCreationLogic.colorPickerOpenedRecently)
                    {
                        objectCreationLogic.colorPickerOpenedRecently = false;
                    }
                    else
                    {
                        // Type 1 marks a building block for the recolour menu.
                        timerLogic.lastOutlinedObjectType = 1; //Set saved objectType to trigger a recoloring attempt from other menus on this object
                        timerLogic.lastOutlinedObject = this.gameObject;

                        // Menu 26 opens recolouring for the last outlined object.
                        inGameMenuLogic.ToggleInGameMenu((int)InGameMenuIDs.OUTLINE_TOUCHED);
                    }
                }
            }
            else
            {
                // Reset on every release so the next drag starts without a claimed colouring mode.
                timerLogic.blockCameraScrolling = false;
                objectCreationLogic.coloringMode = 0;

                if (objectCreationLogic.currentlyColoring == true && this.gameObject.tag.Equals("Fixed Building Block") == false)
                {
                    //Resets the color even if the mouse isn't hovering over the gameObject anymore
                    this.gameObject.GetComponentInChildren<SpriteRenderer>().color = originalColor;
                }

                //If there's no coloring mode active, delete the block
                if(!objectCreationLogic.currentlyColoring)
                {
                    //Blocks belonging to the "Decorations" category are only to be deleted by the decoration logic
                    if(!objectCreationLogic.activeBlockPrefab.name.Contains("Deco"))
                    {
                        //Restore the color of required blocks, which are protected from deletion
                        if(objectCreationLogic.gameMode == 1 && this.gameObject.tag.Equals("Fixed Building Block") && this.gameObject.name.Contains("Needed"))
                        {
                            SpriteRenderer spriteRenderer = this.gameObject.GetComponentInChildren<SpriteRenderer>();
                            spriteRenderer.color = originalColor;
                        }

                        if (Vector3.Distance(startPosition, endPosition) <= objectCreationLogic.scrollingThreshold && !objectCreationLogic.blockDestruction && !objectCreationLogic.blockSpawningIndefinitely && !objectCreationLogic.photoModeActive && !objectCreationLogic.consumeGUIClick && !objectCreationLogic.pinchZooming && !indestructibleByPlayer)
                        {
                            // Required blocks in game mode 1 are never deleted; they only flash
                            // the warning colour.
                            if(objectCreationLogic.gameMode != 1 || !this.gameObject.tag.Equals("Fixed Building Block") || !this.gameObject.name.Contains("Needed"))
                            {
                                //Update undo step logic (including saving the current state beforehand, which at this point still contains the block)
                                objectCreationLogic.StartUndoSequenceStep(1);

                                //Needed bugfix -> Fixed duplicate block errors induced by race condition
                                WorldDataHandler.worldDataHandler.completeBuildingBlockList.Clear();
                                // Rebuilt from the scene rather than updated in place, so each
                                // block is listed once even if list changes overlapped.
                                WorldDataHandler.worldDataHandler.completeBuildingBlockList.AddRange(GameObject.FindGameObjectsWithTag("Active Building Block"));

                                //Update action code to distinguish between currently added and fixed blocks
                                if (this.gameObject.tag.Equals("Active Building Block"))
                                {
                                    objectCreationLogic.lastActionCodes[objectCreationLogic.lastActionIndexPosition] = 4;
                                }
                                else if(this.gameObject.tag.Equals("Fixed Building Block"))
                                {
                                    // A fixed block is not found by the active tag search, so it
                                    // is added by hand to appear in the saved state.
                                    WorldDataHandler.worldDataHandler.completeBuildingBlockList.Add(this.gameObject);
                                    objectCreationLogic.lastActionCodes[objectCreationLogic.lastActionIndexPosition] = 5;
                                }

                                // The snapshot is taken after the list is rebuilt and before
                                // Destroy, so undo can recreate this block.
                                objectCreationLogic.lastActionBlocks[objectCreationLogic.lastActionIndexPosition] = WorldDataHandler.worldDataHandler.BuildingBlocksToString();

                                //Add one to the remaining blocks count of the corresponding button (if the block didn't have unlimited uses already)...
                                if (this.gameObject.tag.Equals("Active Building Block"))
                                {
                                    timerLogic.CheckForBlockDeletions();

                                    foreach(AdvancedBuildingBlockButton button in objectCreationLogic.buttonList)
                                    {
                                        // Matched by name prefix, since spawned blocks are named
                                        // after their prefab; only the first matching button gets
                                        // the refund.
                                        if(!button.unlimitedUse && !button.isColorPickerButton && this.gameObject.name.StartsWith(button.blockPrefab.name))
                                        {
                                            if(!objectCreationLogic.undoMenuButtonList.Contains(button))
                                            {
                                                objectCreationLogic.undoMenuButtonList.Add(button);
                                            }

                                            objectCreationLogic.undoMenuButtonStrings[objectCreationLogic.lastActionIndexPosition] = WorldDataHandler.worldDataHandler.MenuButtonsToString(objectCreationLogic.undoMenuButtonList);

                                            button.limitReached = false;
                                            // One item is refunded and the limit flag cleared, so
                                            // the button can place blocks again.
                                            button.blocksLeft += 1;

                                            if(!button.unlimitedUse)
                                            {
                                                objectCreationLogic.SetButtonText(button);
                                            }

                                            break;
                                        }
                                    }
                                }

                                //Play destruction sound if enabled...
                                if (timerLogic.soundActive == true)
                                {
                                    timerLogic.soundLogic.PlayBlockDestructionSound();
                                }

                                //... and destroy the element
                                Destroy(this.gameObject);
                            }
                        }
                    }
                }
                else
                {
                    //Restore the color of required blocks
                    if (objectCreationLogic.gameMode == 1 && this.gameObject.tag.Equals("Fixed Building Block") && this.gameObject.name.Contains("Needed"))
                    {
                        SpriteRenderer spriteRenderer = this.gameObject.GetComponentInChildren<SpriteRenderer>();
                        spriteRenderer.color = originalColor;
                    }
                }
            }
        }
    }

    private void OnDestroy()
    {
        // The null check covers destruction before Start, when no TimerLogic was looked up. The
        // outline registered in Start is removed even after ToggleBlockOutline cleared outlined.
        if (outline != null && timerLogic != null)
        {
            timerLogic.outlineFadingList.Remove(outline);
        }    
    }

    //Method to toggle the state of block outlines
    public void ToggleBlockOutline(bool activateOutline)
    {
        // Turning an outline off clears outlined for good, so this block can never turn it back
        // on.
        if(outlined)
        {
            if(activateOutline)
            {
                //Prevents the outline feature on the first stages of world 1
                if(WorldDataHandler.worldDataHandler.currentWorld != 1 || WorldDataHandler.worldDataHandler.currentStage >= 5)
                {
                    transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    transform.GetChild(0).gameObject.SetActive(false);
                    outlined = false;
                }
            }
            else
            {
                transform.GetChild(0).gameObject.SetActive(false);
                outlined = false;
            }
        }
    }

    //Method to make blocks semi-transparent and indestructible by the player
    public void MakeIndestructibleByPlayer()
    {
        // The flag keeps OnMouseUp from deleting the block; the half alpha is only visual.
        indestructibleByPlayer = true;

        SpriteRenderer spriteRenderer = this.gameObject.GetComponentInChildren<SpriteRenderer>();
        Color color = spriteRenderer.color;
        color.a = 0.5f;
        spriteRenderer.color = color;
    }

    //Attempts to fade building blocks into a new color, which is then used to indicate completion of a level
    public IEnumerator MarkBlockFreeze(Color startColor, int blinkingSpeed, bool slowedStart)
    {
        // The counter counts fades still running; every exit path, including an early break,
        // lowers it again.
        timerLogic.levelCompletionCounter += 1;

        SpriteRenderer spriteRenderer = this.gameObject.GetComponentInChildren<SpriteRenderer>();

        int timeSteps = blinkingSpeed;

        // blinkingSpeed is the number of frames; zero skips the loop and sets the end colour at
        // once, while a negative value does the same.
        float stepValue = 1f / timeSteps;
        float expiredTime = 0f;

        Color adjustedStartColor = startColor;
        Color currentColor = spriteRenderer.color;        
        // The end colour is the block's current colour, so the fade runs from startColor back to
        // the block's own colour.
        Color endColor = spriteRenderer.color;

        for(int i = 0; i < timeSteps; i++)
        {
            if (spriteRenderer != null)
            {
                // If other code changed the alpha mid-fade, both ends take the new alpha so the
                // lerp does not override it.
                if (currentColor.a != spriteRenderer.color.a)
                {
                    adjustedStartColor = new Color(adjustedStartColor.r, adjustedStartColor.g, adjustedStartColor.b, spriteRenderer.color.a);
                    endColor = new Color(endColor.r, endColor.g, endColor.b, spriteRenderer.color.a);
                }

                spriteRenderer.color = Color.Lerp(adjustedStartColor, endColor, expiredTime);
                currentColor = spriteRenderer.color;

                if (slowedStart)
                {
                    // With slowedStart and 10 steps, steps 0 to 5 add 0.05 each and the rest 0.2
                    // each; Lerp clamps any value above 1.
                    if (i <= timeSteps / 2)
                    {
                        expiredTime += stepValue / 2;
                    }
                    else
                    {
                        expiredTime += stepValue * 2;
                    }
                }
                else
                {
                    expiredTime += stepValue;
                }
            }
            else
            {
                // The renderer was destroyed, so the fade stops but the counter is still lowered
                // below.
                break;
            }

            // At 0.015 s per step, 60 steps take about 0.9 s plus frame time.
            yield return new WaitForSeconds(0.015f);
        }

        if(spriteRenderer != null)
        {
            spriteRenderer.color = endColor;
        }

        timerLogic.levelCompletionCounter -= 1;
    }
}
