/*
 * This photo-menu button is tied to one chapter (linkedChapter) and toggles between loading and
 * unloading that chapter's building and decoration blocks through WorldDataHandler. Two flags hold
 * its state: blocksLoaded decides which way a click goes, and raised records that the button has
 * been shifted up to raisedYPosition. Clicks are ignored while this button's or the master photo
 * button's blockButton is set. SetInactive and SetLocked set that block, and SetUnloaded clears
 * it. Start deactivates the GameObject right after caching its values.
 */
using UnityEngine;

public class SimplePhotoLoadButton : MonoBehaviour {
	
	/* GameObjects and other scripts referenced, set in Start() */
	private TimerLogic timerLogic;
	private ObjectCreationLogic objectCreationLogic;

	/* Logic */
	private bool raised;
	/// <summary>
	/// Set to true as soon as the load coroutine has been started, not when it finishes, and set
	/// back to false after the blocks are destroyed.
	/// </summary>
	private bool blocksLoaded;
	/// <summary>
	/// Both heights come from the parent's y at Start. For example, a parent at y 0.1 gives a
	/// raised height of 0.125. Lowering sets this button's y to that parent value.
	/// </summary>
	private float initialYPosition;
	private float raisedYPosition;
	
	/* GameObjects, set in inspector */
	public MasterPhotoLoadButton masterPhotoLoadButton;
	
	/* Chapter identifier */
	public int linkedChapter;

	/* GUI colors */
	public Color lockedColor;
	/// <summary>
	/// Captured in Start and restored on release, while lockedColor, loadedColor and unloadedColor
	/// are set by SetLocked, SetLoaded and SetUnloaded.
	/// </summary>
	private Color unmarkedColor;
	private Color activeColor;
	public Color loadedColor;
	public Color unloadedColor;

	/* Control variables */
	public bool blockButton;
	
	void Start () {
		// Get gameobjects and other scripts
		GameObject scriptsObject = GameObject.Find ("Scripts");
		timerLogic = scriptsObject.GetComponent<TimerLogic>();
		objectCreationLogic = scriptsObject.GetComponent <ObjectCreationLogic>();
		
		// Store variables
		initialYPosition = transform.parent.transform.position.y;
		raisedYPosition = initialYPosition + 0.025f;
		
		// Store GUI colors
		unmarkedColor = gameObject.GetComponent<GUITexture>().color;
		activeColor = timerLogic.activeButtonColor;
		
		// Set GameObject inactive initially since they are only active in the photo menu - the script still keeps running, since it's saved on an active GameObject
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Spawning and destruction are blocked even while blockButton is set. Only the press tint is
	/// skipped then.
	/// </summary>
	void OnMouseDown () {
		objectCreationLogic.blockSpawning = true;
		objectCreationLogic.blockDestruction = true;
		
		if (!blockButton) {
			gameObject.GetComponent<GUITexture>().color = activeColor;
		}
	}
	
	void OnMouseUp () {
		if (!blockButton) {
			gameObject.GetComponent<GUITexture>().color = unmarkedColor;
		}
	}
	
	/// <summary>
	/// A click on a loaded button unloads it. Passing true forces SetUnloaded into its unload
	/// branch, which it would otherwise skip because blocksLoaded is true.
	/// </summary>
	void OnMouseUpAsButton() {
		if (!blockButton && !masterPhotoLoadButton.blockButton) {
			// Change state
			if (blocksLoaded) {
				SetUnloaded(true);
			}
			else {
				SetLoaded();
			}
			
			// Play sound
			if (timerLogic.soundActive) {
				timerLogic.soundLogic.PlayMenuClickSound();
		    }
		}
	}
	
	/// <summary>
	/// Starts rebuilding the linked chapter's blocks from WorldDataHandler's stored strings. Any
	/// linkedChapter outside 1 to 6 falls back to chapter 1.
	/// </summary>
	void LoadChapterBlocks () {
		WorldDataHandler.worldDataHandler.constructionDelayed = false;
		
		// Achievement
		if (ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[3] == 0) {
			ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[3] = 1; // Even if the log finally is for chapter 1, as only one log should be enough, the bool is updated.
			ConsistentDataHandler.consistentDataHandler.UnlockAchievement(13, false);
		}
		
		switch (linkedChapter) {
		    case 1:
			    // UnloadChapterBlocks destroys whatever these lists hold. Clearing them before the
			    // coroutine starts drops references left from an earlier load.
			    WorldDataHandler.worldDataHandler.chapter1BuildingBlockList.Clear();
			    WorldDataHandler.worldDataHandler.chapter1DecorationBlockList.Clear();
			    StartCoroutine(WorldDataHandler.worldDataHandler.StringToBuildingBlocks(WorldDataHandler.worldDataHandler.chapter1BuildingBlocksString, WorldDataHandler.worldDataHandler.chapter1DecorationBlocksString, 1, true, false));
			    break;
		    case 2:
			    WorldDataHandler.worldDataHandler.chapter2BuildingBlockList.Clear();
			    WorldDataHandler.worldDataHandler.chapter2DecorationBlockList.Clear();
			    StartCoroutine(WorldDataHandler.worldDataHandler.StringToBuildingBlocks(WorldDataHandler.worldDataHandler.chapter2BuildingBlocksString, WorldDataHandler.worldDataHandler.chapter2DecorationBlocksString, 2, true, false));
			    break;
			case 3:
			    WorldDataHandler.worldDataHandler.chapter3BuildingBlockList.Clear();
			    WorldDataHandler.worldDataHandler.chapter3DecorationBlockList.Clear();
			    StartCoroutine(WorldDataHandler.worldDataHandler.StringToBuildingBlocks(WorldDataHandler.worldDataHandler.chapter3BuildingBlocksString, WorldDataHandler.worldDataHandler.chapter3DecorationBlocksString, 3, true, false));
		        break;
		    case 4:
			    WorldDataHandler.worldDataHandler.chapter4BuildingBlockList.Clear();
			    WorldDataHandler.worldDataHandler.chapter4DecorationBlockList.Clear();
			    StartCoroutine(WorldDataHandler.worldDataHandler.StringToBuildingBlocks(WorldDataHandler.worldDataHandler.chapter4BuildingBlocksString, WorldDataHandler.worldDataHandler.chapter4DecorationBlocksString, 4, true, false));
			    break;
		    case 5:
			    WorldDataHandler.worldDataHandler.chapter5BuildingBlockList.Clear();
			    WorldDataHandler.worldDataHandler.chapter5DecorationBlockList.Clear();
			    StartCoroutine(WorldDataHandler.worldDataHandler.StringToBuildingBlocks(WorldDataHandler.worldDataHandler.chapter5BuildingBlocksString, WorldDataHandler.worldDataHandler.chapter5DecorationBlocksString, 5, true, false));
			    break;
		    case 6:
			    WorldDataHandler.worldDataHandler.chapter6BuildingBlockList.Clear();
			    WorldDataHandler.worldDataHandler.chapter6DecorationBlockList.Clear();
			    StartCoroutine(WorldDataHandler.worldDataHandler.StringToBuildingBlocks(WorldDataHandler.worldDataHandler.chapter6BuildingBlocksString, WorldDataHandler.worldDataHandler.chapter6DecorationBlocksString, 6, true, false));
			    break;
		    default:
			    WorldDataHandler.worldDataHandler.chapter1BuildingBlockList.Clear();
			    WorldDataHandler.worldDataHandler.chapter1DecorationBlockList.Clear();
			    StartCoroutine(WorldDataHandler.worldDataHandler.StringToBuildingBlocks(WorldDataHandler.worldDataHandler.chapter1BuildingBlocksString, WorldDataHandler.worldDataHandler.chapter1DecorationBlocksString, 1, true, false));
			    break;
		}
		
		// Set right after the coroutine starts, so an immediate second click already takes the
		// unload path.
		blocksLoaded = true;
	}
	
	/// <summary>
	/// Destroys every GameObject in the chapter's building and decoration lists, with the same
	/// fallback to chapter 1 for unknown chapters. The lists themselves are emptied only by the
	/// next LoadChapterBlocks.
	/// </summary>
	void UnloadChapterBlocks () {
		switch (linkedChapter) {
		    case 1:
			    foreach (GameObject buildingBlock in WorldDataHandler.worldDataHandler.chapter1BuildingBlockList) {
				    Destroy (buildingBlock);
			    }
			    foreach (GameObject buildingBlock in WorldDataHandler.worldDataHandler.chapter1DecorationBlockList) {
				    Destroy (buildingBlock);
			    }
			    break;
		    case 2:
			    foreach (GameObject buildingBlock in WorldDataHandler.worldDataHandler.chapter2BuildingBlockList) {
				    Destroy (buildingBlock);
			    }
			    foreach (GameObject buildingBlock in WorldDataHandler.worldDataHandler.chapter2DecorationBlockList) {
				    Destroy (buildingBlock);
			    }
			    break;
		    case 3:
			    foreach (GameObject buildingBlock in WorldDataHandler.worldDataHandler.chapter3BuildingBlockList) {
				    Destroy (buildingBlock);
			    }
			    foreach (GameObject buildingBlock in WorldDataHandler.worldDataHandler.chapter3DecorationBlockList) {
				    Destroy (buildingBlock);
			    }
			    break;
		    case 4:
			    foreach (GameObject buildingBlock in WorldDataHandler.worldDataHandler.chapter4BuildingBlockList) {
				    Destroy (buildingBlock);
			    }
			    foreach (GameObject buildingBlock in WorldDataHandler.worldDataHandler.chapter4DecorationBlockList) {
				    Destroy (buildingBlock);
			    }
			    break;
		    case 5:
			    foreach (GameObject buildingBlock in WorldDataHandler.worldDataHandler.chapter5BuildingBlockList) {
				    Destroy (buildingBlock);
			    }
			    foreach (GameObject buildingBlock in WorldDataHandler.worldDataHandler.chapter5DecorationBlockList) {
				    Destroy (buildingBlock);
			    }
			    break;
		    case 6:
			    foreach (GameObject buildingBlock in WorldDataHandler.worldDataHandler.chapter6BuildingBlockList) {
				    Destroy (buildingBlock);
			    }
			    foreach (GameObject buildingBlock in WorldDataHandler.worldDataHandler.chapter6DecorationBlockList) {
				    Destroy (buildingBlock);
			    }
			    break;
		    default:
			    foreach (GameObject buildingBlock in WorldDataHandler.worldDataHandler.chapter1BuildingBlockList) {
				    Destroy (buildingBlock);
			    }
			    foreach (GameObject buildingBlock in WorldDataHandler.worldDataHandler.chapter1DecorationBlockList) {
				    Destroy (buildingBlock);
			    }
			    break;
		}
		
		blocksLoaded = false;
	}
	
	/// <summary>
	/// Raises and locks the button without loading anything. Because raised is set, a later
	/// SetUnloaded moves it back down.
	/// </summary>
	public void SetInactive () {
		Vector3 tempPosition = transform.position;
		tempPosition.y = raisedYPosition;
		transform.position = tempPosition;
		
		SetLocked();
		
		raised = true;
	}
	
	/// <summary>
	/// The lock stays until SetUnloaded clears blockButton.
	/// </summary>
	public void SetLocked () {
		gameObject.GetComponent<GUITexture>().color = lockedColor;
		blockButton = true;
	}
	
	/// <summary>
	/// Loads the blocks, raises the button and tints it with loadedColor. An analytics event is
	/// logged only if the handler exists and Flurry is enabled.
	/// </summary>
	public void SetLoaded () {
		LoadChapterBlocks();
		
		Vector3 tempPosition = transform.position;
		tempPosition.y = raisedYPosition;
		transform.position = tempPosition;
		
		gameObject.GetComponent<GUITexture>().color = loadedColor;
		
		raised = true;
		
		// Report to Flurry
	    if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics) {
		    AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Chapter loaded in photo mode");
	    }
	}
	
	/// <summary>
	/// With clearBlocks false, a loaded button keeps its blocks, position and color, and only the
	/// lock is lifted. With blocksLoaded false (for example after SetInactive), or with clearBlocks
	/// true, the button is lowered if it was raised, any loaded blocks are destroyed and the button
	/// is tinted with unloadedColor.
	/// </summary>
	public void SetUnloaded (bool clearBlocks) {
		if (!blocksLoaded || clearBlocks) {
			if (raised) {
				Vector3 tempPosition = transform.position;
		        tempPosition.y = initialYPosition;
		        transform.position = tempPosition;
			}
			
			if (blocksLoaded) {
				UnloadChapterBlocks();
			}
			
			gameObject.GetComponent<GUITexture>().color = unloadedColor;
		}
		// The lock is lifted in every case, even when the state branch above was skipped.
		blockButton = false;
	}
}
