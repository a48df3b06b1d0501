/*
 * Each physics step caps the rigidbody's speed at maxVelocity while keeping its direction.
 */
using UnityEngine;

public class ShootingStar : MonoBehaviour {
	
	private Rigidbody2D body;
	
	public float maxVelocity = 80.0f;

	// Use this for initialization
	void Start () {
	
		body = transform.GetComponent<Rigidbody2D>();
	}
	
	void FixedUpdate(){
		
		body.velocity = Vector2.ClampMagnitude(body.velocity, maxVelocity);
	}
}
