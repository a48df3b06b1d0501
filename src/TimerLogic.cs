using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

public partial class TimerLogic : MonoBehaviour {
	
	public GameObject stageBorderPrefab;
	public GameObject infoDisplay;
	public GameObject countdown;
	public GameObject firstTutorialObject, secondTutorialObject, thirdTutorialObject, fourthTutorialObject;
	public GameObject tutorialText;
	public GameObject tutorialCounter;
	public bool runBasicTutorial;
	public GameObject minimalHeightBorder;
	public float currentTopCameraBorder;
	public GameObject forbiddenZone;
	public GameObject colorPickerButton;
	public bool deleteBlocksOverBorder;
	public bool simulationStarted;
	public float simulationTimeLeft;
	public bool ignoreTriggerEvents;
	public float counterTime = 5.0f;
	public float initialStageHeight = 15.0f;
	public float stageSteppingHeight = 6.0f;
	public float alphaValue;
	public float textAlphaValue;
	public bool colorPickerActive;
	public bool colorFieldActive;
	public bool blockCameraScrolling;
	public bool blockCameraZooming;
	public bool blockPauseMenu;

	public MasterMenuButton masterMenuButton;
	// GameObject used to prevent the accidental dropping of item on the left side of the ui area
	public GameObject limitedCreationArea; 
	// Lock Texture used to indicate the number of x in the button for a bonus item type
	public Texture2D lockTexture;
	// Decotexture used to indicate the number of x in the button for a deco item type
	public Texture2D presentTexture;
	// Decotexture used to indicate the number of x in the button for a deco item type
	public Texture2D decoTexture;

	private GameObject stageBorder;
	private Text[] stageBorderTexts;
	private MenuButton menuButton;
	private MenuButton bonusMenuButton;
	private PlayButton playButton;

	private bool useStageBorder;
	private bool recentlyFaded;
	private bool textRecentlyFaded;
  private int simulationEndingTriggerCounter;
	private bool triggerSimulationBeginning = true;
	private int numberSimulationEvents = 10;
	private bool triggerCountdownBeginning = true;
	private GameObject sorcerer;
	private int specialItemsCount;
	private int currencyCount;
	private int currentCountdownValue;
	private int largeRoofCounter = -1; // Count the number of grey roof blocks used on a level. 
                                      // Value -1 if game was loaded and not the first building area was shown to user
	private InGameMenuLogic inGameMenuLogic;
	private bool useDynamicItemCorridor = true;
	private bool finishedNewStage;
	private bool useTutorial;
	private Vector3 initialStageBorderPosition = new Vector3 (0.0f, -20.0f, -2.75f);
	private int newBlocksCount;
	private int newBonusBlocksCount;
	private int worldHighscore;
	private float tempBottomCameraBorder;
	private float tempTopCameraBorder;
	// Variable to indicate new limits of border of the stage
	private float leftWorldBorder = -4.2f;
	private float rightWorldBorder = 6.2f;
	private bool firstUpdate = true;
	private bool borderHighlighted;
	private bool lastLevelRedExpired = true;
	// Time until zaps have appeared
	private float minSimulationTime = 2.0f;
	private Vector3 lastLightningImpactPoint = new Vector3(0.0f, 0.0f, 0.0f);
  
  private bool[] bonusItemsSwitches = new bool[5];
  private List<string> chosenBonusButtonNames = new List<string>();
  
  private List<GameObject> tutorialCastleBlocks = new List<GameObject>();
	
	public List<GameObject> bonusItemPrefabs = new List<GameObject>();
	public List<AdvancedBuildingBlockButton> allBonusItemButtonsList = new List<AdvancedBuildingBlockButton>();
	public List<AdvancedBuildingBlockButton> allDecoItemButtonsList = new List<AdvancedBuildingBlockButton>();
	public List<GameObject> windAreaList = new List<GameObject>();
	public List<GameObject> ghostObjectPrefabs = new List<GameObject>();
	public List<GameObject> activeBuildingBlockList = new List<GameObject>();
	public List<GameObject> bonusItemList = new List<GameObject>();
	public Color inactiveStageColor = Color.white;
	public Color activeStageColor = Color.cyan;
	public Color inactiveUpperStageColor = Color.black;
	public Color inactiveStageTextColor = Color.black;
	public bool gameStopped = true;
	public float currentBottomCameraBorder = -43f;
	public float topCameraBorderOffset = 117f;
  public float chapterTopCameraBorder = 354f;
	public int cameraZoomValue = 20;
	public bool useAutoZoom = true;
	public float photoStartFadeSize = 81f;
	public float photoEndFadeSize = 91f;
	public int releaseMode = 1;
  public float currentMinimalHeight = 15f;
	
	// Color user chose for colorPicker
	public Color chosenColor = Color.black;
  
  public bool blockCameraInput = true;
  public Color activeButtonColor = new Color(1f, 1f, 1f, 0.5f);
	
	// Position of the camera at the end of a round
	public Vector3 cameraAutoZoomEndingPosition = new Vector3 (-2.0f, 37.0f, -10.0f);
	
	public List<GameObject> graphicsLevelRemovalObjects = new List<GameObject>();
	public int levelsPerChapter = 20;
	public int floatingBlocksStage = 4;
	
	// Fading lists of the outline sprite + the removableZoneSprite
	public List<SpriteRenderer> outlineFadingList = new List<SpriteRenderer>();
	public List<SpriteRenderer> removableZoneFadingList = new List<SpriteRenderer>();

	// Game container for high quality graphics effects (e.g. wind area)
	public GameObject graphicsLevelHighContainer;
	// Game container for mid quality graphics (reduced wind area)
	public GameObject graphicsLevelLowContainer;

	public PhotoButton masterPhotoButton;
	
	public int chapterSwitchSignal;
	public MasterPhotoLoadButton masterPhotoLoadButton;
	
	public int levelDangerCode;
	public DangerDisplay dangerDisplay;
	
	public float tempAlphaValue;
	public float tempTextAlphaValue;
	
	public int bonusItemsReachedThisStage;
	
	public SoundLogic soundLogic;
	public bool soundActive;
	
	public UndoButton undoButton;
	
	public CreativeModeCounterButton creativeModeCounterButton;
	
	public VideoTipsButton videoTipsButton;
  
  public PhotoButton photoButton;
	
	public int currentTutorialStep;
	
	public bool useTutorialClosingSequence;
	
	public GameObject lastOutlinedObject;
	public int lastOutlinedObjectType;
	
	public bool hideLevelSpecificObjects;
	
	public int levelCompletionCounter;
	
	public bool removableBought;

	public bool blockZoomingToPhotoMode;
	
	public int creativeModeCounterTime;
  
  // Indicates the position of the next deco point
  public int nextDecoPointLimit;

  public float cameraAutoZoomSize;

  // Indicates if there are currently artifacts ont the screen (e.g. camera just zoomed out)
  // Calculation using screen space coordinates (GetScreenPoint + ScreenToWorldPoint) not possible
  public bool recentlyZoomedOut;

  public bool recentlyLoaded;
  
  public bool mainMenuShouldBeOpen;

  void Start() {
		menuButton = GameObject.Find("Menu Button").GetComponent<MenuButton>();
		bonusMenuButton = GameObject.Find("Bonus Menu Button").GetComponent<MenuButton>();
		masterMenuButton = GameObject.Find("Master Menu Button").GetComponent<MasterMenuButton>();
        playButton = GameObject.Find("Play Button").GetComponent<PlayButton>();
		
		photoButton = GameObject.Find("Photo Button").GetComponent<PhotoButton>();
		masterPhotoButton = GameObject.Find("Master Photo Button").GetComponent<PhotoButton>();
		
		masterPhotoLoadButton = GameObject.Find("Master Photo Load Button").GetComponent<MasterPhotoLoadButton>();
		undoButton = GameObject.Find("Undo Button").GetComponent<UndoButton>();
		creativeModeCounterButton = GameObject.Find("Creative Mode Counter Button").GetComponent<CreativeModeCounterButton>();
		videoTipsButton = GameObject.Find("Video Tips Button").GetComponent<VideoTipsButton>();
		
		dangerDisplay = GameObject.Find("Danger Display").GetComponent<DangerDisplay>();
		
		sorcerer = GameObject.Find("Sorcerer");
		masterPhotoButton.gameObject.SetActive(false);
		
		inGameMenuLogic = gameObject.GetComponent<InGameMenuLogic>();

		// Set game container for graphics according to graphics level of consistent data handler
		if (ConsistentDataHandler.consistentDataHandler != null) {
			// Graphics level 2 turns on the high-quality container and all removal objects; any
			// other level, the low container and hides them.
			if (ConsistentDataHandler.consistentDataHandler.graphicsLevel == 2) {
				graphicsLevelLowContainer.SetActive(false);
				graphicsLevelHighContainer.SetActive(true);
				
				foreach(GameObject graphicsObject in graphicsLevelRemovalObjects) {
					if (!graphicsObject.activeSelf) {
						graphicsObject.SetActive(true);
					}
				}
			} else {
				graphicsLevelLowContainer.SetActive(true);
				graphicsLevelHighContainer.SetActive(false);
				
				foreach(GameObject graphicsObject in graphicsLevelRemovalObjects) {
					if (graphicsObject.activeSelf) {
						graphicsObject.SetActive(false);
					}
				}            
			}
		}
		
		// The border starts at initialStageHeight and keeps the x and z of
		// initialStageBorderPosition.
		initialStageBorderPosition.y = initialStageHeight;
		stageBorder = Instantiate(stageBorderPrefab);
		stageBorder.transform.position = initialStageBorderPosition;
		stageBorderTexts = stageBorder.GetComponentsInChildren<Text>();
		HandleStageBorderStatus(true);

    UpdateInfoDisplay();
    AdjustSceneToGameMode();

    // Always create bonus items
    Array.Clear(bonusItemsSwitches, 0, bonusItemsSwitches.Length);
    DistributeBonusItems(WorldDataHandler.worldDataHandler.currentStage, false);

    SetLevelDangerCodeAndDisplay(WorldDataHandler.worldDataHandler.currentStage);

    AllowAllSceneInput();
		
    // Start basic tutorial if it has not been shown yet
		if (runBasicTutorial) {
		  // The basic tutorial runs only in world 1; elsewhere the flag is cleared so later stages
		  // use normal block distribution.
		  if (WorldDataHandler.worldDataHandler.currentWorld == 1) {
        StartBasicTutorial();
      } else {
        runBasicTutorial = false;
      }
    } 
	    
    UpdateDecoLimitsAndButtons(true);
    
    // Set topborder position for default value
    currentTopCameraBorder = topCameraBorderOffset;
	  
	  // Set soundActive boolean according to consistent data handler
    if (ConsistentDataHandler.consistentDataHandler != null) {
      if (ConsistentDataHandler.consistentDataHandler.soundActive) {
        soundActive = true;
      } else {
        soundActive = false;
      }
    }   
  }
    
  // Timer function for the game.
  void Update() {
	    
    // Only do this on first update
    if (firstUpdate) {	    
      // Blocks are distributed here rather than in Start, so they are set up after every
      // component's Start has run.
      DistributeBuildingBlocks(0);
      masterPhotoLoadButton.gameObject.SetActive(false);

	    // Make a save file that represents the default state of the world before loading is done
	    // This file will be used when the player forgets to use the load button and creates a new building
        StartSavingProcess(1, false);

	    // If savestate exists already - Continue where you left of - Load game and go to the respective chapter
		if(File.Exists(Application.persistentDataPath + GetAutoSaveString() + WorldDataHandler.worldDataHandler.currentWorld + ".dat")) {
		  StartLoadingProcess(-1, 0);

			// Set back ground stars and enable next/previous buttons 
			SetChapterBorders(WorldDataHandler.worldDataHandler.currentChapter);
			Camera.main.gameObject.GetComponent<TouchReadyCamera>().CheckFinalBackgroundElements();
			// The tutorial is ended when a save is loaded, so a resumed game never reruns it.
			EndBasicTutorial(true);
			
			// Copy current savefile to savefile 2 which represents the 'reset building' state in the new building wiped state
			File.Copy(Application.persistentDataPath + GetAutoSaveString() + WorldDataHandler.worldDataHandler.currentWorld + ".dat", Application.persistentDataPath + "/gameData2World" + WorldDataHandler.worldDataHandler.currentWorld + ".dat", true);
		} else {
			// Show chapter headline on level start     
      StartSavingProcess(2, false);
      inGameMenuLogic.chapterHeadlineDisplay.SetActive(true);
	    inGameMenuLogic.chapterHeadlineDisplay.GetComponent<HeadlineDisplay>().ShowChapterHeadlines(WorldDataHandler.worldDataHandler.currentChapter);

      if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics) {
      	AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Level started (W" + WorldDataHandler.worldDataHandler.currentWorld + ")");
      	
      	if (runBasicTutorial) {
          AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Tutorial level started (W" + WorldDataHandler.worldDataHandler.currentWorld + "): 1");
        } else {
          AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Level started (W" + WorldDataHandler.worldDataHandler.currentWorld + "): 1");
        }
	  }
    }
    
    // Start theme audio when starting the game and music is active
	if (ConsistentDataHandler.consistentDataHandler != null) {
		if (ConsistentDataHandler.consistentDataHandler.musicActive) {
			Camera.main.gameObject.GetComponent<AudioSource>().Play();
		} else {
			Camera.main.gameObject.GetComponent<AudioSource>().Stop();
		}
	}

    // Deactivate the undo button on start
    undoButton.DeactivateButton();

    // Deactivate the video tips button when game starts
    videoTipsButton.HandleButton(false);

    // Open the bonus menu 
    masterMenuButton.refreshChildMenus = true;
    masterMenuButton.OpenMenuImmediately(true);
    
    // Show initial tutorial text when  
    if (WorldDataHandler.worldDataHandler.currentWorld == 1 &&
        WorldDataHandler.worldDataHandler.currentStage <= 1) {
      cameraAutoZoomEndingPosition = new Vector3(1.00f, 15.0f, Camera.main.transform.position.z);
      BuildTutorialCastle();
      
      // Show the the tutorial video
      StartCoroutine(ShowInitialTutorialVideo());
      
      // Zoom in faster in the initial tutorial phase
      StartCoroutine(ZoomInToSize(9.0f, 0.015f, true, 1));
    }
    
    // End 'firstupdate' phase
    firstUpdate = false;
  }

  // Handle the first round
	if (simulationStarted && simulationTimeLeft >= 0.0f) {
		// Use minimum time for first level so lightning zaps are shown accordingly
    if (triggerSimulationBeginning) {			
			// The simulation events always span at least minSimulationTime; with counterTime 5 and
			// 10 events they fire every 0.5 s, with counterTime 0 every 0.2 s.
			if (counterTime >= minSimulationTime) {
        sorcerer.GetComponent<Sorcerer>().Rise(counterTime);
				StartCoroutine(TriggerSimulationEvents(numberSimulationEvents, counterTime/numberSimulationEvents));
      } else {
        sorcerer.GetComponent<Sorcerer>().Rise(minSimulationTime);
        StartCoroutine(TriggerSimulationEvents(numberSimulationEvents, minSimulationTime/numberSimulationEvents));
			}
			// Indicating the number of simulation event steps (first update = 1 => to allow neighbouring sprites to transition to grey)
	        simulationEndingTriggerCounter = 3;
            triggerSimulationBeginning = false;

            // Destroy creation ghost objects whenever the round is started since no new ones are allowed to be dropped
            foreach (GameObject ghostObject in WorldDataHandler.worldDataHandler.ghostObjectList) {
              Destroy(ghostObject);
            }
            WorldDataHandler.worldDataHandler.ghostObjectList.Clear();
		}
        simulationTimeLeft -= Time.deltaTime;

		// If the current simulationValue is lower as default plus 1.0
		if (simulationTimeLeft <= counterTime && triggerCountdownBeginning) {
			triggerCountdownBeginning = false;
			
      // Activate gui element for countdown
      // Dont activate gui element if we are in free run mode nad the countdown is 0
	    if (ConsistentDataHandler.consistentDataHandler.gameMode != 2 || counterTime != 0) {
        countdown.GetComponent<GUIText>().enabled = true;
      }

      // Dont activate wind if we are in free run phase
      if (ConsistentDataHandler.consistentDataHandler.gameMode != 2) {
        foreach (GameObject windAreaCorridor in windAreaList) {
          windAreaCorridor.GetComponent<WindArea>().useWindArea = true;
        }
      }

      playButton.StartCountdownPhase();
    }
		
    // Only update countdown when current time is actually getting lower
    if (simulationTimeLeft < currentCountdownValue - 1) {
      // Update currentCountdownValue
      currentCountdownValue--;
    }

    // Update the countdown figure 
    countdown.GetComponent<GUIText>().text = currentCountdownValue.ToString();    

    // Values outside 0 to 5 keep the last colour set.
    switch(currentCountdownValue) {
			case 0: countdown.GetComponent<GUIText>().color = new Color(0, 1.0f, 0.4f); break;
			case 1: countdown.GetComponent<GUIText>().color = new Color(0.4f, 1.0f, 0); break;
			case 2: countdown.GetComponent<GUIText>().color = new Color(0.8f, 1.0f, 0); break;
			case 3: countdown.GetComponent<GUIText>().color = new Color(1.0f, 0.8f, 0); break;
			case 4: countdown.GetComponent<GUIText>().color = new Color(1.0f, 0.4f, 0); break;
			case 5: countdown.GetComponent<GUIText>().color = new Color(1.0f, 0.0f, 0); break;
		} 
		
		// Trigger Game end
		if (simulationTimeLeft <= 0) {
			countdown.GetComponent<GUIText>().text = 0.ToString();
			OnTimerFinished();
		}
	} else if (simulationStarted && simulationTimeLeft <= 0.0f) {
        // From here simulationTimeLeft goes negative and serves as the time since the timer ran
        // out, driving the phase thresholds below.
        simulationTimeLeft -= Time.deltaTime;

        // Destroy all bonus items that have not been collected during the timer and which have a better position than the stage
        // Boolean to determine if game should be lost or awarded the new stage is sent back here from OnTimerFinished()
        if (finishedNewStage) {
	// Check if one of the bonus items has been activated
	bool bonusItemActivated = false;
          
	foreach(GameObject bonusItem in bonusItemList) {
	  if (bonusItem.GetComponent<BonusItem>().IsActivated()) {
	    bonusItemActivated = true;
	    break;
	  }	    	
	}
              
	// Without an activated bonus item a successful round neither closes nor reaches the later
	// phases in this branch; it waits until an item is activated.
	if (bonusItemActivated) {  	
          // After 6 seconds start the animation flow for the end of a normal round
          if (simulationTimeLeft <= -6.0f && levelCompletionCounter <= 0) {
  	    // levelCompletionCounter is forced to 0, and simulationStarted set to false, so this
  	    // closing block runs only once.
  	    levelCompletionCounter = 0;
            simulationStarted = false;
            StageFinishedPhase4();
            
            // Disable gui objects again for the case that the first tutorial level was just finished
    			  infoDisplay.GetComponentInChildren<GUIText>().enabled = false; // hide point text when stage ends
    			  foreach(GUITexture partGUI in infoDisplay.GetComponentsInChildren<GUITexture>()) { // disable texture text of infoDisplay
  				    partGUI.enabled = false;
    			  }
            
            // Disable GUI elements of the masterMenuButton
            foreach (GameObject gameObject in masterMenuButton.masterMenuObjectList) {              
              if (gameObject.name.Equals("Button Menu Line")) {
                foreach (GUITexture partGUI in gameObject.GetComponentsInChildren<GUITexture>()) {
                  partGUI.enabled = false;
                }
              }
            }
  					
  					inGameMenuLogic.newBlocksCount = newBlocksCount;
  					inGameMenuLogic.newBonusBlocksCount = newBonusBlocksCount;
  					newBlocksCount = 0;
  					newBonusBlocksCount = 0;
  					
  					// Open in game menu
            inGameMenuLogic.ToggleInGameMenu(1);
            
            // Enable zooming into filed
            blockCameraZooming = false;

            simulationEndingTriggerCounter = 0;  
          } else if (simulationTimeLeft <= -3.0f && simulationEndingTriggerCounter == 1) {
            StageFinishedPhase3();
            simulationEndingTriggerCounter--;
          } else if (simulationTimeLeft <= -1.0f && simulationEndingTriggerCounter == 2) {
            StageFinishedPhase2();
            simulationEndingTriggerCounter--;
          } else if (simulationTimeLeft <= -1.0f && simulationEndingTriggerCounter == 3) {
            // Last 1 sec of the animation            

            // Hide gui element for countdown - always do that here at the end of each level 
						countdown.GetComponent<GUIText>().enabled = false; // hide countdown text when stage ends
	          
            // Delete all droplets over the field when the level is finished
			if (levelDangerCode == 3) {
	      foreach(GameObject acidDrop in gameObject.GetComponent<ObjectCreationLogic>().acidDropList) {
		      // Destroyed Unity objects compare equal to null, so drops already removed elsewhere
		      // are skipped.
		      if (!acidDrop.Equals(null)) {
		        acidDrop.SetActive(false);
	            Destroy(acidDrop);
			  }	
			} 
			
			// The list is cleared after the loop, since clearing inside the foreach would break
			// the enumeration.
			gameObject.GetComponent<ObjectCreationLogic>().acidDropList.Clear();
	  	  }
            
            simulationEndingTriggerCounter--;
          }
        } else {
          // After 2.5 seconds start the animation flow for the end of a failed round
          if (simulationTimeLeft <= -2.5f && levelCompletionCounter <= 0) {
	    levelCompletionCounter = 0;
            simulationStarted = false;
            StageFinishedPhase4();

            inGameMenuLogic.newBlocksCount = newBlocksCount;
            inGameMenuLogic.newBonusBlocksCount = newBonusBlocksCount;
            newBlocksCount = 0;
            newBonusBlocksCount = 0;

          // Open in game menu
          inGameMenuLogic.ToggleInGameMenu(1);
          
          // Enable zooming into filed
          blockCameraZooming = false;

          simulationEndingTriggerCounter = 0;
          } else if (simulationTimeLeft <= -1.0f && simulationEndingTriggerCounter > 0) {
            // Hide gui element for countdown - always do that here at the end of each level 
						countdown.GetComponent<GUIText>().enabled = false; // hide countdown text when stage ends
	          
            // Delete all droplets over the field when the level is finished
		    if (levelDangerCode == 3) {
	          foreach(GameObject acidDrop in gameObject.GetComponent<ObjectCreationLogic>().acidDropList) {
		        if (!acidDrop.Equals(null)) {
		          acidDrop.SetActive(false);
	              Destroy(acidDrop);
			    }	
			  } 
			
			  gameObject.GetComponent<ObjectCreationLogic>().acidDropList.Clear();
	  	    }
	        
            simulationEndingTriggerCounter = 0;
          }
        }
      } else {
				// Free run mode does not open the menu; it hands control back and continues the
				// game in the same scene.
				if (ConsistentDataHandler.consistentDataHandler.gameMode == 2) {
					// Once 2.5 seconds have passed simulationStarted is set to false, which ends
					// all ending handling for this round.
					if (simulationTimeLeft <= -2.5f) {
            simulationStarted = false;
					} else if (simulationTimeLeft <= -1.0f && simulationEndingTriggerCounter > 0) {
						// Hide gui element for countdown - always do that here at the end of each level 
						countdown.GetComponent<GUIText>().enabled = false; // hide countdown text when stage ends

            // Enable zooming and then vertical scrolling into the filed for next round
            blockCameraZooming = false;
            simulationEndingTriggerCounter = 0;
            
            AllowAllSceneInput();
            
            gameObject.GetComponent<ObjectCreationLogic>().activeGUI = false;
            masterMenuButton.OpenMenuImmediately(false);
            ContinueGame();
            
            if (useAutoZoom) {
              StartCoroutine(ZoomInToSize(cameraAutoZoomSize, 0.015f, false, 0));
            }
          }
				} else {
          // In case the level is not finished with a building flight through "OnTimerFinished()",
          // It means that we are completely done with the level and we can open the in game menu
					if (simulationTimeLeft <= -2.5f) {
            simulationStarted = false;
					} else if (simulationTimeLeft <= -1.0f && simulationEndingTriggerCounter > 0) {
            // Hide gui element for countdown - always do that here at the end of each level 
						countdown.GetComponent<GUIText>().enabled = false; // hide countdown text when stage ends
	                        
            // Delete all droplets over the field when the level is finished
			if (levelDangerCode == 3) {
	          foreach(GameObject acidDrop in gameObject.GetComponent<ObjectCreationLogic>().acidDropList) {
		          if (!acidDrop.Equals(null)) {
		            acidDrop.SetActive(false);
	                Destroy(acidDrop);
			      }	
			    } 
		
			    gameObject.GetComponent<ObjectCreationLogic>().acidDropList.Clear();
	  	      }
	  	      
            // Menu state 2 is used here, whereas the ending paths that run phase 4 use state 1.
            inGameMenuLogic.ToggleInGameMenu(2);

            // Enable zooming into filed
            blockCameraZooming = false;

            simulationEndingTriggerCounter = 0;
          }					
				}
      }
    }
  }
	
  // Function to check there is a stagefailure and toggles inGameMenuLogic accordingly
  private void OnTimerFinished() {
    finishedNewStage = false;    
    List<GameObject> blocksToBeKilled = new List<GameObject>();
    bool limitedBlockLost = false;
    
	// Turn off the creation via acid drop  
    if (levelDangerCode == 3) {
	  gameObject.GetComponent<ObjectCreationLogic>().stopDropCreation = true;
	}
    // Watch out for those blocks that have been dropped over the allowed area
    foreach(GameObject building_block in activeBuildingBlockList) {
      
	  
	  // A block counts as reaching the stage line when its top edge (centre y plus half its sprite
	  // height) is at or above the bottom edge of the border; with useStageBorder false no block
	  // ever qualifies, which later sets stageFailureCode to 1.
	  if (building_block.transform.position.y + building_block.GetComponentInChildren<SpriteRenderer>().bounds.size.y / 2.0f >= stageBorder.transform.position.y - stageBorder.GetComponent<Renderer>().bounds.size.y / 2.0f && useStageBorder) {		
        if (deleteBlocksOverBorder) {
          // Only blocks whose bottom edge lies above the top edge of the border are removed;
          // blocks straddling the border stay and can still complete the stage.
          if (building_block.transform.position.y - building_block.GetComponentInChildren<SpriteRenderer>().bounds.size.y / 2.0f > stageBorder.transform.position.y + stageBorder.GetComponent<Renderer>().bounds.size.y / 2.0f) {
            if (building_block.name.Contains("Limited")) {
              // Also update limited use building blocks
              AdvancedBuildingBlockButton matchingButton = GameObject.Find(building_block.GetComponent<LimitedBuildingBlock>().matchingButtonName).GetComponent<AdvancedBuildingBlockButton>();
              if(!matchingButton.unlimitedUse){
                matchingButton.limitReached = false;
                // Dropping a limited block above the border gives its use back to the matching
                // button, so the player is not charged for a block the round threw away.
                matchingButton.blocksLeft++;
                gameObject.GetComponent<ObjectCreationLogic>().SetButtonText(matchingButton);
              }
              blocksToBeKilled.Add(building_block);
              Destroy(building_block);
              
              // At least one of the limited blocks is above the border, so the stage was lost
              if (inGameMenuLogic.stageFailureCode == 0) {
                inGameMenuLogic.stageFailureCode = 2;
              }

              finishedNewStage = false;
              limitedBlockLost = true;
            } else {
              blocksToBeKilled.Add(building_block);
              Destroy(building_block);
            }
            // Removed blocks skip the trigger check below, so a destroyed block can never set
            // finishedNewStage to true.
            continue;
          }
        }
        
        // If a building block is dropped over the border
        // The border works with a trigger system. When the first block (start) hits the border it is triggered and it stops the trigger handling process when the last block (end) hits it. 
        // A limited block lost above the border keeps the stage lost, whatever the list order.
        if ( stageBorder.GetComponent<StageBorder>().triggerCounter > 0 && !limitedBlockLost)
          finishedNewStage = true;
      }      
    }
    
    // The removed blocks are taken out of activeBuildingBlockList on success and on failure, so
    // the list never holds destroyed objects.
    if (blocksToBeKilled.Count > 0) {
      var updatedList = new List<GameObject>();
      // Except compares object references and also drops duplicates from the list.
      updatedList = activeBuildingBlockList.Except(blocksToBeKilled).ToList();
      activeBuildingBlockList = updatedList; 
    }
    
	  // We wer not able to stack all the needed blocks
	  if ( finishedNewStage ) {
		  List<AdvancedBuildingBlockButton> tempList = gameObject.GetComponent<ObjectCreationLogic>().buttonList;
		
		  foreach ( AdvancedBuildingBlockButton buildingBlockButton in tempList) {
        // Any needed block type still shown in the menu with blocks left turns a reached border
        // into a failure with code 3.
        if (buildingBlockButton.inMenu && buildingBlockButton.tag.Contains("Needed") && buildingBlockButton.blocksLeft > 0) {		
          if (inGameMenuLogic.stageFailureCode == 0) {
            inGameMenuLogic.stageFailureCode = 3;
          }
          
          finishedNewStage = false;
          break;
        }
		  }
	} else if (!useStageBorder && inGameMenuLogic.stageFailureCode == 0) {
		inGameMenuLogic.stageFailureCode = 1;
	} else if (inGameMenuLogic.stageFailureCode == 0) {
		inGameMenuLogic.stageFailureCode = 4;
	}

    // Trigger phase 1 only if a new stage has been reched or if we are in the freerun mode and there are blocks on the game filed (prevent lightning on empty field)
	  if (finishedNewStage || ConsistentDataHandler.consistentDataHandler.gameMode == 2 && activeBuildingBlockList.Count > 0) {
		  StageFinishedPhase1();
	} else if (soundActive) {
		soundLogic.PlayLevelFailedSound();
    }
  }

	void StageFinishedPhase1() {
		// Grey out stage blocks
		FreezeActiveBlocksByLightning();
        
    // Fix ending position of camera
    cameraAutoZoomEndingPosition = new Vector3(lastLightningImpactPoint.x, lastLightningImpactPoint.y + 4.0f, Camera.main.transform.position.z);

    // Decide on final zoom size
    if (WorldDataHandler.worldDataHandler.currentWorld == 1 &&
        WorldDataHandler.worldDataHandler.currentStage < 5) {
      cameraAutoZoomSize = 9f;
    }

    // Only increase stage if s new block has been dropped
    if (finishedNewStage) {
      // Set all new decoration blocks to old decoration blocks
      List<GameObject> tempList = new List<GameObject>();
      tempList.AddRange(GameObject.FindGameObjectsWithTag ("New Decoration Block"));
      
      foreach (GameObject building_block in tempList) {
        building_block.tag = "Old Decoration Block";
      }

      // Update internal values for new stage
      WorldDataHandler.worldDataHandler.currentStage += 1;
      HandleStageBorderPosition(WorldDataHandler.worldDataHandler.currentStage, false);

      // Deactivate minimal height border
      if (minimalHeightBorder.activeSelf) {
        DeactivateMinimalHeightBorder();
      }
      
      // Adapt stage border accordingly
      HandleStageBorderStatus(true);
      
      // Check if something there are new worlds unlocked
      UnlockWorlds();
    }
  }

	void StageFinishedPhase2() {
		// Enable infotext with scores etc.
		infoDisplay.GetComponentInChildren<GUIText>().enabled = true;
		
		foreach(GUITexture partGUI in infoDisplay.GetComponentsInChildren<GUITexture>()) { // enable texture text of infoDisplay
			partGUI.enabled = true;
		}

		// Re-enable GUI elements of the masterMenuButton
		foreach (GameObject gameObject in masterMenuButton.masterMenuObjectList) {              
			if (gameObject.name.Equals("Button Menu Line")) {
			foreach (GUITexture partGUI in gameObject.GetComponentsInChildren<GUITexture>()) {
				partGUI.enabled = true;
			}
			}
		}

		// Activate collection animation for all activated bonus items
		foreach(GameObject bonusItem in bonusItemList) {
            if (bonusItem.GetComponent<BonusItem>().IsActivated()) {
			  bonusItem.GetComponent<BonusItem>().StartCollectionAnimation();
			}
		}
	}

	void StageFinishedPhase3() {
		int pointSum = 0;
		
		// Start bonusmenu blinking
		foreach(GameObject _gameObject in masterMenuButton.masterMenuObjectList) {
			if (_gameObject.name.Equals("Button Menu Line")) {
			// Only the first child's texture of the menu line blinks.
			_gameObject.GetComponent<BlinkingObject>().BlinkGUITexture(_gameObject.transform.GetChild(0).GetComponent<GUITexture>(), new Color(0.735f, 1.0f, 0, 0.5f), false, 1, false, 20);
			}
		}

		foreach(GameObject bonusItem in bonusItemList) {
			if (bonusItem.GetComponent<BonusItem>().IsActivated()) {
				// Points are summed only from activated items, and the counter then counts them up
				// over 2 seconds.
				pointSum = pointSum + bonusItem.GetComponent<BonusItem>().bonusPoints;				
				StartCoroutine(bonusItem.GetComponent<BonusItem>().FadeOut(0.015f));
			}
		}
		
        StartCoroutine(IncreasePointsCounter(2.0f, pointSum));
    }

	/// <summary>
	/// Phase 4 prepares the next level: it pays out bonus points, updates the leaderboard and
	/// chapter points, and sets out the items and blocks of the new stage.
	/// </summary>
	void StageFinishedPhase4() {		
      // Delete level relevant objects (ball, bonus items)      
      hideLevelSpecificObjects = true;

      // Fetch all bonus items from the scene and destroy all invalid items
      int bonusItemPoints = 0;
      GameObject[] tempBonusItemList = GameObject.FindGameObjectsWithTag ("Bonus Item");
      
      foreach(GameObject bonusItem in tempBonusItemList) {
        // Each bonus item reports the points it adds while deciding whether it is destroyed; the
        // sum is added to world and chapter points.
        bonusItemPoints += bonusItem.GetComponent<BonusItem>().CheckForBonusItemDestruction();
      }
      
      // Increase points of the current world
      WorldDataHandler.worldDataHandler.worldPoints += bonusItemPoints; 
      // Leaderboard indices start at 0, while world numbers start at 1.
      ConsistentDataHandler.consistentDataHandler.UpdateLeaderboard(WorldDataHandler.worldDataHandler.currentWorld - 1, WorldDataHandler.worldDataHandler.worldPoints);
      int oldChapterPoints = GetChapterPoints(WorldDataHandler.worldDataHandler.currentChapter);
      SetChapterPoints(WorldDataHandler.worldDataHandler.currentChapter, oldChapterPoints + bonusItemPoints);
      
      // Set collectedBonusItemsCount of in game menu for energy item count on new level (star on failure)
      inGameMenuLogic.collectedEnergyItemsCount = bonusItemsReachedThisStage;
      bonusItemsReachedThisStage = 0;
      
      // Bonus items are handled only for chapters below 6.
      if (WorldDataHandler.worldDataHandler.currentChapter < 6) {
        // currentStage is still inside the chapter while it is at most the offset of the next
        // chapter; one stage past that the chapter is complete.
        if (WorldDataHandler.worldDataHandler.currentStage < GetChapterOffset(WorldDataHandler.worldDataHandler.currentChapter + 1) + 1) {
          // Create new bonus items
          DistributeBonusItems(WorldDataHandler.worldDataHandler.currentStage, false);
        } else {       
          // Destroy bonus items in the next chapter (needs to happen directly here)
          DistributeBonusItems(WorldDataHandler.worldDataHandler.currentStage, true);
        }
      }
      
      // Only distribute these objects if the player has not finished all levels in the chapter
      if (WorldDataHandler.worldDataHandler.currentStage < GetChapterOffset(WorldDataHandler.worldDataHandler.currentChapter + 1) + 1) {
        // Create new ghost sprites (e.g. asteroid sprites on stage 5)
        DistributeGhostBlocks(WorldDataHandler.worldDataHandler.currentStage);
        
        // Create new removable building area on stage 18+
        DistributeRemovableForbiddenZones(WorldDataHandler.worldDataHandler.currentStage);
      }
      
      // The basic tutorial gets a chosen set of building blocks instead of the normal distribution
      // for the stage.
      if (runBasicTutorial) {
        DistributeChosenBuildingBlocks(WorldDataHandler.worldDataHandler.currentStage);
      } else { 
        DistributeBuildingBlocks(WorldDataHandler.worldDataHandler.currentStage);
      }
      
      UpdateDecoLimitsAndButtons(false);
		
		// Disable active buttons
		gameObject.GetComponent<ObjectCreationLogic>().ResetActiveButton();
		
      // Update infoDisplay accordingly
      UpdateInfoDisplay();
	}
}
