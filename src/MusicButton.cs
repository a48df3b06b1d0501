/*
 * Toggles the shared musicActive flag, keeps the sprite and first child's label matching it, and
 * pauses or plays the AudioSource on the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicButton : MonoBehaviour {

	public Sprite musicOffTexture;
	public Sprite musicOnTexture;
	
	private AudioSource musicSource;
	
	void Start() {
		// musicSource is assigned only here, so Start must run before the first click.
		musicSource = Camera.main.gameObject.GetComponent<AudioSource>();
		
		// Start only updates the display to match the flag; it neither plays nor pauses the music.
		if(ConsistentDataHandler.consistentDataHandler.musicActive) {
			gameObject.GetComponent<Image>().sprite = musicOnTexture;
			transform.GetChild(0).gameObject.GetComponent<Text>().text = "Music: ON";
		} else {
			gameObject.GetComponent<Image>().sprite = musicOffTexture;
			transform.GetChild(0).gameObject.GetComponent<Text>().text = "Music: OFF";
		}
	}
	
	/// <summary>
	/// The flag, display and AudioSource all change together, so they stay in step for as long as
	/// only this handler changes the flag.
	/// </summary>
	public void MusicButtonClicked() {
		if(ConsistentDataHandler.consistentDataHandler.musicActive) {
			ConsistentDataHandler.consistentDataHandler.musicActive = false;
			gameObject.GetComponent<Image>().sprite = musicOffTexture;
			transform.GetChild(0).gameObject.GetComponent<Text>().text = "Music: OFF";
			musicSource.Pause();
		} else {
			ConsistentDataHandler.consistentDataHandler.musicActive = true;
			gameObject.GetComponent<Image>().sprite = musicOnTexture;
			transform.GetChild(0).gameObject.GetComponent<Text>().text = "Music: ON";
			musicSource.Play();
		}
	}
}
