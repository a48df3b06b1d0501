/*
 * Tracks how many active building blocks overlap the border and shows it in the border's colors,
 * the play button, and the first two stages of world 1. Trigger enter adds the block to
 * colliderList and raises triggerCounter. Exit lowers it, as does CheckForBlockDeletions for
 * blocks destroyed while inside, and both restore the idle look when the count reaches zero. With
 * highlightOnActivation, the border sprite, its child 0 and the text under child 2 turn
 * green-yellow while occupied. When empty they return to cyan, or the text takes the border text
 * color in game mode 2. ResetTrigger zeroes the count and list without touching colors.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageBorder : MonoBehaviour {
	
	private List<Collider2D> colliderList = new List<Collider2D>();
	
	private TimerLogic timerLogic;
	
	private bool useTutorial;
	
	private GameObject playButton;
	
	public bool highlightOnActivation;
	
	public int triggerCounter = 0;
	
	void Start () {
		
		GameObject scripts = GameObject.Find("Scripts");
		
		playButton = GameObject.Find("Play Button");
		
		timerLogic = scripts.GetComponent<TimerLogic>();
	}
	
	private void OnTriggerEnter2D(Collider2D other) {
		
		if(!timerLogic.ignoreTriggerEvents){
				
			if(other.tag.Equals("Active Building Block")){
				
				colliderList.Add(other);
				
				triggerCounter++;
				
				// The count is at least 1 here after the increment. In world 1 stages 1 and 2,
				// each entering block restarts the play button blink, and in stage 1 it also stops
				// the initial border highlighting.
				if(triggerCounter > 0 && WorldDataHandler.worldDataHandler.currentWorld == 1 && WorldDataHandler.worldDataHandler.currentStage <= 2){
					
					if(WorldDataHandler.worldDataHandler.currentStage == 1){
					
						timerLogic.StopInitialStageBorderHighlighting();
					}
					
					playButton.transform.GetChild(0).GetComponent<BlinkingObject>().BlinkGUITexture(playButton.transform.GetChild(0).GetComponent<GUITexture>(), new Color(0.8f, 1.0f, 0.0f, 0.4f), false, -1, false, 40);
				}	
			
				if(triggerCounter > 0 && highlightOnActivation){
				
					playButton.GetComponent<GUITexture>().color = new Color(0.735f, 1.0f, 0.0f, 1.0f);
				
					GetComponent<SpriteRenderer>().color = new Color(0.735f, 1.0f, 0.0f, GetComponent<SpriteRenderer>().color.a);
					// The child's tint is the border color scaled by 0.25 and the text's by 0.9,
					// each keeping its current alpha.
					transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.18375f, 0.25f, 0.0f, transform.GetChild(0).GetComponent<SpriteRenderer>().color.a);
					transform.GetChild(2).GetChild(0).GetComponent<Text>().color = new Color(0.6615f, 0.9f, 0.0f, transform.GetChild(2).GetChild(0).GetComponent<Text>().color.a);
				}
			}
		}
	}
	
	private void OnTriggerExit2D(Collider2D other) {
		
		// Exit does not check ignoreTriggerEvents. Only blocks recorded on enter are counted out,
		// so exits of unrecorded blocks change nothing.
		if(colliderList.Contains(other)){
				
			if (other != null){	
					
				colliderList.Remove(other);
			}
			
		
			triggerCounter--;
			
			// Restores the idle look: a grey play button, a cyan border, and a child tinted at
			// 0.25 of that cyan.
			if(triggerCounter <= 0 && highlightOnActivation){
				
				playButton.GetComponent<GUITexture>().color = new Color(0.375f, 0.375f, 0.375f, 1.0f);
			
				GetComponent<SpriteRenderer>().color = new Color(0.0f, 1.0f, 1.0f, GetComponent<SpriteRenderer>().color.a);
				transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.0f, 0.25f, 0.25f, transform.GetChild(0).GetComponent<SpriteRenderer>().color.a);
				
				if(ConsistentDataHandler.consistentDataHandler.gameMode == 2){
					
					Color borderOutlineColor = timerLogic.GetActiveBorderTextColor();
					transform.GetChild(2).GetChild(0).GetComponent<Text>().color = new Color(borderOutlineColor.r, borderOutlineColor.g, borderOutlineColor.b, transform.GetChild(2).GetChild(0).GetComponent<Text>().color.a);
				} else {
					
					transform.GetChild(2).GetChild(0).GetComponent<Text>().color = new Color(0.0f, 0.9f, 0.9f, transform.GetChild(2).GetChild(0).GetComponent<Text>().color.a);
				}
			}
			
			// Once the border is empty in world 1 stages 1 and 2, this stops the play button
			// blink, and in stage 1 it restarts the initial highlighting.
			if(triggerCounter <= 0 && WorldDataHandler.worldDataHandler.currentWorld == 1 && WorldDataHandler.worldDataHandler.currentStage <= 2){
					
				if(WorldDataHandler.worldDataHandler.currentStage == 1){
				
					timerLogic.InitialStageBorderHighlighting();
				}
					
				playButton.transform.GetChild(0).GetComponent<BlinkingObject>().StopBlinking();
			}
		}
	}
	
	public void CheckForBlockDeletions(){
		
		List<Collider2D> removedColliders = new List<Collider2D>();
		
		for(int i = 0; i < colliderList.Count; i++){
		
			// Destroyed blocks compare equal to null. Each is counted out with the same color and
			// world 1 handling as an exit, then removed after the loop so indexing stays valid.
			if(colliderList[i] == null){
				
				removedColliders.Add(colliderList[i]);
				
				//Count me out
				triggerCounter--;
				
				if(triggerCounter <= 0 && highlightOnActivation){
				
					playButton.GetComponent<GUITexture>().color = new Color(0.375f, 0.375f, 0.375f, 1.0f);
					
					GetComponent<SpriteRenderer>().color = new Color(0.0f, 1.0f, 1.0f, GetComponent<SpriteRenderer>().color.a);
					transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.0f, 0.25f, 0.25f, transform.GetChild(0).GetComponent<SpriteRenderer>().color.a);
					
					if(ConsistentDataHandler.consistentDataHandler.gameMode == 2){
					
						Color borderOutlineColor = timerLogic.GetActiveBorderTextColor();
						transform.GetChild(2).GetChild(0).GetComponent<Text>().color = new Color(borderOutlineColor.r, borderOutlineColor.g, borderOutlineColor.b, transform.GetChild(2).GetChild(0).GetComponent<Text>().color.a);
					} else {
						
						transform.GetChild(2).GetChild(0).GetComponent<Text>().color = new Color(0.0f, 0.9f, 0.9f, transform.GetChild(2).GetChild(0).GetComponent<Text>().color.a);
					}
				}
				
				if(triggerCounter <= 0 && WorldDataHandler.worldDataHandler.currentWorld == 1 && WorldDataHandler.worldDataHandler.currentStage <= 2){
					
					if(WorldDataHandler.worldDataHandler.currentStage == 1){
					
						timerLogic.InitialStageBorderHighlighting();
					}
					
					playButton.transform.GetChild(0).GetComponent<BlinkingObject>().StopBlinking();
				}
			}
		}
		
		for(int j = 0; j < removedColliders.Count; j++){
			
			colliderList.Remove(removedColliders[j]);
		}
	}
	
	public void ResetTrigger (){
		
		// Clears the list and count without restoring colors or stopping the play button blink.
		colliderList.Clear();
		
		triggerCounter = 0;
	}
	
	public void ActivateTutorial(){
		
		useTutorial = true;
	}
	
	public void DeactivateTutorial(){
		
		useTutorial = false;
	}
}
