/*
 * Runs the in-game overlay menus of a Unity scene: it shows and hides numbered menu panels,
 * freezes time and blocks scene input while one is open, and handles their buttons.
 * ToggleInGameMenu is the single switch. With no menu open, it shows the panel for the given type
 * and stores that type in activeMenu. With a menu open, it hides the panel for the type passed in,
 * resumes the game and then calls HandleAfterMenuClosing. HandleAfterMenuClosing reads
 * lastButtonClicked, which each button handler sets before it toggles, and from it chains into the
 * next menu, zooms the camera, unlocks achievements or logs analytics. Shared state lives in the
 * WorldDataHandler and ConsistentDataHandler singletons and in the TimerLogic found in Start, so
 * Start must run before any key or button is handled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

using System.Collections.Generic;

using UnityEngine.SceneManagement;
using GameIDs;

using System.IO;



public class InGameMenuLogic : MonoBehaviour
{
	/// <summary>
	/// Taken from the "Scripts" object in Start. Nearly every handler reads or sets its flags;
	/// blockPauseMenu in particular gates all button handlers and both keys in Update.
	/// </summary>
	private TimerLogic timerLogic;
	private ObjectCreationLogic objectCreationLogic;
	/// <summary>
	/// Used only by ScreenshotShareButton to hand the latest screenshot file to the platform share
	/// dialog.
	/// </summary>
	private Share fileSharing;
	/// <summary>
	/// Tells ToggleInGameMenu whether to open or close. Only one menu is tracked, so closing uses
	/// whatever type the caller passes, and callers must pass the type of the menu that is actually
	/// open.
	/// </summary>
	private bool menuActive = false;
	/// <summary>
	/// Type of the menu opened last. Update passes it back to close that menu on Escape or Menu. It
	/// is not cleared when the menu closes, only replaced on the next open.
	/// </summary>
	private int activeMenu;
	
	/// <summary>
	/// Each public panel is paired with one menuType in ToggleInGameMenu (0 pause, 1 stage cleared,
	/// 2 stage failed, 3 skip, 12 loading, 13 savegame, 15 choice, 16 chapter switch, 22 rating, 23
	/// deco choice, 25 tutorial completed, 26 outline).
	/// </summary>
	public GameObject pauseMenu;
	public GameObject stageClearedMenu;
	/// <summary>
	/// Background fields are cached in Start as a fixed child of their panel. All later GetChild
	/// indices are relative to these backgrounds, so reordering children in the scene changes which
	/// element each line touches.
	/// </summary>
	private GameObject stageClearedMenuBackground;
	public GameObject stageFailedMenu;
	private GameObject stageFailedMenuBackground;
	public GameObject skipMenu;
	public GameObject pointsMenu;
	private GameObject pointsMenuBackground;
	public GameObject savegameMenu;
	private GameObject savegameMenuBackground;
	public GameObject loadingMenu;
	private GameObject loadingMenuBackground;
	public GameObject choiceMenu;
	public GameObject chapterSwitchMenu;
	public GameObject ratingMenu;
	private GameObject ratingMenuBackground;
	public GameObject decoChoiceMenu;
	public GameObject tutorialCompletedMenu;
	private GameObject tutorialCompletedMenuBackground;
	public GameObject outlineMenu;
	private GameObject outlineMenuBackground;
	
	/// <summary>
	/// Screens opened by type 4 to 11, 14 and 18 to 21, 24, 27 and 28. Most only close back to the
	/// game, but closing 7, 8, 14, 17, 18, 24 and 27 triggers a follow-up in
	/// HandleAfterMenuClosing.
	/// </summary>
	public GameObject bonusItemScreen;
	public GameObject redBlocksScreen;
	public GameObject insertionScreen;
	public GameObject flyingBlocksScreen;
	public GameObject pointsScreen;
	public GameObject bonusPointsScreen;
	public GameObject videoScreen;
	private GameObject videoScreenBackground;
	public GameObject screenshotScreen;
	private GameObject screenshotScreenBackground;
	
	public GameObject tipsMenu;
	/// <summary>
	/// Filled from Resources "Tips/" by TipsButtonClicked and cleared when the tips menu (type 17)
	/// closes, so texture memory is only held while tips are shown.
	/// </summary>
	private List<Texture2D> tipTexturesList = new List<Texture2D>();
	/// <summary>
	/// Index into tipTexturesList and case selector for SwitchTipsText. It is public and not reset
	/// on close, so the tips menu reopens on the last tip viewed.
	/// </summary>
	public int currentTip = 0;
	private GameObject tipsMenuBackground;
	public GameObject dangerScreen;
	public GameObject textScreen;
	public GameObject lastChapterScreen;
	public GameObject photoLoadScreen;
	public GameObject exampleMenu;
	private GameObject exampleMenuBackground;
	public GameObject videoOverlayScreen;
	/// <summary>
	/// SetActiveVideo indexes this with id minus 1, so video ids start at 1.
	/// </summary>
	public List<VideoClip> videoClips = new List<VideoClip>();
	public GameObject worldClearedScreen;
	/// <summary>
	/// Zero-based page of the example menu. The texture loaded is numbered page plus 1. It is reset
	/// to 0 when the example menu (type 24) closes.
	/// </summary>
	public int currentExamplePage = 0;
	/// <summary>
	/// IterateExampleButton wraps the example pages on element 1: with 29, pages run from 0 to 28,
	/// the same range SwitchExampleText has captions for.
	/// </summary>
	public int[] NumberOfAssetsIn = {13,29};
	private GameObject choiceMenuBackground;
	
	public GameObject chapterHeadlineDisplay;
	
	public GameObject tutorialObjectsContainer;
	
	/// <summary>
	/// Code of the button that last acted (0 resume, 1 retry, 2 reset level, 3 reset world, 4/5
	/// open load/save, 9/10 slot load/save, 13/14 chapter switch, 15 reset chapter, 16 abort, 17
	/// tips, 24 example). Opening any menu resets it to 0. HandleAfterMenuClosing reads it to
	/// decide what follows a close.
	/// </summary>
	private int lastButtonClicked = 0;
	public int savegameId = 1;
	/// <summary>
	/// While true, the stage-cleared menu is see-through, time runs and the camera can be moved.
	/// Escape and Menu then leave look mode instead of closing the menu.
	/// </summary>
	private bool lookModeActive = false;
	
	/// <summary>
	/// Results written from outside before the stage-cleared or stage-failed menu opens.
	/// UpdateStageClearedMenu shows the three "new" counts, and UpdateStageFailedMenu reads
	/// stageFailureCode.
	/// </summary>
	public int collectedEnergyItemsCount = 0;
	public int collectedBonusItemsCount = 0;
	public int newDecoItemsCount = 0;
	public int newBlocksCount = 0;
	public int newBonusBlocksCount = 0;
	public int stageFailureCode = 0;
	public int numberOfUsedBlocks = 0;
	public int newBonusPoints = 0;
	public int allNewPoints = 0;
	public bool floatingBlockUsed = false;
	/// <summary>
	/// Encoded screenshot handed unchanged to ScreenshotManager by ScreenshotSaveButton.
	/// </summary>
	public byte[] latestScreenshotBytes;
	/// <summary>
	/// Set by ScreenshotSaveButton so repeated taps do not save the same shot again. Nothing here
	/// clears it.
	/// </summary>
	public bool screenshotRecentlySaved = false;
	
	/// <summary>
	/// Remembers that the example menu was opened from the stage-failed menu, so closing the
	/// example reopens the failed menu. It is cleared right after that reopen.
	/// </summary>
	private bool toggleStageFailedMenu = false;
	
	/// <summary>
	/// Set to true by DecoVideoButton right after it toggles the deco choice menu (type 23).
	/// </summary>
	public bool showRewardedVideo = false;


	// Use this for initialization
	void Start ()
	{
		// GameObject.Find needs an active object named exactly "Scripts" that carries TimerLogic,
		// ObjectCreationLogic and Share, otherwise the later member accesses throw.
		GameObject scriptsContainer = GameObject.Find("Scripts");
		timerLogic = scriptsContainer.GetComponent<TimerLogic>();
		objectCreationLogic = scriptsContainer.GetComponent<ObjectCreationLogic>();
		fileSharing = scriptsContainer.GetComponent<Share>();
		
		// The stage-cleared panel keeps its background at child 3, while every other panel used
		// here keeps it at child 0.
		stageClearedMenuBackground = stageClearedMenu.transform.GetChild(3).gameObject;
		stageFailedMenuBackground = stageFailedMenu.transform.GetChild(0).gameObject;
		pointsMenuBackground = pointsMenu.transform.GetChild(0).gameObject;
		savegameMenuBackground = savegameMenu.transform.GetChild(0).gameObject;
		loadingMenuBackground = loadingMenu.transform.GetChild(0).gameObject;
		tipsMenuBackground = tipsMenu.transform.GetChild(0).gameObject;
		ratingMenuBackground = ratingMenu.transform.GetChild(0).gameObject;
		exampleMenuBackground = exampleMenu.transform.GetChild(0).gameObject;
		screenshotScreenBackground = screenshotScreen.transform.GetChild(0).gameObject;
		outlineMenuBackground = outlineMenu.transform.GetChild(0).gameObject;
		videoScreenBackground = videoScreen.transform.GetChild(0).gameObject;
		choiceMenuBackground = choiceMenu.transform.GetChild(0).gameObject;
		
		// The tutorial-completed background is cached only in world 1.
		if(WorldDataHandler.worldDataHandler.currentWorld == 1)
		{
			tutorialCompletedMenuBackground = tutorialCompletedMenu.transform.GetChild(0).gameObject;
		}
		
		if(ConsistentDataHandler.consistentDataHandler != null)
		{
			// World 2 reads its own label array; every other world value falls back to the world 1
			// labels.
			string[] desiredArray;
			if(WorldDataHandler.worldDataHandler.currentWorld == 2)
			{
				desiredArray = ConsistentDataHandler.consistentDataHandler.savegameLabelsWorld2;
			}
			else
			{
				desiredArray = ConsistentDataHandler.consistentDataHandler.savegameLabelsWorld1;
			}
			
			// Slot label i goes to child i + 3 of both the loading and savegame backgrounds, so a
			// 3-entry array fills children 3, 4 and 5. This matches SimpleSaveButtonClicked
			// writing slot s to child s + 2. The inactive-inclusive lookup finds the text even
			// while the panel is hidden.
			for(int i = 0; i < desiredArray.Length; i++)
			{
				loadingMenuBackground.transform.GetChild(i + 3).gameObject.GetComponentsInChildren<Text>(true)[0].text = desiredArray[i];
				savegameMenuBackground.transform.GetChild(i + 3).gameObject.GetComponentsInChildren<Text>(true)[0].text = desiredArray[i];
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Escape and Back button for Android devices
		if(Input.GetKeyDown(KeyCode.Escape) && !timerLogic.blockPauseMenu)
		{
			// Escape (the Android back key) hides a showing chapter headline first, then either
			// closes the open menu as its resume button would, or opens the pause menu.
			if(chapterHeadlineDisplay.activeSelf)
			{
				chapterHeadlineDisplay.SetActive(false);
			}
			
			if(menuActive)
			{
				if(lookModeActive)
				{
					LookButtonClicked();
				}
				else
				{
					// These steps mirror ResumeButtonClicked for menus 1, 25 and 27, but they skip
					// its consumeGUIClick and lastButtonClicked updates. The refresh of the danger
					// code for menu 15 is also absent here.
					if(activeMenu == 1)
					{
						// This holds on a chapter-boundary stage that is not the first stage of
						// the current chapter. With levelsPerChapter 20, stage 41 passes the first
						// and third tests (41 ≤ 101, 40 % 20 = 0), so unless 41 equals
						// GetChapterOffset(chapter) + 1, nothing is saved and the danger code is
						// left alone.
						if((WorldDataHandler.worldDataHandler.currentStage <= timerLogic.levelsPerChapter * 5 + 1)
							&& (WorldDataHandler.worldDataHandler.currentStage != (timerLogic.GetChapterOffset(WorldDataHandler.worldDataHandler.currentChapter) + 1))
							&& ((WorldDataHandler.worldDataHandler.currentStage - 1) % timerLogic.levelsPerChapter == 0))
						{
						}
						else
						{
							if(!timerLogic.runBasicTutorial && !timerLogic.useTutorialClosingSequence)
							{
								// Autosaves to slot 2, but not while either tutorial flow is
								// running.
								timerLogic.StartSavingProcess(2,true);
							}
							timerLogic.SetLevelDangerCodeAndDisplay(WorldDataHandler.worldDataHandler.currentStage);
						}
					}
					else if(activeMenu == 25)
					{
						timerLogic.useTutorialClosingSequence = false;//if this isn't set here it will be set afterwards
					}
					else if(activeMenu == 27)
					{
						// The blinking child of the video overlay is stopped before the overlay is
						// hidden.
						videoOverlayScreen.transform.GetChild(0).GetComponent<BlinkingObject>().StopBlinking();
					}
					
					// The failed menu closes through a retry, so the level reloads. In world 1,
					// the tutorial-completed menu closes through a world reset. Every other menu
					// is simply toggled shut.
					if(activeMenu == 2)
					{
						RetryButtonClicked(activeMenu);
					}
					else if(activeMenu == 25 && WorldDataHandler.worldDataHandler.currentWorld == 1)
					{
						ResetWorldButtonClicked(activeMenu);
					}
					else
					{
						ToggleInGameMenu(activeMenu);
					}
				}
			}
			else
			{
				// With no menu open, the key opens the pause menu, or the skip menu (type 3)
				// during the basic tutorial. This happens only while the master menu button is
				// visible.
				if(timerLogic.masterMenuButton.gameObject.activeSelf)
				{
					if(timerLogic.runBasicTutorial)
					{
						ToggleInGameMenu(3);
					}
					else
					{
						ToggleInGameMenu((int)InGameMenuIDs.MAIN_MENU);
					}
				}
				else
				{
					// Without a visible master menu button, the key restores normal time and zooms
					// the camera to one unit below photoStartFadeSize instead of opening a menu.
					Time.timeScale = 1.0f;
					StartCoroutine(timerLogic.ZoomInToSize(timerLogic.photoStartFadeSize - 1, 0.015f, true,0));
				}
			}
		}
		
		// Menu key
		if(Input.GetKeyDown(KeyCode.Menu) && !timerLogic.blockPauseMenu)
		{
			// The Menu key repeats the Escape logic with one difference: a tutorial-completed menu
			// (25) is always toggled shut, never closed through a world reset.
			if(chapterHeadlineDisplay.activeSelf)
			{
				chapterHeadlineDisplay.SetActive(false);
			}
			
			if(menuActive)
			{
				if(lookModeActive)
				{
					LookButtonClicked();
				}
				else
				{
					if(activeMenu == 1)
					{
						if((WorldDataHandler.worldDataHandler.currentStage <= timerLogic.levelsPerChapter * 5 + 1)
							&& (WorldDataHandler.worldDataHandler.currentStage != (timerLogic.GetChapterOffset(WorldDataHandler.worldDataHandler.currentChapter) + 1))
							&& ((WorldDataHandler.worldDataHandler.currentStage - 1) % timerLogic.levelsPerChapter == 0))
						{
						}
						else
						{
							if(!timerLogic.runBasicTutorial && !timerLogic.useTutorialClosingSequence)
							{
								timerLogic.StartSavingProcess(2,true);
							}
							timerLogic.SetLevelDangerCodeAndDisplay(WorldDataHandler.worldDataHandler.currentStage);
						}
					}
					else if(activeMenu == 25)
					{
						timerLogic.useTutorialClosingSequence = false;//if this isn't set here it will be set afterwards
					}
					else if(activeMenu == 27)
					{
						videoOverlayScreen.transform.GetChild(0).GetComponent<BlinkingObject>().StopBlinking();
					}
					
					if(activeMenu != 2)
					{
						ToggleInGameMenu(activeMenu);
					}
					else
					{
						RetryButtonClicked(activeMenu);
					}
				}
			}
			else
			{
				if(timerLogic.masterMenuButton.gameObject.activeSelf)
				{
					if(timerLogic.runBasicTutorial)
					{
						ToggleInGameMenu(3);
					}
					else
					{
						ToggleInGameMenu((int)InGameMenuIDs.MAIN_MENU);
					}
				}
				else
				{
					Time.timeScale = 1.0f;
					StartCoroutine(timerLogic.ZoomInToSize(timerLogic.photoStartFadeSize - 1, 0.015f, true,0));
				}
			}
		}
	}
	
	/// <summary>
	/// Refreshes the stage-cleared panel from the current counters. It is called only on the open
	/// path of ToggleInGameMenu for type 1, just before the panel becomes active.
	/// </summary>
	private void UpdateStageClearedMenu()
	{
		// Children 19 to 23 are alternative messages: all five are hidden first so that exactly
		// one is shown below.
		stageClearedMenuBackground.transform.GetChild(19).gameObject.SetActive(false);
		stageClearedMenuBackground.transform.GetChild(20).gameObject.SetActive(false);
		stageClearedMenuBackground.transform.GetChild(21).gameObject.SetActive(false);
		stageClearedMenuBackground.transform.GetChild(22).gameObject.SetActive(false);
		stageClearedMenuBackground.transform.GetChild(23).gameObject.SetActive(false);
		
		// The integer Random.Range excludes its maximum, so i is 1 to 5 and the default case is
		// never reached. In world 1, stages up to 10 map cases 4 and 5 back onto children 19 and
		// 20, so those stages only ever see the first three messages.
		int i = UnityEngine.Random.Range(1,6);
		switch (i)
		{
		case 1:
			stageClearedMenuBackground.transform.GetChild(19).gameObject.SetActive(true);
			break;
		case 2:
			stageClearedMenuBackground.transform.GetChild(20).gameObject.SetActive(true);
			break;
		case 3:
			stageClearedMenuBackground.transform.GetChild(21).gameObject.SetActive(true);
			break;
		case 4:
			if(WorldDataHandler.worldDataHandler.currentWorld == 1 && WorldDataHandler.worldDataHandler.currentStage <= 10)
			{
				stageClearedMenuBackground.transform.GetChild(19).gameObject.SetActive(true);
			}
			else
			{
				stageClearedMenuBackground.transform.GetChild(22).gameObject.SetActive(true);
			}
			break;
		case 5:
			if(WorldDataHandler.worldDataHandler.currentWorld == 1 && WorldDataHandler.worldDataHandler.currentStage <= 10)
			{
				stageClearedMenuBackground.transform.GetChild(20).gameObject.SetActive(true);
			}
			else
			{
				stageClearedMenuBackground.transform.GetChild(23).gameObject.SetActive(true);
			}
			break;
		default:
			stageClearedMenuBackground.transform.GetChild(19).gameObject.SetActive(true);
			break;
		}
		
		// Game mode 2 swaps child 1 for child 26. Every other mode shows child 1.
		if(ConsistentDataHandler.consistentDataHandler.gameMode == 2)
		{
			stageClearedMenuBackground.transform.GetChild(1).gameObject.SetActive(false);
			stageClearedMenuBackground.transform.GetChild(26).gameObject.SetActive(true);
		}
		else
		{
			stageClearedMenuBackground.transform.GetChild(1).gameObject.SetActive(true);
			stageClearedMenuBackground.transform.GetChild(26).gameObject.SetActive(false);
		}
		
		if(ConsistentDataHandler.consistentDataHandler.gameMode == 2)
		{
			// In game mode 2, the headline shows currentStage minus 1, so a currentStage of 12
			// reads "Level 11". Other modes show a blank for stages 1 and 2 and the world points
			// total from stage 3 on.
			stageClearedMenuBackground.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Level\n" + (WorldDataHandler.worldDataHandler.currentStage - 1);
		}
		else
		{
			if(WorldDataHandler.worldDataHandler.currentStage <= 2)
			{
				stageClearedMenuBackground.transform.GetChild(0).gameObject.GetComponent<Text>().text = string.Empty;
			}
			else
			{
				stageClearedMenuBackground.transform.GetChild(0).gameObject.GetComponent<Text>().text = "x\n" + WorldDataHandler.worldDataHandler.worldPoints;
			}
		}
		
		// A nextDecoPointLimit of -1 marks that nothing is left to unlock, and any other value is
		// shown as the level of the next unlock.
		if(timerLogic.nextDecoPointLimit == -1)
		{
			stageClearedMenuBackground.transform.GetChild(14).gameObject.GetComponent<Text>().text = "all unlocked";
		}
		else
		{
			stageClearedMenuBackground.transform.GetChild(14).gameObject.GetComponent<Text>().text = "Level " + timerLogic.nextDecoPointLimit;
		}
		
		// Each of the three reward rows pairs an icon on the panel itself with a count and a label
		// on the background. A count of 3 shows "+3" and a count of 0 hides all three elements.
		// LookButtonClicked later fades these same panel children 0 to 2.
		if(newBlocksCount > 0)
		{
			stageClearedMenu.transform.GetChild(2).gameObject.SetActive(true);
			stageClearedMenuBackground.transform.GetChild(2).gameObject.SetActive(true);
			stageClearedMenuBackground.transform.GetChild(2).gameObject.GetComponent<Text>().text = "+"+newBlocksCount;
			stageClearedMenuBackground.transform.GetChild(3).gameObject.SetActive(true);
		}
		else
		{
			stageClearedMenu.transform.GetChild(2).gameObject.SetActive(false);
			stageClearedMenuBackground.transform.GetChild(2).gameObject.SetActive(false);
			stageClearedMenuBackground.transform.GetChild(3).gameObject.SetActive(false);
		}
		
		if(newBonusBlocksCount > 0)
		{
			stageClearedMenu.transform.GetChild(1).gameObject.SetActive(true);
			stageClearedMenuBackground.transform.GetChild(4).gameObject.SetActive(true);
			stageClearedMenuBackground.transform.GetChild(4).gameObject.GetComponent<Text>().text = "+"+newBonusBlocksCount;
			stageClearedMenuBackground.transform.GetChild(5).gameObject.SetActive(true);
		}
		else
		{
			stageClearedMenu.transform.GetChild(1).gameObject.SetActive(false);
			stageClearedMenuBackground.transform.GetChild(4).gameObject.SetActive(false);
			stageClearedMenuBackground.transform.GetChild(5).gameObject.SetActive(false);
		}
		
		if(newDecoItemsCount > 0)
		{
			stageClearedMenu.transform.GetChild(0).gameObject.SetActive(true);
			stageClearedMenuBackground.transform.GetChild(6).gameObject.SetActive(true);
			stageClearedMenuBackground.transform.GetChild(6).gameObject.GetComponent<Text>().text = "+"+newDecoItemsCount;
			stageClearedMenuBackground.transform.GetChild(7).gameObject.SetActive(true);
		}
		else
		{
			stageClearedMenu.transform.GetChild(0).gameObject.SetActive(false);
			stageClearedMenuBackground.transform.GetChild(6).gameObject.SetActive(false);
			stageClearedMenuBackground.transform.GetChild(7).gameObject.SetActive(false);
		}
		
		// Children 10 and 11 are the two buttons that lead to the menu. They are greyed out
		// (0.375) and disabled during either tutorial flow.
		Button menuButtonMenu = stageClearedMenuBackground.transform.GetChild(10).GetComponent<Button>();
		Button menuButtonBottom = stageClearedMenuBackground.transform.GetChild(11).GetComponent<Button>();
		
		if(timerLogic.runBasicTutorial || timerLogic.useTutorialClosingSequence)
		{
			menuButtonMenu.interactable = false;
			menuButtonMenu.transform.GetChild(0).GetComponent<Text>().color = new Color(0.375f, 0.375f, 0.375f);
			menuButtonBottom.interactable = false;
			menuButtonBottom.transform.GetChild(0).GetComponent<Text>().color = new Color(0.375f, 0.375f, 0.375f);
		}
		else
		{
			// Only the first button's state is checked before both are restored to the normal 0.75
			// grey, so the two are assumed to change together.
			if(menuButtonMenu.IsInteractable() == false)
			{
				menuButtonMenu.interactable = true;
				menuButtonMenu.transform.GetChild(0).GetComponent<Text>().color = new Color(0.75f, 0.75f, 0.75f);
				menuButtonBottom.interactable = true;
				menuButtonBottom.transform.GetChild(0).GetComponent<Text>().color = new Color(0.75f, 0.75f, 0.75f);
			}
		}
	}
	
	/// <summary>
	/// Codes 1 to 4 each set a message and choose which hint children 1 to 6 are shown. Child 1
	/// appears for every nonzero code, and codes 2 and 3 share one layout. Any other code,
	/// including 0, blanks the text and hides all hints.
	/// </summary>
	private void UpdateStageFailedMenu()
	{
		if(stageFailureCode == 1)
		{
			stageFailedMenuBackground.transform.GetChild(0).gameObject.GetComponent<Text>().text = "energy missing!";
			stageFailedMenuBackground.transform.GetChild(1).gameObject.SetActive(true);
			stageFailedMenuBackground.transform.GetChild(2).gameObject.SetActive(true);
			stageFailedMenuBackground.transform.GetChild(3).gameObject.SetActive(false);
			stageFailedMenuBackground.transform.GetChild(4).gameObject.SetActive(false);
			stageFailedMenuBackground.transform.GetChild(5).gameObject.SetActive(false);
			stageFailedMenuBackground.transform.GetChild(6).gameObject.SetActive(false);
		}
		else if(stageFailureCode == 2)
		{
			stageFailedMenuBackground.transform.GetChild(0).gameObject.GetComponent<Text>().text = "roof placed too high!";
			stageFailedMenuBackground.transform.GetChild(1).gameObject.SetActive(true);
			stageFailedMenuBackground.transform.GetChild(2).gameObject.SetActive(false);
			stageFailedMenuBackground.transform.GetChild(3).gameObject.SetActive(true);
			stageFailedMenuBackground.transform.GetChild(4).gameObject.SetActive(true);
			stageFailedMenuBackground.transform.GetChild(5).gameObject.SetActive(false);
			stageFailedMenuBackground.transform.GetChild(6).gameObject.SetActive(false);
		}
		else if(stageFailureCode == 3)
		{
			stageFailedMenuBackground.transform.GetChild(0).gameObject.GetComponent<Text>().text = "roof missing!";
			stageFailedMenuBackground.transform.GetChild(1).gameObject.SetActive(true);
			stageFailedMenuBackground.transform.GetChild(2).gameObject.SetActive(false);
			stageFailedMenuBackground.transform.GetChild(3).gameObject.SetActive(true);
			stageFailedMenuBackground.transform.GetChild(4).gameObject.SetActive(true);
			stageFailedMenuBackground.transform.GetChild(5).gameObject.SetActive(false);
			stageFailedMenuBackground.transform.GetChild(6).gameObject.SetActive(false);
		}
		else if(stageFailureCode == 4)
		{
			stageFailedMenuBackground.transform.GetChild(0).gameObject.GetComponent<Text>().text = "reach the line!";
			stageFailedMenuBackground.transform.GetChild(1).gameObject.SetActive(true);
			stageFailedMenuBackground.transform.GetChild(2).gameObject.SetActive(false);
			stageFailedMenuBackground.transform.GetChild(3).gameObject.SetActive(false);
			stageFailedMenuBackground.transform.GetChild(4).gameObject.SetActive(false);
			stageFailedMenuBackground.transform.GetChild(5).gameObject.SetActive(true);
			stageFailedMenuBackground.transform.GetChild(6).gameObject.SetActive(true);
		}
		else
		{
			stageFailedMenuBackground.transform.GetChild(0).gameObject.GetComponent<Text>().text = string.Empty;
			stageFailedMenuBackground.transform.GetChild(1).gameObject.SetActive(false);
			stageFailedMenuBackground.transform.GetChild(2).gameObject.SetActive(false);
			stageFailedMenuBackground.transform.GetChild(3).gameObject.SetActive(false);
			stageFailedMenuBackground.transform.GetChild(4).gameObject.SetActive(false);
			stageFailedMenuBackground.transform.GetChild(5).gameObject.SetActive(false);
			stageFailedMenuBackground.transform.GetChild(6).gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Runs at the end of a close, after the panel is hidden and menuActive is false, so every
	/// ToggleInGameMenu call here opens the next menu. The branch is chosen by the menu just
	/// closed, then by lastButtonClicked.
	/// </summary>
	private void HandleAfterMenuClosing(int menuType)
	{
		// Pause menu closed. After a reset-level click, stage 21 opens the danger screen (18) and
		// stage 101 opens the world-cleared screen (28). Clicks 4, 5 and 13 open the loading (12),
		// savegame (13) and chapter switch (16) menus.
		if(menuType == 0)
		{
			if(lastButtonClicked == 2)
			{
				if(WorldDataHandler.worldDataHandler.currentStage == 21)
				{
					ToggleInGameMenu(18);
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 101)
				{
					ToggleInGameMenu(28);
				}
			}
			else if(lastButtonClicked == 4)
			{
				ToggleInGameMenu(12);
			}
			else if(lastButtonClicked == 5)
			{
				ToggleInGameMenu(13);
			}
			else if(lastButtonClicked == 13)
			{
				ToggleInGameMenu(16);
			}
		}
		else if(menuType == 1)
		{
			// Stage-cleared menu closed by resume, so play continues on the next stage. This
			// branch handles the tutorial steps, chapter ends, the rating prompt, achievements,
			// saving and analytics.
			if(lastButtonClicked == 0)
			{
				// Clears the chapter switch signal that ResetLevelButtonClicked branches on.
				timerLogic.chapterSwitchSignal = 0;
				
				timerLogic.masterMenuButton.refreshChildMenus = true;
				timerLogic.masterMenuButton.OpenMenuImmediately(true);
				
				// Stages 2 to 6 come first, so they win over the chapter-end and rating checks
				// below. Every branch for stages 2, 3, 5 and 6 zooms to cameraAutoZoomSize
				// whatever useAutoZoom is, and stage 2 also starts the undo-button tutorial.
				if(WorldDataHandler.worldDataHandler.currentStage == 2)
				{
					timerLogic.undoButton.ActivateTutorial();
					if(!timerLogic.runBasicTutorial)
					{
						StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
					}
					else
					{
						StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
					}
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 3)
				{
					if(WorldDataHandler.worldDataHandler.currentWorld == 1  && !timerLogic.runBasicTutorial)
					{
						StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
					}
					else
					{
						StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
					}
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 4)
				{
					// On stage 4, while the tutorial closing sequence is active, the
					// tutorial-completed menu (25) opens instead of a zoom.
					if(timerLogic.useTutorialClosingSequence)
					{
						ToggleInGameMenu(25);
					}
					else if(WorldDataHandler.worldDataHandler.currentWorld == 1 && !timerLogic.runBasicTutorial)
					{
						StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
					}
					else
					{
						StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
					}
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 5)
				{
					if(WorldDataHandler.worldDataHandler.currentWorld == 1)
					{
						StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
					}
					else
					{
						StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
					}
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 6)
				{
					if(WorldDataHandler.worldDataHandler.currentWorld == 1)
					{
						StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
					}
					else
					{
						StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
					}
				}
				else if(WorldDataHandler.worldDataHandler.currentStage-1 <= timerLogic.levelsPerChapter * 5 && (WorldDataHandler.worldDataHandler.currentStage - 1) % timerLogic.levelsPerChapter == 0)
				{
					if(WorldDataHandler.worldDataHandler.currentWorld == 1 && !IAPHandler.iapHandler.IsAnyIAPUnlocked())
					{
						choiceMenuBackground.transform.GetChild(3).gameObject.SetActive(false);
						choiceMenuBackground.transform.GetChild(5).gameObject.SetActive(true);
					}
					else if(WorldDataHandler.worldDataHandler.currentWorld == 1)
					{
						choiceMenuBackground.transform.GetChild(3).gameObject.SetActive(true);
						choiceMenuBackground.transform.GetChild(5).gameObject.SetActive(false);
					}
					ToggleInGameMenu(15);
				}
				else
				{
					//only done when this is not a chapter switch
					if(WorldDataHandler.worldDataHandler.currentStage != 102)
					{
						// The rating prompt (22) appears on stages 15, 30 and so on up to 105
						// while ratingQuestionState is below 3. The rating buttons set the state
						// to 3 once the player has answered for good.
						if((ConsistentDataHandler.consistentDataHandler.ratingQuestionState < 3)
							&& (WorldDataHandler.worldDataHandler.currentStage == 15 || WorldDataHandler.worldDataHandler.currentStage == 30
							|| WorldDataHandler.worldDataHandler.currentStage == 45 || WorldDataHandler.worldDataHandler.currentStage == 60
							|| WorldDataHandler.worldDataHandler.currentStage == 75 || WorldDataHandler.worldDataHandler.currentStage == 90
							|| WorldDataHandler.worldDataHandler.currentStage == 105))//from level length to ratings
						{
							ToggleInGameMenu(22);
						}
						else//standard situation
						{
							if(timerLogic.useAutoZoom)
							{
								StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
							}
						}
					}
				}
				
				// Game mode 2 earns no stage achievements. Stages 2, 10, 25, 50 and 100 unlock ids
				// 19 to 23 in world 2, or ids 0 to 4 in any other world.
				if(ConsistentDataHandler.consistentDataHandler.gameMode != 2)
				{
					//achievements
					if(WorldDataHandler.worldDataHandler.currentStage == 2)
					{
						if(WorldDataHandler.worldDataHandler.currentWorld == 2)
						{
							ConsistentDataHandler.consistentDataHandler.UnlockAchievement(19, false);
						}
						else
						{
							ConsistentDataHandler.consistentDataHandler.UnlockAchievement(0, false);
						}
					}
					if(WorldDataHandler.worldDataHandler.currentStage == 10)
					{
						if(WorldDataHandler.worldDataHandler.currentWorld == 2)
						{
							ConsistentDataHandler.consistentDataHandler.UnlockAchievement(20, false);
						}
						else
						{
							ConsistentDataHandler.consistentDataHandler.UnlockAchievement(1, false);
						}
					}
					if(WorldDataHandler.worldDataHandler.currentStage == 25)
					{
						if(WorldDataHandler.worldDataHandler.currentWorld == 2)
						{
							ConsistentDataHandler.consistentDataHandler.UnlockAchievement(21, false);
						}
						else
						{
							ConsistentDataHandler.consistentDataHandler.UnlockAchievement(2, false);
						}
					}
					if(WorldDataHandler.worldDataHandler.currentStage == 50)
					{
						if(WorldDataHandler.worldDataHandler.currentWorld == 2)
						{
							ConsistentDataHandler.consistentDataHandler.UnlockAchievement(22, false);
						}
						else
						{
							ConsistentDataHandler.consistentDataHandler.UnlockAchievement(3, false);
						}
					}
					if(WorldDataHandler.worldDataHandler.currentStage == 100)
					{
						if(WorldDataHandler.worldDataHandler.currentWorld == 2)
						{
							ConsistentDataHandler.consistentDataHandler.UnlockAchievement(23, false);
						}
						else
						{
							ConsistentDataHandler.consistentDataHandler.UnlockAchievement(4, false);
						}
					}
				}
				
				//photoAchievement
				if(WorldDataHandler.worldDataHandler.localMultiPurposeStorage[1] == 50)
				{
					ConsistentDataHandler.consistentDataHandler.UnlockAchievement(15, false);
				}
				
				//first save the achievements and other data
				ConsistentDataHandler.consistentDataHandler.SaveData();
				
				// Analytics run only when the handler exists and its flag is on. They cover stages
				// up to 41 and every fifth stage after that: a per-world count plus one event
				// carrying the stage number, whose label marks tutorial levels.
				if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					if(WorldDataHandler.worldDataHandler.currentStage <= 41 || WorldDataHandler.worldDataHandler.currentStage % 5 == 0)
					{
						AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Level started (W" + WorldDataHandler.worldDataHandler.currentWorld + ")");
						
						if(timerLogic.runBasicTutorial)
						{
							AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Tutorial level started (W" + WorldDataHandler.worldDataHandler.currentWorld + "): " + WorldDataHandler.worldDataHandler.currentStage);
						}
						else
						{
							AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Level started (W" + WorldDataHandler.worldDataHandler.currentWorld + "): " + WorldDataHandler.worldDataHandler.currentStage);
						}
					}
				}
				timerLogic.videoTipsButton.HandleButton(true);
			}
			else if(lastButtonClicked == 1)
			{
				// Retry (1) from the stage-cleared menu only re-zooms when auto zoom is on.
				if(timerLogic.useAutoZoom)
				{
					StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
				}
			}
			else if(lastButtonClicked == 2)
			{
				// Reset level (2) from the stage-cleared menu: the listed stages do nothing extra,
				// stage 22 opens the danger screen, and any other stage re-zooms when auto zoom is
				// on.
				if(WorldDataHandler.worldDataHandler.currentStage == 3)
				{
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 4)
				{
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 5)
				{
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 6)
				{
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 7)
				{
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 12)
				{
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 22)
				{
					ToggleInGameMenu(18);
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 102)
				{
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 103)
				{
				}
				else
				{
					if(timerLogic.useAutoZoom)
					{
						StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
					}
				}
			}
			
			// Runs after every close of the stage-cleared menu, whichever button closed it.
			timerLogic.RevealLevelSpecificObjects();
		}
		else if(menuType == 2)
		{
			// Failed menu closed. The failure code is cleared and the master menu closed, unless
			// the close only hands over to the tips (17) or example (24) menu, which reopen the
			// failed menu later.
			if(lastButtonClicked != 17 && lastButtonClicked != 24)
			{
				stageFailureCode = 0;
				timerLogic.masterMenuButton.HandleMasterMenu(false);
				timerLogic.masterMenuButton.OpenChildMenuImmediately(false);
			}
			
			if(lastButtonClicked == 0)
			{
				if(timerLogic.useAutoZoom)
				{
					StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
				}
			}
			else if(lastButtonClicked == 1)
			{
				if(timerLogic.useAutoZoom)
				{
					StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
				}
			}
			else if(lastButtonClicked == 2)
			{
				// Reset level (2) from the failed menu: stage 21 opens the danger screen, the
				// listed early stages do nothing, and others re-zoom when auto zoom is on.
				if(WorldDataHandler.worldDataHandler.currentStage == 2)
				{
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 3)
				{
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 4)
				{
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 5)
				{
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 6)
				{
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 11)
				{
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 21)
				{
					ToggleInGameMenu(18);
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 101)
				{
				}
				else if(WorldDataHandler.worldDataHandler.currentStage == 102)
				{
				}
				else
				{
					if(timerLogic.useAutoZoom)
					{
						StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
					}
				}
			}
			else if(lastButtonClicked == 17)
			{
				// The flag tells the example menu's close to reopen the failed menu. The tips
				// menu's close reopens it whether or not the flag is set.
				toggleStageFailedMenu = true;
				ToggleInGameMenu(17);
			}
			else if(lastButtonClicked == 24)
			{
				toggleStageFailedMenu = true;
				ToggleInGameMenu(24);
			}
		}
		else if(menuType == 3)
		{
			// TimerLogic and ObjectCreationLogic are read from this GameObject rather than the
			// cached fields, so this line expects them on the same object. Closing the skip menu
			// during the basic tutorial stops block spawning.
			if(base.gameObject.GetComponent<TimerLogic>().runBasicTutorial)
			{
				base.gameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
			}
		}
		else if(menuType == 7)
		{
			// The info screens chain: closing points (8) opens flying blocks (7), and closing that
			// opens bonus points (9).
			ToggleInGameMenu(9);
		}
		else if(menuType == 8)
		{
			ToggleInGameMenu(7);
		}
		else if(menuType == 12 && lastButtonClicked == 0)
		{
			// Closing the loading menu by resume, or the savegame menu in any way, returns to the
			// pause menu.
			ToggleInGameMenu((int)InGameMenuIDs.MAIN_MENU);
		}
		else if(menuType == 13)
		{
			ToggleInGameMenu((int)InGameMenuIDs.MAIN_MENU);
		}
		else
		{
			// After the red-block, insertion or bonus-points screens, the camera zooms back in if
			// auto zoom is on and it was recently zoomed out. In world 1 stage 2 outside the basic
			// tutorial, it zooms to size 4 instead of cameraAutoZoomSize.
			if(timerLogic.useAutoZoom && timerLogic.recentlyZoomedOut)
			{
				if(menuType == 5 || menuType == 6 || menuType == 9)
				{
					if(WorldDataHandler.worldDataHandler.currentWorld == 1 && WorldDataHandler.worldDataHandler.currentStage == 2 && !timerLogic.runBasicTutorial)
					{
						StartCoroutine(timerLogic.ZoomInToSize(4, 0.015f, false,0));
					}
					else
					{
						StartCoroutine(timerLogic.ZoomInToSize(timerLogic.cameraAutoZoomSize, 0.015f, false,0));
					}
				}
			}
		
			if(menuType == 14)
			{
				// If the camera is still at or beyond the photo fade size, the photo controls are
				// reset, and the photo load button appears once a chapter past the first is
				// reached. Otherwise the normal play UI is restored: time, master menu, danger
				// display and the saved alpha values.
				if(Camera.main.orthographicSize >= timerLogic.photoStartFadeSize)
				{
					timerLogic.masterPhotoButton.SetToInitialPosition();
					if(WorldDataHandler.worldDataHandler.reachedChapter > 1)
					{
						timerLogic.masterPhotoLoadButton.gameObject.SetActive(true);
					}
				}
				else
				{
					Time.timeScale = 1.0f;
				
					timerLogic.masterMenuButton.gameObject.SetActive(true);
					timerLogic.masterMenuButton.OpenMenuImmediately(false);
					if(timerLogic.levelDangerCode != 0)
					{
						timerLogic.dangerDisplay.gameObject.SetActive(true);
					}
				
					timerLogic.alphaValue = timerLogic.tempAlphaValue;
					timerLogic.textAlphaValue = timerLogic.tempTextAlphaValue;
				
					timerLogic.FadeAllFadingObjects();
				}
			}
			else if(menuType == 15)
			{
				// The choice menu closes by switching to the next chapter, unless it was aborted
				// (16). After the switch, stage 21 opens the danger screen and stage 101 the
				// world-cleared screen.
				if(lastButtonClicked != 16)
				{
					timerLogic.SwitchChapter(WorldDataHandler.worldDataHandler.currentChapter + 1, true, true);
					
					if(WorldDataHandler.worldDataHandler.currentStage == 21)
					{
						ToggleInGameMenu(18);
					}
					else if(WorldDataHandler.worldDataHandler.currentStage == 101)
					{
						ToggleInGameMenu(28);
					}
					
					if(ConsistentDataHandler.consistentDataHandler.gameMode != 2)
					{
						// Chapter achievements are skipped in game mode 2 and when slot 0 of
						// localMultiPurposeStorage is nonzero. Chapters 2, 3 and 6 unlock ids 24
						// to 26 in world 2, or 10 to 12 otherwise.
						if(WorldDataHandler.worldDataHandler.localMultiPurposeStorage[0] == 0)
						{
							if(WorldDataHandler.worldDataHandler.currentChapter == 2)
							{
								if(WorldDataHandler.worldDataHandler.currentWorld == 2)
								{
									ConsistentDataHandler.consistentDataHandler.UnlockAchievement(24, false);
								}
								else
								{
									ConsistentDataHandler.consistentDataHandler.UnlockAchievement(10, false);
								}
							}
							else if(WorldDataHandler.worldDataHandler.currentChapter == 3)
							{
								if(WorldDataHandler.worldDataHandler.currentWorld == 2)
								{
									ConsistentDataHandler.consistentDataHandler.UnlockAchievement(25, false);
								}
								else
								{
									ConsistentDataHandler.consistentDataHandler.UnlockAchievement(11, false);
								}
							}
							else if(WorldDataHandler.worldDataHandler.currentChapter == 6)
							{
								if(WorldDataHandler.worldDataHandler.currentWorld == 2)
								{
									ConsistentDataHandler.consistentDataHandler.UnlockAchievement(26, false);
								}
								else
								{
									ConsistentDataHandler.consistentDataHandler.UnlockAchievement(12, false);
								}
							}
						}
					}
				}
				else
				{
					// Aborting the chapter switch reopens the stage-cleared menu.
					ToggleInGameMenu(1);
				}
			}
			else if(menuType == 16 && lastButtonClicked == 0)
			{
				ToggleInGameMenu((int)InGameMenuIDs.MAIN_MENU);
			}
			else if(menuType == 17)
			{
				// The list is emptied before UnloadUnusedAssets so the tip textures no longer have
				// references here and can be freed. The failed menu then reopens.
				tipTexturesList.Clear();
				Resources.UnloadUnusedAssets();
				
				ToggleInGameMenu(2);
			}
			else if(menuType == 18)
			{
				// Closing the danger screen shows the chapter headline for the current chapter.
				chapterHeadlineDisplay.SetActive(true);
				chapterHeadlineDisplay.GetComponent<HeadlineDisplay>().ShowChapterHeadlines(WorldDataHandler.worldDataHandler.currentChapter);
			}
			else if(menuType == 19)
			{
				if(WorldDataHandler.worldDataHandler.currentWorld == 1)
				{
					// In world 1, closing the text screen starts the photo tutorial, but only if
					// it has not been shown before.
					if(!timerLogic.photoButton.photoTutorialHasBeenDisplayed)
					{
						timerLogic.photoButton.photoTutorialActive = true;
						timerLogic.photoButton.firstTutorialObject.SetActive(true);
					}
				}
			}
			else if(menuType == 24)
			{
				// Page 0 is restored so the next StartExample caption matches its first texture,
				// and the loaded page textures are released.
				currentExamplePage = 0;
				
				exampleMenuBackground.transform.GetChild(2).gameObject.SetActive(false);
				Resources.UnloadUnusedAssets();
				
				if(toggleStageFailedMenu)
				{
					ToggleInGameMenu(2);
					toggleStageFailedMenu = false;
				}
				else if(timerLogic.useTutorialClosingSequence)
				{
					ToggleInGameMenu(25);
				}
			}
			else if(menuType == 25)
			{
				// Closing the tutorial-completed menu through the example button opens the example
				// menu. Otherwise world 1 zooms to size 4, except after a world reset (3), which
				// runs its own zoom sequence.
				if(lastButtonClicked == 24)
				{
					ToggleInGameMenu(24);
				}
				else
				{
					if(WorldDataHandler.worldDataHandler.currentWorld == 1 && lastButtonClicked != 3)
					{
						StartCoroutine(timerLogic.ZoomInToSize(4,0.015f, false,0));
					}
				}
			}
			else if(menuType == 27)
			{
				// Closing the video overlay opens the video screen (11).
				ToggleInGameMenu(11);
			}
		}
	}
	
	/// <summary>
	/// Sets the caption for currentTip. Captions exist for 0 to 12, and any other index gives an
	/// empty text. Captions follow the index while the image comes from tipTexturesList, so both
	/// must stay in the same order.
	/// </summary>
	private void SwitchTipsText()
	{
		switch (currentTip)
		{
			case 0:
				tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\nTry building\nstable towers.";
				break;
			case 1:
				tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Delete black blocks\nto get more space\nand building options. ";
				break;
			case 2:
				tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Use black blocks as\nanchor to keep the\nupward path open.";
				break;
			case 3:
				tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Squeeze blocks into\ncarved out holes.\nEven if it seems\npointless at first...";
				break;
			case 4:
				tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\nFinish a level with a\nsolid foundation\nfor the next one.";
				break;
			case 5:
				tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "You get more points\nfor collecting items\nthan for minimizing\nthe block count.";
				break;
			case 6:
				tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Use flying blocks\nif you can't go on.\n\n(0 points then)";
				break;
			case 7:
				tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\nUse wedges to\nadjust imbalances.";
				break;
			case 8:
				tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "These blocks\ndon't tilt or rotate.\nUse them as\nstable base.";
				break;
			case 9:
				tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Use lowered blocks\nto reach items below\nyour current position.";
				break;
			case 10:
				tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Blocks on the left stay.\n\nBlocks on the right don't.\nSo use them!";
				break;
			case 11:
				tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\nMake use of the many\nsavegame slots.";
				break;
			case 12:
				tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\nLet others know about\nyour awesomeness.";
				break;
			default:
				tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
		}
	}
	
	/// <summary>
	/// Sets the caption for currentExamplePage, with cases 0 to 28 matching the 29 example pages.
	/// Pages with an empty caption show only their image.
	/// </summary>
	private void SwitchExampleText()
	{
		switch (currentExamplePage)
		{
			case 0:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "How to build\nan impressive tower\n?";
				break;
			case 1:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\nStart with a solid\nfoundation.";
				break;
			case 2:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
			case 3:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\nCollect as many items\nas possible.";
				break;
			case 4:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
			case 5:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Blue items allow Egbert\nto create lightning bolts.\n\n(1 spent per level)";
				break;
			case 6:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Green items provide you\nwith useful bonus blocks.\n\n(flying blocks etc.)";
				break;
			case 7:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
			case 8:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\nDon't block your path\nwith roofs.";
				break;
			case 9:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
			case 10:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Black blocks stay fixed.\n\nUse this insight in your\nbuilding strategy.";
				break;
			case 11:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
			case 12:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Not all items can be\ncollected right away.\n\nBe patient.";
				break;
			case 13:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
			case 14:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
			case 15:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Don't only add blocks to\nthe top of your tower.\nLook at the existing\npart and improve it.";
				break;
			case 16:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
			case 17:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
			case 18:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "You can ALWAYS\ncontinue building.\n\nRefuse to give up!";
				break;
			case 19:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
			case 20:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Rebalance your tower\nwith wedges, balanced\n(bonus) blocks, and\ncounterweights.";
				break;
			case 21:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
			case 22:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
			case 23:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Earn points to unlock\ndecoration elements and\nnew worlds and to climb\nthe leaderboards.";
				break;
			case 24:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
			case 25:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Make sure that you\nalways have some flying\nblocks ready by\ncollecting green items.";
				break;
			case 26:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
			case 27:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
			case 28:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\nDon't forget to\ncolor and decorate.";
				break;
			default:
				exampleMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
				break;
		}
	}
	
	/// <summary>
	/// Price of acting on the outlined object: type 1 costs 2000, type 3 costs 3000, and type 2 or
	/// anything else costs 1000. The outline menu uses it both to display the price and to enable
	/// the confirm button, and HandleOutlineButton uses it to charge.
	/// </summary>
	private int GetCurrentOutlineCost()
	{
		int outlineCost = 1000;
		
		switch (timerLogic.lastOutlinedObjectType)
		{
		case 1:
			outlineCost = 2000;
			break;
		case 2:
			outlineCost = 1000;
			break;
		case 3:
			outlineCost = 3000;
			break;
		default:
			outlineCost = 1000;
			break;
		}
		
		return outlineCost;
	}
	
	/// <summary>
	/// id is 1-based: id 1 selects videoClips[0], so ids must be from 1 to videoClips.Count.
	/// </summary>
	public void SetActiveVideo(int id, float speed)
	{
		VideoPlayer videoPlayer = videoScreenBackground.GetComponentInChildren<VideoPlayer>();
		videoPlayer.clip = videoClips[id - 1];
		videoPlayer.playbackSpeed = speed;
	}

	public void ToggleInGameMenu(int menuType)
	{
		// In game mode 2, the danger screen is neither opened nor closed.
		if(ConsistentDataHandler.consistentDataHandler.gameMode == 2 && menuType == 18)
		{
			return;
		}
		
		if(menuActive)
		{
			// Close path: restore the master menu texture and border text, resume time only when
			// the master menu button is visible, and re-enable scene input.
			timerLogic.masterMenuButton.GetComponent<GUITexture>().enabled = true;
			timerLogic.ToggleStageBorderText(true);
			
			// The skip menu (3) does not report open or close to the master menu button.
			if(menuType != 3)
			{
				timerLogic.masterMenuButton.PauseMenuClosed();
			}
			
			if(timerLogic.masterMenuButton.gameObject.activeSelf)
			{
				Time.timeScale = 1.0f;
			}
			
			timerLogic.AllowAllSceneInput();
			
			objectCreationLogic.activeGUI = false;
			if(menuType == 0)
			{
				pauseMenu.SetActive(false);
			}
			else if(menuType == 1)
			{
				stageClearedMenu.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 2)
			{
				stageFailedMenu.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 3)
			{
				skipMenu.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 4)
			{
				bonusItemScreen.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 5)
			{
				redBlocksScreen.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 6)
			{
				insertionScreen.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 7)
			{
				flyingBlocksScreen.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 8)
			{
				pointsScreen.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 9)
			{
				bonusPointsScreen.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 11)
			{
				videoScreen.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 12)
			{
				loadingMenu.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 13)
			{
				savegameMenu.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 14)
			{
				screenshotScreen.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 15)
			{
				// The choice menu text that the open path replaces in chapter 5 is put back on
				// close.
				if(WorldDataHandler.worldDataHandler.currentChapter == 5)
				{
					choiceMenu.transform.GetChild(0).GetChild(1).gameObject.GetComponent<Text>().text = "Congratulations!\n\nAll collected energy (   ) will be\nstored.";
				}
				choiceMenu.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 16)
			{
				chapterSwitchMenu.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 17)
			{
				tipsMenu.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 18)
			{
				dangerScreen.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 19)
			{
				textScreen.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 20)
			{
				lastChapterScreen.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 21)
			{
				photoLoadScreen.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 22)
			{
				ratingMenu.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 23)
			{
				// Resets the deco choice text and child 2 for the next time the menu opens.
				decoChoiceMenu.transform.GetChild(0).GetChild(1).gameObject.GetComponent<Text>().text = "Some more deco items?";
				decoChoiceMenu.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
				
				decoChoiceMenu.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 24)
			{
				exampleMenu.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 25)
			{
				tutorialCompletedMenu.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 26)
			{
				outlineMenu.SetActive(false);
				timerLogic.ContinueGame();
			}
			else if(menuType == 27)
			{
				videoOverlayScreen.SetActive(false);
				
				// Releases the photo-mode zoom block that the open path set for the video overlay.
				timerLogic.blockZoomingToPhotoMode = false;
				timerLogic.ContinueGame();
			}
			else if(menuType == 28)
			{
				worldClearedScreen.SetActive(false);
				timerLogic.ContinueGame();
			}
			
			// menuActive is cleared before HandleAfterMenuClosing so that any ToggleInGameMenu
			// call made there opens a new menu rather than closing again.
			menuActive = false;
			if(timerLogic.levelDangerCode != 0)
			{
				timerLogic.dangerDisplay.gameObject.SetActive(true);
			}
			
			HandleAfterMenuClosing(menuType);
		}
		else
		{
			// Open path: hide the master menu texture and any headline, reset lastButtonClicked,
			// freeze time (except for the video overlay, 27, which keeps the game running), and
			// block scene input.
			timerLogic.masterMenuButton.GetComponent<GUITexture>().enabled = false;
			
			if(chapterHeadlineDisplay.activeSelf)
			{
				chapterHeadlineDisplay.SetActive(false);
			}
			
			lastButtonClicked = 0;
			timerLogic.ToggleStageBorderText(false);
			
			if(menuType != 3)
			{
				timerLogic.masterMenuButton.PauseMenuOpened();
			}
			
			if(menuType != 27)
			{
				Time.timeScale = 0.0f;
			}
			
			objectCreationLogic.activeGUI = true;
			timerLogic.BlockAllSceneInput();
			
			if(menuType == 0)
			{
				pauseMenu.SetActive(true);
			}
			else if(menuType == 1)
			{
				// Every open branch clears blockPauseMenu so the buttons of the new panel respond.
				timerLogic.blockPauseMenu = false;
				UpdateStageClearedMenu();
				stageClearedMenu.SetActive(true);
			}
			else if(menuType == 2)
			{
				timerLogic.blockPauseMenu = false;
				UpdateStageFailedMenu();
				stageFailedMenu.SetActive(true);
			}
			else if(menuType == 3)
			{
				timerLogic.blockPauseMenu = false;
				skipMenu.SetActive(true);
			}
			else if(menuType == 4)
			{
				timerLogic.blockPauseMenu = false;
				bonusItemScreen.SetActive(true);
			}
			else if(menuType == 5)
			{
				timerLogic.blockPauseMenu = false;
				redBlocksScreen.SetActive(true);
			}
			else if(menuType == 6)
			{
				timerLogic.blockPauseMenu = false;
				insertionScreen.SetActive(true);
			}
			else if(menuType == 7)
			{
				timerLogic.blockPauseMenu = false;
				flyingBlocksScreen.SetActive(true);
			}
			else if(menuType == 8)
			{
				timerLogic.blockPauseMenu = false;
				pointsScreen.SetActive(true);
			}
			else if(menuType == 9)
			{
				timerLogic.blockPauseMenu = false;
				bonusPointsScreen.SetActive(true);
			}
			else if(menuType == 11)
			{
				timerLogic.blockPauseMenu = false;
				videoScreen.SetActive(true);
			}
			else if(menuType == 12)
			{
				timerLogic.blockPauseMenu = false;
				loadingMenu.SetActive(true);
			}
			else if(menuType == 13)
			{
				timerLogic.blockPauseMenu = false;
				savegameMenu.SetActive(true);
			}
			else if(menuType == 14)
			{
				timerLogic.blockPauseMenu = false;
				screenshotScreen.SetActive(true);
			}
			else if(menuType == 15)
			{
				timerLogic.blockPauseMenu = false;
				choiceMenu.SetActive(true);
				
				// Chapter 5 shows a different choice text. The close path restores the default.
				if(WorldDataHandler.worldDataHandler.currentChapter == 5)
				{
					choiceMenu.transform.GetChild(0).GetChild(1).gameObject.GetComponent<Text>().text = "You reached the last chapter!";
				}
			}
			else if(menuType == 16)
			{
				timerLogic.blockPauseMenu = false;
				chapterSwitchMenu.SetActive(true);
			}
			else if(menuType == 17)
			{
				timerLogic.blockPauseMenu = false;
				tipsMenu.SetActive(true);
			}
			else if(menuType == 18)
			{
				timerLogic.blockPauseMenu = false;
				
				if(chapterHeadlineDisplay.activeSelf)
				{
					chapterHeadlineDisplay.SetActive(false);
				}
				
				dangerScreen.SetActive(true);
			}
			else if(menuType == 19)
			{
				timerLogic.blockPauseMenu = false;
				textScreen.SetActive(true);
			}
			else if(menuType == 20)
			{
				timerLogic.blockPauseMenu = false;
				lastChapterScreen.SetActive(true);
			}
			else if(menuType == 21)
			{
				timerLogic.blockPauseMenu = false;
				photoLoadScreen.SetActive(true);
			}
			else if(menuType == 22)
			{
				timerLogic.blockPauseMenu = false;
				ratingMenu.SetActive(true);
				
				// State 2 means the player already said yes to the first question, so the panel
				// opens straight on the rating request. In state 1 the panel keeps the text it
				// already has.
				if(ConsistentDataHandler.consistentDataHandler.ratingQuestionState == 2)
				{
					ratingMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Would you care to give\nme a rating? (please)";
					ratingMenuBackground.transform.GetChild(2).GetChild(0).gameObject.GetComponent<Text>().text = "No, and don't ask again";
					ratingMenuBackground.transform.GetChild(3).GetChild(0).gameObject.GetComponent<Text>().text = "Ask me later";
					ratingMenuBackground.transform.GetChild(4).GetChild(0).gameObject.GetComponent<Text>().text = "Yes";
				}
			}
			else if(menuType == 23)
			{
				timerLogic.blockPauseMenu = false;
				decoChoiceMenu.SetActive(true);
			}
			else if(menuType == 24)
			{
				timerLogic.blockPauseMenu = false;
				
				StartExample();
				
				exampleMenu.SetActive(true);
			}
			else if(menuType == 25)
			{
				timerLogic.blockPauseMenu = false;
				tutorialCompletedMenu.SetActive(true);
			}
			else if(menuType == 26)
			{
				timerLogic.blockPauseMenu = false;
				
				//update outline menu
				if(WorldDataHandler.worldDataHandler.worldPoints >= GetCurrentOutlineCost())
				{
					outlineMenuBackground.transform.GetChild(4).gameObject.GetComponent<Button>().interactable = true;
				}
				else
				{
					outlineMenuBackground.transform.GetChild(4).gameObject.GetComponent<Button>().interactable = false;
				}
				
				// Type 3 is offered as a green "Buy?" and every other type as an orange "Delete?".
				// Each shows the negative price from GetCurrentOutlineCost.
				switch (timerLogic.lastOutlinedObjectType)
				{
				case 1:
					outlineMenuBackground.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Delete?";
					outlineMenuBackground.transform.GetChild(0).gameObject.GetComponent<Text>().color = new Color(0.95f, 0.5f, 0.0f);
					outlineMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "-"+GetCurrentOutlineCost();
					break;
				case 2:
					outlineMenuBackground.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Delete?";
					outlineMenuBackground.transform.GetChild(0).gameObject.GetComponent<Text>().color = new Color(0.95f, 0.5f, 0.0f);
					outlineMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "-"+GetCurrentOutlineCost();
					break;
				case 3:
					outlineMenuBackground.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Buy?";
					outlineMenuBackground.transform.GetChild(0).gameObject.GetComponent<Text>().color = new Color(0.0f, 1.0f, 0.7f);
					outlineMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "-"+GetCurrentOutlineCost();
					break;
				default:
					outlineMenuBackground.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Delete?";
					outlineMenuBackground.transform.GetChild(0).gameObject.GetComponent<Text>().color = new Color(0.95f, 0.5f, 0.0f);
					outlineMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "-"+GetCurrentOutlineCost();
					break;
				}
				
				//toggle menu
				outlineMenu.SetActive(true);
			}
			else if(menuType == 27)
			{
				timerLogic.blockPauseMenu = false;
				
				// The video overlay leaves camera input free while it blocks zooming into photo
				// mode.
				timerLogic.blockCameraInput = false;
				timerLogic.blockZoomingToPhotoMode = true;
				
				videoOverlayScreen.SetActive(true);
			}
			else if(menuType == 28)
			{
				timerLogic.blockPauseMenu = false;
				
				if(chapterHeadlineDisplay.activeSelf)
				{
					chapterHeadlineDisplay.SetActive(false);
				}
				
				worldClearedScreen.SetActive(true);
			}
			
			// The type is recorded only after the panel is set up. Update and the close path rely
			// on it.
			activeMenu = menuType;
			menuActive = true;
			if(timerLogic.levelDangerCode != 0)
			{
				timerLogic.dangerDisplay.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Closes menuType as a resume. It runs the pre-close steps some menus need, then calls
	/// ToggleInGameMenu, whose close path calls HandleAfterMenuClosing with lastButtonClicked 0.
	/// </summary>
	public void ResumeButtonClicked(int menuType)
	{
		if(!timerLogic.blockPauseMenu)
		{
			lastButtonClicked = 0;
			
			// Marks the click as used by the GUI so ObjectCreationLogic does not also treat it as
			// a scene click. Every button handler here does the same.
			objectCreationLogic.consumeGUIClick = true;
			if(menuType == 1)
			{
				// Same chapter-boundary test as in Update: on such stages the autosave and the
				// danger code update are skipped. Other stages autosave to slot 2 outside the
				// tutorials.
				if((WorldDataHandler.worldDataHandler.currentStage <= timerLogic.levelsPerChapter * 5 + 1)
					&& (WorldDataHandler.worldDataHandler.currentStage != (timerLogic.GetChapterOffset(WorldDataHandler.worldDataHandler.currentChapter) + 1))
					&& ((WorldDataHandler.worldDataHandler.currentStage - 1) % timerLogic.levelsPerChapter == 0))
				{
				}
				else
				{
					if(!timerLogic.runBasicTutorial && !timerLogic.useTutorialClosingSequence)
					{
						timerLogic.StartSavingProcess(2,true);
					}
					
					timerLogic.SetLevelDangerCodeAndDisplay(WorldDataHandler.worldDataHandler.currentStage);
				}
			}
			else if(menuType == 15)
			{
				// Leaving the choice menu by resume refreshes the danger code for the current
				// stage.
				timerLogic.SetLevelDangerCodeAndDisplay(WorldDataHandler.worldDataHandler.currentStage);
			}
			else if(menuType == 25)
			{
				timerLogic.useTutorialClosingSequence = false;//if this isn't set here it will be set afterwards
			}
			else if(menuType == 27)
			{
				videoOverlayScreen.transform.GetChild(0).GetComponent<BlinkingObject>().StopBlinking();
			}
			
			ToggleInGameMenu(menuType);
		}
	}
	
	/// <summary>
	/// Closes menuType first, so HandleAfterMenuClosing sees lastButtonClicked 1, and then reloads
	/// the level through loading process 3.
	/// </summary>
	public void RetryButtonClicked(int menuType)
	{
		if(!timerLogic.blockPauseMenu)
		{
			lastButtonClicked = 1;
			
			objectCreationLogic.consumeGUIClick = true;
			ToggleInGameMenu(menuType);
			
			WorldDataHandler.worldDataHandler.constructionDelayed = false;
			timerLogic.StartLoadingProcess(3,0);
			
			if(menuType == 1 || menuType == 2)
			{
				// A retry in the first two stages of the basic tutorial reopens the master menu
				// right away.
				if(WorldDataHandler.worldDataHandler.currentStage <= 2 && timerLogic.runBasicTutorial)
				{
					timerLogic.masterMenuButton.OpenMenuImmediately(false);
				}
			}
			
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
			{
				// Retries are logged only for stages up to 41: one per-world count and one event
				// with the stage number.
				if(WorldDataHandler.worldDataHandler.currentStage <= 41)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Level retried (W" + WorldDataHandler.worldDataHandler.currentWorld + ")");
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Level reset/retried (W" + WorldDataHandler.worldDataHandler.currentWorld + "): " + WorldDataHandler.worldDataHandler.currentStage);
				}
			}
		}
	}
	
	/// <summary>
	/// How the level resets depends on chapterSwitchSignal. A value of 1 resets the whole chapter
	/// and 2 rebuilds it. Otherwise, if the stage was not just loaded, it reloads through loading
	/// process 2. A stage that was just loaded needs no reload: the pause menu simply resumes and
	/// other menus retry.
	/// </summary>
	public void ResetLevelButtonClicked(int menuType)
	{
		if(!timerLogic.blockPauseMenu)
		{
			bool triggerRetry = false;
			
			if(timerLogic.chapterSwitchSignal == 1)
			{
				lastButtonClicked = 2;
			
				objectCreationLogic.consumeGUIClick = true;
				ToggleInGameMenu(menuType);
				timerLogic.ResetChapter(WorldDataHandler.worldDataHandler.currentChapter);
			}
			else if(timerLogic.chapterSwitchSignal == 2)
			{
				WorldDataHandler.worldDataHandler.constructionDelayed = false;
				
				lastButtonClicked = 2;
			
				objectCreationLogic.consumeGUIClick = true;
				ToggleInGameMenu(menuType);
				timerLogic.SetLevelDangerCodeAndDisplay(WorldDataHandler.worldDataHandler.currentStage);
				timerLogic.BuildChapter(WorldDataHandler.worldDataHandler.currentChapter);
			}
			else if (!timerLogic.recentlyLoaded)
			{
				lastButtonClicked = 2;
			
				objectCreationLogic.consumeGUIClick = true;
				ToggleInGameMenu(menuType);
				
				WorldDataHandler.worldDataHandler.constructionDelayed = false;
				timerLogic.StartLoadingProcess(2,0);
				
				if(menuType == 1 || menuType == 2)
				{
					if(WorldDataHandler.worldDataHandler.currentStage <= 2 && timerLogic.runBasicTutorial)
					{
						timerLogic.masterMenuButton.OpenMenuImmediately(false);
					}
				}
			}
			else
			{
				// If the level was already started, clicking on the resume button will suffice
				if(menuType == 0)
				{
					ResumeButtonClicked(menuType);//in order to not trigger something regarding resetting the level
				}
				else//also for case 15
				{
					RetryButtonClicked(menuType);
					// The retry already logs its own events, so the flag suppresses the reset
					// events below.
					triggerRetry = true;
				}
			}
			
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics && WorldDataHandler.worldDataHandler.currentStage <= 41 && !triggerRetry)
			{
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Level reset (W" + WorldDataHandler.worldDataHandler.currentWorld + ")");
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Level reset/retried (W" + WorldDataHandler.worldDataHandler.currentWorld + "): " + WorldDataHandler.worldDataHandler.currentStage);
			}
		}
	}
	
	/// <summary>
	/// Closes menuType with lastButtonClicked 15 and resets the current chapter. Analytics also
	/// count a start of level 1 when the chapter is 1.
	/// </summary>
	public void ResetChapterButtonClicked(int menuType)
	{
		if(!timerLogic.blockPauseMenu)
		{
			lastButtonClicked = 15;
			
			objectCreationLogic.consumeGUIClick = true;
			ToggleInGameMenu(menuType);
			timerLogic.ResetChapter(WorldDataHandler.worldDataHandler.currentChapter);
			
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
			{
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Chapter reset (W" + WorldDataHandler.worldDataHandler.currentWorld + ")");
				
				if(WorldDataHandler.worldDataHandler.currentChapter == 1)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Level started (W" + WorldDataHandler.worldDataHandler.currentWorld + "): 1");
				}
			}
		}
	}
	
	/// <summary>
	/// Restarts the current world. The menu closes, the camera and loading state are reset, save
	/// data is loaded through process 1, and the building blocks are redistributed. World 1 also
	/// clears tutorial state, backs up its first save file and rebuilds the tutorial castle.
	/// </summary>
	public void ResetWorldButtonClicked(int menuType)
	{
		if(!timerLogic.blockPauseMenu)
		{
			lastButtonClicked = 3;
			
			objectCreationLogic.consumeGUIClick = true;
			ToggleInGameMenu(menuType);
			
			// This is set after the close, so HandleAfterMenuClosing(25) still ran with
			// lastButtonClicked 3 and skipped its own world 1 zoom.
			if(menuType == 25)
			{
				timerLogic.useTutorialClosingSequence = false;//if this isn't set here it will be set afterwards
			}
				
			//always do
			timerLogic.ResetCameraBorders();
			timerLogic.RepositionCamera();
			Time.timeScale = 1.0f;
			
			//start loading action
			WorldDataHandler.worldDataHandler.constructionDelayed = false;
			timerLogic.StartLoadingProcess(1,1);
			
			//change camera position
			timerLogic.SetChapterBorders(WorldDataHandler.worldDataHandler.currentChapter);
			Vector3 cameraPosition = Camera.main.transform.position;
			// Puts the camera's bottom edge on the chapter's bottom border. With a border of 0 and
			// an orthographic size of 5, the camera y becomes 5.
			cameraPosition.y = timerLogic.currentBottomCameraBorder + Camera.main.orthographicSize;
			Camera.main.transform.position = cameraPosition;
			Camera.main.gameObject.GetComponent<TouchReadyCamera>().CheckFinalBackgroundElements();
			
			//masterMenu and mainMenu
			timerLogic.masterMenuButton.blockMenuDisplayed = false;
			timerLogic.masterMenuButton.bonusMenuDisplayed = false;
			timerLogic.mainMenuShouldBeOpen = false;
			
			//buildingBlocks and controlButtons
			timerLogic.DistributeBuildingBlocks(0);
			objectCreationLogic.ResetActiveButton();
		
			//tutorial mode
			if(WorldDataHandler.worldDataHandler.currentWorld == 1)//only do the following if this is the tutorial mode
			{
				// The bonus items, fading lists and undo tutorial are reset so the tutorial starts
				// from its first state.
				timerLogic.ResetBonusItems();
				
				timerLogic.removableZoneFadingList.Clear();
				timerLogic.outlineFadingList.Clear();
				
				timerLogic.undoButton.tutorialObject.SetActive(false);
				timerLogic.undoButton.tutorialActive = false;
				
				timerLogic.cameraAutoZoomEndingPosition = new Vector3(2.05f, 13.0f, Camera.main.transform.position.z);
				StartCoroutine(timerLogic.ZoomInToSize(4,0.015f, false,0));
				
				//set this in advance to prevent the photo gallery from being accessed during the busy period of several seconds
				timerLogic.masterMenuButton.blockMenuDisplayed = true;
				timerLogic.masterMenuButton.closeBonusMenu = false;
				timerLogic.masterMenuButton.bonusMenuDisplayed = true;
				
				//create backup for world 1
				if(System.IO.File.Exists(Application.persistentDataPath + "/gameData1World" + WorldDataHandler.worldDataHandler.currentWorld + ".dat"))
				{
					System.IO.File.Copy(Application.persistentDataPath + "/gameData1World" + WorldDataHandler.worldDataHandler.currentWorld + ".dat",
						Application.persistentDataPath + timerLogic.GetAutoSaveString() + WorldDataHandler.worldDataHandler.currentWorld + ".dat", true);
				}
			}
			
			//reset max limit (for all worlds)
			WorldDataHandler.worldDataHandler.chapter1BonusItemOverflow = 0;
			WorldDataHandler.worldDataHandler.chapter2BonusItemOverflow = 0;
			WorldDataHandler.worldDataHandler.chapter3BonusItemOverflow = 0;
			WorldDataHandler.worldDataHandler.chapter4BonusItemOverflow = 0;
			WorldDataHandler.worldDataHandler.chapter5BonusItemOverflow = 0;
			WorldDataHandler.worldDataHandler.chapter6BonusItemOverflow = 0;
			
			//do after everything else! (tutorial mode end)
			if(WorldDataHandler.worldDataHandler.currentWorld == 1)//only do the following if this is the tutorial mode (start building the tutorial castle)
			{
				timerLogic.cameraAutoZoomEndingPosition = new Vector3(1f, 15.0f, Camera.main.transform.position.z);
				timerLogic.BuildTutorialCastle();
				StartCoroutine(timerLogic.ShowInitialTutorialVideo());
				StartCoroutine(timerLogic.ZoomInToSize(9,0.015f, true,1));
				timerLogic.InitialStageBorderHighlighting();
			}
			
			// Makes the master menu rebuild its child menus and open at once.
			timerLogic.masterMenuButton.refreshChildMenus = true;
			timerLogic.masterMenuButton.OpenMenuImmediately(true);
			
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
			{
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("World reset: " + WorldDataHandler.worldDataHandler.currentWorld);
				
				if(timerLogic.runBasicTutorial)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Tutorial level started (W" + WorldDataHandler.worldDataHandler.currentWorld + "): 1");
				}
				else
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Level started (W" + WorldDataHandler.worldDataHandler.currentWorld + "): 1");
				}
			}
		}
	}
	
	/// <summary>
	/// Closes the pause menu with lastButtonClicked 4, which makes HandleAfterMenuClosing open the
	/// loading menu (12).
	/// </summary>
	public void MainLoadButtonClicked(int menuType)
	{
		if(!timerLogic.blockPauseMenu)
		{
			lastButtonClicked = 4;
		
			objectCreationLogic.consumeGUIClick = true;
			ToggleInGameMenu(menuType);
		}
	}
	
	/// <summary>
	/// Loads slot savegameSlot from file gameData(slot + 3)World(world).dat, so slot 1 in world 2
	/// is gameData4World2.dat. A demo save stands in for slot 1. If the file is missing, nothing
	/// happens and the loading menu stays open.
	/// </summary>
	public void SimpleLoadButtonClicked(int savegameSlot)
	{
		if(!timerLogic.blockPauseMenu)
		{
			//test for existence before loading (else fail)
			if((savegameSlot == 1 && ConsistentDataHandler.consistentDataHandler.useDemoSave) || (System.IO.File.Exists(Application.persistentDataPath + "/gameData" + (savegameSlot + 3) + "World" + WorldDataHandler.worldDataHandler.currentWorld + ".dat")))
			{
				// Code 9 has no follow-up in HandleAfterMenuClosing, so closing the loading menu
				// here does not return to the pause menu.
				lastButtonClicked = 9;
				
				objectCreationLogic.consumeGUIClick = true;
				ToggleInGameMenu(12);
				Time.timeScale = 1.0f;
				
				//start loading action
				WorldDataHandler.worldDataHandler.constructionDelayed = true;//constructionDelayed will be set to false later
				// Loading process ids are slot + 3, the same numbering SimpleSaveButtonClicked
				// saves with.
				timerLogic.StartLoadingProcess(savegameSlot + 3,0);
				
				//change camera position
				timerLogic.SetChapterBorders(WorldDataHandler.worldDataHandler.currentChapter);
				Vector3 cameraPosition = Camera.main.transform.position;
				cameraPosition.y = timerLogic.currentBottomCameraBorder + Camera.main.orthographicSize;
				Camera.main.transform.position = cameraPosition;
				Camera.main.gameObject.GetComponent<TouchReadyCamera>().CheckFinalBackgroundElements();
				
				if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Game loaded");
				}
			}
		}
	}
	
	/// <summary>
	/// Closes the pause menu with lastButtonClicked 5, which makes HandleAfterMenuClosing open the
	/// savegame menu (13).
	/// </summary>
	public void MainSaveButtonClicked(int menuType)
	{
		if(!timerLogic.blockPauseMenu)
		{
			lastButtonClicked = 5;
		
			objectCreationLogic.consumeGUIClick = true;
			ToggleInGameMenu(menuType);
		}
	}

	/// <summary>
	/// Saves into slot savegameSlot and labels the slot with the save time, or "Demo Tower" for
	/// demo slot 1. The label is written to both menus and to the persistent label array, index
	/// slot minus 1. The savegame menu stays open.
	/// </summary>
	public void SimpleSaveButtonClicked(int savegameSlot)
	{
		if(!timerLogic.blockPauseMenu)
		{
			string dateAndTime = System.DateTime.Now.ToString("dd.MM.yy\nHH:mm");
			if(ConsistentDataHandler.consistentDataHandler.useDemoSave && savegameSlot == 1)
			{
				dateAndTime = "Demo\nTower";
			}
			
			// blockPauseMenu is held only for the length of this synchronous call, so other
			// buttons reached during it are ignored.
			timerLogic.blockPauseMenu = true;
			lastButtonClicked = 10;
			
			timerLogic.StartSavingProcess(savegameSlot + 3,true);
			
			// Child slot + 2 lines up with Start's i + 3: slot 1 is child 3. The loading menu is
			// hidden at this point, so its text is found with the inactive-inclusive lookup.
			savegameMenuBackground.transform.GetChild(savegameSlot + 2).gameObject.GetComponentInChildren<Text>().text = dateAndTime;
			loadingMenuBackground.transform.GetChild(savegameSlot + 2).gameObject.GetComponentsInChildren<Text>(true)[0].text = dateAndTime;
			
			if(ConsistentDataHandler.consistentDataHandler != null)
			{
				if(WorldDataHandler.worldDataHandler.currentWorld == 2)
				{
					ConsistentDataHandler.consistentDataHandler.savegameLabelsWorld2[savegameSlot-1] = dateAndTime;
				}
				else
				{
					ConsistentDataHandler.consistentDataHandler.savegameLabelsWorld1[savegameSlot-1] = dateAndTime;
				}
				ConsistentDataHandler.consistentDataHandler.SaveData();
			}
			
			timerLogic.blockPauseMenu = false;
			
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
			{
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Game saved");
			}
		}
	}
	
	/// <summary>
	/// Leaves the level for scene 0 without closing the menu. Time.timeScale is global and survives
	/// a scene load, so it is reset to 1 first.
	/// </summary>
	public void MainMenuButtonClicked(int menuType)
	{
		if(!timerLogic.blockPauseMenu)
		{
			lastButtonClicked = 6;
		
			objectCreationLogic.consumeGUIClick = true;
			
			if(WorldDataHandler.worldDataHandler.currentWorld == 1 && WorldDataHandler.worldDataHandler.currentStage <= 5)
			{
				// In world 1 up to stage 5, slot 6 of globalMultiPurposeStorage is set to 1 before
				// leaving.
				ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[6] = 1;//show help wheel again
			}
			
			Time.timeScale = 1.0f;
			SceneManager.LoadScene(0);//open intro scene
		}
	}

	/// <summary>
	/// Closes the skip menu first, so HandleAfterMenuClosing(3) reads runBasicTutorial before
	/// EndBasicTutorial is called. On stage 1, the bonus items and fading lists are also reset.
	/// </summary>
	public void SkipButtonClicked(int menuType)
	{
		if(!timerLogic.blockPauseMenu)
		{
			lastButtonClicked = 7;
		
			objectCreationLogic.consumeGUIClick = true;
			ToggleInGameMenu(menuType);
			
			if(timerLogic.runBasicTutorial)
			{
				timerLogic.EndBasicTutorial(true);
				
				if(WorldDataHandler.worldDataHandler.currentStage == 1)
				{
					timerLogic.ResetBonusItems();
				
					timerLogic.removableZoneFadingList.Clear();
					timerLogic.outlineFadingList.Clear();
				}
			}
		}
	}

	/// <summary>
	/// Code 8 has no follow-up, so this just closes menuType.
	/// </summary>
	public void InfoButtonClicked(int menuType)
	{
		if(!timerLogic.blockPauseMenu)
		{
			lastButtonClicked = 8;
		
			objectCreationLogic.consumeGUIClick = true;
			ToggleInGameMenu(menuType);
		}
	}
	
	/// <summary>
	/// Toggles look mode on the stage-cleared menu without closing it. Entering look mode hides the
	/// background, fades panel children 0 to 2 to alpha 0, runs time and frees the camera. Leaving
	/// restores alpha 1, freezes time and blocks the camera again. The button at child 4 reads
	/// "Menu" in black while looking and "Look" in grey otherwise.
	/// </summary>
	public void LookButtonClicked()
	{
		if(lookModeActive)
		{
			Time.timeScale = 0.0f;
			timerLogic.blockCameraInput = true;
			timerLogic.blockZoomingToPhotoMode = false;
			
			stageClearedMenuBackground.SetActive(true);
			Color imageColour = stageClearedMenu.transform.GetChild(0).gameObject.GetComponent<Image>().color;
			stageClearedMenu.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color(imageColour.r, imageColour.g, imageColour.b, 1.0f);
			imageColour = stageClearedMenu.transform.GetChild(1).gameObject.GetComponent<Image>().color;
			stageClearedMenu.transform.GetChild(1).gameObject.GetComponent<Image>().color = new Color(imageColour.r, imageColour.g, imageColour.b, 1.0f);
			imageColour = stageClearedMenu.transform.GetChild(2).gameObject.GetComponent<Image>().color;
			stageClearedMenu.transform.GetChild(2).gameObject.GetComponent<Image>().color = new Color(imageColour.r, imageColour.g, imageColour.b, 1.0f);
			stageClearedMenu.transform.GetChild(4).GetComponentInChildren<Text>().text = "Look";
			stageClearedMenu.transform.GetChild(4).GetComponentInChildren<Text>().color = new Color(0.75f,0.75f,0.75f,1.0f);
			lookModeActive = false;
		}
		else
		{
			Time.timeScale = 1.0f;
			timerLogic.blockCameraInput = false;
			timerLogic.blockZoomingToPhotoMode = true;
			
			stageClearedMenuBackground.SetActive(false);
			Color imageColour = stageClearedMenu.transform.GetChild(0).gameObject.GetComponent<Image>().color;
			stageClearedMenu.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color(imageColour.r, imageColour.g, imageColour.b, 0.0f);
			imageColour = stageClearedMenu.transform.GetChild(1).gameObject.GetComponent<Image>().color;
			stageClearedMenu.transform.GetChild(1).gameObject.GetComponent<Image>().color = new Color(imageColour.r, imageColour.g, imageColour.b, 0.0f);
			imageColour = stageClearedMenu.transform.GetChild(2).gameObject.GetComponent<Image>().color;
			stageClearedMenu.transform.GetChild(2).gameObject.GetComponent<Image>().color = new Color(imageColour.r, imageColour.g, imageColour.b, 0.0f);
			stageClearedMenu.transform.GetChild(4).GetComponentInChildren<Text>().text = "Menu";
			stageClearedMenu.transform.GetChild(4).GetComponentInChildren<Text>().color = new Color(0,0,0,1.0f);
			lookModeActive = true;
		}
	}
	
	/// <summary>
	/// Fills in the chapter switch menu, then closes the pause menu with lastButtonClicked 13 so
	/// HandleAfterMenuClosing opens it. Button i is enabled when reachedChapter &gt; i: with
	/// reachedChapter 3, the first three of the six buttons are usable.
	/// </summary>
	public void MainSwitchChapterButtonClicked(int menuType)
	{
		if(!timerLogic.blockPauseMenu)
		{
			lastButtonClicked = 13;
			
			objectCreationLogic.consumeGUIClick = true;
			
			//update this menu
			Transform chapterButtonParent = chapterSwitchMenu.transform.GetChild(0).transform;
			Color enabledTextColor = new Color(0.75f, 0.75f, 0.75f);
			Color disabledTextColor = new Color(0.25f, 0.25f, 0.25f);
			
			for(int i = 0; i < 6; i++)
			{
				if(WorldDataHandler.worldDataHandler.reachedChapter > i)
				{
					chapterButtonParent.GetChild(i).gameObject.GetComponent<Button>().interactable = true;
					chapterButtonParent.GetChild(i).transform.GetChild(0).gameObject.GetComponent<Text>().color = enabledTextColor;
				}
				else
				{
					chapterButtonParent.GetChild(i).GetComponent<Button>().interactable = false;
					chapterButtonParent.GetChild(i).transform.GetChild(0).gameObject.GetComponent<Text>().color = disabledTextColor;
				}
			}
		
			ToggleInGameMenu(menuType);
		}
	}
	
	/// <summary>
	/// Closes the chapter switch menu (16) with code 14, which has no follow-up. It clears the undo
	/// history and the active button, and switches to chapter with time running.
	/// </summary>
	public void SimpleSwitchChapterButtonClicked(int chapter)
	{
		if(!timerLogic.blockPauseMenu)
		{
			lastButtonClicked = 14;
		
			objectCreationLogic.consumeGUIClick = true;
			
			GetComponent<ObjectCreationLogic>().ResetUndoSequence();
			GetComponent<ObjectCreationLogic>().ResetActiveButton();
		
			ToggleInGameMenu(16);
			Time.timeScale = 1.0f;
			
			timerLogic.SwitchChapter(chapter, true, true);
			
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
			{
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Chapter switched");
			}
		}
	}
	
	/// <summary>
	/// Code 16 makes a closing choice menu (15) reopen the stage-cleared menu instead of switching
	/// chapter.
	/// </summary>
	public void AbortLevelSwitchButtonClicked(int menuType)
	{
		if(!timerLogic.blockPauseMenu)
		{
			lastButtonClicked = 16;
		
			objectCreationLogic.consumeGUIClick = true;
			ToggleInGameMenu(menuType);
		}
	}
	
	/// <summary>
	/// Closes the current menu with code 17. Closed from the failed menu, this chains into opening
	/// the tips menu. The textures are loaded after the toggle, and the tip at currentTip is then
	/// shown.
	/// </summary>
	public void TipsButtonClicked(int menuType)
	{
		if(!timerLogic.blockPauseMenu)
		{
			lastButtonClicked = 17;
		
			objectCreationLogic.consumeGUIClick = true;
			
			tipsMenuBackground.transform.GetChild(2).gameObject.SetActive(true);
			ToggleInGameMenu(menuType);
			
			tipTexturesList.Clear();
			
			Texture2D[] tipTextures = Resources.LoadAll<Texture2D>("Tips/");
		
			for (int i = 0; i < tipTextures.Length; i++)
			{
				tipTexturesList.Add(tipTextures[i]);
			}
			
			tipsMenuBackground.transform.GetChild(0).gameObject.GetComponent<RawImage>().texture = tipTexturesList[currentTip];
			SwitchTipsText();
			
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
			{
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Tips screen activated");
			}
		}
	}
	
	public void HideTipsMenuCloseButton()
	{
		tipsMenuBackground.transform.GetChild(2).gameObject.SetActive(false);
	}
	
	public void IterateTipsButton(bool backwards)
	{
		// Leaving tip 0 brings back a close button that HideTipsMenuCloseButton hid.
		if(currentTip == 0 && !tipsMenuBackground.transform.GetChild(2).gameObject.activeSelf)
		{
			tipsMenuBackground.transform.GetChild(2).gameObject.SetActive(true);
		}
		
		if(backwards)
		{
			// Steps wrap in both directions: with 13 textures, going back from 0 gives 12 and
			// going forward from 12 gives 0.
			if(currentTip <= 0)
			{
				currentTip = tipTexturesList.Count - 1;
			}
			else
			{
				currentTip--;
			}
		
			tipsMenuBackground.transform.GetChild(0).gameObject.GetComponent<RawImage>().texture = tipTexturesList[currentTip];
			SwitchTipsText();
		}
		else
		{
			if(currentTip >= tipTexturesList.Count - 1)
			{
				currentTip = 0;
			}
			else
			{
				currentTip++;
			}
		
			tipsMenuBackground.transform.GetChild(0).gameObject.GetComponent<RawImage>().texture = tipTexturesList[currentTip];
			SwitchTipsText();
		}
	}
	
	/// <summary>
	/// Closes the current menu with code 24, which chains into the example menu from the failed (2)
	/// and tutorial-completed (25) menus.
	/// </summary>
	public void ExampleButtonClicked(int menuType)
	{
		if(!timerLogic.blockPauseMenu)
		{
			lastButtonClicked = 24;
		
			objectCreationLogic.consumeGUIClick = true;
			
			exampleMenuBackground.transform.GetChild(2).gameObject.SetActive(true);
			ToggleInGameMenu(menuType);
			
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
			{
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Example screen activated");
			}
		}
	}
	
	public void IterateExampleButton(bool backwards)
	{
		if(currentExamplePage == 0 && !exampleMenuBackground.transform.GetChild(2).gameObject.activeSelf)
		{
			exampleMenuBackground.transform.GetChild(2).gameObject.SetActive(true);
		}
		
		if(backwards)
		{
			// Pages wrap on NumberOfAssetsIn[1]: backwards from 0 goes to 28 when it is 29.
			if(currentExamplePage <= 0)
			{
				currentExamplePage = NumberOfAssetsIn[1] - 1;
			}
			else
			{
				currentExamplePage--;
			}
		}
		else
		{
			if(currentExamplePage >= NumberOfAssetsIn[1] - 1)
			{
				currentExamplePage = 0;
			}
			else
			{
				currentExamplePage++;
			}
		}
		
		// The old texture is taken before the swap and unloaded after it, so only the shown page
		// stays loaded. Page 28 loads "Example/Example29".
		Texture currentTexture = exampleMenuBackground.transform.GetChild(0).gameObject.GetComponent<RawImage>().texture;
		Texture2D newTexture = Resources.Load<Texture2D>("Example/Example" + (currentExamplePage+1));
		
		exampleMenuBackground.transform.GetChild(0).gameObject.GetComponent<RawImage>().texture = newTexture;
		Resources.UnloadAsset(currentTexture);
		
		SwitchExampleText();
	}
	
	/// <summary>
	/// Called when the example menu opens. It shows the first page texture, and the caption comes
	/// from currentExamplePage, which is 0 at that point because the example menu's close resets
	/// it.
	/// </summary>
	public void StartExample()
	{
		Texture2D newTexture = Resources.Load<Texture2D>("Example/Example1");
		exampleMenuBackground.transform.GetChild(0).gameObject.GetComponent<RawImage>().texture = newTexture;
		
		SwitchExampleText();
	}
	
	/// <summary>
	/// Logs the event and opens a fixed web page in the system browser.
	/// </summary>
	public void ScreenshotGalleryButtonClicked()
	{
		if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
		{
			AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Screenshot gallery activated");
		}
		
		Application.OpenURL("http://www.torbetix.com/forums/topic/show-your-towers/");
	}
	
	public void ScreenshotSaveButton()
	{
		// Each screenshot is saved once: the flag stops further saves. The file name carries the
		// local time down to the second and goes into the "Screenshots" album through a coroutine.
		if(!screenshotRecentlySaved)
		{
			screenshotRecentlySaved = true;

			string screenshotName = "screenshot_" + System.DateTime.Now.ToString("ddMMyy_HHmmss");
			StartCoroutine(ScreenshotManager.SaveExisting(latestScreenshotBytes, screenshotName, "Screenshots", false));
			
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
			{
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Screenshot saved");
			}
			
			// In world 1, the first save or share hides the first-screenshot hint (child 4) and
			// records that it was shown.
			if(WorldDataHandler.worldDataHandler.currentWorld == 1 && !ConsistentDataHandler.consistentDataHandler.firstScreenshotTaken)
			{
				screenshotScreenBackground.transform.GetChild(4).gameObject.SetActive(false);
				ConsistentDataHandler.consistentDataHandler.firstScreenshotTaken = true;
			}
			
			// Swaps the save button (child 3) for child 5 of the screenshot background.
			SwitchPhotoMenuButtons(false);
		}
	}
	
	public void ScreenshotShareButton()
	{
		// Shares the file latestScreenshot.png in persistentDataPath as a file URL.
		string fileURL = "file://" + Application.persistentDataPath + "/latestScreenshot.png";
		
		fileSharing.ShareImage(fileURL);
		
		if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
		{
			AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Screenshot shared");
		}
		
		if(WorldDataHandler.worldDataHandler.currentWorld == 1 && !ConsistentDataHandler.consistentDataHandler.firstScreenshotTaken)
		{
			screenshotScreenBackground.transform.GetChild(4).gameObject.SetActive(false);
			ConsistentDataHandler.consistentDataHandler.firstScreenshotTaken = true;
		}
	}
	
	/// <summary>
	/// ratingQuestionState 1 is the first question and 2 the rating request. "No" ends both for
	/// good by setting 3, saves and closes the rating menu.
	/// </summary>
	public void RatingNoButton()
	{
		if(ConsistentDataHandler.consistentDataHandler.ratingQuestionState == 1)
		{
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
			{
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Enjoying question: NO");
			}
		}
		else
		{
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
			{
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Rating question: NO");
			}
		}
		
		ConsistentDataHandler.consistentDataHandler.ratingQuestionState = 3;
		ConsistentDataHandler.consistentDataHandler.SaveData();
		ResumeButtonClicked(22);
	}
	
	public void RatingMaybeButton()
	{
		// In state 1, "Maybe" also ends the prompts (state 3). In state 2, it only closes the
		// menu, so the request comes back at the next stage that is a multiple of 15.
		if(ConsistentDataHandler.consistentDataHandler.ratingQuestionState == 1)
		{
			ConsistentDataHandler.consistentDataHandler.ratingQuestionState = 3;
			
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
			{
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Enjoying question: OKAY");
			}
			
			ConsistentDataHandler.consistentDataHandler.SaveData();
			ResumeButtonClicked(22);
		}
		else
		{
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
			{
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Rating question: LATER");
			}
			
			ResumeButtonClicked(22);
		}
	}
	
	public void RatingYesButton()
	{
		// A yes in state 1 moves to state 2 and rewrites the panel in place as the rating request,
		// leaving the menu open. A yes in state 2 sets state 3, opens the store page and closes
		// the menu.
		if(ConsistentDataHandler.consistentDataHandler.ratingQuestionState == 1)
		{
			ConsistentDataHandler.consistentDataHandler.ratingQuestionState = 2;
			
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
			{
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Enjoying question: YES");
			}
			
			ratingMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "That's great! Would you care\nto give me a rating? (please)";
			ratingMenuBackground.transform.GetChild(2).GetChild(0).gameObject.GetComponent<Text>().text = "No, and don't ask again";
			ratingMenuBackground.transform.GetChild(3).GetChild(0).gameObject.GetComponent<Text>().text = "Ask me later";
			ratingMenuBackground.transform.GetChild(4).GetChild(0).gameObject.GetComponent<Text>().text = "Yes";
			
			ConsistentDataHandler.consistentDataHandler.SaveData();
		}
		else
		{
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
			{
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Rating question: YES");
			}
			
			ConsistentDataHandler.consistentDataHandler.ratingQuestionState = 3;
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.torbetix.thetowergame");
		
			ConsistentDataHandler.consistentDataHandler.SaveData();
			ResumeButtonClicked(22);
		}
	}
	
	/// <summary>
	/// Toggles menu 23, which opens it when no menu is active, then sets showRewardedVideo.
	/// </summary>
	public void DecoVideoButton()
	{
		if(!timerLogic.blockPauseMenu)
		{
			objectCreationLogic.consumeGUIClick = true;
			
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
			{
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco video activated");
			}
			
			ToggleInGameMenu(23);
			
			showRewardedVideo = true;
		}
	}
	
	/// <summary>
	/// Autosaves to slot 2, asks for the shop to open on the next start, restores time and loads
	/// scene 0.
	/// </summary>
	public void DecoShopButton()
	{
		if(!timerLogic.blockPauseMenu)
		{
			objectCreationLogic.consumeGUIClick = true;
		
			timerLogic.StartSavingProcess(2,true);
			ConsistentDataHandler.consistentDataHandler.openShopOnFirstUpdate = true;
			Time.timeScale = 1.0f;
			
			if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
			{
				AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Shop opened from world");
			}
			
			SceneManager.LoadScene(0); //open intro scene
		}
	}
	
	/// <summary>
	/// false shows child 5 in place of child 3 on the screenshot background, and true swaps them
	/// back.
	/// </summary>
	public void SwitchPhotoMenuButtons(bool backwards)
	{
		if(!backwards)
		{
			screenshotScreenBackground.transform.GetChild(3).gameObject.SetActive(false);
			screenshotScreenBackground.transform.GetChild(5).gameObject.SetActive(true);
		}
		else
		{
			screenshotScreenBackground.transform.GetChild(5).gameObject.SetActive(false);
			screenshotScreenBackground.transform.GetChild(3).gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Carries out the outlined action after confirmation. Types 1 and 2 destroy the object. Type 3
	/// replaces the ghost block with its solid prefab at the same position, tagged as fixed. The
	/// price and the chapter balance are read first, so 5000 world points and a type 3 object leave
	/// 2000 points.
	/// </summary>
	public void HandleOutlineButton()
	{
		int outlineCost = GetCurrentOutlineCost();
		
		int recentChapterPointsBalance = timerLogic.GetChapterPoints(WorldDataHandler.worldDataHandler.currentChapter);
		
		if(timerLogic.lastOutlinedObjectType == 1)
		{
			if(timerLogic.soundActive)
			{
				timerLogic.soundLogic.PlayBlockDestructionSound();
			}
			Destroy(timerLogic.lastOutlinedObject);
		}
		else if(timerLogic.lastOutlinedObjectType == 2)
		{
			if(timerLogic.soundActive)
			{
				timerLogic.soundLogic.PlayBlockDestructionSound();
			}
			Destroy(timerLogic.lastOutlinedObject);
		}
		else if(timerLogic.lastOutlinedObjectType == 3)
		{
			if(timerLogic.soundActive)
			{
				timerLogic.soundLogic.PlayMenuClickSound();
			}
			
			GameObject newObject = Instantiate(timerLogic.lastOutlinedObject.GetComponent<GhostBlock>().solidBlockPrefab);
			
			newObject.transform.position = timerLogic.lastOutlinedObject.transform.position;
			newObject.tag = "Fixed Building Block";
			
			Destroy(timerLogic.lastOutlinedObject);
		}
		
		// Decrement the global amount of points, the chapter points, and update the display
		WorldDataHandler.worldDataHandler.worldPoints -= outlineCost;
		timerLogic.SetChapterPoints(WorldDataHandler.worldDataHandler.currentChapter, recentChapterPointsBalance - outlineCost);
		timerLogic.UpdateInfoDisplay();
		
		objectCreationLogic.ResetUndoSequence(); //prevent undo removal exploit
		
		// Marks that a paid action was taken before the outline menu closes as a resume.
		timerLogic.removableBought = true;
		
		ResumeButtonClicked(26);
	}
	
	/// <summary>
	/// Cancel: the outline is removed from a block (1) or a zone (2), while a ghost block (3) is
	/// destroyed because nothing was bought. The outline menu then closes.
	/// </summary>
	public void RemoveOutlineButton()
	{
		if(timerLogic.lastOutlinedObjectType == 1)
		{
			timerLogic.lastOutlinedObject.GetComponent<BasicBuildingBlock>().ToggleBlockOutline(false);
		}
		else if(timerLogic.lastOutlinedObjectType == 2)
		{
			timerLogic.lastOutlinedObject.GetComponent<RemovableZone>().RemoveOutline();
		}
		else if(timerLogic.lastOutlinedObjectType == 3)
		{
			Destroy(timerLogic.lastOutlinedObject);
		}
		
		ResumeButtonClicked(26);
	}
	
	/// <summary>
	/// Starts purchase 6 through IAPHandler, then closes menuType as an abort (16), which reopens
	/// the stage-cleared menu when menuType is the choice menu.
	/// </summary>
	public void ShopButtonClicked(int menuType)
	{
		IAPHandler.iapHandler.performIAP(6);
		
		AbortLevelSwitchButtonClicked(menuType);
	}
}
