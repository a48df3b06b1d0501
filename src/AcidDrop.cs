/*
 * Acid drop that registers itself in a list on the "Scripts" object, caps its physics speed each
 * fixed step, and on trigger contact destroys a building block or switches itself off.
 */
using System.Collections.Generic;
using UnityEngine;

public class AcidDrop : MonoBehaviour
{
    private TimerLogic timerLogic;
    private ObjectCreationLogic objectCreationLogic;
    private Rigidbody2D body;
    
    private float maxVelocity = 50;

    // Start is called before the first frame update
    void Start()
    {
        GameObject scripts = GameObject.Find("Scripts");
        timerLogic = scripts.GetComponent<TimerLogic>();
        objectCreationLogic = scripts.GetComponent<ObjectCreationLogic>();
        objectCreationLogic.acidDropList.Add(gameObject);
        body = transform.GetComponent<Rigidbody2D>();
    }

    void FixedUpdate() 
    { 
        // Clamping keeps the direction and only shortens the vector: (60, 80), with length 100,
        // becomes (30, 40).
        body.velocity = Vector2.ClampMagnitude(body.velocity, maxVelocity); 
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag.Equals("Active Building Block"))
        {
            // Blocks whose name contains "Limited" survive, but the drop is spent either way.
            if (!other.gameObject.name.Contains("Limited"))
            {
                timerLogic.activeBuildingBlockList.Remove(other.gameObject);
                Destroy(other.gameObject);
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else if (!other.gameObject.tag.Contains("Decoration Block") &&
                 !other.gameObject.name.Contains("Acid") &&
                 !other.gameObject.name.Contains("Item") &&
                 !other.gameObject.name.Contains("Border"))
        {
            gameObject.SetActive(false);
        }
    }

}
