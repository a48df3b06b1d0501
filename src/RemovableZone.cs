/*
 * Marks a zone the player can tap to open an in-game menu about it. From Start until it is
 * destroyed, its sprites stay in TimerLogic's fading lists and its object in WorldDataHandler's
 * ghostObjectList. OnMouseDown highlights the outline and stores the press position and old color.
 * OnMouseUp restores the color and, if the pointer moved no further than scrollingThreshold,
 * treats the press as a tap. RemoveOutline hides the outline child and turns off both mouse
 * handlers.
 */
using System.Collections.Generic;
using UnityEngine;

public class RemovableZone : MonoBehaviour {

	private TimerLogic timerLogic;
	private ObjectCreationLogic objectCreationLogic;
	private InGameMenuLogic inGameMenuLogic;
	
	private SpriteRenderer zone;
	private SpriteRenderer outline;
	
	private Color unmarkedColor;
	
	private Color activeColor;
	
	private bool outlined = true;
	
	private Vector3 startPosition = new Vector3();
	
	public int objectType = 2;

	void Start () {
	
		GameObject scripts = GameObject.Find("Scripts");
		timerLogic = scripts.GetComponent<TimerLogic>();
		objectCreationLogic = scripts.GetComponent<ObjectCreationLogic>();
		inGameMenuLogic = scripts.GetComponent<InGameMenuLogic>();
				
		zone = transform.GetComponent<SpriteRenderer>();
		outline = transform.GetChild(0).GetComponent<SpriteRenderer>();
		
		if(timerLogic.hideLevelSpecificObjects){
			
			zone.enabled = false;
			outline.enabled = false;
		}
		
		// Multiplies every channel, alpha included, so an alpha of 0.4 becomes 0.8.
		activeColor = timerLogic.activeButtonColor * 2.0f;
		
		Color tmp = timerLogic.GetActiveUpperBorderColor(1);
		// The zone is half as opaque as the outline.
		tmp.a = timerLogic.alphaValue / 2.0f;
		
		zone.color = tmp;
		
		tmp = outline.color;
		tmp.a = timerLogic.alphaValue;
		
		outline.color = tmp;
		
		timerLogic.removableZoneFadingList.Add(zone);
		timerLogic.outlineFadingList.Add(outline);
		
		WorldDataHandler.worldDataHandler.ghostObjectList.Add(gameObject);
	}
	
	void OnDestroy(){
		
		timerLogic.removableZoneFadingList.Remove(zone);
		timerLogic.outlineFadingList.Remove(outline);
		
		WorldDataHandler.worldDataHandler.ghostObjectList.Remove(gameObject);
	}
	
	void OnMouseDown(){
		
		if(outlined){
			
			if(!objectCreationLogic.activeGUI){
				
				startPosition = Input.mousePosition;
			
				unmarkedColor = outline.color;
				
				if(!objectCreationLogic.blockDestruction && !objectCreationLogic.blockSpawningIndefinitely && !objectCreationLogic.photoModeActive && !objectCreationLogic.pinchZooming){
					
					if(timerLogic.colorPickerActive){
						
						// While the color picker is open, the press only sets a flag, and the
						// release consumes that flag instead of opening the menu.
						objectCreationLogic.colorPickerOpenedRecently = true;
					} else {
						
						objectCreationLogic.blockSpawning = true;
					
						outline.color = activeColor;
					}
				}
			}
		}
	}
	
	void OnMouseUp(){
		
		if(outlined){
			
			if(!objectCreationLogic.activeGUI){
				
				Vector3 endPosition = Input.mousePosition;
				
				outline.color = unmarkedColor;
				
				// Any larger movement counts as a drag, so the menu does not open.
				if(Vector3.Distance(startPosition, endPosition) <= objectCreationLogic.scrollingThreshold && !objectCreationLogic.blockDestruction && !objectCreationLogic.blockSpawningIndefinitely && !objectCreationLogic.photoModeActive && !objectCreationLogic.pinchZooming){
	
					if(objectCreationLogic.colorPickerOpenedRecently){
						
						objectCreationLogic.colorPickerOpenedRecently = false;
					} else {
				
						// These are recorded before the menu opens so that TimerLogic knows which
						// object it applies to.
						timerLogic.lastOutlinedObjectType = objectType;
						
						timerLogic.lastOutlinedObject = gameObject;
					
						inGameMenuLogic.ToggleInGameMenu(26);
					}
				}
			}
		}
	}
	
	public void RemoveOutline(){
		
		if(outlined){
			
			transform.GetChild(0).gameObject.SetActive(false);
			
			outlined = false;
		}
	}
}
