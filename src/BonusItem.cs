/*
 * Scoring pickup that lights up while any active building block overlaps it and pays out its
 * points when asked to settle. Trigger enter and exit keep triggerCounter equal to the number of
 * qualifying blocks recorded in colliderList. When the count leaves or returns to zero, they
 * switch the sprite colors and the optional animator. CheckForBlockDeletions counts out destroyed
 * blocks still held in colliderList, CheckForBonusItemDestruction reads the count, and
 * TimerLogic's bonusItemList is updated whenever the item destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusItem : MonoBehaviour {
	
	private List<Collider2D> colliderList = new List<Collider2D>();
	private TimerLogic timerLogic;
	private int triggerCounter = 0;
	private bool itemDestructionCheck = false;
	private bool checkInitialCollisions = true;
	private Animator animator;
	private Vector3 initialScale;
	private Quaternion initialRotation;
	/// <summary>
	/// Time of Start, which opens a 0.25 second window in which overlapping placements remove the
	/// item.
	/// </summary>
	private float startingTime;
	
	public int bonusType = 1;
	public int bonusPoints = 100;
	public Color activeColor;
	public Color inactiveColor;
	public bool useItemOutline;
	public bool animate;
	/// <summary>
	/// Set by the first of two overlapping bonus items that removes itself, so that the other one
	/// stays.
	/// </summary>
	public bool beingDestroyed;
	
	public GameObject crystalParticlePrefab;
	private GameObject crystalParticles;

	void Start () {
		
		startingTime = Time.time;
		
		GameObject scripts = GameObject.Find("Scripts");
		timerLogic = scripts.GetComponent<TimerLogic>();
		
		gameObject.GetComponent<SpriteRenderer>().color = inactiveColor;
		transform.GetChild(0).GetComponent<SpriteRenderer>().color = inactiveColor;
		
		SetAlpha(timerLogic.alphaValue);
		
		if(timerLogic.hideLevelSpecificObjects){
			
			SpriteRenderer[] childSpriteRenderers = transform.GetComponentsInChildren<SpriteRenderer>();
			
			foreach(SpriteRenderer childSpriteRenderer in childSpriteRenderers){
				
				childSpriteRenderer.enabled = false;
			}
		}
		
		// Scale and rotation are forced here, so the initialScale and initialRotation captured
		// below are always 0.3, 0.3, 1 and no rotation.
		transform.localScale = new Vector3(0.3f, 0.3f, 1.0f);
		transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
		
		if(animate){
			
			initialScale = transform.localScale;
			initialRotation = transform.localRotation;
			
			animator = gameObject.GetComponent<Animator>();
		}
	}
	
	void OnDestroy(){
		
		Destroy(crystalParticles);
	}
	
	private void OnTriggerEnter2D(Collider2D other) {
		
		// For 0.25 seconds after Start, any overlap except wind, decoration blocks and active
		// blocks removes this item. When two bonus items overlap, the one that handles the event
		// first sees the other's flag still false, so it marks itself and goes; the second then
		// sees true and survives. The first event after the window switches this check off for
		// good.
		if(checkInitialCollisions){
			
			if(Time.time < startingTime + 0.25f){
				
				if(!other.name.Contains("Wind") && !other.tag.Contains("Decoration Block") && !other.tag.Equals("Active Building Block")){
					
					if(other.tag.Equals("Bonus Item")){
						
						BonusItem otherBonusItem = other.transform.GetComponent<BonusItem>();
						
						if(!otherBonusItem.beingDestroyed){
							
							beingDestroyed = true;
							
							timerLogic.bonusItemList.Remove(gameObject);
							// Destroy takes effect at the end of the frame, so the activation
							// check below still runs for this event.
							Destroy(gameObject);
						}
					} else {
					
						timerLogic.bonusItemList.Remove(gameObject);
						Destroy(gameObject);
					}
				}
			} else {
				
				checkInitialCollisions = false;
			}
		}
		
		if(!itemDestructionCheck){
			
			if(other.tag.Equals("Active Building Block")){
				
				// Blocks that are already being destroyed are not counted, so a vanishing block
				// cannot light the item.
				if(!timerLogic.ignoreTriggerEvents && !other.gameObject.GetComponent<BasicBuildingBlock>().ongoingDestruction){
				
					colliderList.Add(other);
				
					// Only the step from zero to one changes appearance; later blocks just raise
					// the count.
					if(triggerCounter == 0){
						
						// Resets to the scale and rotation captured in Start and stops the
						// animator; all three exist only when animate is true.
						if(animate){
							transform.localScale = initialScale;
							transform.localRotation = initialRotation;
							
							animator.enabled = false;
						}
						
						gameObject.GetComponent<SpriteRenderer>().color = activeColor;
						transform.GetChild(0).GetComponent<SpriteRenderer>().color = activeColor;
					
						// Assigning activeColor replaced the alpha, so the shared alpha from
						// TimerLogic is applied again.
						SetAlpha(timerLogic.alphaValue);
					}
				
					triggerCounter++;
				}
			}
		}
	}
	
	private void OnTriggerExit2D(Collider2D other) {
		
		if(!itemDestructionCheck){
			
			if(other.tag.Equals("Active Building Block")){
				
				// Only blocks recorded on enter are counted out, so exits of blocks that enter
				// skipped (ignored events or blocks being destroyed) leave the count alone.
				if(colliderList.Contains(other)){
				
					if (other != null){	
					
						colliderList.Remove(other);
					}
					
					triggerCounter--;
			
					if(triggerCounter == 0){
						
						if(animate){
							animator.enabled = true;
							// Once no block overlaps, this re-enables the animator and plays layer
							// 0 again from normalized time 0.
							animator.Play(string.Empty, 0, 0.0f);
						}
						
						gameObject.GetComponent<SpriteRenderer>().color = inactiveColor;
						transform.GetChild(0).GetComponent<SpriteRenderer>().color = inactiveColor;
					
						SetAlpha(timerLogic.alphaValue);
					}
				}
			}
		}
	}
	
	public void CheckForBlockDeletions(){
		
		List<Collider2D> removedColliders = new List<Collider2D>();
		
		// Entries that compare equal to null are blocks destroyed while overlapping. Each is
		// counted out like an exit and collected, then removed in the second loop so the list is
		// not changed while it is indexed.
		for(int i = 0; i < colliderList.Count; i++){
		
			if(colliderList[i] == null){
				
				removedColliders.Add(colliderList[i]);
				
				//Count me out
				triggerCounter--;
			
				if(triggerCounter == 0){
					
					if(animate){
						animator.enabled = true;
						animator.Play(string.Empty, 0, 0.0f);
					}
					
					gameObject.GetComponent<SpriteRenderer>().color = inactiveColor;
					transform.GetChild(0).GetComponent<SpriteRenderer>().color = inactiveColor;
				
					SetAlpha(timerLogic.alphaValue);
				}
			}
		}
		
		for(int j = 0; j < removedColliders.Count; j++){
			
			colliderList.Remove(removedColliders[j]);
		}
	}
	
	/// <summary>
	/// Returns bonusPoints and destroys the item when at least one block overlaps it, otherwise 0.
	/// For example, with bonusPoints 100 and two blocks inside it returns 100 once, not once per
	/// block.
	/// </summary>
	public int CheckForBonusItemDestruction(){
		
		itemDestructionCheck = true;
		
		int returnPoints = 0;
		
		if(triggerCounter > 0){
			
			returnPoints += bonusPoints;
			
			timerLogic.bonusItemList.Remove(gameObject);
			Destroy(gameObject);
		}
		
		itemDestructionCheck = false;
		
		return returnPoints;
	}
	
	/// <summary>
	/// Changes only alpha. The outline child is touched only when useItemOutline is set, even
	/// though color changes elsewhere always recolor it.
	/// </summary>
	public void SetAlpha(float alphaValue){
		
		SpriteRenderer bonusItemSpriteRenderer = GetComponent<SpriteRenderer>();
		
		Color color;
		
		color = bonusItemSpriteRenderer.color;
		
		color.a = alphaValue;
		
		bonusItemSpriteRenderer.color = color;
		
		if(useItemOutline){
			
			SpriteRenderer bonusItemOutlineSpriteRenderer = transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
			
			color = bonusItemOutlineSpriteRenderer.color;
			
			color.a = alphaValue;
			
			bonusItemOutlineSpriteRenderer.color = color;
		}
	}
	
	public void StartCollectionAnimation(){
		
		if(crystalParticlePrefab != null){
			
			// The particles are kept so that OnDestroy removes them along with the item. The
			// system is turned -90 degrees about x, and its z scale copies the item's y scale.
			crystalParticles = Instantiate(crystalParticlePrefab, transform.position, Quaternion.Euler(-90.0f, 0.0f, 0.0f));
		
			crystalParticles.transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.y);
		}
	}
	
	public bool IsActivated(){
		
		if(triggerCounter > 0){
			
			return true;
		} else {
			
			return false;
		}
	}
	
	/// <summary>
	/// Steps alpha down by 0.1 ten times, starting from 1.0 and waiting speed seconds after each
	/// step, so the fade takes about ten times speed. Repeated float subtraction can leave a tiny
	/// nonzero alpha, so the final call sets exactly 0.
	/// </summary>
	public IEnumerator FadeOut(float speed){
		
		float alpha = 1.0f;
		
		for(int i = 0; i < 10; i++){
			
			alpha -= 0.1f;
			SetAlpha(alpha);
			
			yield return new WaitForSeconds(speed);
		}
		
		SetAlpha(0.0f);
	}
}
