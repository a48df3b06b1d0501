using UnityEngine;

/// <summary>
/// Button that opens a row of one child per chapter for loading chapter photos.
/// </summary>
public class MasterPhotoLoadButton : MonoBehaviour {

	// number of chapter of the game (not completly optimal, but works)
	private static int numChapters = 6;

	private TimerLogic timerLogic;
	private ObjectCreationLogic objectCreationLogic;
	private InGameMenuLogic inGameMenuLogic;

	public Texture2D activeTexture;
	public Texture2D inactiveTexture;
	public Color highlightColor;

	public bool photoLoadMenuOpen;
	public bool blockButton;
	private bool firstActivation = true;

	private Color unmarkedColor;
	private Color activeColor;

	// setting up references and values on start
	void Start () {
		GameObject scriptsGameObject = GameObject.Find("Scripts");
		timerLogic = scriptsGameObject.GetComponent<TimerLogic>();
		objectCreationLogic = scriptsGameObject.GetComponent<ObjectCreationLogic>();
		inGameMenuLogic = scriptsGameObject.GetComponent<InGameMenuLogic>();

		unmarkedColor = gameObject.GetComponent<GUITexture>().color;
		activeColor = timerLogic.activeButtonColor;
	}

	// handling when mouse clicks the button
	void OnMouseDown() {
		objectCreationLogic.blockSpawning = true;
		objectCreationLogic.blockDestruction = true;
		if(!blockButton) {
			gameObject.GetComponent<GUITexture>().color = activeColor;
		}
	}
	
	// handling when the mouse click is over
	void OnMouseUp() {
		gameObject.GetComponent<GUITexture>().color = unmarkedColor;
	}
	
	// handling button clicking
	void OnMouseUpAsButton() {
		if(!blockButton) {
			// The first click ever also toggles in-game menu 21.
			if(firstActivation) {
				firstActivation = false;
				inGameMenuLogic.ToggleInGameMenu(21);
			}

			// Closing resets all children to unloaded without clearing blocks (false) before
			// hiding them.
			if(photoLoadMenuOpen) {
				gameObject.GetComponent<GUITexture>().texture = inactiveTexture;
				ResetChildButtons(false);
				DeactivateChildren();
				photoLoadMenuOpen = false;
			} else {
				gameObject.GetComponent<GUITexture>().texture = activeTexture;
				PrepareChildButtons(WorldDataHandler.worldDataHandler.currentChapter);
				ActivateChildren();
				photoLoadMenuOpen = true;
			}
			
			if(timerLogic.soundActive) {
				timerLogic.soundLogic.PlayMenuClickSound();
			}
		}
	}

	// Function that prepares the child buttons, especially the one representing the level that the game is currently started in (it gets blocked).
	private void PrepareChildButtons(int chapter) {
		for(int counter = 0; counter < numChapters; counter++) {
			if(counter == chapter - 1) {
				transform.GetChild(counter).gameObject.GetComponent<SimplePhotoLoadButton>().SetInactive();
			} else if(counter < WorldDataHandler.worldDataHandler.reachedChapter) {
				transform.GetChild(counter).gameObject.GetComponent<SimplePhotoLoadButton>().SetUnloaded(false);
			} else {
				transform.GetChild(counter).gameObject.GetComponent<SimplePhotoLoadButton>().SetLocked();
			}
		}
	}

	// Function to reset the status of the child buttons to UNLOADED
	private void ResetChildButtons(bool clearBlocks) {
		for(int counter = 0; counter < numChapters; counter++) {
			transform.GetChild(counter).gameObject.GetComponent<SimplePhotoLoadButton>().SetUnloaded(clearBlocks);
		}
	}
	
	// Bunch of functions that assist in activating and disactivating the PhotoLoadMenu.
	
	public void ActivateButtonAndPrepareChildren() {
		gameObject.SetActive(true);
		PrepareChildButtons(WorldDataHandler.worldDataHandler.currentChapter);
	}
	
	public void DeactivateButtonAndResetChildren() {
		// Children are reset with clearBlocks true before the button is hidden.
		ResetChildButtons(true);
		gameObject.SetActive(false);
	}
	
	public void ActivateChildren() {
		foreach (Transform child in transform) {
			child.gameObject.SetActive(true);
		}
	}
	
	public void DeactivateChildren() {
		foreach (Transform child in transform) {
			child.gameObject.SetActive(false);
		}
	}
}
