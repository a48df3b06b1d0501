/*
 * While useWindArea is on, every physics step pushes each collider inside the trigger, with the
 * horizontal force scaled by the collider's height. Trigger enter and exit keep the list up to
 * date.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindArea : MonoBehaviour {

	public bool useWindArea = false;
	private List<Collider2D> affectedObjects = new List<Collider2D>();
	public Vector2 windForce = new Vector2(0.25f, 0f);

	void FixedUpdate ()
	{
		if (useWindArea) {
			
			for (int i = 0; i < affectedObjects.Count; i++) {
				// Destroyed or retagged entries are dropped, and the i-- makes sure the entry that
				// shifts into slot i is not skipped.
				if (affectedObjects [i] == null || !affectedObjects [i].tag.Equals ("Active Building Block")) {
					affectedObjects.RemoveAt (i);
					i--;
				} else {
					Rigidbody2D rigid2D = affectedObjects [i].attachedRigidbody;

					// With windForce.x 0.25 and a collider 4 units tall, the horizontal force is
					// 1.
					rigid2D.AddForce (new Vector2 (windForce.x * affectedObjects [i].bounds.size.y, windForce.y));
				}
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		affectedObjects.Add(other);
	}

	void OnTriggerExit2D(Collider2D other)
	{
		affectedObjects.Remove(other);
	}

	public void SetAlpha(float alphaValue)
	{
		// Values above 0.5 are ignored and leave the sprite's alpha unchanged.
		if (alphaValue <= 0.5f) {
			SpriteRenderer targetRenderer = GetComponentInChildren<SpriteRenderer>();

			Color displayColor = targetRenderer.color;
			displayColor.a = alphaValue;
			targetRenderer.color = displayColor;
		}
	}
}
