using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;

/// <summary>
/// Takes a screenshot with all overlay buttons hidden, saves it, shows it in the photo menu and
/// counts it towards an achievement.
/// </summary>
public class PhotoButton : MonoBehaviour {
	
	/* GameObjects and other scripts referenced, set in Start() */
	private GameObject scriptsGameObject;

	/* GUI colors */
	private Color unmarkedColor;
	private Color activeColor;
	
	/* Initial Position */
	private Vector3 initialPosition;
	
	/* GameObjects, set in inspector */
	public GameObject firstTutorialObject;
	public GameObject secondTutorialObject;
	public GameObject screenshotHolder;

	/* Parameters, set in the inspector */
	public float initialTime = 5f; // Duration in seconds of the countdown before starting the simulation
	public float stageSteppingHeight = 5f; // Distance by which the level is pushed up (in units) with each new stage
	
	/* Variables for controlling the touch input */
	public bool tutorialLock;
	public bool blockButton;
	public bool photoTutorialActive;
	public bool photoTutorialHasBeenDisplayed;
	
	void Start () {
		// Get gameobjects and other scripts
		scriptsGameObject = GameObject.Find ("Scripts");
		// Store the base colors of the button and its colors when being pressed
		unmarkedColor = gameObject.GetComponent<GUITexture>().color;
		activeColor = scriptsGameObject.GetComponent<TimerLogic>().activeButtonColor;
		// Store variables
		initialPosition = gameObject.transform.position;
	}

	void OnMouseDown () {
		// Touch logic
		scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawning = true;
		scriptsGameObject.GetComponent<ObjectCreationLogic>().blockDestruction = true;
		// Visual response
		gameObject.GetComponent<GUITexture>().color = activeColor;
	}

	void OnMouseUp () {
		// Visual response
		gameObject.GetComponent<GUITexture>().color = unmarkedColor;
	}
	
	void OnMouseUpAsButton() {
		// Clicks are ignored while either the tutorial lock or blockButton is set.
		if (!tutorialLock && !blockButton) {
			// Handle the photo tutorial
			if (photoTutorialActive) {
				firstTutorialObject.SetActive(false);
				photoTutorialActive = false;
				photoTutorialHasBeenDisplayed = true;
			}

			string filename = "/latestScreenshot.png";

            // Get the master menu button
            MasterMenuButton masterMenuButton = scriptsGameObject.GetComponent<TimerLogic>().masterMenuButton;

            // Reset recently-saved screenshot bool
            scriptsGameObject.GetComponent<InGameMenuLogic>().screenshotRecentlySaved = false;

            // Activate logic to keep the first GUI touch from being processed inside the level field
            scriptsGameObject.GetComponent<ObjectCreationLogic>().activeGUI = true;

            // Immediately block scene input (which has been done already, since the menu button has to be pressed first, but it doesn't hurt to make sure)
            scriptsGameObject.GetComponent<TimerLogic>().BlockAllSceneInput();

            // Hide the menu or the photo buttons so that they don't show up in the screenshot
            if (masterMenuButton.gameObject.activeSelf) {
				masterMenuButton.CloseMenuImmediately();
                masterMenuButton.gameObject.SetActive(false);

				if (scriptsGameObject.GetComponent<TimerLogic>().levelDangerCode != 0) {
					scriptsGameObject.GetComponent<TimerLogic>().dangerDisplay.gameObject.SetActive(false);
				}

				// The current alpha values are kept in the temp fields before both are zeroed, so
				// that the fading objects are invisible in the capture.
				scriptsGameObject.GetComponent<TimerLogic>().tempAlphaValue = scriptsGameObject.GetComponent<TimerLogic>().alphaValue;
				scriptsGameObject.GetComponent<TimerLogic>().tempTextAlphaValue = scriptsGameObject.GetComponent<TimerLogic>().textAlphaValue;
				scriptsGameObject.GetComponent<TimerLogic>().alphaValue = 0f;
				scriptsGameObject.GetComponent<TimerLogic>().textAlphaValue = 0f;
				scriptsGameObject.GetComponent<TimerLogic>().FadeAllFadingObjects();
            }
            else {
				// Move the photo button out of the way so that it doesn't show up in the screenshot
				gameObject.transform.position = new Vector3(1000f, 0f, 0f);
                // The photo load button exists to be hidden only once a chapter beyond the first
                // has been reached.
                if (WorldDataHandler.worldDataHandler.reachedChapter > 1) {
					scriptsGameObject.GetComponent<TimerLogic>().masterPhotoLoadButton.gameObject.SetActive(false);
				}
			}
            StartCoroutine(TakeAndShowScreenshot(filename));

			// Sound
			if (scriptsGameObject.GetComponent<TimerLogic>().soundActive) {
				scriptsGameObject.GetComponent<TimerLogic>().soundLogic.PlayMenuClickSound();
		    }
		}
    }
	
	IEnumerator TakeAndShowScreenshot (string filename) {
		// Handle screenshot taking achievement
		if (ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[0] < 26) {
    		ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[0]++;
    		if (ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[0] == 25) {
	    		ConsistentDataHandler.consistentDataHandler.UnlockAchievement(5, false);
    		}
    		ConsistentDataHandler.consistentDataHandler.SaveData();
    	}

        // ReadPixels needs the finished frame. Waiting for the end of the frame also lets the
        // hidden buttons disappear from the rendered image.
        yield return new WaitForEndOfFrame();

        TakeScreenshot(Application.persistentDataPath + filename);
    	// The headline is hidden only after the capture, so it is still part of the screenshot.
    	if (scriptsGameObject.GetComponent<InGameMenuLogic>().chapterHeadlineDisplay.activeSelf) {
    		scriptsGameObject.GetComponent<InGameMenuLogic>().chapterHeadlineDisplay.SetActive(false);
    	}
        // The shown image is read back from the file just written rather than from the bytes kept
        // in memory.
        StartCoroutine(ShowScreenshot(Application.persistentDataPath + filename));

        scriptsGameObject.GetComponent<InGameMenuLogic>().SwitchPhotoMenuButtons(true);

		// Handle GUI tutorial
		if (WorldDataHandler.worldDataHandler.currentWorld == 1 && !ConsistentDataHandler.consistentDataHandler.firstScreenshotTaken) {
			secondTutorialObject.SetActive(true);
		}
        
		scriptsGameObject.GetComponent<InGameMenuLogic>().ToggleInGameMenu(14);
    }
    
	/// <summary>
	/// Captures the full screen without alpha or mipmaps. Keeps the PNG bytes in InGameMenuLogic
	/// and writes them to path, overwriting the previous file. The texture is destroyed once
	/// encoded.
	/// </summary>
	void TakeScreenshot (string path) {
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] image = tex.EncodeToPNG();
        Destroy(tex);

        scriptsGameObject.GetComponent<InGameMenuLogic>().latestScreenshotBytes = image;
        File.WriteAllBytes(path, image);
        
        // Report to Flurry
	    if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics) {
		    AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Screenshot taken");
	    }
    }

    IEnumerator ShowScreenshot (string path) {
    	// In the editor, the screenshot has to be opened by using the "file:///" prefix in the URL.
    	// Outside the editor, "file://" is used.
    	string filePrefix = "file:///";
    	if (!Application.isEditor) {
    		filePrefix = "file://";
    	}

    	// Load image
        WWW www = new WWW(filePrefix + path);
        // Waits until the file has been loaded before its texture is used.
        yield return www;

        screenshotHolder.GetComponent<RawImage>().texture = www.texture;
        // Clamp keeps the image edges from wrapping around when sampled at the border.
        screenshotHolder.GetComponent<RawImage>().texture.wrapMode = TextureWrapMode.Clamp;
    }

    public void SetToInitialPosition () {
		gameObject.transform.position = initialPosition;
	}
	
	public void ActivateBasicTutorial() {
		tutorialLock = true;
	}
	
	public void DeactivateBasicTutorial() {
		tutorialLock = false;
	}
}
