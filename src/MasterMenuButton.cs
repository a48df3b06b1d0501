/*
 * Shows or hides a whole group of GUI elements at once: two MenuButton child menus, an info
 * display and every object in masterMenuObjectList. An accepted click goes through
 * OnMouseUpAsButton into HandleMasterMenu, which calls CloseMenuImmediately or OpenMenuImmediately
 * depending on mainMenuDisplayed. Start must run first, because it finds the TimerLogic,
 * ObjectCreationLogic and InGameMenuLogic components on the object named "Scripts" and the two
 * MenuButton references. ActivateTutorial arms a tutorial that the next accepted click uses up,
 * passing tutorial state on to the child menu and to the Play and Photo buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MasterMenuButton : MonoBehaviour {
	//Scripts
	private MenuButton menuButton;
	private MenuButton bonusMenuButton;
	private TimerLogic timerLogic;
	private ObjectCreationLogic objectCreationLogic;
	private InGameMenuLogic inGameMenuLogic;
	/// <summary>
	/// Set by PauseMenuOpened only if the menu was open, so PauseMenuClosed reopens it only in that
	/// case.
	/// </summary>
	private bool menuClosedDuringPause;
	private bool useTutorial;
	
	//Components
	public Texture2D activeTexture;
	public Texture2D inactiveTexture;
	//GameObjects
	public List<GameObject> masterMenuObjectList = new List<GameObject>();
	public GameObject menuButtonGameObject;
	public GameObject bonusMenuButtonGameObject;
	public GameObject infoDisplay;
	public GameObject firstTutorialObject;
	public GameObject secondTutorialObject;
	//Booleans
	public bool blockMasterButton = true;
	/// <summary>
	/// These two flags record whether each child menu was open when CloseMenuImmediately last ran.
	/// </summary>
	public bool blockMenuDisplayed;
	public bool bonusMenuDisplayed;
	public bool blockMenu;
	/// <summary>
	/// When set, the next OpenMenuImmediately calls RefreshMenu(true) on both child menus and then
	/// clears this flag.
	/// </summary>
	public bool refreshChildMenus;
	public bool tutorialLock;
	/// <summary>
	/// Used up by the next accepted click, which closes the bonus menu right after HandleMasterMenu
	/// runs.
	/// </summary>
	public bool closeBonusMenu;
	public bool mainMenuDisplayed;
	//Colors
	private Color unmarkedColor;
	private Color activeColor;

	private bool useTutorialAutoZoom;

	// setting up references and values on start
	void Start () {
		GameObject scriptsGameObject = GameObject.Find("Scripts");
		timerLogic = scriptsGameObject.GetComponent<TimerLogic>();
		objectCreationLogic = scriptsGameObject.GetComponent<ObjectCreationLogic>();
		inGameMenuLogic = scriptsGameObject.GetComponent<InGameMenuLogic>();

		menuButton = menuButtonGameObject.GetComponent<MenuButton>();
		bonusMenuButton = bonusMenuButtonGameObject.GetComponent<MenuButton>();

		// The scene tint of the texture is kept as the resting colour that OnMouseUp restores.
		unmarkedColor = gameObject.GetComponent<GUITexture>().color;
		activeColor = timerLogic.activeButtonColor;
	}

	// handling when mouse clicks the button
	void OnMouseDown() {
		// Every press blocks object spawning and destruction, even when this button itself is
		// blocked.
		objectCreationLogic.blockSpawning = true;
		objectCreationLogic.blockDestruction = true;
		if(!blockMasterButton)
			gameObject.GetComponent<GUITexture>().color = activeColor;
	}

	// handling when the mouse click is over
	void OnMouseUp() {
		gameObject.GetComponent<GUITexture>().color = unmarkedColor;
	}

	// handling button clicking
	void OnMouseUpAsButton() {
		if(!blockMasterButton && !tutorialLock) {

			// The tutorial handoff runs once per ActivateTutorial, because useTutorial is cleared
			// at the end of this branch.
			if(useTutorial) {
				firstTutorialObject.SetActive(false);

				// clean up
				inGameMenuLogic.chapterHeadlineDisplay.SetActive (false);

				menuButtonGameObject.GetComponent<MenuButton>().ActivateBasicTutorial();
				bonusMenuButtonGameObject.GetComponent<MenuButton>().tutorialLock = true;

				// Buttons are matched by exact object name, so a renamed button is silently
				// skipped.
				foreach(GameObject gameObject in masterMenuObjectList) {
					if(gameObject.name.Equals("Play Button")) {
						gameObject.GetComponent<PlayButton>().tutorialLock = true;
					}
					if(gameObject.name.Equals("Photo Button")) {
						gameObject.GetComponent<PhotoButton>().ActivateBasicTutorial();
					}
				}

				// Later clicks now fail the guard above until DeactivateTutorial runs.
				// HandleMasterMenu below already sees this lock, so the zoom coroutine starts on
				// this same click.
				tutorialLock = true;
				useTutorial = false;
			}

			// Passing false means blockMenu can still stop the open.
			HandleMasterMenu(false);

			if(closeBonusMenu) {
				bonusMenuButton.CloseMenuImmediately();
				closeBonusMenu = false;
			}

			if(timerLogic.soundActive) {
				timerLogic.soundLogic.PlayMenuClickSound();
			}
		}
	}

	// function that hides the menu and its child menus immediately
	public void CloseMenuImmediately() {
		// Each child menu's open state is saved before it is closed.
		if(menuButton.menuDisplayed) {
			blockMenuDisplayed = true;
			menuButton.CloseMenuImmediately();
		} else {
			blockMenuDisplayed = false;
		}
		if(bonusMenuButton.menuDisplayed) {
			bonusMenuDisplayed = true;
			bonusMenuButton.CloseMenuImmediately();
		} else {
			bonusMenuDisplayed = false;
		}

		menuButtonGameObject.GetComponent<GUITexture>().enabled = false;
		bonusMenuButtonGameObject.GetComponent<GUITexture>().enabled = false;

		infoDisplay.GetComponentInChildren<GUIText>().enabled = false;
		foreach(GUITexture guiTexture in infoDisplay.GetComponentsInChildren<GUITexture>()) {
			guiTexture.enabled = false;
		}

		// Objects whose tag contains "Tutorial" are shown as an Image with a child Text. All other
		// objects are hidden through every GUITexture in their hierarchy.
		foreach(GameObject guiGameObject in masterMenuObjectList) {
			if(guiGameObject.tag.Contains("Tutorial")) {
				guiGameObject.GetComponent<Image>().enabled = false;
				guiGameObject.transform.GetChild(0).gameObject.GetComponent<Text>().enabled = false;
			} else {
				foreach(GUITexture guiTexture in guiGameObject.GetComponentsInChildren<GUITexture>()) {
					guiTexture.enabled = false;
				}
			}
		}

		gameObject.GetComponent<GUITexture>().texture = inactiveTexture;

		mainMenuDisplayed = false;
	}

	// function that shows the menu and its child menus immediately
	public void OpenMenuImmediately(bool closeChildMenus) {
		menuButtonGameObject.GetComponent<GUITexture>().enabled = true;
		bonusMenuButtonGameObject.GetComponent<GUITexture>().enabled = true;

		infoDisplay.GetComponentInChildren<GUIText>().enabled = true;
		foreach(GUITexture guiTexture in infoDisplay.GetComponentsInChildren<GUITexture>()) {
			guiTexture.enabled = true;
		}

		// Once the simulation has started, the countdown text is kept hidden while the menu is
		// open.
		if(timerLogic.simulationStarted) {
			timerLogic.countdown.GetComponent<GUIText>().enabled = false;
		}

		// For each child menu the steps run close, then optional refresh, then open. RefreshMenu
		// recalculates paging only while the menu is hidden, and OpenMenuImmediately does nothing
		// if the menu is already shown. So without closeChildMenus, a menu that is already open
		// stays exactly as it was.
		if(closeChildMenus) {
			menuButton.CloseMenuImmediately();
		}
		if(refreshChildMenus) {
			menuButton.RefreshMenu(true);
		}
		menuButton.OpenMenuImmediately();
		
		if(closeChildMenus) {
			bonusMenuButton.CloseMenuImmediately();
		}
		if(refreshChildMenus) {
			bonusMenuButton.RefreshMenu(true);
		}
		bonusMenuButton.OpenMenuImmediately();
		
		foreach(GameObject guiGameObject in masterMenuObjectList) {
			if(guiGameObject.tag.Contains("Tutorial")) {
				guiGameObject.GetComponent<Image>().enabled = true;
				guiGameObject.transform.GetChild(0).gameObject.GetComponent<Text>().enabled = true;
			} else {
				foreach(GUITexture guiTexture in guiGameObject.GetComponentsInChildren<GUITexture>()) {
					guiTexture.enabled = true;
				}
			}
		}

		gameObject.GetComponent<GUITexture>().texture = activeTexture;

		refreshChildMenus = false;

		mainMenuDisplayed = true;
	}

	// handling the gui texture size and the building menu
	public void HandleMasterMenu(bool ignoreBlockedMenu) {
		// Closing is never blocked. Opening needs blockMenu clear, unless ignoreBlockedMenu is
		// true.
		if(mainMenuDisplayed) {
			CloseMenuImmediately();
		} else {
			if(!blockMenu || ignoreBlockedMenu) { 
				// Runs only on the first open after ActivateTutorial. It always sets the camera
				// target, but starts the zoom coroutine only while tutorialLock is set.
				if(useTutorialAutoZoom) {
					timerLogic.cameraAutoZoomEndingPosition = new Vector3(1f, 16f, Camera.main.transform.position.z);
					if(tutorialLock) {
						StartCoroutine(timerLogic.ZoomInToSize(10f, 0.015f, true, 0));
					}

					useTutorialAutoZoom = false;
				}
				OpenMenuImmediately(false);
			}
		} 
	}

	// handling the stuff when closing the pause menu
	public void PauseMenuClosed() {
		// Reopens the menu only if PauseMenuOpened closed it.
		if(menuClosedDuringPause) {
			OpenMenuImmediately(false);
			menuClosedDuringPause = false;
		}
	}

	// handling when opening the pause menu
	public void PauseMenuOpened() {
		if(mainMenuDisplayed) {
			CloseMenuImmediately();
			menuClosedDuringPause = true;
		}
	}
	
	/// <summary>
	/// The next accepted click runs the tutorial handoff, and the next open sets the camera
	/// auto-zoom target.
	/// </summary>
	public void ActivateTutorial() {
		firstTutorialObject.SetActive(true);
		useTutorialAutoZoom = true;
		useTutorial = true;
	}
	
	/// <summary>
	/// useTutorialAutoZoom is left unchanged, so a pending camera target still applies on the next
	/// open.
	/// </summary>
	public void DeactivateTutorial() {
		useTutorial = false;
		tutorialLock = false;
		firstTutorialObject.SetActive(false);
	}

	/// <summary>
	/// Has a visible effect only while that child menu is hidden. RefreshMenu(false) leaves the
	/// page button where it was.
	/// </summary>
	public void OpenChildMenuImmediately(bool bonus) {
		if(bonus) {
			bonusMenuButton.RefreshMenu(false);
			bonusMenuButton.OpenMenuImmediately();
		} else {
			menuButton.RefreshMenu(false);
			menuButton.OpenMenuImmediately();
		}
	}
}
