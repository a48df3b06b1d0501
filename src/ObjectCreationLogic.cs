using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads input on mouse-up and places blocks on a snapping grid (normal mode) or drops the active
/// prefab freely (chaotic mode). It also holds a ring-buffered undo history of undoSteps slots and
/// spawns the hazard showers that remove blocks.
/// </summary>
public class ObjectCreationLogic : MonoBehaviour
{
	// specifies how far an element has to be dragged to count as "scrolling" and not create blocks
	public float scrollingThreshold = 50;

	// optional grid-locking, useful for keyboard controls
	public bool snapToFixedPositions = true;

	// reference to the selection block - used for calculations
	private Transform referenceBlockTransform;

	// 1: normal/Blockschubsen; 2: chaotic/Steinewerfen
	public int gameMode = 1;

	// infinite/limited block spawning
	public bool blockSpawningIndefinitely = true;

	// reference for factor the shifted blocks deviate from normal blocks
	private float shiftedFactor;

	// List for all AdvancedBuildingBlockButtons
	public List<AdvancedBuildingBlockButton> buttonList = new List<AdvancedBuildingBlockButton>();

	// flag if the sound effects should be played (background music is not turned off at the same time)
	private bool soundActive;

	// flow control flags
	public bool blockSpawning;
	public bool blockDestruction;
	public bool pinchZooming;
	public bool stopDropCreation = true;
	public bool colorPickerOpenedRecently;
	public bool currentlyColoring;

	// List for all acid drops in a current level
	public List<GameObject> acidDropList = new List<GameObject>();

	// building block objects
	public Transform referenceBlockPrefab;
	public Transform activeBlockPrefab;

	// GUI menu objects
	public AdvancedBuildingBlockButton referenceButton;
	public AdvancedBuildingBlockButton activeButton;

	// object particle objects
	public Transform shootingStarPrefab;
	public Transform acidDropPrefab;
	public Transform fallingRockPrefab;
	public Transform fireflyPrefab;
	public GameObject fireflyRay;

	// other colors
	public Color inactiveColor;
	public Color activeColor;

	// check variable for possible GUI colliders
	public bool consumeGUIClick;

	// status report for AR mode and colorPickerContainer visibility
	public bool activeGUI;
	public bool photoModeActive;
	public bool undoSequenceStarted;

	// number of possible undo steps; just tweak the number to allow more undo actions
	private int undoSteps = 10;

	// action codes for every undo step that enable undoing: 0 - no action; 1 - decorative or building block spawned; 2 - building block spawned; 3 - decorative block spawned; 4 - building block deleted; 5 - building block undeleted; 6 - deco block deleted; 7 - deco block undeleted
	public int lastActionCodeUsed;
	public int[] lastActionCodes;

	// contains for every undo step the saved building blocks, decorative blocks and used menu buttons
	public string[] lastActionBlocks;
	public string[] lastActionDecoBlocks;
	public string[] undoMenuButtonStrings;

	// contains for every undo step the colored object name, old color, and new color
	public GameObject[] lastActionColoredBlocks;
	public Color[] lastActionBlockOldColors;
	public Color[] lastActionBlockNewColors;

	// keep track of the menu buttons that are changed in normal or chaotic mode (if any)
	public List<AdvancedBuildingBlockButton> undoMenuButtonList = new List<AdvancedBuildingBlockButton>();

	// the position in the action code array of the current/last action (if nothing has been done yet it is -1)
	public int lastActionIndexPosition = -1;

	// stores sound logic script
	public SoundLogic soundLogic;

	// check for rejected block spawning in chaotic mode
	public int waterCollisionsDetected;

	// keeps track which coloring mode is used (old mode or new mode)
	public int coloringMode;

	// not to be confused with photoModeActive, this flag is used to swap the background colors to black
	private bool videoCreationActive;

	// game object for the "Click" animation ("outside help" blinking)
	private GameObject clickHighlight;

	// game mode: normal (default) -1, chaotic -2
	public int currentUndoMode = 1;

	// Use this for initialization
	void Start () {
		// All undo arrays share the length undoSteps, so one slot index (lastActionIndexPosition)
		// addresses the same step in every array. Changing undoSteps after Start would break that
		// pairing.
		lastActionCodes = new int[undoSteps];
		lastActionBlocks = new string[undoSteps];
		lastActionDecoBlocks = new string[undoSteps];
		undoMenuButtonStrings = new string[undoSteps];

		lastActionColoredBlocks = new GameObject[undoSteps];
		lastActionBlockOldColors = new Color[undoSteps];
		lastActionBlockNewColors = new Color[undoSteps];

		// soundActive stays false when no ConsistentDataHandler exists, so hazards then play no
		// destruction sound.
		if (ConsistentDataHandler.consistentDataHandler != null) {
			if (ConsistentDataHandler.consistentDataHandler.soundActive) {
				soundActive = true;
			} else {
				soundActive = false;
			}
		}
	}
	
	// position where the last click or drag event started
	private Vector3 startPosition = new Vector3();
	
	// Update is called once per frame
	void Update () {

		// position of a click event, i.e. a mouse drag, mouse button click etc.

		if (Input.GetMouseButtonDown (0) || Input.GetMouseButtonDown (1)) {
			// The press position is kept so that mouse-up can tell a click from a drag.
			// consumeGUIClick is cleared here so that only a GUI hit during this press can
			// suppress the spawn.
			startPosition = Input.mousePosition;
			consumeGUIClick = false;

			if (videoCreationActive && !activeGUI) {
				GameObject clickHighlightPrefab = (GameObject)Resources.Load("prefabs/ClickHighlight", typeof(GameObject));
				clickHighlight = Instantiate(clickHighlightPrefab);
				// The highlight is positioned in 0..1 viewport units (pixel divided by screen
				// size), as a GUITexture expects. For example, a press at pixel 960 on a 1920-wide
				// screen gives x 0.5.
				clickHighlight.transform.position = new Vector3 ((startPosition.x / Screen.width), (startPosition.y/Screen.height), 10);
			}		
		} 

		if (videoCreationActive && !activeGUI && clickHighlight != null) {
			if (Input.GetMouseButton(0)) {
				clickHighlight.transform.position = new Vector3 ((Input.mousePosition.x / Screen.width), (Input.mousePosition.y/Screen.height), 10);
			}
		}

		// after the mouse button has been pressed and released (and thus closing the potential dragging event) ...
		if (Input.GetMouseButtonUp (0)) {

			// ... get the final position ...
			Vector3 endPosition = Input.mousePosition;

			if (videoCreationActive && !activeGUI && clickHighlight != null) {
				// The alpha is first set to 0 so the blink starts from invisible instead of from
				// the colour the drag left behind.
				clickHighlight.GetComponent<GUITexture>().color = new Color(0.5F, 0.5F, 0.5F, 0);
				clickHighlight.GetComponent<BlinkingObject>().BlinkGUITexture(clickHighlight.GetComponent<GUITexture>(), new Color(0.5F, 0.5F, 0.5F, 0.375F), false , 1, true, 10);
			}

			// ... and compare it to the initial position. Is the distance smaller than the defined threshold? ...
			if (Vector3.Distance(startPosition, endPosition) <= scrollingThreshold) {
				// ... and make sure the game isn't paused in Block Shifting mode ...
				if (blockSpawningIndefinitely == false && !photoModeActive && !pinchZooming && !consumeGUIClick && !activeGUI) { 
					// ... and check if the game is in normal mode ...
					if (gameMode == 1) {
						// ... or is the block spawning not executed yet in the code? ...
						if (blockSpawning == false) {
							//... and if the currently active button has a sticker on it ...
							if ( activeButton != null && !activeButton.unlimitedUse && !currentlyColoring && activeButton.limitReached && activeButton.tag.Contains("Deco")) {
								// ... display the show sticker colors info window
								gameObject.GetComponent<InGameMenuLogic> ().ToggleInGameMenu(23);
							} 
								

							// if a new block has to be spawned ...
							if (activeButton != null && !currentlyColoring ) {
								// ... and the limit has not been reached yet or there is no limit ...
								if (activeButton.limitReached == false || activeButton.unlimitedUse == true) {
									// This opens a new undo slot before anything changes, so the
									// snapshot below describes the scene as it was before this
									// block existed.
									StartUndoSequenceStep(1);

									// keep track of changed menu buttons
									if (!undoMenuButtonList.Contains(activeButton)) {
										undoMenuButtonList.Add(activeButton); 
									}
									// The state of every button touched so far is saved, not only
									// the active one, so an undo can restore each of their
									// counters.
									undoMenuButtonStrings[lastActionIndexPosition] = WorldDataHandler.worldDataHandler.MenuButtonsToString(undoMenuButtonList);
									

									// actions differ if the object that is going to be spawned is a deco block or not
									if (activeButton.tag.Contains("Deco") == false) {
										// save a snapshot in the data handler to save which building blocks are previently available
										WorldDataHandler.worldDataHandler.completeBuildingBlockList.Clear();
										// The snapshot is rebuilt from the live scene tags rather
										// than from TimerLogic's list, so blocks that are not in
										// that list are still recorded.
										WorldDataHandler.worldDataHandler.completeBuildingBlockList.AddRange(GameObject.FindGameObjectsWithTag("Active Building Block"));

										// list should always have three entries - for stored buildings, stored deco blocks and stored menu buttons
										lastActionBlocks[lastActionIndexPosition] =  WorldDataHandler.worldDataHandler.BuildingBlocksToString();

										// register action code
										lastActionCodes[lastActionIndexPosition] = 2;
									} else {

										// save a snapshot in the data handler to save which decoration blocks are previously available
										WorldDataHandler.worldDataHandler.completeDecorationBlockList.Clear();
										WorldDataHandler.worldDataHandler.completeDecorationBlockList.AddRange(GameObject.FindGameObjectsWithTag("New Decoration Block"));

										// list should always have three entries - for stored buildings, stored deco blocks and stored menu buttons
										lastActionDecoBlocks[lastActionIndexPosition] =  WorldDataHandler.worldDataHandler.DecorationBlocksToString();

										// register action code
										lastActionCodes[lastActionIndexPosition] = 3;
									}

									// finally execute block spawning
									SpawnBlock(endPosition, true);
								} 
							} 
						} 
					// ... or the game is in chaotic mode ...
					} else {
						// Chaotic mode spawns without touching the undo history, the button
						// counters or blocksLeftInStage.
						Transform newObject = Instantiate(activeBlockPrefab);
						// The click is converted to world units first, because RoundToPosition
						// works in world coordinates.
						endPosition = Camera.main.ScreenToWorldPoint(endPosition);

						// if the snap-to-fixed-position feature is enabled, calculate the next possible stop on the X axis
						if (snapToFixedPositions == true) {
							endPosition.x = RoundToPosition(endPosition.x, activeBlockPrefab.name);
						}

						// adjust the spawn position of the new object
						newObject.position =  new Vector3(endPosition.x, endPosition.y, 0);
					}
				}
			}

			// after every Update, reset the check booleans
			blockSpawning = false;
			// Both flags are cleared on every mouse-up, so a spawn or destruction claimed by
			// another handler blocks at most this one release.
			blockDestruction = false;
		}

	} // end of Update

	// method to find specific entries in the undo structure (to change values like ascending and descending)
	private void CalculateActionCodeIndexPosition (int currentPosition, bool ascending) {

		// default value is the lower boundary if currentPosition is 0 or the structure is in descendant order
		int newPosition = 0;

		// if the array is in ascending order (undo increase) and the current position is on the top boundary ...
		if (ascending == true && currentPosition + 1 > (undoSteps-1)) {
			// ... set the new position back to 0
			newPosition = 0;

		// ... or the array is in ascending order ...
		} else if (ascending == true) {
			// ... increase the value by 1 to get a larger undo value
			newPosition = currentPosition + 1; 

		// ... check if the array is already in descendant order and the potentially new position is lower than the lower boundary ...
		} else if (currentPosition - 1 < 0){
			// ... set the new position to the top boundary
			newPosition = (undoSteps-1);
		} else {

		// ... or the array is in descendant order, and the new position is still in the valid boundaries ...
			// ... return currentPosition - 1
			newPosition = currentPosition - 1; 
		}

		// save the found index position
		lastActionIndexPosition = newPosition;
	} // end of calculateActionCodeIndexPosition


	// similar to ClearBlocks, this method destroys the first found blocks, so no block explosion animation is displayed
	private void ClearMostRecentBlocks(bool clearBuildingBlocks, bool clearDecoBlocks) {
		// Blocks are destroyed without an explosion effect. Each one is removed from TimerLogic's
		// list before Destroy, so that list never holds a block that is about to be destroyed.
		if (clearBuildingBlocks) {
			GameObject[] foundBuildingBlocks = GameObject.FindGameObjectsWithTag("Active Building Block");
			for (int i=0; i < foundBuildingBlocks.Length; i++) {
				if (foundBuildingBlocks[i] != null) {
					gameObject.GetComponent<TimerLogic>().activeBuildingBlockList.Remove(foundBuildingBlocks[i]);
					Destroy(foundBuildingBlocks[i]);
				}
			} 

			// Runs once after the whole batch instead of once per block.
			gameObject.GetComponent<TimerLogic>().CheckForBlockDeletions();
		}

		if (clearDecoBlocks) {
			GameObject[] foundDecorationBlocks = GameObject.FindGameObjectsWithTag("New Decoration Block");		
			for (int i=0; i < foundDecorationBlocks.Length; i++) {
				if (foundDecorationBlocks[i] != null) {
					Destroy(foundDecorationBlocks[i]);
				}
			}
		}
	}

	// as a button can consist of different variants (one variant: shifted, no sticker - other variant: not shifted, no sticker) the visibility must be changed too
	private void UndoStringToMenuButtons(string input) {
		if (input != null) {
			string[] splitInputByMenuButtons = input.Split(';');
			
			foreach (string stringPart in splitInputByMenuButtons) {
				string[] splitStringByFields = stringPart.Split(',');
				
				if (splitStringByFields.Length > 1) {
					string menuButtonName = splitStringByFields[0];
					int menuButtonMaxBlocks = Convert.ToInt32(splitStringByFields[1]);
					int menuButtonRemainingBlocs =  Convert.ToInt32(splitStringByFields[2]);
					bool menuButtonLimitReached = Convert.ToBoolean(splitStringByFields[3]);
					bool menuButtonUnlocked = Convert.ToBoolean(splitStringByFields[4]);
					bool menuButtonUnlimitedUse = Convert.ToBoolean(splitStringByFields[5]);
					bool menuButtonUsedAfterUnlock = Convert.ToBoolean(splitStringByFields[6]);

					// Saved names can carry Unity's "(Clone)" suffix, which is stripped here so
					// the name matches the button object in the scene.
					if (menuButtonName.Contains("(Clone)")) {
						menuButtonName = menuButtonName.Replace ("(Clone)", string.Empty);
					}
					
					// Find returns null for a button that is inactive or gone; that entry is skipped.
					GameObject menuButtonObject = GameObject.Find(menuButtonName);
					AdvancedBuildingBlockButton menuButtonOnScene = menuButtonObject == null ? null : menuButtonObject.GetComponent<AdvancedBuildingBlockButton>();
					
					if (menuButtonOnScene != null) {
						menuButtonOnScene.blockLimit = menuButtonMaxBlocks;
						menuButtonOnScene.blocksLeft = menuButtonRemainingBlocs;

						menuButtonOnScene.limitReached = menuButtonLimitReached;
						menuButtonOnScene.unlocked = menuButtonUnlocked;
						menuButtonOnScene.unlimitedUse = menuButtonUnlimitedUse;
						menuButtonOnScene.usedAfterUnlock = menuButtonUsedAfterUnlock;
					}
				}
			}

			// Visibility is refreshed after all counters are restored, so each button decides its
			// variant from final values.
			foreach (AdvancedBuildingBlockButton buttonOnMenu in undoMenuButtonList) {
				buttonOnMenu.HandleMenuVisibility (false);
			}
		}
	}

	// method to make sure that falling blocks can only spawn on fixed positions, not on everywhere
	public float RoundToPosition (float positionInput, string objectName) {
		//calculate column length (distance between each two blocks)
		float formattedPosition;
		float referencePosition;
		float distanceBetweenBlocks = 0.005F; // the block sprites are 0.005 units too large

		//read the reference block's axis-aligned bounding box and save the min and max of the outside right side ...
		Vector3 sizeVector = referenceBlockPrefab.GetComponent<Renderer>().bounds.max;

		//... and calculate the distance between each block with the help of the reference prefab
		//this way every tile's size can be dynamicly calculated for differently-sized tilemap mesh
		referencePosition = sizeVector.x - referenceBlockPrefab.GetComponent<Renderer>().bounds.min.x;
		// Without this margin, columns would drift by 0.005 per column against the sprite size.
		referencePosition = referencePosition + distanceBetweenBlocks;

		// execute first round step
		formattedPosition = Mathf.Floor(positionInput/referencePosition);
		// The rest is the fraction of a column past its left edge, in the range 0 up to but not
		// including 1.
		float rest = positionInput/referencePosition - formattedPosition;

		//if the spawned block is a shifted one, determine if the block will end up to the left, right, or the center
		if ((objectName.Contains("Shifted")) || 
		    (objectName.Contains("AlignLeft") || objectName.Contains("AlignRight")) && 
		    (!objectName.Contains("Free") && !objectName.Contains("Wedge"))
		    ) {

			// if the rest (remaining positions to pass of the shifted reference) is <= 25% go to the left...
			if (rest <= 0.25F) {
				// Shifted blocks have three stops per column (0.25, 0.75 and 1.25 of a column). A
				// rest above 0.75 moves the block into the next column's left quarter.
				formattedPosition = formattedPosition + 0.25F;
			// ... or if the rest is <= 75% stay in the center ...
			} else if (rest <= 0.75F) {
				formattedPosition = formattedPosition + 0.75F;
			// .. to the right otherwise
			} else {
				formattedPosition = formattedPosition + 1.25F;
			}

			// recalculate the new position
			formattedPosition = formattedPosition * referencePosition;
			// This is applied after scaling, so it is in world units, not in columns.
			formattedPosition = formattedPosition - 0.424F; // this number is the right shift of the reference block
		// ... or the reference prefab isn't a shifted one ...
		} else if (!objectName.Contains("Free") && !objectName.Contains("Wedge")) {
			// ... determine if the block will end up between two standard positions (try things out)
			if (rest > 0.5F) {
				// position on the right if the rest is greater than 0.5
				formattedPosition = formattedPosition + 0.75F;
			} else {
				// position on the left otherwise
				formattedPosition = formattedPosition + 0.25F;
			}
			// Normal blocks sit at the quarter or three-quarter point of a column, never at its
			// edge.
			formattedPosition = formattedPosition * referencePosition;
		// ... or the block is not aligned to a fixed position at all (free rotating or wedge block)
		} else {
			// simply output the input position unchanged
			formattedPosition = positionInput;
		}
		return formattedPosition;
	} // end of roundToPosition

	// reset variables when undo sequence is started or when its not the first sequence (when in chaotic mode the variables will be reset entirely)
	public void ResetUndoSequence () {
		// Clears the undo history and hides the undo button. The index goes back to -1, so the
		// next forward step lands on slot 0.
		gameObject.GetComponent<TimerLogic>().undoButton.DeactivateButton();

		lastActionIndexPosition = -1; // this is the first element in the list
		
		Array.Clear(lastActionCodes, 0, undoSteps);
		Array.Clear(lastActionBlocks, 0, undoSteps);
		Array.Clear(lastActionDecoBlocks, 0, undoSteps);
		Array.Clear(undoMenuButtonStrings, 0, undoSteps);
		
		Array.Clear(lastActionColoredBlocks, 0, undoSteps);
		Array.Clear(lastActionBlockOldColors, 0, undoSteps);
		Array.Clear(lastActionBlockNewColors, 0, undoSteps);
		
		undoMenuButtonList.Clear();
		// Blocks queued for deletion belong to the discarded history, so the queue is emptied with
		// it.
		WorldDataHandler.worldDataHandler.blocksToDeleteList.Clear();
		
		undoSequenceStarted = false;
	} // end of resetUndoSequence

	// start an undo sequence step (normal mode, chaotic mode, others if needed)
	// mode: 1 - normal, 2 - chaotic, 3 - snap/coloring
	public void StartUndoSequenceStep (int newUndoMode) {
		// Switching between modes discards the history, because slots from another mode cannot be
		// replayed.
		if (newUndoMode != currentUndoMode) {
			// first make sure all values are saved and in good order; if that is done then set new mode
			currentUndoMode = newUndoMode;
			ResetUndoSequence ();
		} else {
			// A new action after one or more undos discards the remaining history, so there is no
			// redo.
			if (undoSequenceStarted) {
				ResetUndoSequence ();
			}
		}

		// exception of Level 1: there is nothing to undo anyway; do not conjure the undo button
		if (!(WorldDataHandler.worldDataHandler.currentWorld == 1 && WorldDataHandler.worldDataHandler.currentStage == 1)) {
			// in all other cases, of course bring the undo button up again
			gameObject.GetComponent<TimerLogic>().undoButton.ActivateButton();
		}

		// action codes change from 0 to 1 (tho in chaotic mode 1 to 0), so adapt the current array position
		CalculateActionCodeIndexPosition(lastActionIndexPosition, true);
	}
	
	// reset the current button if it has no use anyway
	public void ResetActiveButton() {
		// The active selection falls back to the reference button and prefab, and coloring is
		// switched off with it.
		activeBlockPrefab = referenceBlockPrefab;
		if (activeButton != null) {
			activeButton.GetComponent<GUITexture>().color = inactiveColor;
		}

		activeButton = referenceButton;
		activeButton.GetComponent<GUITexture>().color = activeColor;

		currentlyColoring = false;
	}

	// update the GUI text of the AdvancedBuildingBlockButton if coloring in old mode was done first, only number changes
	public void SetButtonText(AdvancedBuildingBlockButton button) {
		if(!button.unlimitedUse) {
			// A positive maximalBlockLimit shows "left/max", for example "3/5". Otherwise only the
			// number left is shown. Unlimited buttons keep their text.
			if (button.maximalBlockLimit > 0) {
				// with sticker get maximal block number and blocks left
				button.GetComponentInChildren<GUIText>().text = button.blocksLeft.ToString()+ "/" + button.maximalBlockLimit;
			} else {
				// without sticker get only blocks left
				button.GetComponentInChildren<GUIText>().text = button.blocksLeft.ToString();
			}
		} 
	}		
	
	// method that creates a shooting star shower
	public IEnumerator GenerateStarShower (int numShootingStars, float waitingTime, float pauseBeforeDeletion, float startingHeight) {
		
		// initializations and checks for faulty parameters
		List<GameObject> shootingStarList = new List<GameObject>();
		List<GameObject> activeBuildingBlockList = gameObject.GetComponent<TimerLogic>().activeBuildingBlockList;
		
		if (activeBuildingBlockList.Count > 0) {
		
			// generation phase (top to bottom)
			// for every shooting star instantiate the prefab
			for (int i = 0; i < numShootingStars; i++) {
				Transform shootingStarTransform = Instantiate(shootingStarPrefab);
				
				// determine the new position for every star (base it on the tower's position)
				float randomActiveBlockXPosition = activeBuildingBlockList[UnityEngine.Random.Range(0,activeBuildingBlockList.Count)].transform.position.x;
				randomActiveBlockXPosition = randomActiveBlockXPosition + UnityEngine.Random.Range(-5.0f, 5.0f);
				
				// generate the scale
				float randomScale = UnityEngine.Random.Range(0.5f, 1.0f);
				
				// apply position and scale
				shootingStarTransform.position = new Vector3(randomActiveBlockXPosition, startingHeight, shootingStarPrefab.position.z);
				shootingStarTransform.localScale = new Vector3(shootingStarTransform.localScale.x * randomScale, shootingStarTransform.localScale.y * randomScale, shootingStarPrefab.localScale.z);			
						
				// add the new shooting star to the list for destruction
				shootingStarList.Add(shootingStarTransform.gameObject);
				
				// The star hangs at its spawn point for waitingTime before the downward velocity
				// is set.
				yield return new WaitForSeconds(waitingTime);
				
				shootingStarTransform.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -50);

			}
			
			// deactivation phase (bottom to top)
			yield return new WaitForSeconds(pauseBeforeDeletion);
			for (int i = 0; i < shootingStarList.Count; i++) {
				yield return new WaitForSeconds(waitingTime);
				
				Destroy(shootingStarList[i]);
			}
		}
	}
	
	// method that creates acid rain
	public IEnumerator GenerateAcidShower (float waitingTime, float startingHeight, int groupSize) {
		
		// initializations and checks for faulty parameters
		List<GameObject> activeBuildingBlockList = gameObject.GetComponent<TimerLogic>().activeBuildingBlockList;
		int groupCounter = 0;
	
		float randomActiveBlockXPosition = 0.0f;
		float randomActiveBlockYPosition = 0.0f;

		// Clearing this flag at the start allows a new shower after an earlier one was stopped.
		stopDropCreation = false;

		while (!stopDropCreation) {

			if (activeBuildingBlockList.Count > 0) {
		
				// generation phase (top to bottom)
				// for every acid drop instantiate the prefab

				Transform acidDropTransform = Instantiate(acidDropPrefab);
				int randomPosition = UnityEngine.Random.Range(0,activeBuildingBlockList.Count);

				acidDropTransform.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -50);

				// Equals(null) uses Unity's null check, so a destroyed block keeps the previous x
				// instead of throwing.
				if (!activeBuildingBlockList[randomPosition].Equals(null) ) {
					// determine the new position for every drop (base it on the tower's position)
					randomActiveBlockXPosition = activeBuildingBlockList[randomPosition].transform.position.x;

				}
				
				randomActiveBlockXPosition = randomActiveBlockXPosition + UnityEngine.Random.Range(-20f, 20f);
				randomActiveBlockYPosition = startingHeight - UnityEngine.Random.Range(0f, 3.0f);

				// generate the scale
				float randomScale = UnityEngine.Random.Range(0.5f, 1.0f);
				
				// apply position, rotation and scale
				acidDropTransform.position = new Vector3(randomActiveBlockXPosition, randomActiveBlockYPosition, acidDropPrefab.position.z);
				acidDropTransform.localScale = new Vector3(acidDropTransform.localScale.x * randomScale, acidDropTransform.localScale.y * randomScale, acidDropPrefab.localScale.z);			
				acidDropTransform.localRotation = Quaternion.Euler(0, 0, 180);
				
				groupCounter += 1;

				// Drops come in bursts of groupSize per frame, followed by one wait. For example,
				// groupSize 4 spawns 4 drops, waits, then spawns 4 more.
				if (groupCounter % groupSize == 0) {
					yield return new WaitForSeconds(waitingTime);
				}

			} else {
				stopDropCreation = true;
			}
			
		}

			
	}

	// method that creates falling rocks and destroys them afterwards
	public IEnumerator GenerateRockShower (int numRocks, float waitingTime, float pauseBeforeDeletion, float startingHeight) {
		
		// initializations and checks for faulty parameters
		List<GameObject> fallingRocksList = new List<GameObject>();
		int waitingOffset = 0;

		for (int i = 0; i < numRocks; i++) {
			Transform fallingRockTransform = Instantiate(fallingRockPrefab);
				
			fallingRockTransform.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(-5.0f, -50.0f);
			// create the new position of the star (based on the asteroid belt)
			// between the horizontal meshes' inner beginning and end
		
			// randomly select a position between there
			float randomPosition = UnityEngine.Random.Range(-180.0f, -135.0f);
		
			// generate the asteroid scale using the four starting positions as reference
			float randomScale = UnityEngine.Random.Range(0.25f, 1.0f);

			// The fourth- and third-last rocks wait one extra second each, which slows the end of
			// the shower.
			if (i == (numRocks-4) || i == (numRocks-3)) {
				waitingOffset = 1;
			} else {
				waitingOffset = 0;
			}

			// The clamp is applied on every pass, so a low startingHeight is raised to 545 for all
			// rocks.
			if (startingHeight < 545f) {
				startingHeight = 545f;
			}

			// apply position and scale
			fallingRockTransform.position = new Vector3(randomPosition, startingHeight, fallingRockPrefab.position.z);
			fallingRockTransform.localScale = new Vector3 (fallingRockTransform.localScale.x*randomScale, fallingRockTransform.localScale.y*randomScale, fallingRockPrefab.localScale.z);			
		
		
			// add the new asteroid to the list for destruction
			fallingRocksList.Add(fallingRockTransform.gameObject);
		
			yield return new WaitForSeconds(waitingTime + waitingOffset);

		}

		// deactivation phase (bottom to top)
		yield return new WaitForSeconds(pauseBeforeDeletion);
		for (int i = 0; i < fallingRocksList.Count; i++) {
			Destroy(fallingRocksList[i]);
		}
	}

	// method that creates fireflies which take away random blocks that are not "Needed" blocks
	public IEnumerator GenerateFireflies (int numAggressiveFireflies, float waitingTime, float waitBeforeDeletion, float startingHeight) {
		
		// initializations and checks for faulty parameters
		List<GameObject> activeBuildingBlockList = gameObject.GetComponent<TimerLogic>().activeBuildingBlockList;
		List<GameObject> targetBuildingBlockList = new List<GameObject>();
		List<SpriteRenderer> rendererList = new List<SpriteRenderer>();
		
		if (activeBuildingBlockList.Count > 1) {
			
			// check if the firefly value is not too big
			if (numAggressiveFireflies > (activeBuildingBlockList.Count - 1)) {
				// For example, 5 requested with 4 blocks gives 3 fireflies.
				numAggressiveFireflies = (activeBuildingBlockList.Count - 1);
			}
			
			// generation phase 1 (fireflies that chase a random target)
			// for every firefly instantiate the prefab
			for (int i = 0; i < numAggressiveFireflies; i++) {
				Transform fireflyTransform = Instantiate(fireflyPrefab);
				
				// The upper bound Count-1 is exclusive, so the last block in the list is never
				// picked as a target.
				GameObject targetBlock = activeBuildingBlockList[UnityEngine.Random.Range(0,activeBuildingBlockList.Count-1)];
				
				float randomActiveBlockXPosition = UnityEngine.Random.Range(-199f, -155f);
				float randomActiveBlockYPosition = UnityEngine.Random.Range(startingHeight, (startingHeight+20));
				
				// all active blocks that are NOT the needed blocks are possible firefly targets
				if (targetBlock.name.Contains ("Needed") == false) {
					targetBuildingBlockList.Add(targetBlock);
					// A target is taken out of the list and frozen as Static so it cannot be
					// picked twice and stays still under its firefly until destroyed.
					activeBuildingBlockList.Remove(targetBlock);
					targetBlock.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
					
					// set the spawn position of the firefly above the target
					randomActiveBlockXPosition = targetBlock.transform.position.x;
					randomActiveBlockYPosition = targetBlock.transform.position.y;
				}
				
				// generate the scale
				float randomScale = UnityEngine.Random.Range(0.5F, 0.9F);
				
				// apply position and scale
				fireflyTransform.position = new Vector3(randomActiveBlockXPosition, randomActiveBlockYPosition, fireflyPrefab.position.z);
				fireflyTransform.localScale = new Vector3(fireflyTransform.localScale.x * randomScale, fireflyTransform.localScale.y * randomScale, fireflyPrefab.localScale.z);			
				
				// store the sprite renderer for the fade out and fading-in effect
				rendererList.Add(fireflyTransform.gameObject.GetComponent<SpriteRenderer>());
				
			}
			
			// generation phase 2 (normally spawning fireflies)			
			for (int i = 0; i < 3; i++) {
				Transform fireflyTransform = Instantiate(fireflyPrefab);
				
				// apply position and scale
				float randomActiveBlockXPosition = UnityEngine.Random.Range(-199f, -155f);
				float randomActiveBlockYPosition = UnityEngine.Random.Range(startingHeight, startingHeight+20);
				float randomScale = UnityEngine.Random.Range(0.5F, 0.9F);
				
				fireflyTransform.position = new Vector3(randomActiveBlockXPosition, randomActiveBlockYPosition, 
				                                        fireflyPrefab.position.z);
				fireflyTransform.localScale = new Vector3(fireflyTransform.localScale.x * randomScale, fireflyTransform.localScale.y * randomScale, 
				                                          fireflyPrefab.localScale.z);			
				
				// store the sprite renderer for the fade out and fading-in effect
				rendererList.Add(fireflyTransform.gameObject.GetComponent<SpriteRenderer>());
			}
			
			
			// firefly fade-in phase (after firefly generation)
			for (int i = 0; i < rendererList.Count; i++) {
				
				// fade in
				
				StartCoroutine(FadeObject(rendererList[i], 0.1F, true));
				
				// Fade-ins are staggered by waitingTime and run in parallel as separate
				// coroutines.
				yield return new WaitForSeconds(waitingTime);
			}
			
			// WAIT 1 - pause before block deletion
			yield return new WaitForSeconds(waitBeforeDeletion); 
			
			// activate actual destruction
			foreach (GameObject targetBlock in targetBuildingBlockList) {
				
				// remove block from existing list
				gameObject.GetComponent<TimerLogic>().activeBuildingBlockList.Remove(targetBlock);
				
				// destroy the collected building block
				Destroy(targetBlock);
				
				// play destruction sound if not in silent mode
				if (soundActive) {
					// The sound plays once per destroyed block.
					soundLogic.PlayBlockDestructionSound();
				}
				
				// wait for the next destruction
				yield return new WaitForSeconds(waitingTime);
			}
			
			// activate fading-out
			foreach (SpriteRenderer spriteRenderer in rendererList) {
				StartCoroutine(FadeObject(spriteRenderer, 0.1F, false));
				
				yield return new WaitForSeconds(waitingTime);
			}
		}
	}

	// method to alter the transparency of the objects
	private IEnumerator FadeObject (SpriteRenderer renderer, float fadeSpeed, bool fadeIn) {
		Color tempColor = renderer.color;
		
		if (fadeIn) {
			while (tempColor.a < 1) {
				tempColor.a = tempColor.a + 0.1F;
				renderer.color = tempColor;
				yield return new WaitForSeconds(fadeSpeed);
			}
			tempColor.a = 1;
			renderer.color = tempColor;
		} else {
			while (tempColor.a > 0) {
				tempColor.a = tempColor.a - 0.1F;
				renderer.color = tempColor;
				yield return new WaitForSeconds(fadeSpeed);
			}
			tempColor.a = 0;
			renderer.color = tempColor;
			// The object itself is destroyed, not only its renderer.
			Destroy(renderer.gameObject);
		}
		
		
	} // end of FadeObject

	// undo actions for normal and chaotic mode - make sure that the last action that was really made is undone (code: 0 means no action was performed yet)
	public void MakeUndoMove () {

		// on the first call of any undo action, set the back button state to false, otherwise reset the list and the button if needed
		if (undoSequenceStarted == false) {
			// This uses the slot after the newest action, so the current state is saved without
			// overwriting the action about to be undone.
			CalculateActionCodeIndexPosition(lastActionIndexPosition, true);
			undoMenuButtonStrings[lastActionIndexPosition] = WorldDataHandler.worldDataHandler.MenuButtonsToString(undoMenuButtonList);

			// Chaotic mode (2) saves no block snapshot, because its code-1 undo only restores
			// colors.
			if (currentUndoMode != 2) {
				// save a snapshot in the data handler to save which building blocks and deco blocks are previously available
				WorldDataHandler.worldDataHandler.completeBuildingBlockList.Clear();
				WorldDataHandler.worldDataHandler.completeDecorationBlockList.Clear();
				
				WorldDataHandler.worldDataHandler.completeBuildingBlockList.AddRange(GameObject.FindGameObjectsWithTag("Active Building Block"));	
				WorldDataHandler.worldDataHandler.completeDecorationBlockList.AddRange(GameObject.FindGameObjectsWithTag("New Decoration Block"));
				
				// list should always have three entries - for stored buildings, stored deco blocks and stored menu buttons
				lastActionBlocks[lastActionIndexPosition] =  WorldDataHandler.worldDataHandler.BuildingBlocksToString();
				lastActionDecoBlocks[lastActionIndexPosition] =  WorldDataHandler.worldDataHandler.DecorationBlocksToString();
			}
			
			// register action code
			lastActionCodes[lastActionIndexPosition] = 1;
			
			// this was the last action before the undo sequence switch, so move one step forward in the history
			CalculateActionCodeIndexPosition(lastActionIndexPosition, false);
			
			// set sequence flag
			undoSequenceStarted = true;
		}
		
		// make sure the list always starts with valid indexes (so only i > -1 are allowed)
		if (lastActionIndexPosition > (- 1)) {

			// distinguish between digit codes for undo actions for building block or decoration blocks
			switch (lastActionCodes[lastActionIndexPosition]) {
					
			// An empty slot is skipped by recursing to the previous one. The recursion ends when a
			// slot holds a code other than 0.
			case 0: 
				CalculateActionCodeIndexPosition(lastActionIndexPosition, false);
				MakeUndoMove();
				break;
			case 1:
				
				// In mode 2, the loop steps forward through undoSteps-1 slots and re-applies each
				// slot's stored new color. The last pass skips the work and only returns the index
				// to the slot it started from.
				if (currentUndoMode == 2) {
					
					// if the coloring mode is chosen, iterate through the entire stack and remove everything
					for (int i=0; i < undoSteps; i++) {
						// move to the next position
						CalculateActionCodeIndexPosition(lastActionIndexPosition, true);
						// check if the array entry is not null or empty, but not the element marking an entire undo sequence
						if (i < (undoSteps-1) && lastActionColoredBlocks[lastActionIndexPosition] != null) {
							// just reset the block to its original color
							lastActionColoredBlocks[lastActionIndexPosition].GetComponentInChildren<SpriteRenderer>().color = lastActionBlockNewColors[lastActionIndexPosition];
							
							// check if lantern needs extra coloring
							if (lastActionColoredBlocks[lastActionIndexPosition].name.Contains("Lantern")) {
								
								// The lantern shade keeps the color with a fixed alpha of 0.9375.
								// Child 2 takes the opaque color.
								Color newTransparentLanternShadeColor = new Color(lastActionBlockNewColors[lastActionIndexPosition].r, 
								                                                  lastActionBlockNewColors[lastActionIndexPosition].g, 
								                                                  lastActionBlockNewColors[lastActionIndexPosition].b, 0.9375F);
								
								// GET CHILD 0 contains the shade (colorful and gravity two parts, first one is translucent)
								// GET CHILD 2 contains the actual block
								lastActionColoredBlocks[lastActionIndexPosition].transform.GetChild(0).GetComponentInChildren<SpriteRenderer>().color = newTransparentLanternShadeColor;
								lastActionColoredBlocks[lastActionIndexPosition].transform.GetChild(2).GetComponentInChildren<SpriteRenderer>().color = lastActionBlockNewColors[lastActionIndexPosition];
							}
							
							if (lastActionColoredBlocks[lastActionIndexPosition].name.Contains("Particle")) {
								ParticleSystem particleSystem = lastActionColoredBlocks[lastActionIndexPosition].GetComponentInChildren<ParticleSystem>();
								
								// The start color is changed between Stop and Play so the particle
								// system restarts with it.
								particleSystem.Stop();
								particleSystem.startColor = lastActionBlockNewColors[lastActionIndexPosition];
								particleSystem.Play();
							}
							
							if (lastActionColoredBlocks[lastActionIndexPosition].tag.Contains("Building Block")) {
								// Blocks whose color has been replayed are locked against further
								// coloring. Case 8 unlocks them again.
								lastActionColoredBlocks[lastActionIndexPosition].GetComponent<BasicBuildingBlock>().coloringAllowed = false;
							} else if (lastActionColoredBlocks[lastActionIndexPosition].tag.Contains("Decoration Block")) {
								lastActionColoredBlocks[lastActionIndexPosition].GetComponent<DecorationBlock>().coloringAllowed = false;
							}
						} 
					}

					// continue game if coloring was deactivated
					gameObject.GetComponent<TimerLogic>().ContinueGame();
				} else {
					// destroy blocks that might spawn on top of "undeleted" blocks
					foreach (GameObject blockToDestroy in WorldDataHandler.worldDataHandler.blocksToDeleteList) {
						// Blocks that landed on top of restored ones would overlap them, so they
						// are removed before the rebuild.
						Destroy(blockToDestroy);
					}
					
					// destroy any colliding stuff in the scene
					ClearMostRecentBlocks(true, true);
					
					// re-create and place the objects in the scene (methods within should adapt to the current mode)
					StartCoroutine(WorldDataHandler.worldDataHandler.StringToBuildingBlocks(lastActionBlocks[lastActionIndexPosition], 
					                                                                       lastActionDecoBlocks[lastActionIndexPosition], WorldDataHandler.worldDataHandler.currentChapter, false, false));
				}
				
				// repair-recreate the menu buttons (exception: deco blocks have no menu buttons so they can't be recreated)
				UndoStringToMenuButtons(undoMenuButtonStrings[lastActionIndexPosition]);			      
				
				// Steps back so the next undo replays the action before this one.
				CalculateActionCodeIndexPosition(lastActionIndexPosition, false);
				break;
			case 2:
				
				// destroy any colliding stuff in the scene
				ClearMostRecentBlocks(true, false);
				
				// re-create and place the objects in the scene (methods within should adapt to the current mode)
				StartCoroutine(WorldDataHandler.worldDataHandler.StringToBuildingBlocks(lastActionBlocks[lastActionIndexPosition], string.Empty, 
				                                                                       WorldDataHandler.worldDataHandler.currentChapter, false, false));
				
				// repair-recreate the menu buttons (exception: deco blocks have no menu buttons so they can't be recreated)
				UndoStringToMenuButtons(undoMenuButtonStrings[lastActionIndexPosition]);			      
				
				CalculateActionCodeIndexPosition(lastActionIndexPosition, false);
				break;
			case 3:
				
				// destroy any colliding stuff in the scene
				ClearMostRecentBlocks(false, true);
				
				// re-create and place the objects in the scene
				StartCoroutine(WorldDataHandler.worldDataHandler.StringToBuildingBlocks(string.Empty, lastActionDecoBlocks[lastActionIndexPosition], 
				                                                                       WorldDataHandler.worldDataHandler.currentChapter, false, false));
				
				// repair-recreate the menu buttons (exception: deco blocks have no menu buttons so they can't be recreated)
				UndoStringToMenuButtons(undoMenuButtonStrings[lastActionIndexPosition]);			      
				
				CalculateActionCodeIndexPosition(lastActionIndexPosition, false);
				break;
			case 4:
				
				// destroy any colliding stuff in the scene
				ClearMostRecentBlocks(true, false);
				
				// re-create and place the objects in the scene (flag: deletion mode)
				StartCoroutine(WorldDataHandler.worldDataHandler.StringToBuildingBlocks(lastActionBlocks[lastActionIndexPosition], string.Empty,
				                                                                       WorldDataHandler.worldDataHandler.currentChapter, false, false));
				
				// repair-recreate the menu buttons (exception: deco blocks have no menu buttons so they can't be recreated)
				UndoStringToMenuButtons(undoMenuButtonStrings[lastActionIndexPosition]);			      
				
				CalculateActionCodeIndexPosition(lastActionIndexPosition, false);
				break;
			case 5:
				
				// destroy any colliding stuff in the scene
				ClearMostRecentBlocks(true, false);
				
				// re-create and place the objects in the scene (flag: deletion mode)
				StartCoroutine(WorldDataHandler.worldDataHandler.StringToBuildingBlocks(lastActionBlocks[lastActionIndexPosition], string.Empty, 
				                                                                       WorldDataHandler.worldDataHandler.currentChapter, false, true));
				
				CalculateActionCodeIndexPosition(lastActionIndexPosition, false);
				break;
			case 6:
				
				// destroy any colliding stuff in the scene
				ClearMostRecentBlocks(false, true);
				
				// re-create and place the objects in the scene
				StartCoroutine(WorldDataHandler.worldDataHandler.StringToBuildingBlocks(string.Empty, lastActionDecoBlocks[lastActionIndexPosition], 
				                                                                       WorldDataHandler.worldDataHandler.currentChapter, false, false));
				
				// repair-recreate the menu buttons (exception: deco blocks have no menu buttons so they can't be recreated)
				UndoStringToMenuButtons(undoMenuButtonStrings[lastActionIndexPosition]);			      
				
				CalculateActionCodeIndexPosition(lastActionIndexPosition, false);
				break;
			case 7:
				
				// destroy any colliding stuff in the scene
				ClearMostRecentBlocks(false, true);
				
				// re-create and place the objects in the scene
				StartCoroutine(WorldDataHandler.worldDataHandler.StringToBuildingBlocks(string.Empty, lastActionDecoBlocks[lastActionIndexPosition], 
				                                                                       WorldDataHandler.worldDataHandler.currentChapter, false, true));
				
				CalculateActionCodeIndexPosition(lastActionIndexPosition, false);
				break;
			case 8:
				
				if (lastActionColoredBlocks[lastActionIndexPosition] != null) {
					
					if (lastActionColoredBlocks[lastActionIndexPosition].tag.Contains("Building Block")) {
						lastActionColoredBlocks[lastActionIndexPosition].GetComponent<BasicBuildingBlock>().coloringAllowed = true;
					} else if (lastActionColoredBlocks[lastActionIndexPosition].tag.Contains("Decoration Block")) {
						lastActionColoredBlocks[lastActionIndexPosition].GetComponent<DecorationBlock>().coloringAllowed = true;
					}
					
					lastActionColoredBlocks[lastActionIndexPosition].GetComponentInChildren<SpriteRenderer>().color = lastActionBlockOldColors[lastActionIndexPosition];
					
					// check if lantern needs extra coloring
					if (lastActionColoredBlocks[lastActionIndexPosition].name.Contains("Lantern")) {
						
						Color newTransparentLanternShadeColor = new Color(lastActionBlockOldColors[lastActionIndexPosition].r, 
						                                                  lastActionBlockOldColors[lastActionIndexPosition].g, 
						                                                  lastActionBlockOldColors[lastActionIndexPosition].b, 0.9375F);
						
						
						// GET CHILD 0 contains the shade (colorful and gravity two parts, first one is translucent)
						// GET CHILD 2 contains the actual block
						lastActionColoredBlocks[lastActionIndexPosition].transform.GetChild(0).GetComponentInChildren<SpriteRenderer>().color = newTransparentLanternShadeColor;
						lastActionColoredBlocks[lastActionIndexPosition].transform.GetChild(2).GetComponentInChildren<SpriteRenderer>().color = lastActionBlockOldColors[lastActionIndexPosition];
						
					}
					
					if (lastActionColoredBlocks[lastActionIndexPosition].name.Contains("Particle")) {
						ParticleSystem particleSystem = lastActionColoredBlocks[lastActionIndexPosition].GetComponentInChildren<ParticleSystem>();
						
						particleSystem.Stop();
						particleSystem.startColor = lastActionBlockOldColors[lastActionIndexPosition];
						particleSystem.Play();
					}
					
					// repair-recreate the menu buttons (exception: deco blocks have no menu buttons so they can't be recreated)
					UndoStringToMenuButtons(undoMenuButtonStrings[lastActionIndexPosition]);			      
					
					// jump to the position AFTER the checked position (to finalize coloring point in undo sequence ...
					CalculateActionCodeIndexPosition(lastActionIndexPosition, false);
					
					// continue game if coloring was deactivated
					gameObject.GetComponent<TimerLogic>().ContinueGame();
				} else {
					// or directly execute a new command at the position after the checked array position
					CalculateActionCodeIndexPosition(lastActionIndexPosition, false);
					MakeUndoMove();
				}
				
				break;
			default: 
				break;
			}
		}
	} // end of MakeUndoMove

	// provides a central method to create new blocks that was previously only in Update
	public GameObject SpawnBlock (Vector3 spawnPosition, bool useScreenPoints) {

		// instantiate new object to spawn
		Transform newObject = Instantiate(activeBlockPrefab);

		// increase the global block spawn counter
		// Start allows a scene without ConsistentDataHandler; the counter is then not kept.
		if (ConsistentDataHandler.consistentDataHandler != null && ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[1] < 100001) {
			ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[1] = ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[1] +1;					
			
			// achievement unlock checking for totalSpawnedBlockCounter
			if (ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[1] == 1000) {
				ConsistentDataHandler.consistentDataHandler.UnlockAchievement(6, false);
			} else if (ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[1] == 10000) {
				ConsistentDataHandler.consistentDataHandler.UnlockAchievement(7, false);
			} else if (ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[1] == 100000) {
				ConsistentDataHandler.consistentDataHandler.UnlockAchievement(8, false);
			}
		}

		// if the input vector corresponds to screen points, get the real world position
		if (useScreenPoints) {
			spawnPosition = Camera.main.ScreenToWorldPoint(spawnPosition);
		}

		// screen position translation ...
		// if the snap-to-fixed-position feature is enabled, calculate the next possible stop on the X axis
		if (snapToFixedPositions == true) {
			spawnPosition.x = RoundToPosition(spawnPosition.x, activeBlockPrefab.name);
		}
		
		// if a shifted block will be spawned, correct its position by 50% of the block's width
		if (activeBlockPrefab.name.Contains("AlignLeft")) {
			// An aligned block is shifted by half the difference between its width and the
			// reference width. For example, a width of 2 against a reference of 1 moves it 0.5 to
			// the right.
			spawnPosition.x = spawnPosition.x + (this.activeBlockPrefab.GetComponent<Renderer>().bounds.size.x/2 - this.referenceBlockPrefab.GetComponent<Renderer>().bounds.size.x/2);
			// deviation from the actual texture
			if (!activeBlockPrefab.name.Contains("Shifted")) {
				// Unshifted aligned blocks move a further quarter of the reference width.
				spawnPosition.x = spawnPosition.x + (this.referenceBlockPrefab.GetComponent<Renderer>().bounds.size.x/4);
			}

		} else if (activeBlockPrefab.name.Contains("AlignRight")) {
			spawnPosition.x = spawnPosition.x - (this.activeBlockPrefab.GetComponent<Renderer>().bounds.size.x/2 - this.referenceBlockPrefab.GetComponent<Renderer>().bounds.size.x/2);
			if (!activeBlockPrefab.name.Contains("Shifted")) {
				spawnPosition.x = spawnPosition.x - (this.referenceBlockPrefab.GetComponent<Renderer>().bounds.size.x/4);
			}
		}

		// if a raised or lowered block will be spawned, correct its position by the same amount
		if (activeBlockPrefab.name.Contains("Raised")) {
			// Raised and lowered blocks move by half their own height minus 0.2. For example, a
			// height of 1 moves 0.3 up or down.
			spawnPosition.y = spawnPosition.y + (this.activeBlockPrefab.GetComponent<Renderer>().bounds.size.y/2 - (0.2F));
		} else if (activeBlockPrefab.name.Contains("Lowered")) { 
			spawnPosition.y = spawnPosition.y - (this.activeBlockPrefab.GetComponent<Renderer>().bounds.size.y/2 - (0.2F));
		}

		// finally adapt position of the falling building block ...
		newObject.position = new Vector3(spawnPosition.x, spawnPosition.y, activeBlockPrefab.position.z);

		// reduce the available blocks by one
		activeButton.BlockPlaced();

		// if the active button is a deco block, slightly toggle the z position
		if (activeButton.tag.Contains("Deco")) {
			newObject.gameObject.GetComponent<DecorationBlock>().MakeInitialAdjustments();
		}

		// report through text (if there is a button limit)
		if (activeButton.unlimitedUse) {
			// no limit remove text completely
			activeButton.GetComponentInChildren<GUIText>().text = string.Empty;
		} else {
			SetButtonText(activeButton);
		}
		
		// remove block from remaining blocks if needed
		if (WorldDataHandler.worldDataHandler.blocksLeftInStage > 0) {
			WorldDataHandler.worldDataHandler.blocksLeftInStage--;
		}

		return newObject.gameObject;
	} // end of SpawnBlock

} // end of class ObjectCreationLogic
