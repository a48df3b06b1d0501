using UnityEngine;

/// <summary>
/// Undo button: highlights while pressed, takes back the last move on release, and can blink its
/// first child as a tutorial hint.
/// </summary>
public class UndoButton : MonoBehaviour {

	private TimerLogic timerLogic;
	private ObjectCreationLogic objectCreationLogic;

	private Color unmarkedColor;
	private Color activeColor;

#pragma warning disable 0649
	public bool tutorialActive;
	public GameObject tutorialObject;
#pragma warning restore 0649
	
	// Method called on first frame
	private void Start () {
		// Gameobject Scripts must be named Scripts
		GameObject scripts = GameObject.Find("Scripts");
		timerLogic = scripts.GetComponent<TimerLogic>();
		objectCreationLogic = scripts.GetComponent<ObjectCreationLogic>();

		// The colour at start is kept so the highlight can be undone on release.
		unmarkedColor = this.gameObject.GetComponent<GUITexture>().color;
		activeColor = scripts.GetComponent<TimerLogic>().activeButtonColor;
	}
	
	// Method called when mouse button is pressed
	private void OnMouseDown () {
		objectCreationLogic.blockSpawning = true;
		objectCreationLogic.blockDestruction = true;
		
		this.gameObject.GetComponent<GUITexture>().color = activeColor;
	}
	
	// Method called when mouse button is released
	private void OnMouseUp () {
		// Runs on any release, even off the button, so the highlight never stays on.
		this.gameObject.GetComponent<GUITexture>().color = unmarkedColor;
	}
	
	// Method called when mouse button is released on the attached Gameobject
	private void OnMouseUpAsButton () {
		// The game is stopped before the undo so the move is taken back from a halted state.
		timerLogic.StopGame();

		// Make undo move
		objectCreationLogic.MakeUndoMove();

		if(tutorialActive) {
			// The hint blinks only until the first real use of the button.
			transform.GetChild(0).GetComponent<BlinkingObject>().StopBlinking();
			tutorialActive = false;
		}

		if(timerLogic.soundActive) {
			timerLogic.soundLogic.PlayMenuClickSound();
		}
	}

	public void ActivateTutorial() {
		tutorialActive = true;
	}

	// Method called to activate button (even if game has not been launched)
	public void ActivateButton() {
		if (!this.gameObject.activeSelf) {
			this.gameObject.SetActive(true);
			if (tutorialActive) {
				// Blinking is started only when the button switches from hidden to shown, so
				// repeated calls do not start it again.
				transform.GetChild(0).GetComponent<BlinkingObject>().BlinkGUITexture(transform.GetChild(0).GetComponent<GUITexture>(), new Color(0.5f, 1f, 0f, 0.5f), false, -1, false, 40);
			}
		}
	}

	// Method called to deactivate button
	public void DeactivateButton() {
		if (this.gameObject.activeSelf) {
			this.gameObject.SetActive(false);
			if (tutorialActive) {
				transform.GetChild(0).GetComponent<BlinkingObject>().StopBlinking();
			}
		}
	}
}
