/*
 * Drives a scripted tutorial from taps on this object's collider. Each completed tap runs one step
 * of a coroutine that reads the shared step counter on the TimerLogic of the "Scripts" object,
 * then moves the pointer object firstTutorialObject and spawns a block through ObjectCreationLogic
 * at positions fixed for that step. A press sets the blockSpawning and blockDestruction flags, and
 * a release starts the coroutine unless one is still running, which blockTouch tracks. The
 * coroutine clears blockSpawningIndefinitely, does the step's work, sets the flag again, waits,
 * increments currentTutorialStep and, when the new value closes a stage, calls
 * ActivateNewTutorialStep.
 */
using UnityEngine;
using System.Collections;

public class TutorialTouch : MonoBehaviour {

	/// <summary>
	/// Cached once in Start and dereferenced by every handler and every tutorial step, so the
	/// lookup must succeed before the first tap.
	/// </summary>
	private GameObject scriptsGameObject;
	#pragma warning disable 0649 //Disabled outherwise no alternative to define size of array in inspector
	/// <summary>
	/// The coroutine writes and destroys slots 0 and 1, so an inspector value must keep at least
	/// two elements. Slot 0 is filled at step 19 and destroyed at step 25, then reused at step 56
	/// and destroyed at step 60. Slot 1 is filled at step 21 and destroyed at step 27.
	/// </summary>
	public GameObject[] blocksToDelete = new GameObject[2];
	#pragma warning restore 0649
	/// <summary>
	/// Set as the coroutine's first statement and cleared only as its last, after the counter
	/// increment and any ActivateNewTutorialStep call. Taps released during the 0.3 second waits
	/// are therefore dropped, not queued.
	/// </summary>
	private bool blockTouch = false;					// Used to show that MakeTutorialStep() coroutine is currently running, because if region touched once with delay between MakeTutorialStep() activation, there can be unwished lags due high time between currentTutorialStep++
	
	
	// Method called on first frame
	private void Start () {
		// GameObject.Find only returns an active object with this exact name. If none exists this
		// stays null, and every later GetComponent call on it throws.
		scriptsGameObject = GameObject.Find("Scripts");
	}
	
	
	// Method called when mouse button is pressed
	private void OnMouseDown () {
		// Block other touch actions
		scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawning = true;
		// Both flags are raised on every press, even when the release is later ignored because
		// blockTouch is set. Nothing in this class lowers them again.
		scriptsGameObject.GetComponent<ObjectCreationLogic>().blockDestruction = true;
	}

	// Method called when mouse button is released
	private void OnMouseUpAsButton () {
		// Unity calls OnMouseUpAsButton only when the release happens over the same collider that
		// received the press. Dragging off the region therefore advances nothing.
		if (!blockTouch) {
			StartCoroutine(MakeTutorialStep());
		}
		

	}

	/// <summary>
	/// Branches are tested in order and the first match wins, so each "&lt;=" test covers every
	/// value above the previous test. For example, steps 23, 24, 26, 28 and 29 fall into the 30 to
	/// 37 branch and match no case there. Such steps still re-set the flag, wait and advance the
	/// counter. A step above 91 matches no branch: it leaves blockSpawningIndefinitely false and
	/// only increments.
	/// </summary>
	private IEnumerator MakeTutorialStep() {
		// Must be set before the first yield; otherwise a second release during the wait would
		// start a parallel run on the same step value.
		blockTouch = true;

		// Allow block spawning in theory
		scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = false;

		// Tutorial step 1 to 10
		if (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep <= 10) {
			// Even steps spawn at x -1.35 and park the pointer at x -1.96, odd steps the reverse.
			// The pointer therefore always marks the column the next tap will fill: step 2 spawns
			// at -1.35 and points at -1.96, and step 3 spawns at -2.1 and points at -1.16.
			if (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep % 2 == 0) {
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3(-1.96f, 16f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3(-1.35f, 16.3f, 0f), false);
			}
			else
			{
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3(-1.16f, 16f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3(-2.1f, 16.3f, 0f), false);
			}


			// Re-raised right after the step's own SpawnBlock call, so the brief false window
			// covers only this scripted spawn.
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;

			yield return new WaitForSeconds(0.3f);		// Wait until block has fallen down, because with high level of touch repitition tutorial gameobject position changes parallel to this falling, so block can land above the field, as the next position for tutorial gameobject already has been calculated
		}

		// High build up
		else if (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep <= 22) {
			// Steps 11 and 12 reach this switch with no matching case. They only re-raise the flag
			// and wait a single frame.
			switch (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep) {
			// The stack alternates between block columns x -0.85 and -2.54 and climbs about 0.55
			// per step, from y 10.41 at step 13 to 15.32 at step 22. Each pointer position sits
			// beside the column the following step fills: step 13 points at x -2.35, and step 14
			// spawns at x -2.54.
			case 13:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-2.35f, 10.69f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-0.85f, 10.41f, 0f), false);
				break;	
			case 14:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-0.7f, 11.24f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.54f, 10.98f, 0f), false);
				break;
			case 15:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-2.35f, 11.77f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-0.85f, 11.52f, 0f), false);
				break;
			case 16:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-0.7f, 12.32f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.54f, 12.07f, 0f), false);			
				break;
			case 17:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-2.35f, 12.86f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-0.85f, 12.59f, 0f), false);
				break;
			case 18:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-0.7f, 13.4f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.54f, 13.15f, 0f), false);
				break;
			case 19:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-2.35f, 13.95f, -3f);
				// The return value of SpawnBlock is kept so that step 25 can remove exactly this
				// block from the stack.
				blocksToDelete[0] = scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-0.85f, 13.68f, 0f), false);
				break;
			case 20:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-0.7f, 14.49f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.54f, 14.24f, 0f), false);
				break;
			case 21:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-2.35f, 15.06f, -3f);
				// Kept for step 27, which destroys it as the second removal.
				blocksToDelete[1] = scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-0.85f, 14.76f, 0f), false);
				break;
			case 22:
				// The stack's final block moves no pointer, so the pointer stays where step 21
				// left it.
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.54f, 15.32f, 0f), false);
				break;

			}

			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
		
			// This branch yields only one frame, unlike the 0.3 second waits of the side-by-side
			// phases, so the counter advances almost immediately.
			yield return 0;
		}

		// Tutorial step 25
		else if(scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 25) {
			// The sound plays only when TimerLogic reports sound enabled; the block is destroyed
			// either way.
			if(scriptsGameObject.GetComponent<TimerLogic>().soundActive) {
				scriptsGameObject.GetComponent<TimerLogic>().soundLogic.PlayBlockDestructionSound();
			}

			Destroy(blocksToDelete[0]);
			// The slot is cleared after Destroy so that slot 0 can be assigned again by step 56.
			blocksToDelete[0] = null;

			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
			yield return 0;
		}

		// Tutorial step 27
		else if(scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 27) {
			if(scriptsGameObject.GetComponent<TimerLogic>().soundActive) {
				scriptsGameObject.GetComponent<TimerLogic>().soundLogic.PlayBlockDestructionSound();
			}

			Destroy(blocksToDelete[1]);
			blocksToDelete[1] = null;

			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
			yield return 0;
		}

		// Tutorial step 30 to 37
		else if (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep <= 37) {
			switch (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep) {
			case 30:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-0.32f, 14.48f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-0.42f, 13.68f, 0f), false);
				break;
			case 31:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (0.532f, 13.939f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-0.42f, 14.77f, 0f), false);
				break;
			case 32:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-2.81f, 17.7f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (0.42f, 14.22f, 0f), false);
				// The tutorial text is hidden at step 32, replaced and shown again at step 35, and
				// hidden once more at step 37.
				scriptsGameObject.GetComponent<TimerLogic>().tutorialText.SetActive(false);
				break;
			case 33:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-1.14f, 17.7f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.97f, 18f, 0f), false);
				break;
			case 34:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-3.65f, 17.7f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-1.27f, 18f, 0f), false);
				break;
			case 35:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-1.97f, 17.7f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-3.81f, 18f, 0f), false);
				scriptsGameObject.GetComponent<TimerLogic>().tutorialText.GetComponent<UnityEngine.UI.Text>().text = "green items provide\nbonus blocks...";
				scriptsGameObject.GetComponent<TimerLogic>().tutorialText.SetActive(true);
				// thirdTutorialObject is only switched on here; this class never switches it off.
				scriptsGameObject.GetComponent<TimerLogic>().thirdTutorialObject.SetActive(true);
				break;
			case 36:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-2.81f, 17.7f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.12f, 18f, 0f), false);
				break;
			case 37:
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.97f, 18f, 0f), false);
				scriptsGameObject.GetComponent<TimerLogic>().tutorialText.SetActive(false);
				break;
			}
			
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
			
			yield return new WaitForSeconds(0.3f);
		}

		// Tutorial step 40 to 43
		else if (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep <= 43) {
			switch (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep) {
			case 40:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-0.7f, 18.72f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.54f, 19.02f, 0f), false);
				break;
			case 41:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (1.01f, 18.72f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-0.85f, 19.02f, 0f), false);
				break;
			case 42:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (1.01f, 23.6f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (0.85f, 19.02f, 0f), false);	
				// fourthTutorialObject is activated together with the pointer's move up to y 23.6,
				// the height used by the next steps.
				scriptsGameObject.GetComponent<TimerLogic>().fourthTutorialObject.SetActive(true);
				break;
			case 43:
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (0.85f, 23.9f, 0f), false);
				// Only the text content changes here; whether tutorialText is visible is left as
				// it stands.
				scriptsGameObject.GetComponent<TimerLogic>().tutorialText.GetComponent<UnityEngine.UI.Text>().text = "Egbert needs blue items for\nhis lightning magic...";
				break;
			}
			
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
			
			yield return new WaitForSeconds(0.3f);
		}

		// Tutorial step 46
		else if(scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 46) {
			scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-1.35f, 23.9f, 0f), false);
			
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
			
			yield return new WaitForSeconds(0.3f);
		}

		// Tutorial step 47 to 51
		else if (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep <= 51) {
			// The parity here is the reverse of the first branch: odd steps spawn at x -1.35 and
			// point at -1.96. Step 47 therefore behaves like step 2 of the opening phase.
			if (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep % 2 != 0) {
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3(-1.96f, 23.6f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3(-1.35f, 23.9f, 0f), false);
			}
			else
			{
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3(-1.16f, 23.6f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3(-2.1f, 23.9f, 0f), false);
			}

			
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
			
			yield return new WaitForSeconds(0.3f);		// Wait until block has fallen down, because with high level of touch repitition tutorial gameobject position changes parallel to this falling, so block can land above the field, as the next position for tutorial gameobject already has been calculated
		}

		// Hight build up
		else if (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep <= 57) {
			switch (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep) {
			case 54:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-2.35f, 20.985f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-0.85f, 20.73f, 0f), false);
				break;	
			case 55:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-0.7f, 21.53f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.54f, 21.27f, 0f), false);
				break;
			case 56:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-2.35f, 22.08f, -3f);
				// Slot 0 is reused here after its first block was destroyed at step 25, and it is
				// destroyed again at step 60.
				blocksToDelete[0] = scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-0.85f, 21.81f, 0f), false);
				break;
			case 57:
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.54f, 22.35f, 0f), false);
				break;
			}
			
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
			
			yield return 0;
		}

		// Tutorial step 60
		else if(scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 60) {
			if(scriptsGameObject.GetComponent<TimerLogic>().soundActive) {
				scriptsGameObject.GetComponent<TimerLogic>().soundLogic.PlayBlockDestructionSound();
			}

			// The block removed is the one stored at step 56.
			Destroy(blocksToDelete[0]);
			blocksToDelete[0] = null;
			
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
			yield return 0;
		}

		// Tutorial step 63
		else if (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 63) {
			scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.1f, 23.7f, 0f), false);
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
			yield return 0;
		}

		// Tutorial step 64 to 80
		else if (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep <= 80) {
			switch (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep) {
			case 66:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-0.26f, 21.52f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (0.42f, 21.81f, 0f), false);
				break;
			case 67:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (0.5f, 23f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-0.42f, 21.81f, 0f), false);
				break;
			case 68:
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (0.42f, 23.3f, 0f), false);
				break;
			case 69:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-1.96f, 33f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (0.42f, 23.3f, 0f), false);
				// The move is started on this component with StartCoroutine, so it stops if this
				// object is disabled or destroyed. Camera.main's current z keeps the camera's
				// depth while x and y move to (-2.05, 30.75).
				StartCoroutine(scriptsGameObject.GetComponent<TimerLogic>().MoveToPosition(new Vector3(-2.05f, 30.75f, Camera.main.transform.position.z), 0.015f, false));
				break;
			case 70:
				// Steps 70 and 71 spawn into the same spot without moving the pointer, which stays
				// where step 69 placed it.
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.1f, 33.3f, 0f), false);
				break;
			case 71:
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.1f, 33.3f, 0f), false);
				break;
			case 72:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-2.81f, 33f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.1f, 33.3f, 0f), false);
				break;
			case 73:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-1.14f, 33f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.97f, 33.3f, 0f), false);
				break;
			case 74:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-3.65f, 33f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-1.27f, 33.3f, 0f), false);
				break;
			case 75:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-1.96f, 33f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-3.81f, 33.3f, 0f), false);
				break;
			case 76:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-0.26f, 33f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.1f, 33.3f, 0f), false);
				break;
			case 77:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-2.81f, 33f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-0.42f, 33.3f, 0f), false);
				break;
			case 78:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-1.14f, 33f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.97f, 33.3f, 0f), false);
				break;
			case 79:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (-1.96f, 33f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-1.27f, 33.3f, 0f), false);
				break;
			case 80:
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (-2.1f, 33.3f, 0f), false);
				break;
				
			}
			
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
			
			yield return new WaitForSeconds(0.3f);
		}

		// Tutorial step 83
		else if (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 83) {
			scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (0.42f, 24.3f, 0f), false);
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
			yield return 0;
		}

		// Tutorial step 86
		else if (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 86) {
			scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (3.811f, 31.095f, 0f), false);
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
			yield return 0;
		}

		// Tutorial step 87 to 91
		else if (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep <= 91) {
			switch (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep) {	
			case 89:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (4.364f, 35f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (3.39f, 35.3f, 0f), false);
				break;
			case 90:
				scriptsGameObject.GetComponent<TimerLogic>().firstTutorialObject.transform.position = new Vector3 (0.986f, 21.52f, -3f);
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (4.24f, 35.3f, 0f), false);
				// As at step 69, the camera is moved with its depth kept, here to (0.5, 24.35).
				StartCoroutine(scriptsGameObject.GetComponent<TimerLogic>().MoveToPosition(new Vector3(0.5f, 24.35f, Camera.main.transform.position.z), 0.015f, false));
				break;
			case 91:
				scriptsGameObject.GetComponent<ObjectCreationLogic>().SpawnBlock(new Vector3 (0.85f, 21.81f, 0f), false);
				break;
				
			}
			
			scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
			
			yield return 0;
		}



		// The increment runs after the branch's yield, so the branch choice always used the
		// pre-increment value. Steps that only wait still advance the counter.
		scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep++;

		// Activate new tutorial step only between levels
		if (scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 11 || scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 23 || scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 26 || scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 28 || scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 38 || scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 44 || scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 52 || scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 58 || scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 61 || scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 64 || scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 81 || scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 84 || scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 87 || scriptsGameObject.GetComponent<TimerLogic>().currentTutorialStep == 92) {
			scriptsGameObject.GetComponent<TimerLogic>().ActivateNewTutorialStep();
		}
		
		// Cleared last, so the next release can only start once the counter and any stage change
		// are already in place.
		blockTouch = false;
	}
}
