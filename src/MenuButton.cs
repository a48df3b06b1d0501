/*
 * Shows and hides a paged list of AdvancedBuildingBlockButton entries, laid out in a line from
 * this button. A click sets changeMenu, and Update then animates one button every
 * menuConstructionInterval seconds. Opening reveals buttons from the page start; closing hides
 * them back from the page end. A final tick then flips menuDisplayed and toggles the background
 * and page button. CloseMenuImmediately, OpenMenuImmediately and TurnMenuPage do the same work
 * instantly. Page bounds come from RefreshMenuValues, and RefreshMenu, which OnMouseDown calls
 * before each click, sets paging and sorts by menuPosition.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MenuButton : MonoBehaviour {
	//Scripts
	private GameObject scriptsGameObject;

	//Other Variables
	private bool changeMenu;
	/// <summary>
	/// Number of buttons per page. With 7 per page and 16 buttons, the pages start at indexes 0, 7
	/// and 14.
	/// </summary>
	public int menuPageLength = 7;
	private int buttonCounter = 0;
	/// <summary>
	/// Counts down to the next animation step and is reset to menuConstructionInterval after each
	/// step.
	/// </summary>
	private float time;
	public float menuConstructionInterval = 0.025f;
	public int currentMenuPage = 0;

	//GameObjects
	public List<AdvancedBuildingBlockButton> buttonList = new List<AdvancedBuildingBlockButton>();
	/// <summary>
	/// Position of the last placed button. The next button goes menuOffsetX left and menuOffsetY
	/// down from it, and this value is reset to this button's position after every full open or
	/// close.
	/// </summary>
	private Vector3 lastPosition;
	public float menuOffsetX = 0;
	public float menuOffsetY = 0;
	public GameObject pageButton;
	public GameObject menuBackground;
	public GameObject firstTutorialObject;
	public GameObject secondTutorialObject;
	//Bolean Variables
	public bool blockMenu = true;
	public bool menuDisplayed = false;

	/// <summary>
	/// These hold the current page as the index range start up to, but not including, end. On the
	/// last page end can pass buttonList.Count, so every loop also checks Count.
	/// </summary>
	private int buttonListStartingPoint = 0;
	private int buttonListEndingPoint;

	private bool multiPaged = false;

	public Texture2D activeTexture;
	public Texture2D inactiveTexture;

	private bool refreshPageButtonPosition;

	public bool tutorialLock;

	private bool useBasicTutorial;
	public bool presentTutorialActive;

	private Color unmarkedColor;
	private Color activeColor;

	// Use this for initialization
	void Start () {
		scriptsGameObject = GameObject.Find("Scripts");
		time = menuConstructionInterval;
		lastPosition = gameObject.transform.position;
		// Scales the Y offset by the aspect ratio. At 1920x1080 it is multiplied by about 1.78.
		menuOffsetY = menuOffsetY * Screen.width/Screen.height;
		buttonListEndingPoint = buttonListStartingPoint + menuPageLength;

		unmarkedColor = gameObject.GetComponent<GUITexture>().color;
		activeColor = scriptsGameObject.GetComponent<TimerLogic>().activeButtonColor;
	}
	
	// Update is called once per frame
	void Update () {
		if(changeMenu) {
			time -= Time.deltaTime;

			if(time <= 0) {
				time = menuConstructionInterval;
				
				// Hiding step: picks the page's last button minus buttonCounter, or the list's
				// last button minus buttonCounter when the page end passes Count. On page 0 with
				// 16 buttons, this hides index 6, then 5, and so on down to 0.
				if(menuDisplayed && buttonCounter < menuPageLength && buttonCounter < buttonList.Count) {
					AdvancedBuildingBlockButton currentButton;
					if(buttonListEndingPoint <= buttonList.Count) {
						currentButton = buttonList[buttonListEndingPoint - 1 - buttonCounter];
					} else {
						currentButton = buttonList[buttonList.Count - 1 - buttonCounter];
					}
					GUITexture[] guiTexturesOfBlockButton = currentButton.gameObject.GetComponentsInChildren<GUITexture>();
					foreach(GUITexture g in guiTexturesOfBlockButton) {
						g.enabled = false;
					}
					currentButton.gameObject.GetComponentInChildren<GUIText>().enabled = false;

					if(currentButton.isColorPickerButton)
						currentButton.CloseColorPicker();

					buttonCounter++;
				} else if(!menuDisplayed && buttonCounter < buttonListEndingPoint && buttonCounter < buttonList.Count) {
					AdvancedBuildingBlockButton currentButton = buttonList[buttonCounter];
					GUITexture[] guiTexturesOfBlockButton = currentButton.gameObject.GetComponentsInChildren<GUITexture>();
					foreach(GUITexture g in guiTexturesOfBlockButton) {
						g.enabled = true;
					}
					currentButton.gameObject.GetComponentInChildren<GUIText>().enabled = true;

					Vector3 buttonPosition = new Vector3(lastPosition.x - menuOffsetX, lastPosition.y - menuOffsetY, lastPosition.z);
					buttonList[buttonCounter].gameObject.transform.position = buttonPosition;
					lastPosition = buttonPosition;

					buttonCounter++;
				} else {
					// Final tick once no buttons remain: this commits the new state, so
					// menuDisplayed flips only after the whole animation.
					if(menuDisplayed) {
						gameObject.GetComponent<GUITexture>().texture = inactiveTexture;
						menuBackground.GetComponent<GUITexture>().enabled = false;
						menuDisplayed = false;
					} else {
						// The page button is placed one offset beyond the last revealed button.
						if(multiPaged) {
							pageButton.GetComponent<PageButton>().HandleSignal();
							foreach(GUITexture g in pageButton.GetComponentsInChildren<GUITexture>()) {
								g.enabled = true;
							}
							pageButton.GetComponentInChildren<GUIText>().enabled = true;
							
							Vector3 buttonPosition = new Vector3(lastPosition.x - menuOffsetX, lastPosition.y - menuOffsetY, lastPosition.z);
							pageButton.transform.position = buttonPosition;
						}
						menuBackground.GetComponent<GUITexture>().enabled = true;
						menuDisplayed = true;
					}

					// Counter, layout position and changeMenu are reset so the next click starts a
					// fresh run.
					buttonCounter = 0;
					
					lastPosition = gameObject.transform.position;
					
					changeMenu = false;

					// Tutorial setup waits until an animated open has finished. Buttons are
					// matched by exact name, and spawning then stays blocked until other code
					// clears it.
					if(useBasicTutorial) {
						foreach(AdvancedBuildingBlockButton button in buttonList) {
							if(button.name.Equals("Standard Button")) {
								button.ActivateButton(true);
								button.ActivateTutorial();
							} else if(button.name.Equals("Big Floating Block Button")) {
								button.ActivateButton(false);
								button.ActivateTutorial();
							}
						}
						tutorialLock = true;
						useBasicTutorial = false;

						scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
					}
				}
			}
		}
	}
	
	// Function that handles when the mouse button is pressed (and not released yet)
	void OnMouseDown() {
		// Every press blocks spawning and destruction. Refreshing on press means paging and order
		// are current before OnMouseUpAsButton runs.
		scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawning = true;
		scriptsGameObject.GetComponent<ObjectCreationLogic>().blockDestruction = true;
		if(!blockMenu && !changeMenu) {
			RefreshMenu(false);
		}
		gameObject.GetComponent<GUITexture>().color = activeColor;
	}
	
	// Function that handles when the mouse click is over
	void OnMouseUp() {
		gameObject.GetComponent<GUITexture>().color = unmarkedColor;
	}
	
	// Function that handles when the button is actually activated
	void OnMouseUpAsButton() {
		// Clicks are ignored while an animation is running, so a run cannot be restarted halfway.
		if(!blockMenu && !changeMenu && !tutorialLock) {
			if(useBasicTutorial) {
				firstTutorialObject.SetActive(false);
			}
			if(presentTutorialActive) {
				secondTutorialObject.SetActive(false);
				presentTutorialActive = false;
			}
			// The animated hide never touches the page button, so it is hidden here at once. For a
			// reveal, the counter starts at the page start.
			if(menuDisplayed && multiPaged) {
				foreach(GUITexture g in pageButton.GetComponentsInChildren<GUITexture>()) {
					g.enabled = false;
				}
				pageButton.GetComponentInChildren<GUIText>().enabled = false;
			} else {
				buttonCounter = buttonListStartingPoint;
				gameObject.GetComponent<GUITexture>().texture = activeTexture;
			}

			changeMenu = true;
			
			if(scriptsGameObject.GetComponent<TimerLogic>().soundActive) {
				scriptsGameObject.GetComponent<TimerLogic>().soundLogic.PlayMenuClickSound();
			}
		}
	}
	
	// Function that updates the Min- and Maxvalues for the buttons that will be displayed
	public void RefreshMenuValues(int newPageNumber) {
		// Page 2 with a page length of 7 gives start 14 and end 21.
		currentMenuPage = newPageNumber;
		buttonListStartingPoint = currentMenuPage * menuPageLength;
		buttonListEndingPoint = buttonListStartingPoint + menuPageLength;
	}
	
	// Function that turns the menupage of the current menu to the next ("turns" the page from last to first)
	public void TurnMenuPage() {
		CloseMenuImmediately();
		// Wraps to page 0 when the next page would start at or past the list end. With 14 buttons
		// and 7 per page, page 1 turns to page 0, because 2*7 = 14 is not less than 14.
		if((currentMenuPage + 1) * menuPageLength < buttonList.Count) {
			RefreshMenuValues(currentMenuPage + 1);
		} else {
			RefreshMenuValues(0);
		}
		OpenMenuImmediately();
	}
	
	// Function that hides the menu buttons immediately
	public void CloseMenuImmediately() {
		// Does nothing unless the menu is shown. Uses the same backwards indexing as the animated
		// hide in Update.
		if(menuDisplayed) {
			for(int counter = 0; counter < menuPageLength && counter < buttonList.Count; counter++) {
				AdvancedBuildingBlockButton currentButton;
				if(buttonListEndingPoint <= buttonList.Count) {
					currentButton = buttonList[buttonListEndingPoint - 1 - counter];
				} else {
					currentButton = buttonList[buttonList.Count - 1 - counter];
				}
				GUITexture[] guiTexturesOfBlockButton = currentButton.gameObject.GetComponentsInChildren<GUITexture>();
				foreach(GUITexture g in guiTexturesOfBlockButton) {
					g.enabled = false;
				}
				currentButton.gameObject.GetComponentInChildren<GUIText>().enabled = false;
				
				if(currentButton.isColorPickerButton)
					currentButton.CloseColorPicker();
			}

			if(multiPaged) {
				foreach(GUITexture g in pageButton.GetComponentsInChildren<GUITexture>()) {
					g.enabled = false;
				}
				pageButton.GetComponentInChildren<GUIText>().enabled = false;
			}

			gameObject.GetComponent<GUITexture>().texture = inactiveTexture;
			menuBackground.GetComponent<GUITexture>().enabled = false;

			// Resets the layout point so the next open lays buttons out from this button again.
			lastPosition = gameObject.transform.position;
			menuDisplayed = false;
		}
	}
	
	// Function that shows the buttons of the current menu page immediately
	public void OpenMenuImmediately() {
		if(!menuDisplayed) {
			// Places each button of the page one offset beyond the one before it.
			for(int counter = buttonListStartingPoint; counter < buttonListEndingPoint && counter < buttonList.Count; counter++) {
				AdvancedBuildingBlockButton currentButton = buttonList[counter];
				GUITexture[] guiTexturesOfBlockButton = currentButton.gameObject.GetComponentsInChildren<GUITexture>();
				foreach(GUITexture g in guiTexturesOfBlockButton) {
					g.enabled = true;
				}
				currentButton.gameObject.GetComponentInChildren<GUIText>().enabled = true;

				Vector3 buttonPosition = new Vector3(lastPosition.x - menuOffsetX, lastPosition.y - menuOffsetY, lastPosition.z);
				buttonList[counter].gameObject.transform.position = buttonPosition;
				lastPosition = buttonPosition;
			}

			if(multiPaged) {
				pageButton.GetComponent<PageButton>().HandleSignal();
				foreach(GUITexture g in pageButton.GetComponentsInChildren<GUITexture>()) {
					g.enabled = true;
				}
				pageButton.GetComponentInChildren<GUIText>().enabled = true;
				// The page button moves only after RefreshMenu(true). Otherwise it keeps its
				// earlier position.
				if(refreshPageButtonPosition) {
					Vector3 buttonPosition = new Vector3(lastPosition.x - menuOffsetX, lastPosition.y - menuOffsetY, lastPosition.z);
					pageButton.transform.position = buttonPosition;
					refreshPageButtonPosition = false;
				}
			}

			gameObject.GetComponent<GUITexture>().texture = activeTexture;
			menuBackground.GetComponent<GUITexture>().enabled = true;

			lastPosition = gameObject.transform.position;

			menuDisplayed = true;
		}
	}
	
	// Member function that sorts buttonlist, just the button that's called upon
	public void SortButtons() {
		// Sorts by menuPosition, lowest first. List.Sort is not stable, so buttons with equal
		// menuPosition may swap places.
		buttonList.Sort(delegate(AdvancedBuildingBlockButton x, AdvancedBuildingBlockButton y) {
			return x.menuPosition.CompareTo(y.menuPosition);
		});
	}
	
	// Member function that prepares the menu for display by setting values, sorting them, and other cool stuff
	public void RefreshMenu(bool refreshPageButton) {
		refreshPageButtonPosition = refreshPageButton;

		// checking whether or not the menu is displayed because, otherwise, the other method will already handle that
		if(!menuDisplayed) {
			// A page is split only when the list has more buttons than menuPageLength. With 7 per
			// page, 7 buttons are one page and 8 buttons are two.
			if(buttonList.Count > menuPageLength) {
				multiPaged = true;
			} else {
				multiPaged = false;
			}
			RefreshMenuValues(0);
		}
		
		// Sorting runs even while the menu is shown. Paging and page reset are skipped in that
		// case.
		SortButtons();
	}
	
	/// <summary>
	/// The tutorial takes effect when the next animated open finishes in Update.
	/// </summary>
	public void ActivateBasicTutorial() {
		firstTutorialObject.SetActive(true);
		useBasicTutorial = true;
	}
	
	public void DeactivateBasicTutorial() {
		useBasicTutorial = false;
		tutorialLock = false;
		firstTutorialObject.SetActive(false);
	}
}
