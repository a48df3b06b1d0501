/*
 * Lets the player recolor, reshape or delete a placed decoration item by pointer input. A press
 * records the pointer position and, while coloring is on, stops camera scrolling. Hovering during
 * such a press paints the item once with the chosen color. A release that moved no more than
 * scrollingThreshold either advances the item through a type-specific sequence of rotations,
 * shifts or scalings, or, once that sequence is used up, removes it. Coloring and removal both
 * write into the undo arrays of ObjectCreationLogic at lastActionIndexPosition after calling
 * StartUndoSequenceStep, and MakeInitialAdjustments randomizes the look of some types.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameIDs;

public class DecorationBlock : MonoBehaviour
{
    /// <summary>
    /// Copy of the color field state taken at each press; while it is true, a press never starts a
    /// coloring drag.
    /// </summary>
    private bool colorFieldActive;
    private TimerLogic timerLogic;
    private ObjectCreationLogic objectCreationLogic;
    /// <summary>
    /// Number of transformation steps this item has gone through. It only grows, so once it reaches
    /// the last phase for its blockType, the next qualifying click deletes the item.
    /// </summary>
    private int currentPhase = 0;

    /// <summary>
    /// Screen position at the last press, compared with the release position to tell a click from a
    /// scroll.
    /// </summary>
    private Vector3 startPosition = new Vector3();

    /// <summary>
    /// Chooses the click sequence in OnMouseUp and the randomization in MakeInitialAdjustments.
    /// Zero, negative values and types without a case are deleted on the first qualifying click.
    /// </summary>
    public int blockType = 0;
    /// <summary>
    /// Largest pointer travel in screen pixels between press and release that still counts as a
    /// click; with 50, a 30 pixel drag deletes or transforms, a 60 pixel drag does nothing.
    /// </summary>
    public float scrollingThreshold = 50f;
    /// <summary>
    /// Gate for painting in OnMouseOver; it is cleared after a decoration coloring pass so the item
    /// is painted at most once per enabling.
    /// </summary>
    public bool coloringAllowed = false;

    // Start is called before the first frame update
    void Start()
    {
        // Both references come from the object named Scripts and are used unchecked by every
        // handler below.
        GameObject scripts = GameObject.Find("Scripts");
        timerLogic = scripts.GetComponent<TimerLogic>();
        objectCreationLogic = scripts.GetComponent<ObjectCreationLogic>();
    }

    /// <summary>
    /// Runs on every press, whether or not coloring is active; the later handlers rely on the state
    /// it sets.
    /// </summary>
    private void OnMouseDown()
    {
        //Disables the color picker for block selection to prevent unintended right click behavior
        colorFieldActive = timerLogic.colorFieldActive;

        //If coloring mode is active, disable camera scrolling so the drag can be used for coloring
        if (objectCreationLogic.currentlyColoring == true && colorFieldActive == false)
        {
            // Stops camera scrolling so the drag can paint; OnMouseUp turns scrolling back on.
            timerLogic.blockCameraScrolling = true;

            //If the player tries to get a decoration block while none are left, open the decoration item shortage menu
            if (objectCreationLogic.activeButton != null && !objectCreationLogic.activeButton.unlimitedUse && objectCreationLogic.activeButton.tag.Contains("Deco") && objectCreationLogic.activeButton.limitReached)
            {
                // Only a limited deco button that has hit its limit opens the shortage menu;
                // coloring then does not happen because OnMouseOver checks limitReached.
                objectCreationLogic.gameObject.GetComponent<InGameMenuLogic>().ToggleInGameMenu((int)InGameMenuIDs.BLOCK_DEPLETED);
            }
        }

        // Stored before the flag below so OnMouseUp always has this press's position.
        startPosition = Input.mousePosition;
        // Set on every press, including coloring presses.
        objectCreationLogic.blockSpawning = true;
    }

    /// <summary>
    /// Called each frame while the pointer is over the item, which is why coloringAllowed and
    /// coloringMode are needed to keep painting to one pass.
    /// </summary>
    private void OnMouseOver()
    {
        // Without coloringAllowed nothing happens, so the item ignores hovering until it is
        // enabled again.
        if (coloringAllowed)
        {
            // blockCameraScrolling is true only after a coloring press set it; more than one touch
            // counts as a pinch and is ignored.
            if (timerLogic.blockCameraScrolling == true && objectCreationLogic.blockDestruction == false && objectCreationLogic.blockSpawningIndefinitely == false && objectCreationLogic.photoModeActive == false && Input.touchCount <= 1)
            {
                // A depleted button paints nothing, but the coloringMode check further down may
                // still clear coloringAllowed.
                if (objectCreationLogic.activeButton.limitReached == false)
                {
                    //Coloring mode starts to take effect upon moving the mouse over the target block
                    if (objectCreationLogic.coloringMode == 0)
                    {
                        // Claims the current drag for decoration coloring; if another value was
                        // already set, this item is not painted in this drag.
                        objectCreationLogic.coloringMode = 2;
                    }

                    // Every item hovered in the same mode 2 drag is painted and gets its own undo
                    // step.
                    if (objectCreationLogic.coloringMode == 2)
                    {
                        //Update undo step logic
                        objectCreationLogic.StartUndoSequenceStep(2);

                        // Each button is added to the undo button list at most once.
                        if (!objectCreationLogic.undoMenuButtonList.Contains(objectCreationLogic.activeButton))
                        {
                            objectCreationLogic.undoMenuButtonList.Add(objectCreationLogic.activeButton);
                        }

                        // Stores a string snapshot of the whole undo button list in the current
                        // undo slot.
                        objectCreationLogic.undoMenuButtonStrings[objectCreationLogic.lastActionIndexPosition] = WorldDataHandler.worldDataHandler.MenuButtonsToString(objectCreationLogic.undoMenuButtonList);

                        // The target object, its old color, the new color and action code 8
                        // together let undo restore the previous color.
                        objectCreationLogic.lastActionColoredBlocks[objectCreationLogic.lastActionIndexPosition] = this.gameObject;
                        // Must be read before the paint below overwrites it.
                        objectCreationLogic.lastActionBlockOldColors[objectCreationLogic.lastActionIndexPosition] = gameObject.GetComponentInChildren<SpriteRenderer>().color;
                        objectCreationLogic.lastActionBlockNewColors[objectCreationLogic.lastActionIndexPosition] = timerLogic.chosenColor;
                        objectCreationLogic.lastActionCodes[objectCreationLogic.lastActionIndexPosition] = 8;

                        // Only the first SpriteRenderer found in this object or its children is
                        // painted here.
                        gameObject.GetComponentInChildren<SpriteRenderer>().color = timerLogic.chosenColor;

                        //Color particles manually
                        if (this.gameObject.name.Contains("Particle"))
                        {
                            // The item must carry a ParticleSystem in itself or a child when its
                            // name contains Particle.
                            ParticleSystem particleSystem = this.gameObject.GetComponentInChildren<ParticleSystem>();

                            // The system is stopped, given the new start color and played again.
                            particleSystem.Stop();
                            // Only the start color is changed, not the colors of other particle
                            // settings.
                            particleSystem.startColor = timerLogic.chosenColor;
                            particleSystem.Play();
                        }

                        //Clocks need their child elements colored as well
                        if (this.gameObject.name.Contains("Clock"))
                        {
                            // Children 0, 1 and 2 must exist and each hold a SpriteRenderer when
                            // the name contains Clock.
                            transform.GetChild(0).GetComponentInChildren<SpriteRenderer>().color = timerLogic.chosenColor;
                            transform.GetChild(1).GetComponentInChildren<SpriteRenderer>().color = timerLogic.chosenColor;
                            // Each of the three children gets the same chosen color as the item
                            // itself.
                            transform.GetChild(2).GetComponentInChildren<SpriteRenderer>().color = timerLogic.chosenColor;
                        }

                        //Remove one from the remaining blocks count of the corresponding button
                        objectCreationLogic.activeButton.BlockPlaced();

                        //Update button text
                        objectCreationLogic.SetButtonText(objectCreationLogic.activeButton);

                        //Raise item colorization counter for the corresponding achievement
                        if (ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[2] < 101)
                        {
                            // The counter rises only while below 101, so it stops at 101. From 99
                            // it reaches 100 and unlocks achievement 9; from 100 it goes to 101
                            // without unlocking, so the unlock fires once.
                            ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[2] += 1;

                            if (ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[2] == 100)
                            {
                                // Achievement 9 is unlocked here with false as the second
                                // argument.
                                ConsistentDataHandler.consistentDataHandler.UnlockAchievement(9, false);
                            }
                        }
                    }
                }

                // Checked even if no painting happened, so any mode 2 drag disables further
                // painting of this item.
                if (objectCreationLogic.coloringMode == 2)
                {
                    // The item stays unpaintable until coloringAllowed is set true again.
                    coloringAllowed = false;
                }
            }
        }
    }

    /// <summary>
    /// Ends a coloring drag, then treats a short release outside coloring as a click.
    /// </summary>
    private void OnMouseUp()
    {
        //Using the distance between the mouse down and mouse up should be allow one to scroll across a block without deleting one
        Vector3 endPosition = Input.mousePosition;

        // Resetting both values here ends any coloring drag, so the next drag can claim a mode
        // again.
        timerLogic.blockCameraScrolling = false;
        // Cleared on every release, even one that does not count as a click.
        objectCreationLogic.coloringMode = 0;

        //Deletes the block upon being clicked (if deleting is enabled)
        if (Vector3.Distance(startPosition, endPosition) <= scrollingThreshold && objectCreationLogic.blockDestruction == false && objectCreationLogic.blockSpawningIndefinitely == false && objectCreationLogic.photoModeActive == false && !objectCreationLogic.consumeGUIClick && !objectCreationLogic.pinchZooming && objectCreationLogic.currentlyColoring == false)
        {            
            // Stays false while a click only transforms the item, which keeps the item alive.
            bool transformationComplete = false;

            // Items with no type skip the sequence and are deleted at once.
            if(blockType > 0)
            {
                // Each case changes the item on early clicks and marks the sequence done on the
                // click after its last phase. For type 3: first click rotates to 335 degrees,
                // second to 25 degrees, third deletes.
                switch(blockType)
                {
                    case 2: if(currentPhase == 0)
                            {
                                // Turns the item around the Y axis and shifts it right by 2.7
                                // units.
                                transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                                transform.position = new Vector3(transform.position.x + 2.7f, transform.position.y, transform.position.z);
                                currentPhase += 1;                                
                            }
                            else
                            {
                                // Reached on the second click, which deletes the item.
                                transformationComplete = true;
                            }
                            break;
                    case 3: if(currentPhase == 0)
                            {
                                // Sets an absolute Z rotation of 335 degrees.
                                transform.rotation = Quaternion.Euler(0f, 0f, 335f);                             
                                currentPhase += 1;
                            }
                            else if(currentPhase == 1)
                            {
                                // Switches to an absolute Z rotation of 25 degrees.
                                transform.rotation = Quaternion.Euler(0f, 0f, 25f);                                
                                currentPhase += 1;
                            }
                            else
                            {
                                transformationComplete = true;
                            }
                            break;
                     case 4: if(currentPhase == 0)
                             {
                                 transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                                 // Negates only the Z position of child 1.
                                 transform.GetChild(1).position = new Vector3(transform.GetChild(1).position.x, transform.GetChild(1).position.y, -transform.GetChild(1).position.z);
                                 currentPhase += 1;
                             }
                             else
                             {
                                 transformationComplete = true;
                             }
                             break;
                     case 8: if(currentPhase == 0)
                             {
                                 // Scales are set absolutely: 0.5 on the first click, 0.66 on the
                                 // second.
                                 transform.localScale = new Vector3(0.5f, 0.5f, 1f);                                 
                                 currentPhase += 1;
                             }
                             else if(currentPhase == 1)
                             {
                                 transform.localScale = new Vector3(0.66f, 0.66f, 1f);                                 
                                 currentPhase += 1;
                             }
                             else
                             {
                                 transformationComplete = true;
                             }
                             break;
                    case 9: if(currentPhase == 0)
                            {
                                // Z rotation is set to 15 degrees, then to 345 degrees.
                                transform.rotation = Quaternion.Euler(0f, 0f, 15f);                                
                                currentPhase += 1;
                             }
                             else if(currentPhase == 1)
                             {
                                transform.rotation = Quaternion.Euler(0f, 0f, 345f);                                
                                currentPhase += 1;
                             }
                             else
                             {
                                 transformationComplete = true;
                             }
                             break;
                    case 10: if(currentPhase == 0)
                             {
                                // Z rotation is set to 30 degrees, then to 330 degrees.
                                transform.rotation = Quaternion.Euler(0f, 0f, 30f);                                
                                currentPhase += 1;
                             }
                             else if(currentPhase == 1)
                             {
                                transform.rotation = Quaternion.Euler(0f, 0f, 330f);                                
                                currentPhase += 1;
                             }
                             else
                             {
                                 transformationComplete = true;
                             }
                             break;
						case 11: if(currentPhase == 0)
                             {
                                // Shifts left by 0.64 and sets Y to the initial Y of the main
                                // camera's TouchReadyCamera.
                                transform.rotation = Quaternion.Euler(0f, 0f, 270f);
								transform.position = new Vector3(transform.position.x - 0.64f, Camera.main.GetComponent<TouchReadyCamera>().initialPosition.y, transform.position.z);
                                currentPhase += 1;
                             }
                             else if(currentPhase == 1)
                             {
                                transform.rotation = Quaternion.Euler(0f, 0f, 90f);                                
								// Moves right by 1.28, ending 0.64 right of the original X.
								transform.position = new Vector3(transform.position.x + 1.28f, transform.position.y, transform.position.z);
                                currentPhase += 1;
                             }
                             else
                             {
                                 transformationComplete = true;
                             }
                             break;
						 case 12: if(currentPhase == 0)
                             {
                                transform.rotation = Quaternion.Euler(0f, 0f, 345f);
								// Right by 0.43, then left by 0.86, ending 0.43 left of the
								// original X.
								transform.position = new Vector3(transform.position.x + 0.43f, transform.position.y, transform.position.z);
                                currentPhase += 1;
                             }
                             else if(currentPhase == 1)
                             {
                                transform.rotation = Quaternion.Euler(0f, 0f, 15f);                                
								transform.position = new Vector3(transform.position.x - 0.86f, transform.position.y, transform.position.z);
                                currentPhase += 1;
                             }
                             else
                             {
                                 transformationComplete = true;
                             }
                             break;
						case 13: if(currentPhase == 0)
                             {
                                Vector3 mirroredSize = transform.localScale;
								// Negating X scale mirrors the item horizontally; only one phase
								// exists.
								mirroredSize.x = -mirroredSize.x;								
								transform.localScale = mirroredSize;		
								
								currentPhase += 1;
                             }
                             else
                             {
                                 transformationComplete = true;
                             }
                             break;
                    default: 
                             // Any other positive type is deleted on its first click.
                             transformationComplete = true;
                             break;
                }
            }
            else
            {
                transformationComplete = true;
            }            
            
            // Deletion starts only when no transformation step was left.
            if(transformationComplete)
            {
                //Update undo step logic
                objectCreationLogic.StartUndoSequenceStep(1);

                //Needed bugfix -> Fixed duplicate block error induced by race condition
                WorldDataHandler.worldDataHandler.completeDecorationBlockList.Clear();
                // Rebuilds the list from the tag search; old items are found by a different tag
                // and the clicked one is added below, so the snapshot still contains this item.
                WorldDataHandler.worldDataHandler.completeDecorationBlockList.AddRange(GameObject.FindGameObjectsWithTag("New Decoration Block"));

                //Update undo action code and string
                if (this.gameObject.tag.Equals("New Decoration Block"))
                {
                    // Action code 6 marks removal of an item placed in this session.
                    objectCreationLogic.lastActionCodes[objectCreationLogic.lastActionIndexPosition] = 6;
                }
                else if (this.gameObject.tag.Equals("Old Decoration Block"))
                {
                    // Items already present are added by hand because the tag search finds only
                    // new ones.
                    WorldDataHandler.worldDataHandler.completeDecorationBlockList.Add(this.gameObject);
                    // Action code 7 marks removal of an item already present.
                    objectCreationLogic.lastActionCodes[objectCreationLogic.lastActionIndexPosition] = 7;
                }

                // Stores the serialized decoration list, taken before Destroy, in the current undo
                // slot.
                objectCreationLogic.lastActionDecoBlocks[objectCreationLogic.lastActionIndexPosition] = WorldDataHandler.worldDataHandler.DecorationBlocksToString();

                //Add one to the remaining deco item count of the corresponding button...
                //... if it's game mode 1 and the deco item wasn't there from the start
                if (objectCreationLogic.gameMode == 1 && this.gameObject.tag.Equals("New Decoration Block"))
                {
                    // Only game mode 1 refunds, and only for new items.
                    foreach (AdvancedBuildingBlockButton button in objectCreationLogic.buttonList)
                    {
                        // Instances are matched to buttons by name prefix; the first matching
                        // limited, non-picker button in the menu is refunded.
                        if(!button.isColorPickerButton && this.gameObject.name.StartsWith(button.blockPrefab.name) && button.inMenu && !button.unlimitedUse)
                        {
                            if (!objectCreationLogic.undoMenuButtonList.Contains(button))
                            {
                                objectCreationLogic.undoMenuButtonList.Add(button);
                            }

                            objectCreationLogic.undoMenuButtonStrings[objectCreationLogic.lastActionIndexPosition] = WorldDataHandler.worldDataHandler.MenuButtonsToString(objectCreationLogic.undoMenuButtonList);

                            button.limitReached = false;
                            // Returns one use and clears limitReached so the button works again.
                            button.blocksLeft += 1;
                            objectCreationLogic.SetButtonText(button);

                            // Stops after one button, so a removal refunds at most once.
                            break;
                        }
                    }
                }

                //Play destruction sound if enabled...
                if (timerLogic.soundActive == true)
                {
                    // Plays only when sound is active.
                    timerLogic.soundLogic.PlayBlockDestructionSound();
                }

                //... and destroy the element
                Destroy(this.gameObject);
            }            
        }
    }        

    /// <summary>
    /// Randomizes the look of blockTypes 5, 6, 7, 14 and 15; other types are left untouched.
    /// </summary>
    public void MakeInitialAdjustments()
    {
        if(blockType == 5)
        {
            // Integer Random.Range excludes its maximum, so this is 0 or 1, an even chance to
            // flip.
            int flipped = Random.Range(0, 2);

            float randomSizeValue = Random.Range(0.3f, 0.5f);
            // Float Random.Range includes both limits.
            float randomRotationAngle = Random.Range(-20f, 20f);

            if(flipped == 1)
            {
                // A negative X scale mirrors the item; Z scale is set to 0.
                transform.localScale = new Vector3(-randomSizeValue, randomSizeValue, 0f);                
            }
            else
            {
                transform.localScale = new Vector3(randomSizeValue, randomSizeValue, 0f);                
            }

            transform.rotation = Quaternion.Euler(0f, 0f, randomRotationAngle);
        }
        else if(blockType == 6)
        {
            int flipped = Random.Range(0, 2);

            float randomSizeValue = Random.Range(0.5f, 0.66f);
            // Width and height are drawn separately, so type 6 can be stretched unevenly.
            float randomStretchValue = Random.Range(0.4f, 0.7f);
            float randomRotationAngle = Random.Range(-5f, 5f);
            
            if(flipped == 1)
            {
                transform.localScale = new Vector3(-randomSizeValue, randomStretchValue, 0f);
            }
            else
            {
                transform.localScale = new Vector3(randomSizeValue, randomStretchValue, 0f);                
            }

            transform.rotation = Quaternion.Euler(0f, 0f, randomRotationAngle);
        }
        else if(blockType == 7)
        {
            int mirrored = Random.Range(0, 2);

            float randomSizeValue = Random.Range(0.45f, 0.6f);
            // Tilt within sixty degrees either way.
            float randomRotationAngle = Random.Range(-60f, 60f);

            if(mirrored == 1)
            {
                transform.localScale = new Vector3(-randomSizeValue, randomSizeValue, 0f);                
            }
            else
            {
                transform.localScale = new Vector3(randomSizeValue, randomSizeValue, 0f);                
            }

            transform.rotation = Quaternion.Euler(0f, 0f, randomRotationAngle);
        }
        else if(blockType == 14)
        {
            int mirrored = Random.Range(0, 2);

            float randomSizeValue = Random.Range(0.45f, 0.6f);
            // Type 14 gets any rotation, not just a tilt.
            float randomRotationAngle = Random.Range(0f, 360f);

            if(mirrored == 1)
            {
                transform.localScale = new Vector3(-randomSizeValue, randomSizeValue, 0f);
            }
            else
            {
                transform.localScale = new Vector3(randomSizeValue, randomSizeValue, 0f);
            }

            transform.rotation = Quaternion.Euler(0f, 0f, randomRotationAngle);
        }
        else if(blockType == 15)
        {
            int mirrored = Random.Range(0, 2);

            float randomSizeValue = Random.Range(0.45f, 0.6f);
            // Same ranges as type 7.
            float randomRotationAngle = Random.Range(-60f, 60f);

            if(mirrored == 1)
            {
                transform.localScale = new Vector3(-randomSizeValue, randomSizeValue, 0f);
            }
            else
            {
                transform.localScale = new Vector3(randomSizeValue, randomSizeValue, 0f);
            }

            transform.rotation = Quaternion.Euler(0f, 0f, randomRotationAngle);
        }
    }
}
