using UnityEngine;
using System.Collections.Generic;
using GameIDs;

/// <summary>
/// Block that removes itself once it sinks below minimalHeight and hands its use back to the
/// matching menu button.
/// </summary>
public class LimitedBuildingBlock : MonoBehaviour {

    private GameObject scriptsGameObject;
    private AdvancedBuildingBlockButton matchingButton;
    private TimerLogic timerLogic;

    public float minimalHeight;
    public string matchingButtonName;
	
	void Start()
	{
        scriptsGameObject = GameObject.Find("Scripts");
        // The button is looked up by name, so matchingButtonName must equal a scene object that
        // carries an AdvancedBuildingBlockButton.
        matchingButton = GameObject.Find(matchingButtonName).GetComponent<AdvancedBuildingBlockButton>();
        timerLogic = scriptsGameObject.GetComponent<TimerLogic>();
	}
	
	void Update()
	{
        // To avoid interfering with the initial block spawning in the tutorial, I disable this behaviour initially
        if(gameObject.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Dynamic)
        {
            Vector3 blockPosition = transform.position;
            // The block counts as too low once its centre minus 40% of its sprite height drops
            // under minimalHeight; with a height of 2 the test is y - 0.8 < minimalHeight.
            if (blockPosition.y - gameObject.GetComponentInChildren<SpriteRenderer>().bounds.size.y/2.5f < minimalHeight)
            {
                timerLogic.minimalHeightBorder.GetComponent<BlinkingObject>().BlinkSprite(timerLogic.minimalHeightBorder.GetComponent<SpriteRenderer>(), Color.red, true, 3, false, 20);
                //The first border part starting from the left is branched off of the main border, so it has to get a seperate blinking command
                timerLogic.minimalHeightBorder.transform.GetChild(0).GetComponent<BlinkingObject>().BlinkSprite(timerLogic.minimalHeightBorder.transform.GetChild(0).GetComponent<SpriteRenderer>(), Color.red, true, 3, false, 20);
                if (timerLogic.soundActive)
                    timerLogic.soundLogic.PlayBlockDestructionSound();
                DeleteBlock();
            }
        }
        
	}

    /// <summary>
    /// Gives the block back to its button, lets TimerLogic react, and drops the block from the
    /// active list before destroying it.
    /// </summary>
    public void DeleteBlock()
    {
        UpdateMatchingButton();
        scriptsGameObject.GetComponent<TimerLogic>().CheckForBlockDeletions();
        // Removing the block from the active list is necessary, as the block won't be removed immediatly after destruction
        scriptsGameObject.GetComponent<TimerLogic>().activeBuildingBlockList.Remove(gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// Refunds one use to a limited button; unlimited buttons keep no count, so nothing changes for
    /// them.
    /// </summary>
    public void UpdateMatchingButton()
    {
        if (!matchingButton.unlimitedUse)
        {
            matchingButton.limitReached = false;
            matchingButton.blocksLeft++;
            scriptsGameObject.GetComponent<ObjectCreationLogic>().SetButtonText(matchingButton);
        }
    }
}
