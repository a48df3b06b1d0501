/*
 * When any collider with a Rigidbody2D enters the trigger, this plays the splash sound if sound is
 * on and asks the parent's ReactiveWater to splash at this x, with a strength of vertical velocity
 * × mass / 40.
 */
using UnityEngine;

public class WaterDetector : MonoBehaviour {

	private TimerLogic timerLogic;

	void Start()
	{
		GameObject scriptsGameObject = GameObject.Find("Scripts");
		timerLogic = scriptsGameObject.GetComponent<TimerLogic>();
	}

	void OnTriggerEnter2D(Collider2D collider) {
		if (collider.GetComponent<Rigidbody2D> () != null) {
			if (timerLogic.soundActive) {
				timerLogic.soundLogic.PlaySplashSound ();
			}
			transform.parent.GetComponent<ReactiveWater> ().TriggerSplash (transform.position.x, collider.GetComponent<Rigidbody2D> ().velocity.y * collider.GetComponent<Rigidbody2D> ().mass / 40);
		}
	}
}
