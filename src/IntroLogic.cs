/*
 * Drives a scripted intro scene in two parts: a story told in speech bubbles, then numbered intro
 * steps in which the player builds, a countdown runs, and the placed blocks are frozen and struck
 * by lightning. Update starts the bubble sequence on its first frame and sends Escape and Menu to
 * the story, a close action or the quit menu. While simulationStarted is set, Update also runs the
 * countdown. IntroPlayButton advances currentIntroStep and sets simulationStarted, and this class
 * advances the step again when a countdown ends. Level data comes from IntroDataHandler, and
 * fileToLoad is incremented after each load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class IntroLogic : MonoBehaviour
{

	/// <summary>
	/// Set while waiting for a countdown to begin; the first counting frame clears it, and the end
	/// of the wind-down sets it again.
	/// </summary>
	private bool triggerSimulationBeginning = true;
	/// <summary>
	/// Makes the step one second after zero, which hides the countdown and allows zooming again,
	/// run once per countdown; it is set again whenever a countdown begins.
	/// </summary>
	private bool triggerSimulationEnding = true;
	/// <summary>
	/// Number of ticks spread evenly over the countdown; with 10 ticks over 5 s, each tick is 0.5 s
	/// apart.
	/// </summary>
	private int numberSimulationEvents = 10;
	private GameObject sorcerer;

	public GameObject countdown;
	public GameObject quitMenu;
	public GameObject menuElements;
	public GameObject storyBubble;
	public GameObject foregroundMask;
	public List<Sprite> storyTexturesList = new List<Sprite>();
	public List<Sprite> foregroundMaskTexturesList = new List<Sprite>();
	public List<GameObject> bubbleList = new List<GameObject>();
	public List<GameObject> activeBuildingBlockList = new List<GameObject>();

	public bool blockCameraInput = true;
	public bool linearStory;
	public bool menuActive = true;

	public GameObject iterateStoryButton;
	public GameObject playButton;
	public GameObject tutorialContainer;
	public GameObject foregroundCamera;
	public Sprite closeButtonSprite;
	public GameObject introTextContainer;
	public GameObject playSignalObject;

	/// <summary>
	/// Which overlay Escape and CloseButtonClicked act on: 0 is the main menu elements, 1 the quit
	/// menu and 2 the story bubble, where the scene starts.
	/// </summary>
	private int activeMenu = 2;

	private bool firstUpdate = true;
	
	public bool simulationStarted;
	/// <summary>
	/// Counts down from initialTime during a countdown, then keeps falling below zero for the 2.5 s
	/// wind-down; it is reset to initialTime when that ends.
	/// </summary>
	public float time;
	public float initialTime = 5f;
	/// <summary>
	/// Number shown on the countdown; it lags time so that it reads as its ceiling, for example 4
	/// while time is 3.99.
	/// </summary>
	private int currentCountdownValue;
	/// <summary>
	/// Index of the next story sprite; the forward bubble sequence shows sprite 0 and leaves this
	/// at 1, and IterateBubbleStory branches on it.
	/// </summary>
	private int currentStoryPart;

	
	public bool blockCameraScrolling;
	public bool blockCameraZooming;
	public bool blockInput;
	/// <summary>
	/// Number of the next level data file; it starts at 1, and each load here or in IntroPlayButton
	/// is followed by an increment.
	/// </summary>
	public int fileToLoad = 1;

	public SoundLogic soundLogic;
	public bool soundActive;
	
	/// <summary>
	/// Intro state shared with IntroPlayButton; most branches in both classes depend on its value.
	/// </summary>
	public int currentIntroStep;

	public bool useIntroText = true;


	// Use this for initialization
	void Start ()
	{
		// The sorcerer is looked up by name, so the countdown's Rise and lightning calls need an
		// object called Sorcerer in the scene.
		sorcerer = GameObject.Find ("Sorcerer");
		time = initialTime;
		DeactivateMenuElements ();
		introTextContainer.SetActive (true);
		// The cast truncates, so an initialTime of 5.7 would start the display at 5.
		currentCountdownValue = (int)initialTime;
		countdown.GetComponent<GUIText> ().text = initialTime.ToString ("0");
		if (ConsistentDataHandler.consistentDataHandler != null) {
			if (ConsistentDataHandler.consistentDataHandler.soundActive) {
				soundActive = true;
			} else {
				soundActive = false;
			}
			// Marks the first world as unlocked and saves at once, so reaching the intro is enough
			// to unlock it.
			ConsistentDataHandler.consistentDataHandler.worldsUnlocked [0] = 1;
			ConsistentDataHandler.consistentDataHandler.SaveData ();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Runs once, on the first frame: applies the music setting, opens the analytics event that
		// the backward bubble sequence closes, starts the story bubbles and loads data file 1 for
		// step 0.
		if (firstUpdate) {
			if (ConsistentDataHandler.consistentDataHandler != null) {
				if (ConsistentDataHandler.consistentDataHandler.musicActive) {
					Camera.main.gameObject.GetComponent<AudioSource> ().Play ();
				} else {
					Camera.main.gameObject.GetComponent<AudioSource> ().Stop ();
				} 
			}
			if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics) {
				AnalyticsHandler.analyticsHandler.analyticsService.BeginLogEvent ("Playing intro");
			}
			StartCoroutine (PlayBubbleSequence (0.5f, 0.25f, false));
			IntroDataHandler.introDataHandler.LoadDataFromFile (fileToLoad, false, currentIntroStep);
			fileToLoad++;
			firstUpdate = false;
			// Sets up blinking on the play signal and then hides it; DoTheTiming shows it again
			// later, and only if enableSignal is still set.
			playSignalObject.GetComponent<BlinkingObject> ().BlinkGUITexture (playSignalObject.GetComponent<GUITexture> (), 
				new Color(0.735f, 1f, 0f, 0.5f), false, -1, false, 40);
			playSignalObject.GetComponent<GUITexture> ().enabled = false;
			enableSignal = false;

		}

		// Escape works only while a prompt is up: the story button is showing or the play button
		// is away from its parked x of 10. With the story open it advances the story, with a menu
		// open it closes that menu, and otherwise it opens the quit menu.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (iterateStoryButton.activeSelf || (playButton.transform.position.x != 10)) {
				if (activeMenu == 2) {
					IterateBubbleStory ();
				} else if (menuActive) {
					CloseButtonClicked (activeMenu);
				} else {
					OpenQuitMenu ();
				}
			}
		}

		// The Menu key behaves exactly like Escape.
		if (Input.GetKeyDown (KeyCode.Menu)) {
			if (iterateStoryButton.activeSelf || (playButton.transform.position.x != 10)) {
				if (activeMenu == 2) {
					IterateBubbleStory ();
				} else if (menuActive) {
					CloseButtonClicked (activeMenu);
				} else {
					OpenQuitMenu ();
				}
			}
		}

		if (simulationStarted && time >= 0) {
			// On the first frame of a countdown: shows the countdown, raises the sorcerer,
			// schedules the lightning ticks and hides this step's hint.
			if (triggerSimulationBeginning) {
				countdown.GetComponent<GUIText> ().enabled = true;
				sorcerer.GetComponent<Sorcerer> ().Rise (5f);
				StartCoroutine (TriggerSimulationEvents (numberSimulationEvents, initialTime / numberSimulationEvents));
				triggerSimulationEnding = true;
				triggerSimulationBeginning = false;

				OnSimulationStarted ();
			}
			time -= Time.deltaTime;

			if (time < currentCountdownValue - 1) {
				currentCountdownValue -= 1;
			}
			countdown.GetComponent<GUIText> ().text = currentCountdownValue.ToString ();

			// Colour goes from red at 5 through orange and yellow to green at 0; any other value
			// keeps the last colour.
			switch (currentCountdownValue) {
			case 0:
				countdown.GetComponent<GUIText> ().color = new Color (0, 1, 0.4f);
				break;
			case 1:
				countdown.GetComponent<GUIText> ().color = new Color (0.4f, 1, 0);
				break;
			case 2:
				countdown.GetComponent<GUIText> ().color = new Color (0.8f, 1, 0);
				break;
			case 3:
				countdown.GetComponent<GUIText> ().color = new Color (1, 0.8f, 0);
				break;
			case 4:
				countdown.GetComponent<GUIText> ().color = new Color (1, 0.4f, 0);
				break;
			case 5:
				countdown.GetComponent<GUIText> ().color = new Color (1, 0, 0);
				break;
			}
	
			// At zero the display is pinned to 0 and the counter reset for the next countdown, and
			// then the blocks are frozen.
			if (time <= 0) {
				countdown.GetComponent<GUIText> ().text = 0.ToString ();
				currentCountdownValue = (int)initialTime;
				OnTimerFinished ();
			}
		} else if (simulationStarted && time <= 0) {
			time -= Time.deltaTime;
			if (time <= -2.5f) {
				simulationStarted = false;
				time = initialTime;
				currentIntroStep++;
				OnNewIntroStep ();
				// No data file is loaded when the new step is 5, so fileToLoad keeps its value for
				// the next load.
				if (currentIntroStep != 5) {
					IntroDataHandler.introDataHandler.LoadDataFromFile (fileToLoad, false, currentIntroStep);
					fileToLoad++;
				}
				triggerSimulationBeginning = true;
			} else if (time <= -1f && triggerSimulationEnding) {
				countdown.GetComponent<GUIText> ().enabled = false;
				blockCameraZooming = false;
				triggerSimulationEnding = false;
			}
		}
	}

	/// <summary>
	/// Emits numberEvents ticks, waitingTime apart. Ticks 4 to 8 each draw a bolt from the
	/// sorcerer, so with 10 ticks of 0.5 s, five bolts fall between 2 s and 4 s into the countdown.
	/// </summary>
	private IEnumerator TriggerSimulationEvents (int numberEvents, float waitingTime)
	{
		Lightning sorcererLightning = sorcerer.GetComponent<Lightning> ();
		
		for (int i = 0; i < numberEvents; i++) {

			if (i > 3 && i < 9) {

				if (soundActive) {
					soundLogic.PlayLightningSound ();
				}
				sorcererLightning.DrawRandomBolt (0.05f);
			}
		
			yield return new WaitForSeconds (waitingTime);

		}
	}

	private void DeactivateMenuElements ()
	{
		menuElements.SetActive (false);
		introTextContainer.SetActive (false);
	}

	/// <summary>
	/// Always makes the main menu (0) the active overlay.
	/// </summary>
	private void ActivateMenuElements ()
	{
		activeMenu = 0;
		menuElements.SetActive (true);
		introTextContainer.SetActive (true);
	}

	private void OpenQuitMenu ()
	{

		menuActive = true;
		activeMenu = 1;
		// Pauses the game until CloseButtonClicked(1) or QuitButtonClicked sets timeScale back to
		// 1; coroutines waiting on WaitForSeconds also stall, because it uses scaled time.
		Time.timeScale = 0;
		DeactivateMenuElements ();
		quitMenu.SetActive (true);
	}

	/// <summary>
	/// Freezes each block in activeBuildingBlockList, paints it black and retags it so later steps
	/// find it as a fixed block, then strikes the highest block with lightning.
	/// </summary>
	private void OnTimerFinished ()
	{
		float highestOn = 0;
		Vector3 highestPosition = new Vector3 ();
		foreach (GameObject buildingBlock in activeBuildingBlockList) {
			buildingBlock.GetComponent<Rigidbody2D> ().bodyType = RigidbodyType2D.Static;
			buildingBlock.GetComponentInChildren<SpriteRenderer> ().color = Color.black;
			buildingBlock.tag = "Fixed Building Block";
			// Only blocks above y = 0 can count as highest; if none is, the bolt starts at the
			// origin.
			if (buildingBlock.transform.position.y > highestOn) {
				highestOn = buildingBlock.transform.position.y;
				highestPosition = buildingBlock.transform.position;
			}
		}
		Lightning newLightning = gameObject.GetComponent<Lightning> ();
		newLightning.startPoint = highestPosition;
		// The bolt runs straight up 300 units from the top block.
		newLightning.endPoint = new Vector3 (highestPosition.x, highestPosition.y + 300f, highestPosition.z);
		newLightning.CreateNewBolts ();
		newLightning.DrawRandomBolt (0.095f);
		newLightning.DrawRandomBolt (0.04f);
		newLightning.DrawRandomBolt (0.07f);
		if (soundActive) {
			soundLogic.PlayThunderSound ();
		}
		highestOn = 0;
	}

	/// <summary>
	/// Called only when ZoomInToSize actually shrinks the camera; at step 5 it shows the third
	/// tutorial hint, brings the play button back and shows text 7.
	/// </summary>
	private void OnZoomInFinished ()
	{
		if (currentIntroStep == 5) {
			tutorialContainer.transform.GetChild (2).gameObject.SetActive (true);
			playButton.GetComponent<IntroPlayButton> ().ResetButtonPosition ();
			if (useIntroText) {
				ActivateIntroText (7);
			}
		}
	}

	/// <summary>
	/// Hides the hint that OnBuildFinished showed for the same step: hint 0 and text 5 at step 3,
	/// hint 1 and text 6 at step 4.
	/// </summary>
	private void OnSimulationStarted ()
	{
		if (currentIntroStep == 3) {
			tutorialContainer.transform.GetChild (0).gameObject.SetActive (false);
			if (useIntroText) {
				DeactivateIntroText (5);
			}
		} else if (currentIntroStep == 4) {
			tutorialContainer.transform.GetChild (1).gameObject.SetActive (false);
			if (useIntroText) {
				DeactivateIntroText (6);
			}
		}
	}

	private IEnumerator PlayBubbleSequence (float additionalStop, float stepTime, bool backwards)
	{
		// Hides the story button and the signal so the story cannot be advanced while the bubbles
		// animate.
		iterateStoryButton.SetActive (false);
		playSignalObject.GetComponent<GUITexture> ().enabled = false;
		enableSignal = false;

		// Backward mode closes the story: it hides the picture, pops the bubbles off in reverse
		// order, ends the analytics event and loads scene 0.
		if (backwards) {
			storyBubble.transform.GetChild (0).gameObject.SetActive (false);
			yield return new WaitForSeconds (stepTime);

			for (int i = bubbleList.Count - 1; i >= 0; i--) {
				yield return new WaitForSeconds (stepTime);
				bubbleList [i].SetActive (false);
				if (soundActive) {
					soundLogic.PlayBlopSound ();
				}
			}

			yield return new WaitForSeconds (additionalStop);

			if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics) {
				AnalyticsHandler.analyticsHandler.analyticsService.EndLogEvent ("Playing intro");
			}
			QuitButtonClicked ();

		} else {
			// Forward mode hides all bubbles, then brings them back one at a time, stepTime apart,
			// and finally shows story sprite currentStoryPart (0 on the first run) with text 1.
			yield return new WaitForSeconds (additionalStop);

			foreach (GameObject bubble in bubbleList) {
				bubble.SetActive (false);
			}

			foreach (GameObject bubble in bubbleList) {
				yield return new WaitForSeconds (stepTime);
				bubble.SetActive (true);
				if (soundActive) {
					soundLogic.PlayBlopSound ();
				}
			}
			yield return new WaitForSeconds (stepTime);
			storyBubble.transform.GetChild (0).gameObject.SetActive (true);
			storyBubble.transform.GetChild (0).gameObject.GetComponent<SpriteRenderer> ().sprite = storyTexturesList [currentStoryPart];

			if (soundActive) {
				soundLogic.PlayBlopSound ();
			}

			if (useIntroText) {
				ActivateIntroText (1);
			}

			// Leaves currentStoryPart at 1, the first case IterateBubbleStory handles.
			currentStoryPart++;
			iterateStoryButton.SetActive (true);
			enableSignal = true;
			TimeSignal ();
		}
	}

	/// <summary>
	/// Text numbers are 1-based: number n enables child n - 1 of introTextContainer. The parameter
	/// shadows the story-part field and is not related to it.
	/// </summary>
	public void ActivateIntroText (int currentStoryPart)
	{
		introTextContainer.transform.GetChild (currentStoryPart - 1).gameObject.SetActive (true);
	}

	public void DeactivateIntroText (int currentStoryPart)
	{
		introTextContainer.transform.GetChild (currentStoryPart - 1).gameObject.SetActive (false);
	}

	/// <summary>
	/// Moves the main camera 40 steps of 1 unit and the foreground camera 40 steps of 0.095, a
	/// total of 40 and 3.8 units, upward or, when backwards is set, downward.
	/// </summary>
	public IEnumerator PlayBubbleScrollSequence (float initialStop, float stepTime, bool backwards)
	{
		yield return new WaitForSeconds (initialStop);
		for (int i = 0; i < 40; i++) {
			if(backwards){
				Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y - 1f, Camera.main.transform.position.z);
				foregroundCamera.transform.position = new Vector3(foregroundCamera.transform.position.x, foregroundCamera.transform.position.y - 0.095f, foregroundCamera.transform.position.z);
			} else{
				Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y + 1f, Camera.main.transform.position.z);
				foregroundCamera.transform.position = new Vector3(foregroundCamera.transform.position.x, foregroundCamera.transform.position.y + 0.095f, foregroundCamera.transform.position.z);
			}
			yield return new WaitForSeconds (stepTime);
		}

		// A backward scroll ends by showing the play button. A forward scroll calls
		// MakeNextButtonStep itself, which by then sees the step IntroPlayButton already advanced.
		if (backwards) {
			playButton.GetComponent<IntroPlayButton> ().ResetButtonPosition ();
		} else {
			yield return new WaitForSeconds (0.25f);
			playButton.GetComponent<IntroPlayButton> ().MakeNextButtonStep ();
		}
	}

	public void OnBuildFinished ()
	{
		// Steps 3 and 4 show the matching hint and text, which OnSimulationStarted hides again;
		// step 7 recolours the roofs.
		if (currentIntroStep == 3) {
			tutorialContainer.transform.GetChild (0).gameObject.SetActive (true);
			
			if (useIntroText) {
				ActivateIntroText (5);
			}
		} else if (currentIntroStep == 4) {
			tutorialContainer.transform.GetChild (1).gameObject.SetActive (true);
			if (useIntroText) {
				ActivateIntroText (6);
			}
		} else if (currentIntroStep == 7) {
			GameObject[] fixedBlockList = GameObject.FindGameObjectsWithTag ("Fixed Building Block");
			foreach (GameObject fixedBlock in fixedBlockList) {
				if (fixedBlock.name.Contains ("Roof")) {
					// A red channel of 0 selects roofs still black from OnTimerFinished, so roofs
					// that already have a colour keep it; a height of 35 splits the two shades.
					if (fixedBlock.GetComponent<SpriteRenderer> ().color.r == 0) {
						if (fixedBlock.transform.position.y < 35f) {
							fixedBlock.GetComponent<SpriteRenderer> ().color = new Color (0.6078f, 0.133333f, 0);
						} else {
							fixedBlock.GetComponent<SpriteRenderer> ().color = new Color (0.8824f, 0.2784f, 0);
						}
					}
				}
			}
			
			if (useIntroText) {
				ActivateIntroText (9);
			}
		}
	}

	public void PerformBlockDestructionStep ()
	{
		// Removes fixed blocks by name substring; Destroy takes effect at the end of the frame.
		GameObject[] fixedBlockList = GameObject.FindGameObjectsWithTag ("Fixed Building Block");
		foreach (GameObject fixedBlock in fixedBlockList) {
			if (fixedBlock.name.Contains ("Quadratic") || fixedBlock.name.Contains ("LeftHalfArch") || fixedBlock.name.Contains ("LargePillar")) {
				Destroy (fixedBlock);
			}
		}
	}

	/// <summary>
	/// menuType 1 unpauses and hides the quit menu. menuType 2 closes the story bubble and, the
	/// first time (step 0), moves to step 1, swaps the foreground mask and brings out the play
	/// button. Any other value just hides the quit menu. Every case ends on the main menu with
	/// menuActive cleared.
	/// </summary>
	public void CloseButtonClicked (int menuType)
	{
		switch (menuType) {
		case 1:
			Time.timeScale = 1;
			quitMenu.SetActive (false);
			break;
		case 2:
			storyBubble.SetActive (false);
			iterateStoryButton.SetActive (false);
			playSignalObject.GetComponent<GUITexture> ().enabled = false;
			enableSignal = false;
			if (currentIntroStep == 0) {
				currentIntroStep++;
				foregroundMask.GetComponent<SpriteRenderer> ().sprite = foregroundMaskTexturesList [1];
				playButton.GetComponent<IntroPlayButton> ().ResetButtonPosition ();

			}
			break;
		default:
			quitMenu.SetActive (false);
			break;
		}
		ActivateMenuElements ();
		menuActive = false;
	}

	public void QuitButtonClicked ()
	{
		Time.timeScale = 1;
		SceneManager.LoadScene (0);
	}


	public void IterateBubbleStory ()
	{
		// With intro text on, parts 1 to 3 replace text n with text n + 1 and restart the signal
		// timer; part 4 hides text 12, which the step-10 play button showed.
		if (useIntroText && currentStoryPart == 1) {
			DeactivateIntroText (1);
			ActivateIntroText (2);
			playSignalObject.GetComponent<GUITexture> ().enabled = false;
			enableSignal = true;
			TimeSignal ();
		} else if (useIntroText && currentStoryPart == 2) {
			DeactivateIntroText (2);
			ActivateIntroText (3);
			playSignalObject.GetComponent<GUITexture> ().enabled = false;
			enableSignal = true;
			TimeSignal ();
		} else if (useIntroText && currentStoryPart == 3) {
			DeactivateIntroText (3);
			ActivateIntroText (4);
			playSignalObject.GetComponent<GUITexture> ().enabled = false;
			enableSignal = true;
			TimeSignal ();
		} else if (useIntroText && currentStoryPart == 4) {
			DeactivateIntroText (12);
		}

		// Branches on the part before it changes. Parts 1 and 2 show the next sprite and advance.
		// Part 3 closes the bubble and stays at 3 for ResumeBubbleStory. Part 4 plays the bubbles
		// backwards, which loads scene 0.
		if (currentStoryPart == 3) {
			CloseButtonClicked (activeMenu);
		} else if (currentStoryPart == 4) {
			StartCoroutine (PlayBubbleSequence (0.25f, 0.25f, true));
		} else {

			// storyTexturesList needs at least currentStoryPart + 1 sprites.
			storyBubble.transform.GetChild (0).gameObject.GetComponent<SpriteRenderer> ().sprite = storyTexturesList [currentStoryPart];
			currentStoryPart++;
		}
	}

	/// <summary>
	/// Reopens the story after the play steps: with currentStoryPart at 3, it shows sprite 3 and
	/// moves to 4, so the next IterateBubbleStory plays the ending.
	/// </summary>
	public void ResumeBubbleStory ()
	{
		activeMenu = 2;
		foregroundMask.GetComponent<SpriteRenderer> ().sprite = foregroundMaskTexturesList [0];
		storyBubble.SetActive (true);
		storyBubble.transform.GetChild (0).gameObject.GetComponent<SpriteRenderer> ().sprite = storyTexturesList [currentStoryPart];
		currentStoryPart++;
		iterateStoryButton.SetActive (true);
		enableSignal = true;
		TimeSignal ();
	}

	public void OnNewIntroStep ()
	{
		// Only steps 4 and 5 zoom in, to size 20 and then to 12; other steps do nothing here.
		if (currentIntroStep == 4) {
			StartCoroutine (ZoomInToSize (20f, new Vector3 (-1f, 50f, -10), 0.015f));
		} else if (currentIntroStep == 5) {
			StartCoroutine (ZoomInToSize (12f, new Vector3 (-2f, 49f, -10), 0.015f));
		}
	}

	/// <summary>
	/// Shrinks the orthographic size by 2 per step and moves the camera along a straight line so it
	/// arrives together with the size; from 20 to 12 that is 4 steps with t = 0.25, 0.5, 0.75 and
	/// 1. If the camera is not larger than the target, nothing happens, not even OnZoomInFinished.
	/// </summary>
	public IEnumerator ZoomInToSize (float newCameraSize, Vector3 cameraEndingPosition, float zoomSpeed)
	{
		float oldCameraSize = Camera.main.orthographicSize;
		Vector3 cameraStartingPosition = Camera.main.transform.position;
		
		if (oldCameraSize > newCameraSize) {
			blockInput = true;
			float cameraDistance = oldCameraSize - newCameraSize;
			int numberOfEvents = Mathf.CeilToInt (cameraDistance / 2f);
			for (int i = 0; i < numberOfEvents; i++) {
				Camera.main.orthographicSize -= 2;
				Camera.main.transform.position = Vector3.Lerp (cameraStartingPosition, cameraEndingPosition, (i + 1) * (1f / numberOfEvents));

				// An odd distance overshoots by 1 on the last step; the size is clamped back and
				// the loop ends without the final wait.
				if (Camera.main.orthographicSize < newCameraSize) {
					Camera.main.orthographicSize = newCameraSize;
					break;
				}
				yield return new WaitForSeconds (zoomSpeed);
			}
			OnZoomInFinished ();
			blockInput = false;
		}
	}

	public IEnumerator ZoomOutToSize (float newCameraSize, Vector3 cameraEndingPosition, float zoomSpeed, float initialWaitingTime)
	{
		float oldCameraSize = Camera.main.orthographicSize;
		Vector3 cameraStartingPosition = Camera.main.transform.position;
		
		
		if (oldCameraSize < newCameraSize) {
			blockInput = true;

			// A positive initial wait also hides the third tutorial hint that step 5 showed.
			if (initialWaitingTime > 0) {
				yield return new WaitForSeconds (initialWaitingTime);
				tutorialContainer.transform.GetChild (2).gameObject.SetActive (false);
			}
			float cameraDistance = newCameraSize - oldCameraSize;
			// Grows the size by 2 per step but counts steps as if each were 0.5, so t rises by 4/n
			// and reaches 1 about a quarter of the way through; Vector3.Lerp clamps t. From 12 to
			// 80, n = 136: size reaches 80 and t reaches 1 after 34 steps, and step 35 overshoots
			// to 82, is clamped and breaks.
			int numberOfEvents = Mathf.CeilToInt (cameraDistance / 0.5f);
			for (int i = 0; i < numberOfEvents; i++) {
				Camera.main.orthographicSize += 2;
				Camera.main.transform.position = Vector3.Lerp (cameraStartingPosition, cameraEndingPosition, (i + 1) * (4f / numberOfEvents));

				if (Camera.main.orthographicSize > newCameraSize) {
					Camera.main.orthographicSize = newCameraSize;
					break;
				}
				yield return new WaitForSeconds (zoomSpeed);
			}
			blockInput = false;
		}
	}

	/// <summary>
	/// Schedules the play signal to appear about two seconds later, but only if enableSignal is
	/// still set then; clearing enableSignal in the meantime cancels it.
	/// </summary>
	public void TimeSignal ()
	{
		StartCoroutine (DoTheTiming ());
	}

	/// <summary>
	/// Shared by every running DoTheTiming: a new call resets it to 0, which also restarts the
	/// count for a copy already waiting, and each running copy adds to it.
	/// </summary>
	private float signalTimer;

	private IEnumerator DoTheTiming ()
	{
		signalTimer = 0f;
		// The signal needs 14 ticks of 0.15 s, because 13 ticks only reach 1.95, so it shows after
		// about 2.1 s.
		while (signalTimer < 2f) {
			yield return new WaitForSeconds (0.15f);
			signalTimer += 0.15f;
		}
		if (enableSignal) {
			playSignalObject.GetComponent<GUITexture> ().enabled = true;
		}
	}

	public bool enableSignal = false;
}
