using UnityEngine;

// Gets attached to the individual Forbidden Zone-Objects in the Ingamescene

public class ForbiddenZone : MonoBehaviour
{
	private TimerLogic timerLogic;
	private ObjectCreationLogic objectCreationLogic;

	public bool beingDestroyed;

	private float startingTime;
	private bool checkInitialCollisions = true;

	#region Forbidden Zone specifics

	/// <summary>
	/// Starts at -1.
	/// </summary>
	public int highlightMovementCounter = -1;

	public bool restoreDeletedBlocks;

	public bool isWaterZone;

	public bool useDestructionSound;

	public bool markDestruction;
	public bool keepMarkingAlpha;

	public bool freezeBlockBeforeDestruction;

	#endregion

	private System.Collections.Generic.List<GameObject> blocksUnderDestruction = new System.Collections.Generic.List<GameObject>();

	private void Start()	// Called when instantiated (doesn't get reinstantiated during Pause --> therefore setup goes fine aswell)
	{
        GameObject scripts = GameObject.Find("Scripts");
        timerLogic = scripts.GetComponent<TimerLogic>();
        objectCreationLogic = scripts.GetComponent<ObjectCreationLogic>();
        // Used to spot zones overlapping each other during their first 0.25 seconds.
        startingTime = Time.time;

		// Zones flipped about y get their first child nudged slightly along z.
		if (transform.localRotation.eulerAngles.y == 180)
		{
			transform.GetChild(0).localPosition = new Vector3(0, 0, 0.001f);		// For the Warningsprite WaterParticles to still look okay
		}
    }

	private void OnTriggerEnter2D(Collider2D other)		// Called when a (Forbidden Zone) detects a GameObject trigger-collider
	{
		// Upper border zones ignore all entries once the simulation has started.
		if (!(timerLogic.simulationStarted && gameObject.name.Contains("UpperBorder")))	// TEMPORARY FIX --> Once the physics world simulation has been started (and ended), collide events will be fired when a mouse upon something (so afterwards the whole level gets destroyed)		
		{
			if (checkInitialCollisions)	// DIRTY FIX (since destroying ForbiddenZone prints NullReferenceExceptions)
			{
				// Of two overlapping new zones only one survives: the first to see the other not
				// yet destroying itself marks itself and goes.
				if (Time.time < (startingTime + 0.25f))
				{
					if (other.tag.Equals("Forbidden Zone"))
					{
						ForbiddenZone otherFZScript = other.transform.GetComponent<ForbiddenZone>();
						if (!otherFZScript.beingDestroyed)	// Only destroy self if other Forbidden Zone is not yet being destroyed itself
						{
							beingDestroyed = true;
							Destroy(gameObject);
							return;
						}
					}
				}
				else
					checkInitialCollisions = false;
			}

            // Check if triggering object can be destroyed:
			if (!(other.gameObject == null) && other.gameObject.tag.Equals("Active Building Block"))
			{
				BasicBuildingBlock basicBuildingBlockScript = other.gameObject.GetComponent<BasicBuildingBlock>();
				int blinkRepetitions = 1;						// For blinking of WaterForbiddenZone (which slightly gets cut off otherwise)
				if (transform.name.Equals("ForbiddenTip"))
				{
					// The value is the blink count passed to BlinkSprite when not freezing.
					blinkRepetitions = 3;						// to highlight blocks entering the tip-forbidden zone (above each mine shaft... to prevent slipping)
				}
				
				// Only mark object's sprites if markDestruction is set to true:
				if (markDestruction)
				{
					if (freezeBlockBeforeDestruction)
					{
						// Skips the camera move when currentStage is above 1 and is the first
						// stage of a chapter, e.g. stage 11 with 10 levels per chapter.
						if (!(WorldDataHandler.worldDataHandler.currentStage > 1 && WorldDataHandler.worldDataHandler.currentStage % timerLogic.levelsPerChapter == 1))	// Avoid Sloth-Camera-Movement at first Level of World (when the player got pushed down to currentStage zero by a game-progress-saving-reset [due to "many-level-Loading-Failures"])
						{
							StartCoroutine(timerLogic.MoveToPosition(new Vector3(Camera.main.transform.position.x, transform.position.y - this.GetComponent<SpriteRenderer>().bounds.extents.y, Camera.main.transform.position.z), 0.015f, false));
						}
						GetComponent<BlinkingObject>().BlinkSprite(GetComponent<SpriteRenderer>(), Color.red, keepMarkingAlpha, 3, false, 20);	// only blink for a few times (and keep the Warningsign marked [not alphaflash it] until the block gets destroyed)
					}
					else
					{
						GetComponent<BlinkingObject>().BlinkSprite(GetComponent<SpriteRenderer>(), Color.red, keepMarkingAlpha, blinkRepetitions, false, 20);
					}
				}

                // A block covered by several zones is handled only once; the flag is never cleared
                // here.
                if (!basicBuildingBlockScript.ongoingDestruction)    // To prevent calling StartCoroutine multiple times (in case multiple Forbidden Zones cover the same block)
                {
                    basicBuildingBlockScript.ongoingDestruction = true;  // Needed, since the coroutine in this block gets called several times due to being parented to multiple ForbiddenZones

                    // Limited blocks manage their own removal and button count, so they take a
                    // separate path.
                    if (other.gameObject.name.Contains("Limited"))
                    {
                        if (freezeBlockBeforeDestruction)
                        {
                            StartCoroutine(FreezeAndDestroyBlock(0.9f, other.gameObject, true));
                        }
                        else
                        {
                            other.gameObject.GetComponent<LimitedBuildingBlock>().DeleteBlock();
                        }
                    }
                    else // DESTROY NORMAL (NON-LIMITED) BLOCK
                    {
                        if (restoreDeletedBlocks)
                        {
                            string otherPrefabName = other.gameObject.name;
                            // Remove '(Clone)'
                            if (otherPrefabName.Contains("(Clone)"))
                            {
                                otherPrefabName = otherPrefabName.Replace("(Clone)", string.Empty);
                            }
                            // Only the first matching menu button gets the block back; buttons
                            // with unlimited use or tagged "Needed" are never refilled.
                            foreach (AdvancedBuildingBlockButton buildingButton in objectCreationLogic.buttonList)
                            {
                                if (buildingButton.blockPrefab != null && buildingButton.blockPrefab.name.Equals(otherPrefabName) && buildingButton.inMenu && !buildingButton.unlimitedUse && !buildingButton.tag.Contains("Needed"))
                                {
                                    buildingButton.limitReached = false;
                                    buildingButton.blocksLeft++;
                                    objectCreationLogic.SetButtonText(buildingButton);
                                    break;
                                }
                            }
                        }

                        if (freezeBlockBeforeDestruction)
                        {
                            StartCoroutine(FreezeAndDestroyBlock(0.9f, other.gameObject, false));
                        }
                        else
                        {
                            // Removed from the active list before destruction so the deletion
                            // check sees the new count.
                            timerLogic.activeBuildingBlockList.Remove(other.gameObject);
                            Destroy(other.gameObject);
                            timerLogic.CheckForBlockDeletions();
                        }
                    }

                    if (useDestructionSound && timerLogic.soundActive)
                    {
                        timerLogic.soundLogic.PlayBlockDestructionSound();
                    }

                    // if it's the WaterForbiddenZone and the playcounter hasn't reached the value of 101 yet, count up (the 101 prevents overflow/exceptions when player keeps playing too long and the 100 allows for 1 spawned extra fish - just in case the player managed to spawn 100 blocks at once and didn't destroy the corresponding water zone yet)
                    if (isWaterZone && (objectCreationLogic.waterCollisionsDetected < 101) && WorldDataHandler.worldDataHandler.currentWorld == 1 && WorldDataHandler.worldDataHandler.currentChapter == 1)
                    {
                        objectCreationLogic.waterCollisionsDetected++;
                        if (objectCreationLogic.waterCollisionsDetected == 100)
                        {
                            ConsistentDataHandler.consistentDataHandler.UnlockAchievement(14, false);   // (achievement id for: "Fishing 100 times")
                        }
                    }
                }
            }
        }
    }
	
	/// <summary>
	/// Blocks still frozen when the zone goes are destroyed now, since their pending coroutine dies
	/// with this zone.
	/// </summary>
	private void OnDestroy()
	{
		foreach (GameObject blockUnderDestruction in blocksUnderDestruction)
        {
            timerLogic.activeBuildingBlockList.Remove(blockUnderDestruction);
            Destroy(blockUnderDestruction);
        }
    }

	/// <summary>
	/// Freezes the block in place, shown red, for freezeTime seconds, then removes it.
	/// </summary>
	private System.Collections.IEnumerator FreezeAndDestroyBlock(float freezeTime, GameObject block, bool limitedBlock)
	{
        // IMPORTANT: Block needs to be excluded from ObjectCreation system (else limited blocks would restore immediately)

        // Remove all BasicBuildingBlock colliders
        blocksUnderDestruction.Add(block);
        // Tag is removed after 0.15 seconds, shorter than the 0.9 second freeze used by callers.
        StartCoroutine(DelayedUntagging(block, 0.15f));     // Remove All Building Block Tag (to exclude it from [GermBlockWave] recursion algorithm) (a bit delayed, 
                                                            // so Germ Destruction Algorithmn still can destroy frozen germs [this would otherwise lead to leftover Germs])
        if (limitedBlock)
        {
            block.GetComponent<LimitedBuildingBlock>().UpdateMatchingButton(); // Update Matching counter button (Previously the button would stay at 0 until game simulation ended, due to for-loop Matching algorithm in ShowMatchingButtonCountAndHighlightNeededLimitedBlocks)
        }

        if (block.GetComponent<BasicBuildingBlock>() != null)
        {
            block.GetComponent<BasicBuildingBlock>().indestructibleByPlayer = true;   // Don't let player spawn on top of destroyed blocks (might cause dragging bug, when going upwards, since block is frozen and we're getting dragged downwards as well)
        }

        if (block.GetComponent<Rigidbody2D>() != null)
        {
            foreach (Collider2D c in block.GetComponentsInChildren<Collider2D>())
            {
                // Removing colliders stops further trigger calls on a dying block.
                Destroy(c); // Destroy all Building Block Children Colliders (to prevent OnTriggerEnter2D calls for already dying blocks) (actually another Method [like GetComponentsInDirectChildren] would be better, but should work as well)
            }
            // Rigidbody2D.simulated–whether the simulation is running.	When set to false simulation is paused.
            block.GetComponent<Rigidbody2D>().simulated = false;
        }

        // Move to visible layer (starts at -25f) (Destroyed blocks should be visible above everything else (except for the alertscreen and other canvases)
        if (block.GetComponent<SpriteRenderer>() != null)
        {
            // z of -2.6 puts the frozen block in front of the usual scene layers.
            block.transform.position = new Vector3(block.transform.position.x, block.transform.position.y, -2.6f);
            block.GetComponent<SpriteRenderer>().color = new Color(1, 0, 0, 1f);
        }

        // Runs at freeze start, so counts update without waiting for the block to be destroyed.
        timerLogic.CheckForBlockDeletions();

        yield return new WaitForSeconds(freezeTime);

        // The block leaves both lists before Destroy so OnDestroy will not handle it again.
        timerLogic.activeBuildingBlockList.Remove(block);
        blocksUnderDestruction.Remove(block);
        Destroy(block);
    }

    private System.Collections.IEnumerator DelayedUntagging(GameObject gameObject, float delay)
    {
        yield return new WaitForSeconds(delay);
        gameObject.tag = "Untagged";
    }
}
