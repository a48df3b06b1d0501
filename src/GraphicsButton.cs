/*
 * Toggles a shared graphics level between 2 (HIGH) and 1 (LOW), and keeps this button's sprite and
 * first child's label matching the stored value.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicsButton : MonoBehaviour {

	public Sprite graphicsLowTexture;
	public Sprite graphicsHighTexture;

	/// <summary>
	/// Any level other than 2 shows as LOW, so a stored 0 or 3 reads LOW until the first click
	/// writes 1 or 2.
	/// </summary>
	void Start() {
		if(ConsistentDataHandler.consistentDataHandler.graphicsLevel == 2) {
			gameObject.GetComponent<Image>().sprite = graphicsHighTexture;
			transform.GetChild(0).gameObject.GetComponent<Text>().text = "Graphics: HIGH";
		} else {
			gameObject.GetComponent<Image>().sprite = graphicsLowTexture;
			transform.GetChild(0).gameObject.GetComponent<Text>().text = "Graphics: LOW";
		}
	}

	/// <summary>
	/// A click turns 2 into 1 and any other value into 2.
	/// </summary>
	public void GraphicsButtonClicked() {
		if(ConsistentDataHandler.consistentDataHandler.graphicsLevel == 2) {
			ConsistentDataHandler.consistentDataHandler.graphicsLevel = 1;
			gameObject.GetComponent<Image>().sprite = graphicsLowTexture;
			transform.GetChild(0).gameObject.GetComponent<Text>().text = "Graphics: LOW";
		} else {
			ConsistentDataHandler.consistentDataHandler.graphicsLevel = 2;
			gameObject.GetComponent<Image>().sprite = graphicsHighTexture;
			transform.GetChild(0).gameObject.GetComponent<Text>().text = "Graphics: HIGH";
		}
	}
}
