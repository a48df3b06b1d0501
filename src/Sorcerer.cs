using UnityEngine;

public class Sorcerer : MonoBehaviour {
	
	private Animator animator;
	
	void Awake(){
		
		animator = GetComponent<Animator>();
	}
	
	public void Rise (float animationDuration) {
	
		//Adjust animation speed, if the player died way too fast
		
		float speedFactor = 5.0f / animationDuration;
		
		if(speedFactor > 2){
			
			speedFactor = 2.0f;
		}
		
		animator.speed = speedFactor;
	
		animator.SetTrigger("Rise");
	}
}
