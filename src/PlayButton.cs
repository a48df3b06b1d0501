using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Starts the simulation once all blocks of the stage are placed. It also decides whether a press
/// on it may spawn blocks, and starts level hazards and block physics for the countdown.
/// </summary>
public class PlayButton : MonoBehaviour {
	
	/* GameObjects and other scripts referenced, set in Start() */
	private GameObject scriptsGameObject;
	private GameObject menuButtonGameObject;
	private GameObject bonusMenuButtonGameObject;
	private GameObject masterMenuButtonGameObject;

	/* GUI colors */
	private Color unmarkedColor;
	private Color activeColor;

	/* Tutorial */
	private bool useTutorial;
	
	/* GameObjects, set in inspector */
	public GameObject firstTutorialObject;

	/* Parameters, set in the inspector */
	public float initialTime = 5f; // Duration in seconds of the countdown before starting the simulation
	public float stageSteppingHeight = 5f; // Distance by which the level is pushed up (in units) with each new stage

	/* Variables for controlling the touch input */
	public bool tutorialLock;
	private bool buttonPressed;

	/* Lists that hold gameobjects */
	private List<GameObject> buildingBlockList = new List<GameObject>();
	
	void Start () {
		// Get gameobjects and other scripts
		scriptsGameObject = GameObject.Find ("Scripts");
		menuButtonGameObject = GameObject.Find ("Menu Button");
		bonusMenuButtonGameObject = GameObject.Find ("Bonus Menu Button");
		masterMenuButtonGameObject = GameObject.Find ("Master Menu Button");
		// Store the base colors of the button and its colors when being pressed
		unmarkedColor = gameObject.GetComponent<GUITexture>().color;
		activeColor = scriptsGameObject.GetComponent<TimerLogic>().activeButtonColor;
	}

	/// <summary>
	/// Without the tutorial lock, spawning stays blocked until the release decides. With the lock,
	/// the ordinary spawn and destruction blocks are used instead.
	/// </summary>
	void OnMouseDown () {
		// Touch logic
		if (!tutorialLock) {
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
		}
		else {
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawning = true;
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockDestruction = true;
		}
		// Visual response
		gameObject.GetComponent<GUITexture>().color = activeColor;
	}

	void OnMouseUp () {
		// Visual response
		gameObject.GetComponent<GUITexture>().color = unmarkedColor;
		// The decision waits one frame so that OnMouseUpAsButton for the same release has already
		// set buttonPressed.
		StartCoroutine(DecideOnSpawning());
	}
	
	void OnMouseUpAsButton() {
		buttonPressed = true;

		// When play is blocked, the indefinite block is swapped for the ordinary spawn and
		// destruction blocks so that the press has no effect on the level.
		if (scriptsGameObject.GetComponent<TimerLogic>().PlayButtonBlocked()) {
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = false;
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawning = true;
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockDestruction = true;
		}
		else {
			if (!tutorialLock) {
				bool allowSimulationAfterUniversalSequence = false;

				// While blocks remain to be placed, the press only blocks input and the simulation
				// cannot start.
				if (WorldDataHandler.worldDataHandler.blocksLeftInStage > 0) {
					scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = false;
					scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawning = true;
					scriptsGameObject.GetComponent<ObjectCreationLogic>().blockDestruction = true;
				}
				else { 
					// Guards against starting a second time or after the game has stopped.
					if (!scriptsGameObject.GetComponent<TimerLogic>().simulationStarted && !scriptsGameObject.GetComponent<TimerLogic>().gameStopped) {
						// Force castle activation if first tutorial is still showing
						if (WorldDataHandler.worldDataHandler.currentWorld == 1 && WorldDataHandler.worldDataHandler.currentStage == 1 && ConsistentDataHandler.consistentDataHandler.gameMode == 1) {
							scriptsGameObject.GetComponent<TimerLogic>().ActivateTutorialCastle();
						}
						
						// Clear saving sequence
						scriptsGameObject.GetComponent<ObjectCreationLogic>().ResetUndoSequence();
						
						// Check if the advanced tutorial is active
						if (useTutorial) {
							allowSimulationAfterUniversalSequence = true;
							
							if (WorldDataHandler.worldDataHandler.currentStage == 3) {
								scriptsGameObject.GetComponent<TimerLogic>().EndBasicTutorial(false);
								
								// Prepare closing sequence
								scriptsGameObject.GetComponent<TimerLogic>().useTutorialClosingSequence = true;
							}
							else {
								ResetTutorial ();
							}
						}

						// Set the active building blocks list
						buildingBlockList.Clear();
						// The list is refilled from the tag on every start. TimerLogic receives
						// this same list instance, not a copy, so clearing it here also empties
						// TimerLogic's list.
						buildingBlockList.AddRange(GameObject.FindGameObjectsWithTag("Active Building Block"));
						scriptsGameObject.GetComponent<TimerLogic>().activeBuildingBlockList = buildingBlockList;
						
						
						// Start the saving process; the simulation is started at the end of the sequence.
                        scriptsGameObject.GetComponent<TimerLogic>().StartSavingProcess(3, false);


						// Handle the menus in the sequence
						menuButtonGameObject.GetComponent<MenuButton>().blockMenu = true; // Block the menu buttons so that they are neither opened nor closed at the end of the sequence; they will be closed at sequence end
						bonusMenuButtonGameObject.GetComponent<MenuButton>().blockMenu = true;
						masterMenuButtonGameObject.GetComponent<MasterMenuButton>().blockMenu = true;

                        // Close master menu and its children
                        masterMenuButtonGameObject.GetComponent<MasterMenuButton>().GetComponent<GUITexture>().enabled = false;
                        masterMenuButtonGameObject.GetComponent<MasterMenuButton>().HandleMasterMenu (false);
						masterMenuButtonGameObject.GetComponent<MasterMenuButton>().refreshChildMenus = true;
						
						// Handle camera movement
						if (scriptsGameObject.GetComponent<TimerLogic>().useAutoZoom) {
							// Store the camera position at the end of the walk
							scriptsGameObject.GetComponent<TimerLogic>().cameraAutoZoomEndingPosition = Camera.main.transform.position;
							
							// Start the automatic camera movement
							if (Camera.main.orthographicSize < 40f) {
								StartCoroutine(scriptsGameObject.GetComponent<TimerLogic>().ZoomOutToSize(40f, 0.015f, true));
							}
							else if (Camera.main.orthographicSize > 40f) {
								StartCoroutine(scriptsGameObject.GetComponent<TimerLogic>().ZoomInToSize(40f, 0.015f, true, 2));
							}
							else {
								StartSimulation ();
							}
						}
						else {
							StartSimulation ();
						}
						
						// For tutorial stages 1 to 3, this overrides the ending position stored
						// above. Stage 3 leaves cameraAutoZoomSize as it was.
						if (allowSimulationAfterUniversalSequence) {
							if (WorldDataHandler.worldDataHandler.currentStage == 1) {
								scriptsGameObject.GetComponent<TimerLogic>().cameraAutoZoomEndingPosition = new Vector3(.5f, 21.525f, Camera.main.transform.position.z);
								scriptsGameObject.GetComponent<TimerLogic>().cameraAutoZoomSize = 10f;
							}
							else if (WorldDataHandler.worldDataHandler.currentStage == 2) {
								scriptsGameObject.GetComponent<TimerLogic>().cameraAutoZoomEndingPosition = new Vector3(.5f, 21.525f, Camera.main.transform.position.z);
								scriptsGameObject.GetComponent<TimerLogic>().cameraAutoZoomSize = 10f;
							}
							else if (WorldDataHandler.worldDataHandler.currentStage == 3) {
								scriptsGameObject.GetComponent<TimerLogic>().cameraAutoZoomEndingPosition = new Vector3(-2.08f, 34.86f, Camera.main.transform.position.z);
							}
						}
						
						if (scriptsGameObject.GetComponent<TimerLogic>().soundActive) {
							scriptsGameObject.GetComponent<TimerLogic>().soundLogic.PlayMenuClickSound();
						}
					}
					else { // Deny spawning control after the control button has simply been pressed without any simulation activation, but only if the last building block has disappeared (the block needed to win the level has to be visible)
						scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = false;
						scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawning = true;
						scriptsGameObject.GetComponent<ObjectCreationLogic>().blockDestruction = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// If the release did not end on the button, the indefinite block is lifted. Otherwise only the
	/// flag is reset, and OnMouseUpAsButton has already set the blocks.
	/// </summary>
	IEnumerator DecideOnSpawning () {
		yield return null;
		
		if (!buttonPressed) {
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = false;
		}
		else {
			buttonPressed = false;
		}
	}
	
	public void StartSimulation () {
		// Stop any potential blinking when starting the countdown
		if (WorldDataHandler.worldDataHandler.currentWorld == 1) {
            transform.GetChild(0).GetComponent<BlinkingObject>().StopBlinking();
		}
		
		// Update the countdown duration
        scriptsGameObject.GetComponent<TimerLogic>().UpdateCountdownDuration();

		// Start gameplay
		scriptsGameObject.GetComponent<TimerLogic>().blockPauseMenu = true; // Block the pause menu during the simulation
		scriptsGameObject.GetComponent<TimerLogic>().blockCameraZooming = true; // Block camera zooming too
		scriptsGameObject.GetComponent<TimerLogic>().simulationStarted = true;
	}

	/// <summary>
	/// levelDangerCode picks the hazard started with the countdown. Code 1 and values of 0 or below
	/// start none here. The spawn heights are offsets above the current top camera border.
	/// </summary>
	public void StartCountdownPhase () {
		// Level-specific start sequences
		int levelDangerCode = scriptsGameObject.GetComponent<TimerLogic>().levelDangerCode;
		if (levelDangerCode > 0) {
			if (levelDangerCode == 1) {
			}
			else if (levelDangerCode == 2) {
				StartCoroutine(scriptsGameObject.GetComponent<ObjectCreationLogic>().GenerateStarShower(10, .05f, 4f, scriptsGameObject.GetComponent<TimerLogic>().currentTopCameraBorder + 10));
			}
			else if (levelDangerCode == 3) {
				StartCoroutine(scriptsGameObject.GetComponent<ObjectCreationLogic>().GenerateAcidShower(0.1f, scriptsGameObject.GetComponent<TimerLogic>().currentTopCameraBorder + 20, 2));
			}
			else if (levelDangerCode == 4) {
				StartCoroutine(scriptsGameObject.GetComponent<ObjectCreationLogic>().GenerateRockShower(30, .1f, .1f, scriptsGameObject.GetComponent<TimerLogic>().currentTopCameraBorder + 5));
			}
			else if (levelDangerCode == 5) {
				StartCoroutine(scriptsGameObject.GetComponent<ObjectCreationLogic>().GenerateFireflies(2, 0.3f, 1f, scriptsGameObject.GetComponent<TimerLogic>().GetStageBorderPosition().y));
			}
		}

		// Trigger events are ignored while the bodies change type, until the TimerLogic coroutine
		// allows them again.
		scriptsGameObject.GetComponent<TimerLogic>().ignoreTriggerEvents = true;
		foreach (GameObject buildingBlock in buildingBlockList) {
			// Matching is by substring. A name containing only "Fixed" is left untouched, while a
			// name containing "Stable" gets the Stable handling even if it also contains "Fixed".
			if (!buildingBlock.name.Contains("Fixed") && !buildingBlock.name.Contains("Stable")) {
				buildingBlock.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
				buildingBlock.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
				buildingBlock.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
			}
			else {
				if (buildingBlock.name.Contains("Stable")) {
					buildingBlock.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
					buildingBlock.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation; // Stable blocks don't freeze in position, but do freeze in rotation. They are still a bit less stable than fixed blocks.
					buildingBlock.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
				}
			}
		}
		
		StartCoroutine(scriptsGameObject.GetComponent<TimerLogic>().WaitBeforeAllowingTriggerEvents());
	}

	/* Tutorial  support */
	public void ActivateTutorial() {
		firstTutorialObject.SetActive(true);
		useTutorial = true;
		tutorialLock = false;
	}
	
	/// <summary>
	/// Leaves tutorialLock set, so further presses are ignored until the tutorial is activated or
	/// deactivated again.
	/// </summary>
	public void ResetTutorial() {
		firstTutorialObject.SetActive(false);
		useTutorial = false;
		tutorialLock = true;
		
		if (WorldDataHandler.worldDataHandler.currentWorld == 1) {
			scriptsGameObject.GetComponent<TimerLogic>().tutorialCounter.SetActive(false);
		}
	}
	
	public void DeactivateTutorial() {
		firstTutorialObject.SetActive(false);
		useTutorial = false;
		tutorialLock = false;
	}
}
