/*
 * Sets how many blocks each build button may place in the next stage, and handles a few
 * stage-border and simulation effects. DistributeBuildingBlocksOLD runs two passes over the button
 * list it shares with ObjectCreationLogic. The first pass resets limits, then hands extra blocks
 * to randomly picked unlocked "Type" buttons. The second pass applies fixed, stage-based and
 * random limits, and awards roof blocks. Roof awards are recorded in
 * WorldDataHandler.lastLevelHadRed and lastLevelRedExpired so the next stage 0 can give the same
 * roof again. The coroutines wait one frame before deletion checks and pace lightning bolts during
 * a simulation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class TimerLogic : MonoBehaviour {

	/// <summary>
	/// Later steps that assign with "=" replace counts set by earlier steps, and steps that use
	/// "+=" build on them, so moving a block of code changes the totals. newBlocksCount is
	/// increased once for each award made to a button whose usedAfterUnlock is false.
	/// </summary>
	public void DistributeBuildingBlocksOLD(int stage) {
		// These are the live button objects, so every blockLimit written below changes the buttons
		// themselves, not copies.
		List<AdvancedBuildingBlockButton> blockButtons = GetComponent<ObjectCreationLogic> ().buttonList;
		List<AdvancedBuildingBlockButton> type1ButtonList = new List<AdvancedBuildingBlockButton> ();
		List<AdvancedBuildingBlockButton> type2ButtonList = new List<AdvancedBuildingBlockButton> ();
		List<AdvancedBuildingBlockButton> type3ButtonList = new List<AdvancedBuildingBlockButton> ();
		List<AdvancedBuildingBlockButton> type4ButtonList = new List<AdvancedBuildingBlockButton> ();
		int specialButtonAmount = 0;
		int type1Add = 0;
		int type2Add = 0;
		int type3Add = 0; 
		int type4Add = 0;
		// Unity's int Random.Range excludes its upper bound, so type 1 grants 5 to 8 blocks, type
		// 2 grants 2 to 4, and type 3 grants 1 or 2.
		int type1BlockAmount = Random.Range (5, 9);
		int type2BlockAmount = Random.Range (2, 5);
		int type3BlockAmount = Random.Range (1, 3); 
		int type4BlockAmount = 1;

		// Starts as expired; any roof award or carried-over roof below sets it back to false.
		lastLevelRedExpired = true;

		// Stages from 30 get 3 special buttons, stages 6 to 29 get 2, and stage 0 or below gets
		// none.
		if (stage >= 30) {
			specialButtonAmount = 3;
		} else if (stage >= 6) {
			specialButtonAmount = 2;
		} else if (stage == 5) {
			// Stage 5 drops back to one special button; stage 4 gets two and stages 1 to 3 get
			// one.
			specialButtonAmount = 1;
		} else if (stage >= 4) {
			specialButtonAmount = 2;
		} else if (stage > 0) {
			specialButtonAmount = 1;
		}

		for (int i = 0; i < specialButtonAmount; i++) {
			// A roll of 0 to 99 gives a 30% chance for type 1 and 25% each for types 2 and 3. Type
			// 4 gets the remaining 20%.
			int typeIndicator = Random.Range (0, 100);

			if (typeIndicator < 30) {
				type1Add++;
			} else if (typeIndicator < 55) {
				type2Add++;
			} else if (typeIndicator < 80) {
				type3Add++;
			} else if (typeIndicator < 100) {
				type4Add++;
			}
		}

		foreach (AdvancedBuildingBlockButton butt in blockButtons) {
			// Unlimited buttons and ordinary buttons start from zero. Buttons tagged "Bonus" or
			// "Deco" keep their unused blocksLeft, so their counts carry over between stages.
			if (butt.unlimitedUse || (!butt.tag.Contains ("Bonus") && !butt.tag.Contains ("Deco"))) {
				butt.blockLimit = 0;
			} else if (butt.tag.Contains ("Bonus") || butt.tag.Contains ("Deco")) {
				butt.blockLimit = butt.blocksLeft;
			}

			// Only unlocked, limited buttons whose tag is exactly "Type N Button" can receive the
			// special blocks.
			if (butt.unlocked && butt.tag.StartsWith ("Type") && !butt.unlimitedUse) {
				if (butt.tag.Equals ("Type 1 Button")) {
					type1ButtonList.Add (butt);
				} else if (butt.tag.Equals ("Type 2 Button")) {
					type2ButtonList.Add (butt);
				} else if (butt.tag.Equals ("Type 3 Button")) {
					type3ButtonList.Add (butt);
				} else if (butt.tag.Equals ("Type 4 Button")) {
					type4ButtonList.Add (butt);
				}
			}
		}

		for (int i = 0; i < type1Add; i++) {
			// Each pick is removed from its list, so one button gets at most one grant. When the
			// list is empty, Range(0, 0) returns 0 and the Count check skips the grant. In that
			// case the grant is lost, not moved to another type.
			int buttonToDistribute = Random.Range (0, type1ButtonList.Count);

			if (type1ButtonList.Count > buttonToDistribute) {
				AdvancedBuildingBlockButton type1Button = type1ButtonList [buttonToDistribute];
				type1ButtonList.RemoveAt (buttonToDistribute);
				type1Button.blockLimit = type1BlockAmount;

				if (!type1Button.usedAfterUnlock) {
					newBlocksCount++;
				}
			}
		}

		for (int i = 0; i < type2Add; i++) {
			int buttonToDistribute = Random.Range (0, type2ButtonList.Count);

			if (type2ButtonList.Count > buttonToDistribute) {
				AdvancedBuildingBlockButton type2Button = type2ButtonList [buttonToDistribute];
				type2ButtonList.RemoveAt (buttonToDistribute);
				type2Button.blockLimit = type2BlockAmount;

				if (!type2Button.usedAfterUnlock) {
					newBlocksCount++;
				}
			}
		}

		for (int i = 0; i < type3Add; i++) {
			int buttonToDistribute = Random.Range (0, type3ButtonList.Count);

			if (type3ButtonList.Count > buttonToDistribute) {
				AdvancedBuildingBlockButton type3Button = type3ButtonList [buttonToDistribute];
				type3ButtonList.RemoveAt (buttonToDistribute);
				type3Button.blockLimit = type3BlockAmount;

				if (!type3Button.usedAfterUnlock) {
					newBlocksCount++;
				}
			}
		}

		for (int i = 0; i < type4Add; i++) {
			int buttonToDistribute = Random.Range (0, type4ButtonList.Count);

			if (type4ButtonList.Count > buttonToDistribute) {
				AdvancedBuildingBlockButton type4Button = type4ButtonList [buttonToDistribute];
				type4ButtonList.RemoveAt (buttonToDistribute);
				type4Button.blockLimit = type4BlockAmount;

				if (!type4Button.usedAfterUnlock) {
					newBlocksCount++;
				}
			}
		}

		bool largeRoof = false;

		// Takes a value from 0 to 9 that decides below which roof buttons get a single block.
		int highestType = Random.Range (0, 10);

		int roofChance = 0;

		// Example: the counter goes 1, 2, 3. From 3 on, stages above 3 have a 50% chance of a
		// large roof. If no large roof comes by 5, the counter restarts at 0.
		largeRoofCounter++;

		if (largeRoofCounter >= 3 && stage > 3) {
			roofChance = Random.Range (0, 2);

			if (roofChance == 1) {
				largeRoof = true;
				largeRoofCounter = 0;
				// Forcing 0 keeps the highestType checks for small and medium roofs on non-chapter
				// stages from matching.
				highestType = 0;
				WorldDataHandler.worldDataHandler.lastLevelHadRed = 4;
				lastLevelRedExpired = false;
			}
		}

		if (largeRoofCounter >= 5) {
			largeRoofCounter = 0;
		}


		// A value from 0 to 2 picks which pillar and block bonuses the stage-4 to stage-69 step
		// below adds.
		int conversionVariable = Random.Range (0, 3);

		foreach (AdvancedBuildingBlockButton butt in blockButtons) {
			if (!butt.unlimitedUse) {
				// The Standard Button always gets 30 here. The Half Block Button gets 10 when
				// currentStage is 1 or 2, and 15 otherwise.
				if (butt.name.Equals ("Standard Button")) {
					switch (WorldDataHandler.worldDataHandler.currentStage) {
					case 1:
						butt.blockLimit = 30;
						break;
					case 2:
						butt.blockLimit = 30;
						break;
					default:
						butt.blockLimit = 30;
						break;
					}
				} else if (butt.name.Equals ("Half Block Button")) {
					switch (WorldDataHandler.worldDataHandler.currentStage) {
					case 1:
						butt.blockLimit = 10;
						break;
					case 2:
						butt.blockLimit = 10;
						break;
					default:
						butt.blockLimit = 15;
						break;
					}
				}

				// At stage 0 the roof recorded in lastLevelHadRed is given again: 1 or 5 gives a
				// small roof, 2 or 6 gives a medium roof, 3 gives both, and 4 gives a large roof.
				// The roof is only granted when currentStage is at least 3. Otherwise values 1, 2
				// and 4 keep lastLevelRedExpired false.
				if (stage == 0 && WorldDataHandler.worldDataHandler.lastLevelHadRed > 0) {
					if ((WorldDataHandler.worldDataHandler.lastLevelHadRed == 1 || WorldDataHandler.worldDataHandler.lastLevelHadRed == 5) && (butt.unlocked && butt.name.Equals ("Small Roof Button"))) {
						if (WorldDataHandler.worldDataHandler.currentStage >= 3) {
							butt.blockLimit = 1;

							butt.GetComponent<AdvancedBuildingBlockButton> ().blockPrefab.GetComponent<LimitedBuildingBlock> ().minimalHeight = currentMinimalHeight;
						} else {
							lastLevelRedExpired = false;
						}

						if (WorldDataHandler.worldDataHandler.lastLevelHadRed == 5) {
							WorldDataHandler.worldDataHandler.lastLevelHadRed = 3;
						}
					} else if ((WorldDataHandler.worldDataHandler.lastLevelHadRed == 2 || WorldDataHandler.worldDataHandler.lastLevelHadRed == 6) && (butt.unlocked && butt.name.Equals ("Medium Roof Button"))) {
						if (WorldDataHandler.worldDataHandler.currentStage >= 3) {
							butt.blockLimit = 1;

							butt.GetComponent<AdvancedBuildingBlockButton> ().blockPrefab.GetComponent<LimitedBuildingBlock> ().minimalHeight = currentMinimalHeight;
						} else {
							lastLevelRedExpired = false;
						}

						if (WorldDataHandler.worldDataHandler.lastLevelHadRed == 6) {
							WorldDataHandler.worldDataHandler.lastLevelHadRed = 3;
						}
					} else if (WorldDataHandler.worldDataHandler.lastLevelHadRed == 3 && butt.unlocked && (butt.name.Equals ("Small Roof Button") || butt.name.Equals ("Medium Roof Button"))) {
						if (WorldDataHandler.worldDataHandler.currentStage >= 3) {
							butt.blockLimit = 1;

							butt.GetComponent<AdvancedBuildingBlockButton> ().blockPrefab.GetComponent<LimitedBuildingBlock> ().minimalHeight = currentMinimalHeight;

							if (butt.name.Equals ("Small Roof Button")) {
								WorldDataHandler.worldDataHandler.lastLevelHadRed = 6;
							} else {
								WorldDataHandler.worldDataHandler.lastLevelHadRed = 5;
							}
						}
					} else if (WorldDataHandler.worldDataHandler.lastLevelHadRed == 4 && (butt.unlocked && butt.name.Equals ("Large Roof Button"))) {
						if (WorldDataHandler.worldDataHandler.currentStage >= 3) {
							butt.blockLimit = 1;

							butt.GetComponent<AdvancedBuildingBlockButton> ().blockPrefab.GetComponent<LimitedBuildingBlock> ().minimalHeight = currentMinimalHeight;
						} else {
							lastLevelRedExpired = false;
						}
					}
				}

				// In world 2, currentStage 21, 41, 61, 81 and 101 add fixed extra blocks to
				// certain unlocked buttons.
				if (WorldDataHandler.worldDataHandler.currentWorld == 2) {
					if (butt.unlocked) {
						switch (WorldDataHandler.worldDataHandler.currentStage) {
						case 21:
							if (butt.name.Equals ("Quadratic Block Button")) {
								butt.blockLimit += 3;

								if (!butt.usedAfterUnlock) {
									newBlocksCount++;
								}
							} else if (butt.name.Equals ("Left Wedge Block Button") || butt.name.Equals ("Right Wedge Block Button")) {
								butt.blockLimit += 6;

								if (!butt.usedAfterUnlock) {
									newBlocksCount++;
								}
							}
							break;
						case 41:
							if (butt.name.Equals ("Left Wedge Block Button") || butt.name.Equals ("Right Wedge Block Button")) {
								butt.blockLimit += 6;

								if (!butt.usedAfterUnlock) {
									newBlocksCount++;
								}
							}
							break;
						case 61:
							if (butt.name.Equals ("Large Double Pillar Button")) {
								butt.blockLimit += 1;

								if (!butt.usedAfterUnlock) {
									newBlocksCount++;
								}
							} else if (butt.name.Equals ("Left Wedge Block Button") || butt.name.Equals ("Right Wedge Block Button")) {
								butt.blockLimit += 8;

								if (!butt.usedAfterUnlock) {
									newBlocksCount++;
								}
							}
							break;
						case 81:
							if (butt.name.Equals ("Left Wedge Block Button") || butt.name.Equals ("Right Wedge Block Button")) {
								butt.blockLimit += 6;

								if (!butt.usedAfterUnlock) {
									newBlocksCount++;
								}
							}
							break;
						case 101:
							if (butt.name.Equals ("Large Double Pillar Button")) {
								butt.blockLimit += 10;

								if (!butt.usedAfterUnlock) {
									newBlocksCount++;
								}
							} else if (butt.name.Equals ("Left Wedge Block Button") || butt.name.Equals ("Right Wedge Block Button")) {
								butt.blockLimit += 10;

								if (!butt.usedAfterUnlock) {
									newBlocksCount++;
								}
							}
							break;
						}
					}
				}
			
				// Example: with conversionVariable 0, Medium Pillar gains 4, Long Block gains 1 or
				// 2, and Big Quadratic gains 1. With 1, Large Pillar gains 2, Long Block gains 1
				// or 2, and Quadratic gains 3. With 2, Large Double Pillar gains 1, Medium Block
				// gains 2, and Quadratic gains 3.
				if (stage >= 4 && stage < 70 && butt.unlocked && butt.tag.StartsWith ("Type")) {
					if (conversionVariable == 0 && butt.name.Equals ("Medium Pillar Button")) {
						butt.blockLimit += 4;

						if (!butt.usedAfterUnlock) {
							newBlocksCount++;
						}
					} else if (conversionVariable == 1 && butt.name.Equals ("Large Pillar Button")) {
						butt.blockLimit += 2;

						if (!butt.usedAfterUnlock) {
							newBlocksCount++;
						}
					} else if (conversionVariable == 2 && butt.name.Equals ("Large Double Pillar Button")) {
						butt.blockLimit += 1;

						if (!butt.usedAfterUnlock) {
							newBlocksCount++;
						}
					} else if (conversionVariable < 2 && butt.name.Equals ("Long Block Button")) {
						// Draws 1 to 10, so 60% of draws add one block and 40% add two.
						int increaseVariable = Random.Range (1, 11);

						if (increaseVariable <= 6) {
							butt.blockLimit++;
						} else {
							butt.blockLimit += 2;
						}
					} else if (conversionVariable == 2 && butt.name.Equals ("Medium Block Button")) {
						butt.blockLimit += 2;
					} else if (conversionVariable > 0 && butt.name.Equals ("Quadratic Block Button")) {
						butt.blockLimit += 3;
					} else if (conversionVariable == 0 && butt.name.Equals ("Big Quadratic Block Button")) {
						butt.blockLimit += 1;
					}
				}

				if (stage == 5 && (butt.unlocked && (butt.tag.StartsWith ("Type") && butt.name.Equals ("Medium Block Button")))) {
					butt.blockLimit += 2;

					if (!butt.usedAfterUnlock) {
						newBlocksCount++;
					}
				}

				// On stage 3 exactly one roof is given: a small roof for highestType 0 to 4, a
				// medium roof for 5 to 9. The roof's prefab also gets currentMinimalHeight.
				if ((stage == 3 && (butt.unlocked && butt.name.Equals ("Small Roof Button"))) && highestType <= 4) {
					butt.blockLimit = 1;

					butt.GetComponent<AdvancedBuildingBlockButton> ().blockPrefab.GetComponent<LimitedBuildingBlock> ().minimalHeight = currentMinimalHeight;

					if (!butt.usedAfterUnlock) {
						newBlocksCount++;
					}

					WorldDataHandler.worldDataHandler.lastLevelHadRed = 1;
					lastLevelRedExpired = false;
				} else if ((stage == 3 && (butt.unlocked && butt.name.Equals ("Medium Roof Button"))) && highestType >= 5) {
					butt.blockLimit = 1;

					butt.GetComponent<AdvancedBuildingBlockButton> ().blockPrefab.GetComponent<LimitedBuildingBlock> ().minimalHeight = currentMinimalHeight;

					if (!butt.usedAfterUnlock) {
						newBlocksCount++;
					}

					WorldDataHandler.worldDataHandler.lastLevelHadRed = 2;
					lastLevelRedExpired = false;
				}

				if (stage > 0 && (stage % levelsPerChapter) == 0) {
					// On chapter stages, 0 to 2 award both a small and a medium roof, 3 awards
					// only a small roof, 4 to 6 a medium roof, and 7 to 9 a large roof. When both
					// are given, lastLevelHadRed keeps whichever button came last in the list.
					if ((butt.unlocked && butt.name.Equals ("Small Roof Button")) && highestType <= 3) {
						butt.blockLimit = 1;

						butt.GetComponent<AdvancedBuildingBlockButton> ().blockPrefab.GetComponent<LimitedBuildingBlock> ().minimalHeight = currentMinimalHeight;

						if (!butt.usedAfterUnlock) {
							newBlocksCount++;
						}

						WorldDataHandler.worldDataHandler.lastLevelHadRed = 1;
						lastLevelRedExpired = false;
					} else if ((butt.unlocked && butt.name.Equals ("Medium Roof Button")) && ((highestType <= 2) || (highestType > 3 && highestType <= 6))) {
						butt.blockLimit = 1;

						butt.GetComponent<AdvancedBuildingBlockButton> ().blockPrefab.GetComponent<LimitedBuildingBlock> ().minimalHeight = currentMinimalHeight;

						if (!butt.usedAfterUnlock) {
							newBlocksCount++;
						}

						WorldDataHandler.worldDataHandler.lastLevelHadRed = 2;
						lastLevelRedExpired = false;
					} else if ((butt.unlocked && butt.name.Equals ("Large Roof Button")) && highestType > 6) {
						butt.blockLimit = 1;

						butt.GetComponent<AdvancedBuildingBlockButton> ().blockPrefab.GetComponent<LimitedBuildingBlock> ().minimalHeight = currentMinimalHeight;

						if (!butt.usedAfterUnlock) {
							newBlocksCount++;
						}

						// 4 marks the large roof, as for the random large roof.
						WorldDataHandler.worldDataHandler.lastLevelHadRed = 4;
						lastLevelRedExpired = false;
					}
				}

				// The large roof chosen by the counter above is only given on non-chapter stages;
				// lastLevelHadRed was already set to 4 when it was chosen.
				if (largeRoof && (stage % levelsPerChapter) != 0 && (butt.unlocked && butt.name.Equals ("Large Roof Button"))) {
					butt.blockLimit = 1;

					butt.GetComponent<AdvancedBuildingBlockButton> ().blockPrefab.GetComponent<LimitedBuildingBlock> ().minimalHeight = currentMinimalHeight;

					if (!butt.usedAfterUnlock) {
						newBlocksCount++;
					}
				} else if (stage >= 4 && stage % (levelsPerChapter) != 0 && (butt.unlocked && (butt.name.Equals ("Small Roof Button") || butt.name.Equals ("Medium Roof Button")))) {
					// On non-chapter stages from 4, 9 gives both a small and a medium roof and
					// records 3. 7 or 8 gives a medium roof, and 5 or 6 gives a small roof. 0 to 4
					// gives none.
					if (highestType == 9) {
						butt.blockLimit = 1;

						butt.GetComponent<AdvancedBuildingBlockButton> ().blockPrefab.GetComponent<LimitedBuildingBlock> ().minimalHeight = currentMinimalHeight;

						if (!butt.usedAfterUnlock) {
							newBlocksCount++;
						}

						WorldDataHandler.worldDataHandler.lastLevelHadRed = 3;
						lastLevelRedExpired = false;
					} else if (highestType == 7 || highestType == 8) {
						if (butt.name.Equals ("Medium Roof Button")) {
							butt.blockLimit = 1;

							butt.GetComponent<AdvancedBuildingBlockButton> ().blockPrefab.GetComponent<LimitedBuildingBlock> ().minimalHeight = currentMinimalHeight;

							if (!butt.usedAfterUnlock) {
								newBlocksCount++;
							}

							WorldDataHandler.worldDataHandler.lastLevelHadRed = 2;
							lastLevelRedExpired = false;
						}
					} else if(highestType == 5 || highestType == 6) {
						if(butt.name.Equals("Small Roof Button")) {
							butt.blockLimit = 1;

							butt.GetComponent<AdvancedBuildingBlockButton> ().blockPrefab.GetComponent<LimitedBuildingBlock> ().minimalHeight = currentMinimalHeight;

							if (!butt.usedAfterUnlock) {
								newBlocksCount++;
							}

							WorldDataHandler.worldDataHandler.lastLevelHadRed = 1;
							lastLevelRedExpired = false;
						}
					}
				}

				// Each half arch rolls on its own, so a stage can get both halves, only one, or
				// neither.
				if (stage >= 4 && (butt.unlocked && (butt.name.Equals ("Left Half Arch Button") || butt.name.Equals ("Right Half Arch Button")))) {
					int addArches = Random.Range(0, 2);

					if (addArches == 1) {
						butt.blockLimit = 1;

						if (!butt.usedAfterUnlock) {
							newBlocksCount++;
						}
					}
				}

				// Two draws in three grant 2 to 4 little roofs; otherwise the count set in the
				// first pass stays.
				if (stage >= 2 && (butt.unlocked && butt.name.Equals ("Little Roof Button"))) {
					int addRoof = Random.Range(0, 3);

					if (addRoof > 0) {
						butt.blockLimit = Random.Range (2, 5);

						if (!butt.usedAfterUnlock) {
							newBlocksCount++;
						}
					}
				}

				if (stage >= 4 && (butt.unlocked && butt.name.Contains ("Wedge Block Button"))) {
					// Assigns rather than adds, so each wedge ends with 7 or 8 blocks.
					butt.blockLimit = Random.Range (7, 9);

					if (!butt.usedAfterUnlock) {
						newBlocksCount++;
					}
				}

				// The condition uses the reached chapter, not the current stage. Such buttons get
				// 4 to 7 blocks.
				if (WorldDataHandler.worldDataHandler.reachedChapter >= 4 && (butt.unlocked && butt.name.Equals ("Lantern Block Button"))) {
					butt.blockLimit = Random.Range (4, 8);

					if (!butt.usedAfterUnlock) {
						newBlocksCount++;
					}
				}

				// Chosen bonus buttons add to whatever the first pass left them. The exception is
				// the floating-blocks stage, which sets fixed counts.
				if (chosenBonusButtonNames.Contains (butt.name)) {
					if (stage == floatingBlocksStage) {
						if (butt.name.Equals ("Floating Block Button")) {
							butt.blockLimit = 6;
						} else if (butt.name.Equals ("Big Floating Block Button")) {
							butt.blockLimit = 3;
						}
					} else if (butt.maximalBlockLimit > 0) {
						// A positive maximalBlockLimit caps the count; with a limit of 0 or less
						// the count grows by one each stage.
						if (butt.blockLimit < butt.maximalBlockLimit) {
							butt.blockLimit++;
						}
					} else {
						butt.blockLimit++;
					}
				}

				// This check uses the stage argument, not currentStage. It unlocks the Balanced
				// Block button if needed and adds one block below its maximalBlockLimit, so a
				// maximum of 0 never grants any.
				if (WorldDataHandler.worldDataHandler.currentWorld == 2) {
					switch (stage) {
					case 41:
					case 61:
					case 81:
					case 101:
						if (butt.name.Equals ("Balanced Block Button")) {
							if (!butt.unlocked) {
								butt.unlocked = true;
							}

							if (butt.blockLimit < butt.maximalBlockLimit) {
								butt.blockLimit++;
							}
						}
						break;
					}
				}
			}

			// Runs for every button, including unlimited ones skipped by the block above.
			butt.HandleMenuVisibility (true);
		}
	}

	/// <summary>
	/// GetComponentsInChildren also returns the border's own SpriteRenderer, so the loop sets it to
	/// half alpha as well. The last step must stay after the loop to give the border its full
	/// alphaValue. The texts come from the stageBorderTexts field rather than from the border's
	/// children.
	/// </summary>
	void HandleBorderAlpha(GameObject border) {
		Color currentColor;

		SpriteRenderer[] stageBorderHints = border.GetComponentsInChildren<SpriteRenderer> ();

		foreach (SpriteRenderer sp in stageBorderHints) {
			currentColor = sp.color;
			currentColor.a = alphaValue / 2f;
			sp.color = currentColor;
		}

		foreach (Text text in stageBorderTexts) {
			currentColor = text.color;
			currentColor.a = textAlphaValue;
			text.color = currentColor;
		}

		currentColor = border.GetComponent<SpriteRenderer> ().color;
		currentColor.a = alphaValue;
		border.GetComponent<SpriteRenderer> ().color = currentColor;
	}

	IEnumerator DelayedCheckForBlockDeletions() {
		// Yielding 0 resumes on the next frame. By then, objects passed to Destroy during this
		// frame are gone when the border and bonus items check for deleted blocks.
		yield return 0;

		stageBorder.GetComponent<StageBorder> ().CheckForBlockDeletions ();

		foreach (GameObject bonus in bonusItemList) {
			bonus.GetComponent<BonusItem> ().CheckForBlockDeletions ();
		}
	}

	/// <summary>
	/// Runs numberEvents steps and waits waitingTime after each step, including the last. Bolts
	/// fire only on certain step indices, and shorter waits fire fewer bolts. Example: waitingTime
	/// 0.3 fires at steps 4, 6 and 7, about 1.2, 1.8 and 2.1 seconds in. When numberEvents is below
	/// 5, no bolt fires for any waitingTime.
	/// </summary>
	IEnumerator TriggerSimulationEvents(int numberEvents, float waitingTime) {
		Lightning sorcererLightning = sorcerer.GetComponent<Lightning>();

		for(int i = 0; i < numberEvents; i++) {
			if (waitingTime <= 0.25f) {
				if (i == 5 || i == 7) {
					// Only the sound depends on soundActive; the bolt is drawn either way.
					if (soundActive) {
						soundLogic.PlayLightningSound ();
					}

					sorcererLightning.DrawRandomBolt (0.05f);
				}
			} else if (waitingTime <= 0.35f) {
				if (i == 4 || i == 6 || i == 7) {
					if (soundActive) {
						soundLogic.PlayLightningSound ();
					}

					sorcererLightning.DrawRandomBolt (0.05f);
				}
			} else if (waitingTime <= 0.45f) {
				if (i == 4 || i == 6 || i == 7 || i == 8) {
					if (soundActive) {
						soundLogic.PlayLightningSound ();
					}

					sorcererLightning.DrawRandomBolt (0.05f);
				}
			} else if (i > 3 && i < 9) {
				if (soundActive) {
					soundLogic.PlayLightningSound ();
				}

				sorcererLightning.DrawRandomBolt (0.05f);
			}

			yield return new WaitForSeconds (waitingTime);
		}
	}

	/// <summary>
	/// Any action other than 1 or 2 does nothing.
	/// </summary>
	void DoAfterZoomingIn(int action) {
		//1 = stage border highlighting
		//2 = simulation launch

		switch(action) {
		case 1:
			InitialStageBorderHighlighting ();
			break;
		case 2:
			playButton.StartSimulation ();
			break;
		}
	}
}
