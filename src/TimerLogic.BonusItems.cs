/*
 * Handles the end-of-level bonus step for the partial TimerLogic behaviour.
 * FreezeActiveBlocksByLightning runs first: it fixes every active block in place and records the
 * highest block's position in lastLightningImpactPoint. DistributeBonusItems and
 * DistributeGhostBlocks then read that point to place items and ghost blocks near the tower. Bonus
 * items are spawned through InstantiateBonusItem into bonusItemList, and the horizontal corridor
 * they land in comes from the shared leftWorldBorder and rightWorldBorder fields, which later
 * steps overwrite. IncreasePointsCounter is a separate coroutine that animates the points display
 * while it keeps levelCompletionCounter raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class TimerLogic : MonoBehaviour {

    /// <summary>
    /// Turns every active block into a fixed one, then strikes the highest of them with a lightning
    /// bolt. It also settles per-level purchase bookkeeping. lastLightningImpactPoint is written
    /// here and read later by the item and ghost-block placement.
    /// </summary>
    private void FreezeActiveBlocksByLightning() {
        // This starts far below any normal block, so the first block checked always becomes the
        // current highest. With an empty block list the impact point keeps its value from the
        // previous call.
        float maxBlockHeight = -1000;

		if (lastLevelRedExpired) {
			// Clears the stored red flag only when the last level's red state expired.
			WorldDataHandler.worldDataHandler.lastLevelHadRed = 0;
		}

		foreach (GameObject activeBlock in activeBuildingBlockList) {
			Rigidbody2D activeRigidBody = activeBlock.GetComponent<Rigidbody2D>();
            // A static body no longer reacts to physics, so the block stays where it landed.
            activeRigidBody.bodyType = RigidbodyType2D.Static;

            // Lantern blocks keep their colour. All other blocks turn black.
            if (!activeBlock.name.Contains("Lantern")) {
                activeBlock.GetComponentInChildren<SpriteRenderer>().color = Color.black;
                // originalColor is overwritten as well, so any later colour restore on the block
                // also gives black.
                activeBlock.GetComponent<BasicBuildingBlock>().originalColor = Color.black;
            }
            
            // Runs the cyan freeze marking as a coroutine on this component. This method does not
            // wait for it to finish.
            StartCoroutine(activeBlock.GetComponent<BasicBuildingBlock>().MarkBlockFreeze(Color.cyan, 150, false));
			// The new tag moves the block out of the active set as far as tag-based lookups are
			// concerned.
			activeBlock.tag = "Fixed Building Block";

            // The comparison is strictly greater than, so on equal heights the block met first in
            // the list keeps the impact point.
            if (activeBlock.transform.position.y > maxBlockHeight) {
                maxBlockHeight = activeBlock.transform.position.y;
                lastLightningImpactPoint = activeBlock.transform.position;
            }

            activeBlock.GetComponent<BasicBuildingBlock>().ToggleBlockOutline(true);
        }
		if (removableBought) {
			// Slot 0 is set to 1 only when it was 0; any other value is left untouched.
			if (WorldDataHandler.worldDataHandler.localMultiPurposeStorage[0] == 0) {
				WorldDataHandler.worldDataHandler.localMultiPurposeStorage[0] = 1;
			}
			// Increments slot 1 only while it is below 51, so repeated levels with a purchase cap
			// it at 51.
			if (WorldDataHandler.worldDataHandler.localMultiPurposeStorage[1] < 51) {
				WorldDataHandler.worldDataHandler.localMultiPurposeStorage[1]++;
			}
			// The analytics handler may be absent, so it is null-checked before the event is
			// logged.
			if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics) {
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent ("Level finished with buying removables: YES");
			}
		}
        else
        {
            if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
            {
                AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Level finished with buying removables: NO");
            }
        }

		// Reset so that the next level starts with no purchase recorded, whichever branch ran.
		removableBought = false;

		Lightning lightningScript = gameObject.GetComponent<Lightning>();
		lightningScript.startPoint = lastLightningImpactPoint;
		// The bolt runs vertically from the impact point to 300 units above it, with z kept the
		// same.
		lightningScript.endPoint = new Vector3(lastLightningImpactPoint.x, lastLightningImpactPoint.y + 300,
			lastLightningImpactPoint.z);
		// Bolts are created with the new start and end points before any of them is drawn.
		lightningScript.CreateNewBolts();

		// Three random bolts are drawn with different argument values.
		lightningScript.DrawRandomBolt (0.095f);
		lightningScript.DrawRandomBolt(0.04f);
		lightningScript.DrawRandomBolt (0.07f);

		if (soundActive) {
			soundLogic.PlayThunderSound ();
		}
			
		maxBlockHeight = 0;
    }

	/// <summary>
	/// Coroutine that counts the points display up from worldPoints to worldPoints + points in even
	/// steps. A sound plays on each step.
	/// </summary>
	private IEnumerator IncreasePointsCounter(float countingTime, int points) {
		// Stays incremented for as long as this coroutine runs and is decremented at its end, so
		// the counter shows how many countings are in progress.
		levelCompletionCounter++;
		int steps;
		// Larger totals get more steps: up to 1000 gives 20, up to 2000 gives 40, and above that
		// 60.
		if (points <= 1000) {
			steps = 20;
		} else if (points <= 2000) {
			steps = 40;
		} else {
			steps = 60;
		}
		// Integer division drops the remainder. For example, 1500 points uses 40 steps of 37, so
		// the loop ends at +1480. Zero points gives steps of 0.
		int pointStep = points / steps;
		float stepTime;

		// Countings shorter than one second are stretched to a full second. With 20 steps and
		// countingTime 0.5, each step waits 0.05 s rather than 0.025 s.
		if (countingTime < 1) {
			stepTime = 1.0f / steps;
		} else {
			stepTime = countingTime / steps;
		}

		GUIText counterText = infoDisplay.GetComponentInChildren<GUIText>();

		for (int i = 1; i <= steps; i++) {
			if (soundActive) {
				soundLogic.PlayBlockDestructionSound ();
			}
			// Shows the running total, which is read from worldPoints on each step.
			counterText.text = "x " + (WorldDataHandler.worldDataHandler.worldPoints + (i * pointStep));
			yield return new WaitForSeconds (stepTime);
		}

		// Writes the exact final total, which covers the remainder lost in the integer step size.
		counterText.text = "x " + (WorldDataHandler.worldDataHandler.worldPoints + points);
		levelCompletionCounter--;
	}

    /// <summary>
    /// Spawns one bonus item at a random x between the two borders. The y value depends on the
    /// current stage, and the item is recorded in bonusItemList.
    /// </summary>
    private void InstantiateBonusItem(GameObject bonusItemPrefab, int itemType, float leftBorder, float rightBorder) {
        var itemInstance = Instantiate(bonusItemPrefab);

		float scaleX = 0.3f;
		float scaleY = 0.3f;

        // currentStage is read from the world data and not from any caller's stage argument.
        if (WorldDataHandler.worldDataHandler.currentStage == 2) {
            // On stage 2, only an item spawned while bonusItemList is empty goes 1 unit below the
            // stage border. Every later item goes 2.5 units below it.
            if (bonusItemList.Count == 0) {
                itemInstance.transform.position = new Vector3(UnityEngine.Random.Range(leftBorder,
                rightBorder), stageBorder.transform.position.y - 1f, bonusItemPrefab.transform.position.z);
            } else {
                itemInstance.transform.position = new Vector3(UnityEngine.Random.Range(leftBorder,
                rightBorder), stageBorder.transform.position.y - 2.5f, bonusItemPrefab.transform.position.z);
            }
        } else {
            // On other stages y is random within the band between stepping height minus 1 below
            // the border and 1 below it. For example, with the border at y 20 and stepping height
            // 6, y falls between 15 and 19.
            itemInstance.transform.position = new Vector3(UnityEngine.Random.Range(leftBorder,
            rightBorder), UnityEngine.Random.Range(stageBorder.transform.position.y - stageSteppingHeight + 1,
            stageBorder.transform.position.y - 1), bonusItemPrefab.transform.position.z);
        }

		// Every item is scaled to 0.3 on x and y, and the prefab's own scale is replaced.
		itemInstance.transform.localScale = new Vector3 (scaleX, scaleY, 1f);

        // Adding the item here changes the list count that the stage 2 height check above relies
        // on.
        bonusItemList.Add(itemInstance);
    }

	/// <summary>
	/// Spawns a bonus item at an exact position and records it in bonusItemList like the random
	/// variant. The scale is set to 0.3 on both axes.
	/// </summary>
	private void InstantiateBonusItemAtPosition(GameObject bonusItemPrefab, int itemType, Vector3 position, float scaleX, float scaleY) {
		var itemInstance = Instantiate(bonusItemPrefab);

		itemInstance.transform.position = position;
		itemInstance.transform.localScale = new Vector3(0.3f, 0.3f, 1f);

		bonusItemList.Add(itemInstance);
	}

    /// <summary>
    /// Spawns the level's bonus items, unless onlyButtons is set. It then picks which bonus block
    /// buttons to offer, based on specialItemsCount. Items are either spawned at once or queued in
    /// the three counters, which are flushed together at the end of the item section.
    /// </summary>
    private void DistributeBonusItems(int stage, bool onlyButtons) {
		// Game mode 2 gets neither items nor button selection.
		if (ConsistentDataHandler.consistentDataHandler.gameMode == 2) {
			return;
		}
        int starDustCount = 0;
        int wallBoostCount = 0;
        int doubleCoinsCount = 0;

        if (!onlyButtons) {
            // Both defaults are the first prefab. The loop then replaces them with the last prefab
            // found of each bonusType.
            GameObject starDustItem = bonusItemPrefabs[0];
            GameObject doubleCoinItem = bonusItemPrefabs[0];
            foreach (GameObject item in bonusItemPrefabs) {
                if (item.gameObject.GetComponent<BonusItem>().bonusType == 0) {
                    starDustItem = item;
                }
                else if (item.gameObject.GetComponent<BonusItem>().bonusType == 2) {
                    doubleCoinItem = item;
                }
            }

            // Catch-up help: from stage 3 on, a player with under 1000 world points gets a
            // stardust item within 0.2 units of the lightning impact x.
            if (stage > 2 && WorldDataHandler.worldDataHandler.worldPoints < 1000) {
                InstantiateBonusItem(starDustItem, 0, lastLightningImpactPoint.x - 0.2f, lastLightningImpactPoint.x + 0.2f);
            }

            //World1 has a base item (stardust) drop every level and dynamic general level corridors except for level 1.
            if (WorldDataHandler.worldDataHandler.currentWorld == 1) {
                // With the dynamic corridor, the borders are centred on the impact point. For
                // example, impact x 3 at chapter 1 stage 11 gives a corridor from -3 to 9.
                // Branches that assign nothing keep the border fields from earlier, including
                // stage 0 and chapter 6.
                if (useDynamicItemCorridor && !runBasicTutorial && stage > 2) {
                    switch (WorldDataHandler.worldDataHandler.currentChapter) {
                        case 1:
                            if (stage >= 12) {
                                leftWorldBorder = lastLightningImpactPoint.x - 7f;
                                rightWorldBorder = lastLightningImpactPoint.x + 7f;
                            } else if (stage >= 10) {
                                leftWorldBorder = lastLightningImpactPoint.x - 6f;
                                rightWorldBorder = lastLightningImpactPoint.x + 6f;
                            } else if (stage >= 2) {
                                leftWorldBorder = lastLightningImpactPoint.x - 5f;
                                rightWorldBorder = lastLightningImpactPoint.x + 5f;
                            } else {
                                leftWorldBorder = -4.2f;
                                rightWorldBorder = 6.2f;
                            }
                            break;
                        case 2:
                            if (stage == 0) {

                            } else if (stage >= 22) {
                                leftWorldBorder = lastLightningImpactPoint.x - 7f;
                                rightWorldBorder = lastLightningImpactPoint.x + 7f;
                            } else {
                                leftWorldBorder = -83f;
                                rightWorldBorder = -69f;
                            }
                            break;
                        case 3:
                            if (stage == 0) {

                            } else if (stage >= 42) {
                                leftWorldBorder = lastLightningImpactPoint.x - 7f;
                                rightWorldBorder = lastLightningImpactPoint.x + 7f;
                            } else {
                                leftWorldBorder = -4f;
                                rightWorldBorder = 10f;
                            }
                            break;
                        case 4:
                            if (stage == 62) {
                                leftWorldBorder = -18.5f;
                                rightWorldBorder = -6.5f;
                            } else if (stage == 61) {
                                leftWorldBorder = -17.5f;
                                rightWorldBorder = -7.5f;
                            } else {
                                leftWorldBorder = lastLightningImpactPoint.x - 7f;
                                rightWorldBorder = lastLightningImpactPoint.x + 7f;
                            }
                            break;
                        case 5:
                            if (stage == 82) {
                                leftWorldBorder = 6f;
                                rightWorldBorder = 18f;
                            } else if (stage == 81) {
                                leftWorldBorder = 7f;
                                rightWorldBorder = 17f;
                            } else {
                                leftWorldBorder = lastLightningImpactPoint.x - 7f;
                                rightWorldBorder = lastLightningImpactPoint.x + 7f;
                            }
                            break;
                        case 6:
                            break;
                    }
                    // Spawns one stardust item at once within the corridor chosen above.
                    InstantiateBonusItem(starDustItem, 0, leftWorldBorder, rightWorldBorder);
                }

                //World1 has a base item (stardust) drop every level and a static general level corridor
                if (!runBasicTutorial && stage > 2 && !useDynamicItemCorridor) {
                    // The static corridor variant queues one stardust item instead. It is spawned
                    // in the final loop with the borders set by the second chapter switch.
                    starDustCount = 1;
                }

                // Hand-placed drops for specific stages, each with fixed x ranges and independent
                // of the corridor fields.
                if (stage == 76) {
                    InstantiateBonusItem(doubleCoinItem, 2, -198f, -193f);
                    InstantiateBonusItem(doubleCoinItem, 2, -198f, -193f);
                    InstantiateBonusItem(starDustItem, 0, -198f, -193f);
                } else if (stage == 75) {
                    InstantiateBonusItem(doubleCoinItem, 2, -198f, -193f);
                    InstantiateBonusItem(doubleCoinItem, 2, -198f, -193f);
                    InstantiateBonusItem(starDustItem, 0, -198f, -193f);
                } else if (stage == 54) {
                    InstantiateBonusItem(doubleCoinItem, 2, -81f, -71f);
                    InstantiateBonusItem(doubleCoinItem, 2, -81f, -71f);
                    InstantiateBonusItem(starDustItem, 0, -81f, -71f);
                } else if (stage == 53) {
                    InstantiateBonusItem(doubleCoinItem, 2, -81f, -71f);
                } else if (stage == 51) {
                    InstantiateBonusItem(doubleCoinItem, 2, -38f, -31f);
                    InstantiateBonusItem(doubleCoinItem, 2, -38f, -31f);
                    InstantiateBonusItem(starDustItem, 0, -38f, -31f);
                } else if (stage == 46 || stage == 47) {
                    InstantiateBonusItem(doubleCoinItem, 2, -58f, -69f);
                    InstantiateBonusItem(doubleCoinItem, 2, -58f, -69f);
                    InstantiateBonusItem(starDustItem, 0, -58f, -69f);
                } else if (stage == 44 || stage == 45) {
                    InstantiateBonusItem(doubleCoinItem, 2, -258f, -254f);
                    InstantiateBonusItem(doubleCoinItem, 2, -258f, -254f);
                    InstantiateBonusItem(starDustItem, 0, -258f, -254f);
                } else if (stage == 40) {
                    InstantiateBonusItem(doubleCoinItem, 2, 32f, 40f);
                    InstantiateBonusItem(doubleCoinItem, 2, 32f, 40f);
                    InstantiateBonusItem(starDustItem, 0, 32f, 40f);
                } else if (stage == 28) {
                    InstantiateBonusItem(doubleCoinItem, 2, 16f, 45f);
                    InstantiateBonusItem(doubleCoinItem, 2, 16f, 45f);
                    InstantiateBonusItem(starDustItem, 0, 16f, 45f);
                } else if (stage == 27) {
                    InstantiateBonusItem(doubleCoinItem, 2, 16f, 45f);
                    InstantiateBonusItem(doubleCoinItem, 2, 16f, 45f);
                } else if (stage == 26) {
                    InstantiateBonusItem(doubleCoinItem, 2, 24f, 32f);
                    InstantiateBonusItem(doubleCoinItem, 2, 34f, 40f);
                    InstantiateBonusItem(starDustItem, 0, 34f, 40f);
                } else if (stage == 21 || stage == 22) {
                    InstantiateBonusItem(doubleCoinItem, 2, -151f, -144f);
                    InstantiateBonusItem(doubleCoinItem, 2, -151f, -144f);
                    InstantiateBonusItem(starDustItem, 0, -151f, -144f);
                } else if (stage == 16 || stage == 17) {
                    InstantiateBonusItem(doubleCoinItem, 2, -64, -54);
                    InstantiateBonusItem(doubleCoinItem, 2, -64, -54);
                    InstantiateBonusItem(starDustItem, 0, -64, -54);
                } else if (stage == 12) {
                    InstantiateBonusItem(doubleCoinItem, 2, -32f, -18f);
                    InstantiateBonusItem(doubleCoinItem, 2, -32f, -18f);
                    InstantiateBonusItem(starDustItem, 0, -32f, -18f);
                } else if (stage == 2) {
                    //Tutorial: Collection
                    InstantiateBonusItem(starDustItem, 0, -3f, 5f);
                    InstantiateBonusItem(doubleCoinItem, 2, lastLightningImpactPoint.x - 0.1f, lastLightningImpactPoint.x + 0.1f);
                }

                //Second switch all for wall boosts and relative corridors
                switch (WorldDataHandler.worldDataHandler.currentChapter) {
                    case 1:
                        if (stage >= 12) {
                            leftWorldBorder = -6f;
                            rightWorldBorder = 8f;
                        } else if (stage >= 10) {
                            leftWorldBorder = -5f;
                            rightWorldBorder = 7f;
                        } else {
                            leftWorldBorder = -4.2f;
                            rightWorldBorder = 6.2f;
                        }
                        break;
                    case 2:
                        if (stage == 0) {

                        }
                        else {
                            leftWorldBorder = -83f;
                            rightWorldBorder = -69f;
                        }
                        break;
                    case 3:
                        if (stage == 0) {

                        } else {
                            leftWorldBorder = -4f;
                            rightWorldBorder = 10f;
                        }
                        break;
                    case 4:
                        if (stage == 62) {
                            leftWorldBorder = -18.5f;
                            rightWorldBorder = -6.5f;
                        } else if (stage == 61) {
                            leftWorldBorder = -17.5f;
                            rightWorldBorder = -7.5f;
                        } else {
                            leftWorldBorder = -19.5f;
                            rightWorldBorder = -5.5f;
                        }
                        break;
                    case 5:
                        if (stage == 82) {
                            leftWorldBorder = 6f;
                            rightWorldBorder = 18f;
                        } else if (stage == 81) {
                            leftWorldBorder = 7f;
                            rightWorldBorder = 17f;
                        } else {
                            leftWorldBorder = 5f;
                            rightWorldBorder = 19f;
                        }
                        break;
                    case 6:
                        break;
                }
                if (stage > 2) {
                    // Random.Range with int arguments excludes the upper bound, so the roll is 0
                    // to 9. The odds are 10% for one stardust and one wall boost, 30% for one wall
                    // boost, 20% for two stardust and 40% for one stardust.
                    int number = UnityEngine.Random.Range(0, 10);
                    if (number == 0) {
                        starDustCount++;
                        wallBoostCount++;
                    } else if (number <= 3) {
                        wallBoostCount++;
                    } else if (number <= 5) {
                        starDustCount += 2;
                    } else {
                        starDustCount++;
                    }
                }
            } else if (WorldDataHandler.worldDataHandler.currentWorld == 2) {
                // World 2 uses the dynamic stardust drop from stage 5 on. Chapters whose branch
                // assigns nothing keep the previous border values.
                if (useDynamicItemCorridor && stage >= 5) {
                    switch (WorldDataHandler.worldDataHandler.currentChapter) {
                        case 1:
                            if (stage >= 12) {
                                leftWorldBorder = lastLightningImpactPoint.x - 7f;
                                rightWorldBorder = lastLightningImpactPoint.x + 7f;
                            } else if (stage >= 10) {
                                leftWorldBorder = lastLightningImpactPoint.x - 6f;
                                rightWorldBorder = lastLightningImpactPoint.x + 6f;
                            } else if (stage > 5) {
                                leftWorldBorder = lastLightningImpactPoint.x - 5f;
                                rightWorldBorder = lastLightningImpactPoint.x + 5f;
                            } else {
                                leftWorldBorder = lastLightningImpactPoint.x - 4f;
                                rightWorldBorder = lastLightningImpactPoint.x + 4f;
                            }
                            break;
                        case 2:
                            if (stage == 0) {

                            } else if (stage >= 22) {
                                leftWorldBorder = lastLightningImpactPoint.x - 7f;
                                rightWorldBorder = lastLightningImpactPoint.x + 7f;
                            }
                            break;
                        case 3:
                            if (stage == 0) {

                            } else if (stage >= 42) {
                                leftWorldBorder = lastLightningImpactPoint.x - 7f;
                                rightWorldBorder = lastLightningImpactPoint.x + 7f;
                            }
                            break;
                        case 4:
                            if (stage == 0) {

                            } else if (stage >= 62) {
                                leftWorldBorder = lastLightningImpactPoint.x - 7f;
                                rightWorldBorder = lastLightningImpactPoint.x + 7f;
                            }
                            break;
                        case 5:
                            if (stage == 0) {

                            } else if (stage >= 82) {
                                leftWorldBorder = lastLightningImpactPoint.x - 7f;
                                rightWorldBorder = lastLightningImpactPoint.x + 7f;
                            }
                            break;
                        case 6:
                            break;
                    }
                    // Skips the dynamic drop on the first stage of each block of levelsPerChapter
                    // stages, meaning stage 1, 1 + levelsPerChapter and so on.
                    if (stage % levelsPerChapter != 1) {
                        InstantiateBonusItem(starDustItem, 0, leftWorldBorder, rightWorldBorder);
                    }
                }

                // Hand-placed drops for World 2 stages. Stages 1 to 3 spread several stardust
                // items over separate fixed ranges.
                if (stage == 98 || stage == 99) {
                    InstantiateBonusItem(doubleCoinItem, 2, -46f, -39f);
                    InstantiateBonusItem(doubleCoinItem, 2, -46f, -39f);
                } else if (stage == 88) {
                    InstantiateBonusItem(doubleCoinItem, 2, -210f, -200f);
                    InstantiateBonusItem(starDustItem, 0, -210f, -200f);
                    InstantiateBonusItem(starDustItem, 0, -190f, -182f);
                    InstantiateBonusItem(starDustItem, 0, -181f, -174f);
                } else if (stage == 87) {
                    InstantiateBonusItem(doubleCoinItem, 2, -190f, -182f);
                    InstantiateBonusItem(starDustItem, 0, -190f, -182f);
                    InstantiateBonusItem(doubleCoinItem, 2, -181f, -174f);
                    InstantiateBonusItem(starDustItem, 0, -181f, -174f);
                } else if (stage == 86) {
                    InstantiateBonusItem(starDustItem, 0, -181f, -174);
                    InstantiateBonusItem(doubleCoinItem, 2, -181f, -174);
                } else if (stage == 54) {
                    InstantiateBonusItem(starDustItem, 0, -81f, -71f);
                    InstantiateBonusItem(doubleCoinItem, 2, -81f, -71f);
                } else if (stage == 53) {
                    InstantiateBonusItem(doubleCoinItem, 2, -81, -71);
                } else if (stage == 50) {
                    InstantiateBonusItem(starDustItem, 0, -147f, -140f);
                    InstantiateBonusItem(doubleCoinItem, 2, -147f, -140f);
                } else if (stage >= 46 && stage <= 49) {
                    InstantiateBonusItem(starDustItem, 0, -147f, -140f);
                    InstantiateBonusItem(doubleCoinItem, 2, -147f, -140f);
                } else if (stage >= 29 && stage <= 31) {
                    InstantiateBonusItem(starDustItem, 0, -102f, -94f);
                    InstantiateBonusItem(doubleCoinItem, 2, -102f, -94f);
                } else if (stage == 28) {
                    InstantiateBonusItem(starDustItem, 0, -130f, -92f);
                    InstantiateBonusItem(starDustItem, 0, -130f, -92f);
                    InstantiateBonusItem(doubleCoinItem, 2, -130f, -92f);
                } else if (stage == 21 || stage == 22 || stage == 23) {
                    InstantiateBonusItem(starDustItem, 0, -274f, -267f);
                    InstantiateBonusItem(doubleCoinItem, 2, -274f, -267f);
                } else if (stage == 10) {
                    InstantiateBonusItem(doubleCoinItem, 2, -261f, -251f);
                } else if (stage == 9) {
                    InstantiateBonusItem(starDustItem, 0, -261f, -251f);
                    InstantiateBonusItem(starDustItem, 0, 32f, 42f);
                    InstantiateBonusItem(doubleCoinItem, 2, 32f, 42f);
                } else if (stage == 8) {
                    InstantiateBonusItem(starDustItem, 0, -261f, -251f);
                    InstantiateBonusItem(doubleCoinItem, 2, -50f, -40f);
                    InstantiateBonusItem(doubleCoinItem, 2, 34f, 41f);
                } else if (stage == 7) {
                    InstantiateBonusItem(doubleCoinItem, 2, -261f, -251f);
                    InstantiateBonusItem(doubleCoinItem, 2, -50f, -40f);
                    InstantiateBonusItem(starDustItem, 0, 35f, 40f);
                    InstantiateBonusItem(doubleCoinItem, 2, 35f, 40f);
                } else if (stage == 6) {
                    InstantiateBonusItem(starDustItem, 0, -261f, -251f);
                    InstantiateBonusItem(starDustItem, 0, -50f, -40f);
                } else if (stage == 5) {
                    InstantiateBonusItem(starDustItem, 0, -261f, -251f);
                    InstantiateBonusItem(starDustItem, 0, -50f, -40f);
                } else if (stage == 4) {
                    InstantiateBonusItem(starDustItem, 0, -261f, -251f);
                    InstantiateBonusItem(starDustItem, 0, -50f, -40f);
                    InstantiateBonusItem(starDustItem, 0, -40f, -30f);
                } else if (stage == 3) {
                    InstantiateBonusItem(starDustItem, 0, -261f, -251f);
                    InstantiateBonusItem(starDustItem, 0, -241f, -231f);
                    InstantiateBonusItem(starDustItem, 0, -70f, -60f);
                    InstantiateBonusItem(starDustItem, 0, -50f, -40f);
                    InstantiateBonusItem(starDustItem, 0, -40f, -30f);
                } else if (stage == 2) {
                    //Tutorial: Diamonds
                    InstantiateBonusItem(starDustItem, 0, -261f, -251f);
                    InstantiateBonusItem(starDustItem, 0, -241f, -231f);
                    InstantiateBonusItem(starDustItem, 0, -170f, -160f);
                    InstantiateBonusItem(starDustItem, 0, -70f, -60f);
                    InstantiateBonusItem(starDustItem, 0, -50f, -40f);
                    InstantiateBonusItem(starDustItem, 0, -40f, -30f);
                } else if (stage == 1) {
                    //Tutorial: Lightning, must be prepared anyways in case user restarts in level 1
                    InstantiateBonusItem(starDustItem, 0, -261f, -251f);
                    InstantiateBonusItem(starDustItem, 0, -241f, -231f);
                    InstantiateBonusItem(starDustItem, 0, -170f, -160f);
                    InstantiateBonusItem(starDustItem, 0, -70f, -60f);
                    InstantiateBonusItem(starDustItem, 0, -50f, -40f);
                    InstantiateBonusItem(starDustItem, 0, -40f, -30f);
                }

                // Borders for World 2's queued items, fixed per chapter. In chapters 2, 4 and 5
                // they also depend on the stage.
                switch (WorldDataHandler.worldDataHandler.currentChapter) {
                    case 1:
                        leftWorldBorder = -180f;
                        rightWorldBorder = -170f;
                        break;
                    case 2:
                        if (stage >= 25) {
                            leftWorldBorder = -202f;
                            rightWorldBorder = -188f;
                        } else {
                            leftWorldBorder = -198f;
                            rightWorldBorder = -188f;
                        }
                        break;
                    case 3:
                        leftWorldBorder = -237f;
                        rightWorldBorder = -223f;
                        break;
                    case 4:
                        if (stage == 63) {
                            leftWorldBorder = -26f;
                            rightWorldBorder = -13f;
                        } else if (stage == 62) {
                            leftWorldBorder = -24f;
                            rightWorldBorder = -13f;
                        } else if (stage == 61) {
                            leftWorldBorder = -23f;
                            rightWorldBorder = -13f;
                        } else if (stage == 60) {
                            leftWorldBorder = -23f;
                            rightWorldBorder = -13f;
                        } else {
                            leftWorldBorder = -27f;
                            rightWorldBorder = -13f;
                        }
                        break;
                    case 5:
                        if (stage >= 86) {
                            leftWorldBorder = -173f;
                            rightWorldBorder = -159f;
                        } else {
                            leftWorldBorder = -210f;
                            rightWorldBorder = -196f;
                        }
                        break;
                    case 6:
                        break;
                }

                // The same 0 to 9 roll as in World 1. Here it is not limited to stages above 2, so
                // every World 2 stage queues at least one item.
                int number = UnityEngine.Random.Range(0, 10);
                if (number == 0) {
                    starDustCount++;
                    wallBoostCount++;
                } else if (number <= 3) {
                    wallBoostCount++;
                } else if (number <= 5) {
                    starDustCount += 2;
                } else {
                    starDustCount++;
                }

                //World2 specific item drops that exceed the 10-number-distribution mechanism (e.g. first level with wall item)
                if (stage == 21) {
                    starDustCount++;
                } else if (stage == 31) {
                    wallBoostCount++;
                } else if (stage == 41) {
                    starDustCount++;
                } else if (stage == 61) {
                    starDustCount++;
                } else if (stage == 81) {
                    starDustCount += 2;
                } else if (stage == 82) {
                    starDustCount++;
                }
            }

            //And when everything is done above, just check if we miss counting an item. If not, ignore and do nothing
            foreach (GameObject bonusItem in bonusItemPrefabs) {
                // Spawns the queued counts for each prefab by bonusType, all within the current
                // border fields. Each counter is counted down to zero, so a second prefab of the
                // same type spawns nothing more.
                switch (bonusItem.gameObject.GetComponent<BonusItem>().bonusType) {
                    case 0:
                        for (; starDustCount > 0; starDustCount--) {
                            InstantiateBonusItem(bonusItem, 0, leftWorldBorder, rightWorldBorder);
                        }
                        break;
                    case 1:
                        for (; doubleCoinsCount > 0; doubleCoinsCount--) {
                            InstantiateBonusItem(bonusItem, 1, leftWorldBorder, rightWorldBorder);
                        }
                        break;
                    case 2:
                        for (; wallBoostCount > 0; wallBoostCount--) {
                            InstantiateBonusItem(bonusItem, 2, leftWorldBorder, rightWorldBorder);
                        }
                        break;
                    default:
                        // Prefabs with any other bonusType take any stardust count still left.
                        for (; starDustCount > 0; starDustCount--) {
                            InstantiateBonusItem(bonusItem, 0, leftWorldBorder, rightWorldBorder);
                        }
                        break;
                }
            }
        }

        // The candidate buttons are those that are unlocked and not marked for unlimited use.
        List<AdvancedBuildingBlockButton> availableButtons = new List<AdvancedBuildingBlockButton>();
        // Cleared on every call, so the chosen names only ever describe the current level.
        chosenBonusButtonNames.Clear();
        foreach(AdvancedBuildingBlockButton blockButton in allBonusItemButtonsList) {
            if (blockButton.unlocked && !blockButton.unlimitedUse) {
                    availableButtons.Add(blockButton);
            }

			// These unlocks happen after the candidate check for the same button. A button
			// unlocked here is therefore not a candidate until the next call.
			if (stage == floatingBlocksStage) {
				if (blockButton.name.Equals("Floating Block Button") || blockButton.name.Equals("Big Floating Block Button")) {
					blockButton.unlocked = true;
				}
			}
			if (stage == 6 && blockButton.name.Equals("Balanced Block Button")) {
				blockButton.unlocked = true;
			}
        }

        // Copied before the selection below consumes specialItemsCount.
        inGameMenuLogic.collectedBonusItemsCount = specialItemsCount;

		//Handling block buttons
        //Hardcoded floating blocks stage. Chosen by blocks amount - more floating blocks, more selectable floating block buttons!
		if (stage == floatingBlocksStage) {
            // The floating blocks stage ignores the collected count. Both floating buttons are
            // always offered, and the bonus menu is marked as shown.
            specialItemsCount = 0;
            chosenBonusButtonNames.Add("Floating Block Button");
            chosenBonusButtonNames.Add("Big Floating Block Button");
            masterMenuButton.bonusMenuDisplayed = true;
        } else {
            // After the floating stage, the big floating button is forced first if no candidate
            // floating button has blocks left. Taking it uses up one special item.
            if (specialItemsCount > 0 && availableButtons.Count > 0 && stage > floatingBlocksStage) {
                bool floatingAvailable = false;
                foreach (AdvancedBuildingBlockButton blockButton in availableButtons) {
                    if (blockButton.name.Contains("Floating") && blockButton.blocksLeft > 0) {
                        floatingAvailable = true;
                        break;
                    }
                }

				if (!floatingAvailable) {
					AdvancedBuildingBlockButton bigFloatingButton = null;
					foreach (AdvancedBuildingBlockButton blockButton in availableButtons) {
						if (blockButton.name.Equals("Big Floating Block Button")) {
                            bigFloatingButton = blockButton;
                            break;
                        }
                    }
                    if (bigFloatingButton != null) {
						chosenBonusButtonNames.Add(bigFloatingButton.name);
						availableButtons.Remove(bigFloatingButton);
						specialItemsCount--;
                    }
                }
            }

			// Draws random candidates until every special item is used or the candidates run out.
			// A rejected draw leaves the button in the list to be drawn again.
			while (specialItemsCount > 0) {
				if (availableButtons.Count > 0) {
					int randomButtonNumber = UnityEngine.Random.Range (0, availableButtons.Count);
					bool buttonUsed = false;
					// Type 3 buttons are accepted on one draw in three (0 to 2, with only 2
					// accepted) and type 2 buttons on one in two. All other buttons are always
					// accepted.
					if (availableButtons[randomButtonNumber].tag.Equals ("Bonus Type 3 Button")) {
						int randomValue = UnityEngine.Random.Range(0, 3);
						if (randomValue == 2) {
							buttonUsed = true;
							if (!availableButtons [randomButtonNumber].usedAfterUnlock) {
								// Counts an accepted button that has not been used since its
								// unlock.
								newBonusBlocksCount++;
							}
						}
					} else if (availableButtons[randomButtonNumber].tag.Equals ("Bonus Type 2 Button")) {
						int randomValue = UnityEngine.Random.Range(0, 2);
						if (randomValue == 1) {
							buttonUsed = true;
							if (!availableButtons [randomButtonNumber].usedAfterUnlock) {
								newBonusBlocksCount++;
							}
						}
					} else {
						buttonUsed = true;
						if (!availableButtons [randomButtonNumber].usedAfterUnlock) {
							newBonusBlocksCount++;
						}
					}

					if (buttonUsed) {
						chosenBonusButtonNames.Add (availableButtons [randomButtonNumber].name);
						// An accepted button is removed from the candidates, so no button is
						// chosen twice. For example, 2 items and 3 candidates yield 2 distinct
						// names.
						availableButtons.RemoveAt (randomButtonNumber);
						specialItemsCount--;
					}
				} else {
					break;
				}
			}
        }
    }

    /// <summary>
    /// From stage 6 on, places 30 ghost blocks on a row 2 units above the minimal height border, at
    /// z -0.001. Two are placed 5 to 10 units either side of the lightning impact x, and 28 are
    /// scattered between x -330 and 40.
    /// </summary>
    private void DistributeGhostBlocks(int stage) {
		if (ConsistentDataHandler.consistentDataHandler.gameMode == 2) {
			return;
		}
        if (stage >= 6) {
            int centerOffset = UnityEngine.Random.Range(0, 3);
            GameObject ghostBlock = Instantiate(ghostObjectPrefabs[0]);
            // Each x is passed through RoundToPosition together with the prefab name before it is
            // used.
            ghostBlock.transform.position = new Vector3(gameObject.GetComponent<ObjectCreationLogic>().RoundToPosition(lastLightningImpactPoint.x - UnityEngine.Random.Range(5f, 10f), ghostObjectPrefabs[0].name),
                minimalHeightBorder.transform.position.y + 2, -0.001f);
            ghostBlock = Instantiate(ghostObjectPrefabs[0]);
            ghostBlock.transform.position = new Vector3(gameObject.GetComponent<ObjectCreationLogic>().RoundToPosition(lastLightningImpactPoint.x + UnityEngine.Random.Range(5f, 10f), ghostObjectPrefabs[0].name),
                minimalHeightBorder.transform.position.y + 2, -0.001f);
            // These 28 positions are independent of the tower, and several blocks may round to the
            // same spot.
            for (int i = 0; i < 28; i++) {
                ghostBlock = Instantiate(ghostObjectPrefabs[0]);
                ghostBlock.transform.position = new Vector3(gameObject.GetComponent<ObjectCreationLogic>().RoundToPosition(UnityEngine.Random.Range(-330f, 40f),
                    ghostObjectPrefabs[0].name), minimalHeightBorder.transform.position.y + 2, -0.001f);
            }
        }
    }
}
