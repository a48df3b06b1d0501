/*
 * Pressing the button blocks object spawning and destruction in ObjectCreationLogic and tints its
 * GUITexture with the shared active color, and releasing it restores the stored color. A completed
 * click turns the page of the menu referenced by menuButton, stops this object's blinking and
 * plays the click sound when sound is on. HandleSignal starts a tutorial blink on the second
 * child's texture, but only the first time it is called.
 */
using UnityEngine;

public class PageButton : MonoBehaviour {

	/* GameObjects and other scripts referenced, set in Start() */
	private TimerLogic timerLogic;
	private ObjectCreationLogic objectCreationLogic;
	
	/* GUI colors */
	private Color unmarkedColor;
	private Color activeColor;
	
	/* Tutorial */	
	private bool firstPageTurned = false;
	
	/* GameObjects, set in inspector */
	public GameObject menuButton;
	
	void Start() {
		GameObject scriptsObject = GameObject.Find ("Scripts");
		timerLogic = scriptsObject.GetComponent<TimerLogic>();
		objectCreationLogic = scriptsObject.GetComponent <ObjectCreationLogic>();
		// Read before any press has tinted the texture, so OnMouseUp can restore the button's own
		// color.
		unmarkedColor = gameObject.GetComponent<GUITexture>().color;
		activeColor = timerLogic.activeButtonColor;
	}
	
	void OnMouseDown () {
		objectCreationLogic.blockSpawning = true;
		objectCreationLogic.blockDestruction = true;
		gameObject.GetComponent<GUITexture>().color = activeColor;
	}
	
	void OnMouseUp () {
		gameObject.GetComponent<GUITexture>().color = unmarkedColor;
	}
	
	void OnMouseUpAsButton() {
		// Logic for turning the pages of the tower
		menuButton.GetComponent<MenuButton>().TurnMenuPage();
		
		transform.GetComponent<BlinkingObject>().StopBlinking();

		if (timerLogic.soundActive) {
			timerLogic.soundLogic.PlayMenuClickSound();
		}
	}
	
	public void HandleSignal () {
		// Later calls do nothing, so the tutorial blink can start at most once for each instance.
		if (!firstPageTurned) {
			firstPageTurned = true;
			// Activate GUI tutorial
			GetComponent<BlinkingObject>().BlinkGUITexture(this.gameObject.transform.GetChild(1).GetComponent<GUITexture>(), new Color(1f, 1f, 1f, .25f), false, -1, false, 60);
		}
	}
}
