using UnityEngine;
using UnityEngine. UI;

// Gets attached to the "Path Text" within the Screenshot Screen

public class DisplayStoragePathText : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // Runs once when the screen object starts, so the shown folder is where this platform's
        // persistent data lives for the app.
        gameObject.GetComponent<Text>().text = "Screenshot stored at:\n" + Application.persistentDataPath;
	}
}
