/*
 * Handles chapter-level state: placing the camera at each chapter's start, switching, resetting
 * and rebuilding chapters, per-chapter points and stage offsets, danger codes, countdown lengths,
 * stage-border highlighting and a tutorial block set. SwitchChapter is the main path. It can store
 * the live scene's blocks through WorldDataHandler. It then either rebuilds a reached chapter with
 * BuildChapter or clears the scene and places new items, and finally recomputes borders, danger
 * display and info display. Most methods read and write the shared
 * WorldDataHandler.worldDataHandler singleton together with this partial class's fields, so
 * currentChapter and currentStage must be set before the methods that read them run. Game mode 2
 * gets code 0 from the danger table, no border highlighting, no tutorial castle and its own
 * countdown time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public partial class TimerLogic : MonoBehaviour {

	/// <summary>
	/// Picks a fixed camera position from the current world and chapter, then moves the main
	/// orthographic camera there at size 80 and zeroes the fade alpha. In world 1 every chapter
	/// except 2 lands at x -2. Height is 80 above currentBottomCameraBorder unless a world 2
	/// chapter sets an absolute height. Worlds other than 1 and 2 leave both offsets at zero, which
	/// puts the camera at the origin.
	/// </summary>
	public void RepositionCamera() {
		// Both offsets stay 0 unless one of the world branches below assigns them.
		float cameraOffsetX = 0.0f;
		float cameraOffsetY = 0.0f;
		
		// calculate offset for chapter camera positions on the first world

		if (WorldDataHandler.worldDataHandler.currentWorld == 1) {
			// Example: in world 1, chapter 2 with the default bottom border of -43 puts the camera
			// at (-78, 37).
			switch(WorldDataHandler.worldDataHandler.currentChapter) {
				case 1:
				cameraOffsetX = -2.0f;
				cameraOffsetY = currentBottomCameraBorder + 80.0f;

				break;

				case 2:
				cameraOffsetX = -78.0f;
				cameraOffsetY = currentBottomCameraBorder + 80.0f;

				break;

				case 3:
				cameraOffsetX = -2.0f;
				cameraOffsetY = currentBottomCameraBorder + 80.0f;

				break;

				case 4:
				cameraOffsetX = -2.0f;
				cameraOffsetY = currentBottomCameraBorder + 80.0f;

				break;

				case 5:
				cameraOffsetX = -2.0f;
				cameraOffsetY = currentBottomCameraBorder + 80.0f;

				break;

				case 6:
				cameraOffsetX = -2.0f;
				cameraOffsetY = currentBottomCameraBorder + 80.0f;

				break;

				default:
				cameraOffsetX = -2.0f;
				cameraOffsetY = currentBottomCameraBorder + 80.0f;

				break;
			}
		}

		// calculate offset for chapter camera positions on the second world

		else if (WorldDataHandler.worldDataHandler.currentWorld == 2) {
			switch(WorldDataHandler.worldDataHandler.currentChapter) {
				case 1:

				cameraOffsetX = -236.0f;
				cameraOffsetY = currentBottomCameraBorder + 80.0f;

				break;

				// World 2 chapters 2, 3, 5 and 6 use absolute heights, so a change to
				// currentBottomCameraBorder does not move the camera for them.
				case 2:

				cameraOffsetX = -191.0f;
				cameraOffsetY = 401.0f;

				break;

				case 3:

				cameraOffsetX = -236.0f;
				cameraOffsetY = 848.0f;

				break;

				case 4:

				cameraOffsetX = -22.0f;
				cameraOffsetY = currentBottomCameraBorder + 80.0f;

				break;

				case 5:

				cameraOffsetX = -222.0f;
				cameraOffsetY = 1609.0f;

				break;

				case 6:

				cameraOffsetX = -143.0f;
				cameraOffsetY = 1947.0f;

				break;

				default:

				cameraOffsetX = -236.0f;
				cameraOffsetY = currentBottomCameraBorder + 80.0f;

				break;
			}
		}
		
		// adjust camera object
		
		Camera.main.transform.position = new Vector3(cameraOffsetX, cameraOffsetY, -10.0f);
		// The size is reset to 80 on every call, so any zoom the player had before is discarded.
		Camera.main.orthographicSize = 80.0f;
		// Both alpha values are zeroed before FadeAllFadingObjects runs, so sprites and text fade
		// from the same starting value.
		alphaValue = 0.0f;
		textAlphaValue = alphaValue;
		FadeAllFadingObjects();
	}

	/// <summary>
	/// Moves play to newChapter. With saveChapter, the live blocks are gathered and stored under
	/// the chapter being left before currentChapter changes. With loadChapter and a chapter already
	/// reached, the stored layout is rebuilt; otherwise the scene is cleared and new bonus items
	/// are placed. chapterSwitchSignal records which path ran.
	/// </summary>
	public void SwitchChapter(int newChapter, bool loadChapter, bool saveChapter) {

		WorldDataHandler.worldDataHandler.constructionDelayed = false;
		inGameMenuLogic.chapterHeadlineDisplay.SetActive(true);
		inGameMenuLogic.chapterHeadlineDisplay.GetComponent<HeadlineDisplay>().ShowChapterHeadlines(newChapter);


		// hide the master menu if visible

		if(masterMenuButton.mainMenuDisplayed) {
			masterMenuButton.HandleMasterMenu(false);
			masterMenuButton.refreshChildMenus = true;
		}

		// save current chapter if needed

		if(saveChapter) {
			// The lists are emptied before refilling so blocks from an earlier save are not stored
			// twice. Fixed and active blocks share one list, and old and new decorations share the
			// other.
			WorldDataHandler.worldDataHandler.completeBuildingBlockList.Clear();
			WorldDataHandler.worldDataHandler.completeDecorationBlockList.Clear();
			WorldDataHandler.worldDataHandler.completeBuildingBlockList.AddRange(GameObject.FindGameObjectsWithTag("Fixed Building Block"));
			WorldDataHandler.worldDataHandler.completeBuildingBlockList.AddRange(GameObject.FindGameObjectsWithTag("Active Building Block"));
			WorldDataHandler.worldDataHandler.completeDecorationBlockList.AddRange(GameObject.FindGameObjectsWithTag("Old Decoration Block"));
			WorldDataHandler.worldDataHandler.completeDecorationBlockList.AddRange(GameObject.FindGameObjectsWithTag("New Decoration Block"));
			// This must run before currentChapter is overwritten below, because it stores the data
			// under the old chapter number.
			WorldDataHandler.worldDataHandler.StoreChapterInformation(WorldDataHandler.worldDataHandler.currentChapter);
		}

		// set new current chapter

		WorldDataHandler.worldDataHandler.currentChapter = newChapter;

		// either load the chapter configuration or build it from scratch

		if(loadChapter && newChapter <= WorldDataHandler.worldDataHandler.reachedChapter) {

			// build chapter

			BuildChapter(newChapter);
			// Signal 2 marks a rebuilt chapter and the else branch sets 1. The load test reads
			// reachedChapter before it is raised further down, so a first visit to a chapter
			// always takes the fresh-start path, even when loadChapter is true.
			chapterSwitchSignal = 2;
		}
		else {

			// clear the scene and reset collected stars and items

			WorldDataHandler.worldDataHandler.ClearScene();
			// The collected currency and item counters start again from zero for the fresh
			// chapter.
			currencyCount = 0;
			specialItemsCount = 0;
			inGameMenuLogic.collectedEnergyItemsCount = 0;
			inGameMenuLogic.collectedBonusItemsCount = 0;

			// distribute new special items

			if(WorldDataHandler.worldDataHandler.currentChapter < 6) {
				// Chapter 6 and above get no bonus items. The distribution uses currentStage,
				// which this method leaves unchanged.
				DistributeBonusItems(WorldDataHandler.worldDataHandler.currentStage, false);
			}
			chapterSwitchSignal = 1;
		}



		// distribute building blocks

		DistributeBuildingBlocks(0);

		// check if the new chapter contains new unreachable territory

		if(newChapter > WorldDataHandler.worldDataHandler.reachedChapter) {
			// reachedChapter is raised only after the load decision above and never lowered, so
			// switching back to an earlier chapter keeps the highest chapter reached.
			WorldDataHandler.worldDataHandler.reachedChapter = newChapter;
		}

		// set borders based on displayed chapter

		SetChapterBorders(newChapter);

		// adjust world top camera border if needed

		if(currentTopCameraBorder > WorldDataHandler.worldDataHandler.worldTopCameraBorder) {
			// worldTopCameraBorder only grows here; it keeps the highest top border seen across
			// chapter switches.
			WorldDataHandler.worldDataHandler.worldTopCameraBorder = currentTopCameraBorder;
		}
		// This starts as a coroutine, so the zoom plays over later frames while the rest of this
		// method finishes at once.
		StartCoroutine(ZoomOutToSize(photoStartFadeSize - 1.0f, 0.015f, false));

		// adjust stage border height

		CalculateCurrentTopCameraBorder(stageBorder.transform.position.y);

		// set level danger code and display accordingly

		if((newChapter * levelsPerChapter) >= WorldDataHandler.worldDataHandler.currentStage || WorldDataHandler.worldDataHandler.currentStage > 100) {
			// Example, if levelsPerChapter were 20: chapter 2 with currentStage 35 gives 40 >= 35,
			// so the stage's own danger code is shown. Chapter 1 with the same stage gives 20 <
			// 35, so -1 is passed, which matches no entry and hides the display in worlds 1 and 2.
			// Stages above 100 always use their own number.
			SetLevelDangerCodeAndDisplay(WorldDataHandler.worldDataHandler.currentStage);
		}
		else {
			SetLevelDangerCodeAndDisplay(-1);
		}

		Camera.main.gameObject.GetComponent<TouchReadyCamera>().CheckFinalBackgroundElements();



		// handle stage border status (activate or deactivate values)

		HandleStageBorderStatus(true);

		// update the infoDisplay data

		UpdateInfoDisplay();

		// make the photo load box blink to indicate new opportunities

		if(WorldDataHandler.worldDataHandler.reachedChapter > 1 && !masterPhotoLoadButton.photoLoadMenuOpen) {
			// The photo load button is tinted only after a second chapter has been reached and
			// only while its menu is closed.
			masterPhotoLoadButton.gameObject.GetComponent<GUITexture>().color = masterPhotoLoadButton.highlightColor;
		}

	}

	/// <summary>
	/// Restarts a chapter from its first stage. It clears the scene, moves currentStage to the
	/// chapter's first stage and resets undo and active-button state. It removes the chapter's
	/// points from worldPoints, redistributes items, and then restores the camera and menu. Item
	/// distribution and the headline read currentChapter rather than the chapter argument, so the
	/// two should match.
	/// </summary>
	public void ResetChapter(int chapter) {

		// hide the master menu if visible

		if(masterMenuButton.mainMenuDisplayed) {
			masterMenuButton.HandleMasterMenu(false);
			masterMenuButton.refreshChildMenus = true;
		}

		WorldDataHandler.worldDataHandler.ClearScene();
		// Example, if levelsPerChapter were 20: chapter 3 gives stage 1 + 40 = 41. A chapter
		// outside 1 to 6 gets offset 0 and therefore stage 1.
		WorldDataHandler.worldDataHandler.currentStage = 1 + GetChapterOffset(chapter);

		// adjust stage border position

		HandleStageBorderPosition(WorldDataHandler.worldDataHandler.currentStage, false);

		// deactivate the the minimal height indicator if needed

		if(minimalHeightBorder.activeSelf) {
			DeactivateMinimalHeightBorder();
		}

		// reset undo sequences

		gameObject.GetComponent<ObjectCreationLogic>().ResetUndoSequence();

		// reset mass damage button

		gameObject.GetComponent<ObjectCreationLogic>().ResetActiveButton();

		// reset chapter points

		WorldDataHandler.worldDataHandler.worldPoints -= GetChapterPoints(chapter);
		// Zeroing has to follow the subtraction above, which reads the old value. Swapping the two
		// lines would subtract 0 and leave the chapter's points in worldPoints.
		SetChapterPoints(chapter, 0);

		// reset collected stars and items

		currencyCount = 0;
		specialItemsCount = 0;
		inGameMenuLogic.collectedEnergyItemsCount = 0;
		inGameMenuLogic.collectedBonusItemsCount = 0;

		// distribute new special items

		if(WorldDataHandler.worldDataHandler.currentChapter < 6) {
			DistributeBonusItems(WorldDataHandler.worldDataHandler.currentStage, false);
		}

		// distribute building blocks

		DistributeBuildingBlocks(0);

		// The headline is skipped while the danger screen is active, so the two are not shown
		// together.
		if(!inGameMenuLogic.dangerScreen.activeSelf) {
			inGameMenuLogic.chapterHeadlineDisplay.SetActive(true);
			inGameMenuLogic.chapterHeadlineDisplay.GetComponent<HeadlineDisplay>().ShowChapterHeadlines(WorldDataHandler.worldDataHandler.currentChapter);
		}
		// set level danger code and display accordingly

		SetLevelDangerCodeAndDisplay(WorldDataHandler.worldDataHandler.currentStage);		

		// update the stage border status

		HandleStageBorderStatus(true);

		// update the infoDisplay data

		UpdateInfoDisplay();

		// The camera is moved only after the stage, border and items are set. RepositionCamera
		// also zeroes the fade alpha.
		RepositionCamera();

		// if the player is on the first level, highlight the stage border

		if(WorldDataHandler.worldDataHandler.currentWorld == 1 && WorldDataHandler.worldDataHandler.currentChapter == 1) {
			InitialStageBorderHighlighting();
		}

		// hide video tips button if needed

		videoTipsButton.HandleButton(false);

		// fully refresh the menu

		masterMenuButton.refreshChildMenus = true;
		// The refresh flag is set first, so the menu opens with it already on.
		masterMenuButton.OpenMenuImmediately(true);

	}

	/// <summary>
	/// Prepares an empty, halted scene, then has WorldDataHandler load the stored layout for
	/// chapter. The spawning and destruction flags on ObjectCreationLogic are switched on and the
	/// game is stopped before loading. The menu stays open only while the basic tutorial runs on
	/// stage 2 or below.
	/// </summary>
	public void BuildChapter(int chapter) {

		WorldDataHandler.worldDataHandler.ClearScene();

		// reset collected stars and items

		currencyCount = 0;
		specialItemsCount = 0;
		inGameMenuLogic.collectedEnergyItemsCount = 0;
		inGameMenuLogic.collectedBonusItemsCount = 0;

		// deactivate the the minimal height indicator if needed

		if(minimalHeightBorder.activeSelf) {
			DeactivateMinimalHeightBorder();
		}

		// reset undo sequences

		gameObject.GetComponent<ObjectCreationLogic>().ResetUndoSequence();

		// reset mass damage button

		gameObject.GetComponent<ObjectCreationLogic>().ResetActiveButton();

		// halt the game and activate block spawning

		gameObject.GetComponent<ObjectCreationLogic>().blockSpawning = true;
		gameObject.GetComponent<ObjectCreationLogic>().blockDestruction = true;
		StopGame();

		// close the menu

		if(WorldDataHandler.worldDataHandler.currentStage > 2 || !runBasicTutorial) {
			masterMenuButton.CloseMenuImmediately();
		}

		// load chapter from local storage

		WorldDataHandler.worldDataHandler.LoadChapterInformation(chapter, false);

	}

	/// <summary>
	/// Restores the default border values, then derives the current top border from the stage
	/// border's height. It copies both borders into the temp fields and into worldTopCameraBorder.
	/// Unlike SwitchChapter, this overwrites worldTopCameraBorder even when the new value is lower.
	/// </summary>
	public void ResetCameraBorders() {
		currentBottomCameraBorder = -43.0f;
		chapterTopCameraBorder = 254.0f;
		topCameraBorderOffset = 117.0f;
		CalculateCurrentTopCameraBorder(stageBorder.transform.position.y);
		// The temp copies are taken after the top border has been recalculated, so they hold the
		// new values.
		tempBottomCameraBorder = currentBottomCameraBorder;
		tempTopCameraBorder = currentTopCameraBorder;
		WorldDataHandler.worldDataHandler.worldTopCameraBorder = currentTopCameraBorder;
	}

	/// <summary>
	/// Returns how many stages come before the chapter's first stage: (chapter - 1) *
	/// levelsPerChapter for chapters 1 to 6. Any other value, including 0, negatives and 7 or more,
	/// returns 0.
	/// </summary>
	public int GetChapterOffset(int chapter) {
		int chapterOffset = 0;

		switch(chapter) {
			case 1:

			chapterOffset = 0;
			break;
			
			case 2:
			
			chapterOffset = levelsPerChapter;
			break;
			
			case 3:
			
			chapterOffset = levelsPerChapter * 2;
			break;
			
			case 4:
			
			chapterOffset = levelsPerChapter * 3;
			break;
			
			case 5:
			
			chapterOffset = levelsPerChapter * 4;
			break;
			
			case 6:
			
			chapterOffset = levelsPerChapter * 5;
			break;
			
			default:
			
			chapterOffset = 0;
			break;
		}

		return chapterOffset;
	}

	/// <summary>
	/// Maps a chapter number to its chapterNPoints field on WorldDataHandler. Any value outside 1
	/// to 6 reads chapter 1's points, matching the fallback in SetChapterPoints.
	/// </summary>
	public int GetChapterPoints(int chapter) {
		int chapterPoints = 0;

		switch(chapter) {
			case 1:

            chapterPoints = WorldDataHandler.worldDataHandler.chapter1Points;
            break;
			
			case 2:
			
            chapterPoints = WorldDataHandler.worldDataHandler.chapter2Points;
            break;
			
			case 3:
			
            chapterPoints = WorldDataHandler.worldDataHandler.chapter3Points;
            break;
			
			case 4:
			
            chapterPoints = WorldDataHandler.worldDataHandler.chapter4Points;
            break;
			
			case 5:
			
            chapterPoints = WorldDataHandler.worldDataHandler.chapter5Points;
            break;
			
			case 6:
			
            chapterPoints = WorldDataHandler.worldDataHandler.chapter6Points;
            break;
			
			default:
			
            chapterPoints = WorldDataHandler.worldDataHandler.chapter1Points;
            break;
		}

		return chapterPoints;
	}

	/// <summary>
	/// Writes the same fields that GetChapterPoints reads. An out-of-range chapter overwrites
	/// chapter 1's points.
	/// </summary>
	public void SetChapterPoints(int chapter, int points) {

		switch(chapter) {
			case 1:

            WorldDataHandler.worldDataHandler.chapter1Points = points;
            break;
			
			case 2:
			
            WorldDataHandler.worldDataHandler.chapter2Points = points;
            break;
			
			case 3:
			
            WorldDataHandler.worldDataHandler.chapter3Points = points;
            break;
			
			case 4:
			
            WorldDataHandler.worldDataHandler.chapter4Points = points;
            break;
			
			case 5:
			
            WorldDataHandler.worldDataHandler.chapter5Points = points;
            break;
			
			case 6:
			
            WorldDataHandler.worldDataHandler.chapter6Points = points;
            break;
			
			default:
			
            WorldDataHandler.worldDataHandler.chapter1Points = points;
            break;
		}
		
	}

	/// <summary>
	/// Sets levelDangerCode from a fixed table of stages per world. When the code is nonzero,
	/// dangerDisplay is shown with that code's texture; code 0 hides it. Game mode 2 always gets 0.
	/// In worlds other than 1 and 2 neither the code nor the display is touched, so the previous
	/// state remains.
	/// </summary>
	public void SetLevelDangerCodeAndDisplay(int level) {

		if(ConsistentDataHandler.consistentDataHandler.gameMode == 2) {
			levelDangerCode = 0;
			dangerDisplay.gameObject.SetActive(false);
		}
		else if(WorldDataHandler.worldDataHandler.currentWorld == 1) {
			// World 1 examples: stage 27 is within 26 to 30 and gets code 1, stage 42 gets 2,
			// stage 85 gets 3, and stage 101 or -1 gets 0.
			if(level == 21 || level == 22 || (level >= 26 && level <= 30)) {
				levelDangerCode = 1;
				dangerDisplay.gameObject.SetActive(true);
				dangerDisplay.SetNewTexture(levelDangerCode);
			}
			else if(level == 42 || level == 46 || level == 47 || level == 52 || level == 53 || level == 54 || level == 56 || level == 57 || level == 58) {
				levelDangerCode = 2;
				dangerDisplay.gameObject.SetActive(true);
				dangerDisplay.SetNewTexture(levelDangerCode);
			}
			else if(level > 80 && level <= 100) {
				levelDangerCode = 3;
				dangerDisplay.gameObject.SetActive(true);
				dangerDisplay.SetNewTexture(levelDangerCode);
			}
			else {
				levelDangerCode = 0;
				dangerDisplay.gameObject.SetActive(false);
			}
		}
		else if(WorldDataHandler.worldDataHandler.currentWorld == 2) {
			// The world 2 ranges do not overlap, so each stage gets exactly one code. For example,
			// stage 25 gets 4, stage 44 gets 1 and stage 96 gets 5.
			if(level > 20 && level <= 33) {
				levelDangerCode = 4;
				dangerDisplay.gameObject.SetActive(true);
				dangerDisplay.SetNewTexture(levelDangerCode);
			}
			else if((level >= 42 && level <= 45) || level == 47 || level == 48 || level == 57 || level == 58) {
				levelDangerCode = 1;
				dangerDisplay.gameObject.SetActive(true);
				dangerDisplay.SetNewTexture(levelDangerCode);
			}
			else if(level == 86 || level == 88 || level == 89 || level == 92 || level == 95 || level == 96 || level == 97) {
				levelDangerCode = 5;
				dangerDisplay.gameObject.SetActive(true);
				dangerDisplay.SetNewTexture(levelDangerCode);
			}
			else {
				levelDangerCode = 0;
				dangerDisplay.gameObject.SetActive(false);
			}		
		}
		
	}

	/// <summary>
	/// Chooses counterTime from the world, chapter, stage and tutorial flag, starting from a
	/// default of 5. In game mode 2, creativeModeCounterTime replaces it. The value is then pushed
	/// to the countdown value, its text and simulationTimeLeft.
	/// </summary>
	public void UpdateCountdownDuration() {
		counterTime = 5.0f;

		//countdown time chapter 1
		if(WorldDataHandler.worldDataHandler.currentWorld == 1) {
			// Chapters not listed in this world 1 table, such as 6, keep the default of 5.
			if(WorldDataHandler.worldDataHandler.currentChapter == 1) {

				// While runBasicTutorial is set, world 1 chapter 1 uses 4 on stage 1 and 3 on
				// every other stage, ignoring the stage table below.
				if(runBasicTutorial) {
					if(WorldDataHandler.worldDataHandler.currentStage == 1) {
						counterTime = 4.0f;
					}
					else {
						counterTime = 3.0f;
					}
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 1) {
					counterTime = 5.0f;
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 2) {
					counterTime = 3.0f;
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 3) {
					counterTime = 1.0f;
				}
				else if(WorldDataHandler.worldDataHandler.currentStage <= 4) {
					counterTime = 1.0f;
				}
				else {
					// Outside the tutorial, any stage above 4 in world 1 chapter 1 gets 2.
					counterTime = 2.0f;
				}
			}

			//countdown time chapter 2
			else if(WorldDataHandler.worldDataHandler.currentChapter == 2) {
				counterTime = 2.0f;
			}

			//countdown time chapter 3
			else if(WorldDataHandler.worldDataHandler.currentChapter == 3) {
				counterTime = 3.0f;
			}

			//countdown time chapter 4
			else if(WorldDataHandler.worldDataHandler.currentChapter == 4) {
				counterTime = 3.0f;
			}

			//countdown time chapter 5
			else if(WorldDataHandler.worldDataHandler.currentChapter == 5) {
				counterTime = 4.0f;
			}

		}
		else if(WorldDataHandler.worldDataHandler.currentWorld >= 2) {

			//countdown time world 2 chapter 1
				if(WorldDataHandler.worldDataHandler.currentChapter == 1) {
					// World 2 and every higher world share this table. Chapter 1 uses 1 up to
					// stage 4 and 2 afterwards, and unlisted chapters keep 5.
					if(WorldDataHandler.worldDataHandler.currentStage <= 4) {
						counterTime = 1.0f;
					}
					else {
						counterTime = 2.0f;
					}
				}

				//countdown time world 2 chapter 2
				else if(WorldDataHandler.worldDataHandler.currentChapter == 2) {
					counterTime = 3.0f;
				}

				//countdown time world 2 chapter 3
				else if(WorldDataHandler.worldDataHandler.currentChapter == 3) {
					counterTime = 2.0f;
				}

				//countdown time world 2 chapter 4
				else if(WorldDataHandler.worldDataHandler.currentChapter == 4) {
					counterTime = 3.0f;
				}

				//countdown time world 2 chapter 5
				else if(WorldDataHandler.worldDataHandler.currentChapter == 5) {
					counterTime = 4.0f;
				}
		}

		// check for player gameMode

		if(ConsistentDataHandler.consistentDataHandler.gameMode == 2) {
			counterTime = creativeModeCounterTime;
		}

		// set the numbers accordingly, take the minimum simulation time into account
		
		currentCountdownValue = (int) counterTime;
		// Example: 2.0 shows "2" and sets currentCountdownValue to 2. A fractional mode-2 value
		// such as 2.6 is truncated to 2 by the cast above, but the "0" format rounds the text to
		// "3".
		countdown.GetComponent<GUIText>().text = counterTime.ToString("0");
		// simulationTimeLeft never falls below minSimulationTime. If minSimulationTime were 3 and
		// counterTime 1, it becomes 3 while the countdown still shows 1.
		simulationTimeLeft = (counterTime >= minSimulationTime) ? counterTime : minSimulationTime;
	}

	/// <summary>
	/// Applies the same enabled state to every Text in stageBorderTexts; an empty list changes
	/// nothing.
	/// </summary>
	public void ToggleStageBorderText(bool activate) {
		if(activate) {
			foreach(Text currentText in stageBorderTexts) {
				currentText.enabled = true;
			}
		}
		else {
			foreach(Text currentText in stageBorderTexts) {
				currentText.enabled = false;
			}
		}
	}

	/// <summary>
	/// Returns true when starting play must be refused, and shows the reason. In game mode 1 it
	/// first looks for a menu button tagged Needed that still has blocks left, reopens the menu and
	/// blinks that button red. Next, if the stage border's triggerCounter is 0, it may pan to the
	/// border, blinks it red and refuses. In every other game mode the result is false.
	/// </summary>
	public bool PlayButtonBlocked() {

		// if not playing the game, only allow to proceed if the special items requirement is met

		if(ConsistentDataHandler.consistentDataHandler.gameMode == 1) {
			List<AdvancedBuildingBlockButton> buttonList = gameObject.GetComponent<ObjectCreationLogic>().buttonList;
			foreach(AdvancedBuildingBlockButton currentButton in buttonList) {
				// The first matching button ends the search, so any later unfinished buttons are
				// not highlighted on this call.
				if(currentButton.inMenu && currentButton.tag.Contains("Needed") && currentButton.blocksLeft > 0) {
					menuButton.RefreshMenu(true);
					menuButton.CloseMenuImmediately();
					menuButton.RefreshMenuValues(0);
					menuButton.OpenMenuImmediately();
					currentButton.transform.GetComponent<BlinkingObject>().StopBlinking();
					// Any running blink is stopped first, then the GUITexture on child 1 of the
					// button blinks in half-transparent red.
					currentButton.transform.GetComponent<BlinkingObject>().BlinkGUITexture(currentButton.transform.GetChild(1).GetComponent<GUITexture>(), new Color(1.0f, 0.0f, 0.0f, 0.5f), false, 5, false, 20);
					return true;
				}
			}
		}


		// only allow to proceed if it's not the initial border

		if(stageBorder.GetComponent<StageBorder>().triggerCounter == 0 && ConsistentDataHandler.consistentDataHandler.gameMode == 1) {
			// The pan happens only after stage 1 and not on a chapter's first stage. If
			// levelsPerChapter were 20, stage 21 gives 21 % 20 == 1 and the camera stays put,
			// while stage 22 pans.
			if(WorldDataHandler.worldDataHandler.currentStage > 1 && WorldDataHandler.worldDataHandler.currentStage % levelsPerChapter != 1) {
				StartCoroutine(MoveToPosition(new Vector3(Camera.main.transform.position.x, stageBorder.transform.position.y, Camera.main.transform.position.z), 0.015f, false));
			}

			// blink border with red color to show player that he has to add and remove some objects
			
			if(!(WorldDataHandler.worldDataHandler.currentWorld == 1 && WorldDataHandler.worldDataHandler.currentStage == 1)) {
				// The blink is skipped on world 1 stage 1, where ResetChapter may already have
				// started the initial highlighting. Play is refused there all the same. The
				// targets are the border sprite, child 0's sprite and the Text under child 2.
				stageBorder.transform.GetComponent<BlinkingObject>().BlinkSprite(stageBorder.transform.GetComponent<SpriteRenderer>(), Color.red, false, 5, false, 20);
				stageBorder.transform.GetChild(0).GetComponent<BlinkingObject>().BlinkSprite(stageBorder.transform.GetChild(0).GetComponent<SpriteRenderer>(), new Color(1.0f, 0.0f, 0.0f, 0.5f), false, 5, false, 20);
				stageBorder.transform.GetChild(2).GetComponent<BlinkingObject>().BlinkText(stageBorder.transform.GetChild(2).GetChild(0).GetComponent<Text>(), Color.red, true, 5, false, 20);
			}
			return true;
		}
		else {
			return false;
		}
	}

	/// <summary>
	/// Starts the yellow-green blink on the border sprite, child 0, the Text under child 2 and the
	/// three sprites under child 3, activating child 3 first. borderHighlighted keeps the blink
	/// from starting twice and tells StopInitialStageBorderHighlighting there is something to undo.
	/// </summary>
	public void InitialStageBorderHighlighting() {

		if(ConsistentDataHandler.consistentDataHandler.gameMode != 2 && !borderHighlighted) {
			borderHighlighted = true;
			stageBorder.transform.GetComponent<BlinkingObject>().BlinkSprite(stageBorder.transform.GetComponent<SpriteRenderer>(), new Color(0.8f, 1.0f, 0.0f, 1.0f), false, -1, false, 100);
			stageBorder.transform.GetChild(0).GetComponent<BlinkingObject>().BlinkSprite(stageBorder.transform.GetChild(0).GetComponent<SpriteRenderer>(), new Color(0.4f, 0.5f, 0.0f, 0.5f), true, -1, false, 100);
			stageBorder.transform.GetChild(2).GetComponent<BlinkingObject>().BlinkText(stageBorder.transform.GetChild(2).GetChild(0).GetComponent<Text>(), new Color(0.8f, 1.0f, 0.0f, 1.0f), true, -1, false, 100);
			stageBorder.transform.GetChild(3).gameObject.SetActive(true);
			stageBorder.transform.GetChild(3).GetChild(0).GetComponent<BlinkingObject>().BlinkSprite(stageBorder.transform.GetChild(3).GetChild(0).GetComponent<SpriteRenderer>(), new Color(0.8f, 1.0f, 0.0f, 0.5f), false, -1, false, 100);
			stageBorder.transform.GetChild(3).GetChild(1).GetComponent<BlinkingObject>().BlinkSprite(stageBorder.transform.GetChild(3).GetChild(1).GetComponent<SpriteRenderer>(), new Color(0.8f, 1.0f, 0.0f, 0.5f), false, -1, false, 100);
			stageBorder.transform.GetChild(3).GetChild(2).GetComponent<BlinkingObject>().BlinkSprite(stageBorder.transform.GetChild(3).GetChild(2).GetComponent<SpriteRenderer>(), new Color(0.8f, 1.0f, 0.0f, 0.5f), false, -1, false, 100);
		}
	}

	/// <summary>
	/// Acts only while borderHighlighted is set. It stops the same six blinks the highlighting
	/// started, hides child 3 and clears the flag so highlighting can be started again.
	/// </summary>
	public void StopInitialStageBorderHighlighting() {
		if(ConsistentDataHandler.consistentDataHandler.gameMode != 2 && borderHighlighted) {
			stageBorder.transform.GetComponent<BlinkingObject>().StopBlinking();
			stageBorder.transform.GetChild(0).GetComponent<BlinkingObject>().StopBlinking();
			stageBorder.transform.GetChild(2).GetComponent<BlinkingObject>().StopBlinking();
			
			// deactivate the arrows

			stageBorder.transform.GetChild(3).GetChild(0).GetComponent<BlinkingObject>().StopBlinking();
			stageBorder.transform.GetChild(3).GetChild(1).GetComponent<BlinkingObject>().StopBlinking();
			stageBorder.transform.GetChild(3).GetChild(2).GetComponent<BlinkingObject>().StopBlinking();
			stageBorder.transform.GetChild(3).gameObject.SetActive(false);
			borderHighlighted = false;
		}
	}

	/// <summary>
	/// In world 1 and game mode 1, spawns eleven blocks at hard-coded positions, each made
	/// indestructible by the player and added to tutorialCastleBlocks for ActivateTutorialCastle to
	/// release later. Each group's prefab is chosen by setting activeBlockPrefab before SpawnBlock.
	/// The quadratic and half prefabs come from the buttons with those names, and otherwise the
	/// reference prefab is used.
	/// </summary>
	public void BuildTutorialCastle() {
		if(WorldDataHandler.worldDataHandler.currentWorld == 1 && ConsistentDataHandler.consistentDataHandler.gameMode == 1) {
			ObjectCreationLogic objectCreationLogic = gameObject.GetComponent<ObjectCreationLogic>();
			List<AdvancedBuildingBlockButton> buttonList = gameObject.GetComponent<ObjectCreationLogic>().buttonList;
			Transform quadraticBlockPrefab = objectCreationLogic.referenceBlockPrefab;
			Transform rectangularBlockPrefab = objectCreationLogic.referenceBlockPrefab;
			Transform halfBlockPrefab = objectCreationLogic.referenceBlockPrefab;
			objectCreationLogic.ResetActiveButton();
			foreach(AdvancedBuildingBlockButton currentButton in buttonList) {
				if(currentButton.name.Equals("Quadratic Block Button")) {
					quadraticBlockPrefab = currentButton.GetComponent<AdvancedBuildingBlockButton>().blockPrefab;
				}
				else if(currentButton.name.Equals("Half Block Button")) {
					halfBlockPrefab = currentButton.GetComponent<AdvancedBuildingBlockButton>().blockPrefab;
				}
			}

			// setup initial quadratic blocks

			objectCreationLogic.activeBlockPrefab = quadraticBlockPrefab;

			GameObject tutorialBlock = objectCreationLogic.SpawnBlock(new Vector3(-3.8128f, 10.9818f, 0.0f), false);
			tutorialBlock.GetComponent<BasicBuildingBlock>().MakeIndestructibleByPlayer();
			tutorialCastleBlocks.Add(tutorialBlock);

			// setup additional rectangular blocks

			objectCreationLogic.activeBlockPrefab = rectangularBlockPrefab;

			tutorialBlock = objectCreationLogic.SpawnBlock(new Vector3(-4.6602f, 12.0633f, 0.0f), false);
			tutorialBlock.GetComponent<BasicBuildingBlock>().MakeIndestructibleByPlayer();
			tutorialCastleBlocks.Add(tutorialBlock);

			tutorialBlock = objectCreationLogic.SpawnBlock(new Vector3(-5.5075f, 12.6066f, 0.0f), false);
			tutorialBlock.GetComponent<BasicBuildingBlock>().MakeIndestructibleByPlayer();
			tutorialCastleBlocks.Add(tutorialBlock);

			tutorialBlock = objectCreationLogic.SpawnBlock(new Vector3(-6.3548f, 13.1486f, 0.0f), false);
			tutorialBlock.GetComponent<BasicBuildingBlock>().MakeIndestructibleByPlayer();
			tutorialCastleBlocks.Add(tutorialBlock);

			tutorialBlock = objectCreationLogic.SpawnBlock(new Vector3(-3.8129f, 12.6081f, 0.0f), false);
			tutorialBlock.GetComponent<BasicBuildingBlock>().MakeIndestructibleByPlayer();
			tutorialCastleBlocks.Add(tutorialBlock);

			tutorialBlock = objectCreationLogic.SpawnBlock(new Vector3(-4.6602f, 13.1516f, 0.0f), false);
			tutorialBlock.GetComponent<BasicBuildingBlock>().MakeIndestructibleByPlayer();
			tutorialCastleBlocks.Add(tutorialBlock);

			// setup additional half blocks

			objectCreationLogic.activeBlockPrefab = halfBlockPrefab;

			tutorialBlock = objectCreationLogic.SpawnBlock(new Vector3(-3.3896f, 12.0655f, 0.0f), false);
			tutorialBlock.GetComponent<BasicBuildingBlock>().MakeIndestructibleByPlayer();
			tutorialCastleBlocks.Add(tutorialBlock);

			tutorialBlock = objectCreationLogic.SpawnBlock(new Vector3(-3.3896f, 13.1508f, 0.0f), false);
			tutorialBlock.GetComponent<BasicBuildingBlock>().MakeIndestructibleByPlayer();
			tutorialCastleBlocks.Add(tutorialBlock);

			tutorialBlock = objectCreationLogic.SpawnBlock(new Vector3(-3.3896f, 13.6937f, 0.0f), false);
			tutorialBlock.GetComponent<BasicBuildingBlock>().MakeIndestructibleByPlayer();
			tutorialCastleBlocks.Add(tutorialBlock);

			tutorialBlock = objectCreationLogic.SpawnBlock(new Vector3(-5.0842f, 13.6946f, 0.0f), false);
			tutorialBlock.GetComponent<BasicBuildingBlock>().MakeIndestructibleByPlayer();
			tutorialCastleBlocks.Add(tutorialBlock);

			tutorialBlock = objectCreationLogic.SpawnBlock(new Vector3(-6.7786f, 13.691f, 0.0f), false);
			tutorialBlock.GetComponent<BasicBuildingBlock>().MakeIndestructibleByPlayer();
			tutorialCastleBlocks.Add(tutorialBlock);

			// activeBlockPrefab is left on the rectangular prefab afterwards, so later spawns use
			// it until something else changes it.
			objectCreationLogic.activeBlockPrefab = rectangularBlockPrefab;
		}
	}

	/// <summary>
	/// The blocks become destructible again and fully opaque. Destroyed blocks are skipped, and the
	/// list is cleared.
	/// </summary>
	public void ActivateTutorialCastle() {
		foreach(GameObject currentTutorialBlock in tutorialCastleBlocks) {
			if(currentTutorialBlock != null) {
				currentTutorialBlock.GetComponent<BasicBuildingBlock>().indestructibleByPlayer = false;
				// Only the first SpriteRenderer found on the block or its children has its alpha
				// restored.
				SpriteRenderer tutorialBlockSprite = currentTutorialBlock.GetComponentInChildren<SpriteRenderer>();
				Color tempColor = tutorialBlockSprite.color;
				tempColor.a = 1.0f;
				tutorialBlockSprite.color = tempColor;
			}
			else {
				continue;
			}
		}
		// The list is cleared after the loop, so a second call finds nothing to reactivate.
		tutorialCastleBlocks.Clear();
	}

	/// <summary>
	/// Coroutine that lowers the main camera's depth to -10 and hides the chapter headline, then
	/// waits one frame and restores the depth. It then selects video 8 at 1.25 in game mode 2, or
	/// video 1 at 1.0 otherwise, and opens in-game menu 11.
	/// </summary>
	public IEnumerator ShowInitialTutorialVideo() {
		float initialCameraDepth = Camera.main.depth;
		Camera.main.depth = -10.0f;
		if(inGameMenuLogic.chapterHeadlineDisplay.activeSelf) {
			inGameMenuLogic.chapterHeadlineDisplay.SetActive(false);
		}
		yield return 0;
		// The saved depth is restored after the single yielded frame, so the lowered depth lasts
		// for one frame only.
		Camera.main.depth = initialCameraDepth;
		if(ConsistentDataHandler.consistentDataHandler.gameMode == 2) {
			inGameMenuLogic.SetActiveVideo(8, 1.25f);
		}
		else {
			inGameMenuLogic.SetActiveVideo(1, 1.0f);
		}
		inGameMenuLogic.ToggleInGameMenu(11);
	}

	/// <summary>
	/// Returns one of two fixed path suffixes, so callers building an auto-save path get a
	/// different name in game mode 2 than in any other mode.
	/// </summary>
	public string GetAutoSaveString() {
		if(ConsistentDataHandler.consistentDataHandler.gameMode == 2) {
			return "/autoSaveV3World";
		}
		else {
			return "/autoSaveV2World";
		}
	}

	/// <summary>
	/// Switches the HUD between game mode 2 and all other modes. In mode 2 the counter button is
	/// activated, the info display hidden, and the undo and video tips buttons moved. Otherwise
	/// those steps are reversed, and the video tips button returns to its ResizableGUIObject
	/// initialPosition.
	/// </summary>
	public void AdjustSceneToGameMode() {
		if(ConsistentDataHandler.consistentDataHandler.gameMode == 2) {
			// activate the timer and hide the configuration in the info display

			creativeModeCounterButton.ActivateButton();
			infoDisplay.SetActive(false);

			// move undo button to info display

			undoButton.transform.position = new Vector3(0.65f, undoButton.transform.position.y, undoButton.transform.position.z);

			// move video tips button to top of the screen

			videoTipsButton.transform.position = new Vector3(videoTipsButton.transform.position.x, 0.958f, videoTipsButton.transform.position.z);
		}
		else {
			creativeModeCounterButton.DeactivateButton();
			infoDisplay.SetActive(true);
			// Only x changes, 0.79 here against 0.65 in game mode 2; y and z keep their current
			// values.
			undoButton.transform.position = new Vector3(0.79f, undoButton.transform.position.y, undoButton.transform.position.z);
			videoTipsButton.transform.position = videoTipsButton.transform.GetComponent<ResizableGUIObject>().initialPosition;
		}
	}

}
