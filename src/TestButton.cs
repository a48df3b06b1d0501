/*
 * Pressing the button blocks spawning and destruction. A completed click makes every object tagged
 * "Active Building Block" static and retags it "Fixed Building Block", so later lookups by the
 * active tag no longer find it. The click sound plays when sound is enabled.
 */
using UnityEngine;

public class TestButton : MonoBehaviour {
	
	private GameObject scriptsGameObject;
	
	void Start () {
		scriptsGameObject = GameObject.Find ("Scripts");
	}

	void OnMouseDown () {
		// Touch logic
		scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawning = true;
		scriptsGameObject.GetComponent<ObjectCreationLogic>().blockDestruction = true;
	}
	
	void OnMouseUpAsButton() {
		GameObject[] buildingBlockObjectList = GameObject.FindGameObjectsWithTag("Active Building Block");
		foreach (GameObject block in buildingBlockObjectList) {
			block.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
			block.tag = "Fixed Building Block";
		}
		if (scriptsGameObject.GetComponent<TimerLogic>().soundActive) {
			scriptsGameObject.GetComponent<TimerLogic>().soundLogic.PlayMenuClickSound();
		}
	}
}
