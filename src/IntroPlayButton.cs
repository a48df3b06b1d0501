/*
 * Acts as the intro's play button and turns each click into the next intro step on IntroLogic. It
 * tints while pressed, parks itself out of view at (10, 0, 0) whenever it is unavailable, and
 * returns to its scene position through ResetButtonPosition. MakeNextButtonStep branches on
 * currentIntroStep to scroll or zoom the camera, load the next data file or swap texts. Its
 * fallback case frees the active blocks and starts the countdown that IntroLogic runs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class IntroPlayButton : MonoBehaviour
{
	private GameObject scriptsGameObject;
	private Color unmarkedColor;
	private Vector3 initialPosition = new Vector3 ();
	/// <summary>
	/// The same list instance is handed to IntroLogic, so clearing it here also clears IntroLogic's
	/// activeBuildingBlockList.
	/// </summary>
	private List<GameObject> buildingBlockList = new List<GameObject> ();

	public float initialTime = 5f;
	public float stageSteppingHeight = 5f;

	public Color activeColor;

	public IntroLogic introLogic;

	public bool tutorialLock;

    // Use this for initialization
    void Start()
    {
		unmarkedColor = gameObject.GetComponent<GUITexture>().color;
		initialPosition = transform.position;
		// GUITexture positions are viewport coordinates, so x = 10 is off screen; IntroLogic's
		// Escape handling treats this x as hidden.
		transform.position = new Vector3 (10f, 0f, 0f);
    }

    void OnMouseDown()
    {
        gameObject.GetComponent<GUITexture>().color = activeColor;
    }

    void OnMouseUp()
    {
        gameObject.GetComponent<GUITexture>().color = unmarkedColor;
    }

    void OnMouseUpAsButton()
    {
		// Clicks do nothing during a countdown or while a camera coroutine holds blockInput.
		if (!introLogic.simulationStarted && !introLogic.blockInput) {
			if (introLogic.soundActive) {
				introLogic.soundLogic.PlayMenuClickSound ();
			}
			MakeNextButtonStep ();
		}
	}

	public void ResetButtonPosition ()
	{
		// From step 1 on, showing the button also starts the delayed play signal.
		if (introLogic.currentIntroStep > 0) {
			introLogic.enableSignal = true;
			introLogic.TimeSignal ();
		}
		transform.position = initialPosition;
	}

	public void MakeNextButtonStep ()
	{
		// Uses the same guard as a click, because PlayBubbleScrollSequence also calls this
		// directly.
		if (!introLogic.simulationStarted && !introLogic.blockInput) {
			transform.position = new Vector3 (10f, 0f, 0f);
			introLogic.playSignalObject.GetComponent<GUITexture> ().enabled = false;
			introLogic.enableSignal = false;

			if (introLogic.currentIntroStep == 1) {

				// Step 1 scrolls up and moves to step 2; the end of the scroll calls back here to
				// run the step-2 branch.
				StartCoroutine (introLogic.PlayBubbleScrollSequence (0f, 0.015f, false));
				introLogic.currentIntroStep++;
				introLogic.OnNewIntroStep ();
				if (introLogic.useIntroText) {
					introLogic.DeactivateIntroText (4);
				}
			} else if (introLogic.currentIntroStep == 2) {
				IntroDataHandler.introDataHandler.LoadDataFromFile (introLogic.fileToLoad, false, introLogic.currentIntroStep);
				introLogic.fileToLoad++;
				// Jumps by two, to step 4, whose OnNewIntroStep zooms in to size 20.
				introLogic.currentIntroStep += 2;
				introLogic.OnNewIntroStep ();
				
			} else if (introLogic.currentIntroStep == 5) {

				introLogic.PerformBlockDestructionStep ();

				ResetButtonPosition ();

				if (introLogic.useIntroText) {
					introLogic.DeactivateIntroText (7);
					introLogic.ActivateIntroText (8);
				}
				introLogic.currentIntroStep += 1;
				introLogic.OnNewIntroStep ();
			} else if (introLogic.currentIntroStep == 6) {
				// Waits 2.5 s, hides the step-5 hint and zooms out to size 80.
				StartCoroutine (introLogic.ZoomOutToSize (80f, new Vector3 (-2f, 37f, -10), 0.015f, 2.5f));
				
				if (introLogic.useIntroText) {
					introLogic.DeactivateIntroText (8);
				}
				
				IntroDataHandler.introDataHandler.LoadDataFromFile (introLogic.fileToLoad, false, introLogic.currentIntroStep);
				introLogic.fileToLoad++;
				
				introLogic.currentIntroStep += 1;
				introLogic.OnNewIntroStep ();
				
			} else if (introLogic.currentIntroStep == 7) {
				// Steps 7 and 8 load their files with the second argument true, unlike the other
				// loads.
				IntroDataHandler.introDataHandler.LoadDataFromFile (introLogic.fileToLoad, true, introLogic.currentIntroStep);
				introLogic.fileToLoad++;
				
				if (introLogic.useIntroText) {
					introLogic.DeactivateIntroText (9);
					introLogic.ActivateIntroText (10);
				}

				introLogic.currentIntroStep += 1;
				introLogic.OnNewIntroStep ();
				
			} else if (introLogic.currentIntroStep == 8) {
				IntroDataHandler.introDataHandler.LoadDataFromFile (introLogic.fileToLoad, true, introLogic.currentIntroStep);
				introLogic.fileToLoad++;
				
				if (introLogic.useIntroText) {
					introLogic.DeactivateIntroText (10);
					introLogic.ActivateIntroText (11);
				}
				
				introLogic.currentIntroStep += 1;
				introLogic.OnNewIntroStep ();
			} else if (introLogic.currentIntroStep == 9) {
				// Scrolls back down; the end of the scroll shows the button again for step 10.
				StartCoroutine (introLogic.PlayBubbleScrollSequence (0f, 0.015f, true));
				introLogic.currentIntroStep++;
				introLogic.OnNewIntroStep ();
				if (introLogic.useIntroText) {
					introLogic.DeactivateIntroText (11);
				}
			} else if (introLogic.currentIntroStep == 10) {

				// Step 10 reopens the story bubble, and its next advance ends the intro.
				introLogic.ResumeBubbleStory ();
				if (introLogic.useIntroText) {
					introLogic.ActivateIntroText (12);
				}

			} else {
				// Any other step starts a countdown: zoom out to 40, gather every Active Building
				// Block and hand the list to IntroLogic, which freezes them when time runs out.
				StartCoroutine (introLogic.ZoomOutToSize (40f, new Vector3 (-2f, 46f, -10), 0.015f, 0));
				
				buildingBlockList.Clear ();
				buildingBlockList.AddRange (GameObject.FindGameObjectsWithTag ("Active Building Block"));
				introLogic.activeBuildingBlockList = buildingBlockList;

				foreach (GameObject block in buildingBlockList) {
					// Blocks whose names contain Fixed or Stable keep their body settings; all
					// others become dynamic with their constraints cleared.
					if (!block.name.Contains ("Fixed") && !block.name.Contains ("Stable")) {
						block.GetComponent<Rigidbody2D> ().bodyType = RigidbodyType2D.Static;
						block.GetComponent<Rigidbody2D> ().constraints = RigidbodyConstraints2D.None;
						block.GetComponent<Rigidbody2D> ().bodyType = RigidbodyType2D.Dynamic;
					}
				}
				// Zooming stays blocked until IntroLogic's wind-down allows it again, one second
				// after zero.
				introLogic.blockCameraZooming = true;
				introLogic.simulationStarted = true;
			}
		}
	}
}
