/*
 * Toggles the shared soundActive flag and keeps this button's sprite and first child's label in
 * step with it. Start only shows the stored value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour {

	public Sprite soundOffTexture;
	public Sprite soundOnTexture;
	
	void Start() {
		if(ConsistentDataHandler.consistentDataHandler.soundActive) {
			gameObject.GetComponent<Image>().sprite = soundOnTexture;
			transform.GetChild(0).gameObject.GetComponent<Text>().text = "Sound: ON";
		} else {
			gameObject.GetComponent<Image>().sprite = soundOffTexture;
			transform.GetChild(0).gameObject.GetComponent<Text>().text = "Sound: OFF";
		}
	}
	
	/// <summary>
	/// Flips the flag and updates sprite and label; it plays or stops no audio itself.
	/// </summary>
	public void SoundButtonClicked() {
		if(ConsistentDataHandler.consistentDataHandler.soundActive == true) {
			ConsistentDataHandler.consistentDataHandler.soundActive = false;
			gameObject.GetComponent<Image>().sprite = soundOffTexture;
			transform.GetChild(0).gameObject.GetComponent<Text>().text = "Sound: OFF";
		} else {
			ConsistentDataHandler.consistentDataHandler.soundActive = true;
			gameObject.GetComponent<Image>().sprite = soundOnTexture;
			transform.GetChild(0).gameObject.GetComponent<Text>().text = "Sound: ON";
		}
	}
}
