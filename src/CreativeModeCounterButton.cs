/*
 * A button that steps TimerLogic's creativeModeCounterTime down through 5 to 0 and wraps back to 5
 * on each completed click. Each step shows that number's texture and tint on child 1. Pressing
 * tints the button with TimerLogic's activeButtonColor and releasing restores the color read in
 * Start. While the tutorial is on, child 0 blinks until the first click, and ActivateButton and
 * DeactivateButton show or hide the whole object, restarting or stopping that blink.
 */
using UnityEngine;
using GameIDs;

public class CreativeModeCounterButton : MonoBehaviour {

    private TimerLogic timerLogic;
    private ObjectCreationLogic objectCreationLogic;
    private Color unmarkedColor;
    private Color activeColor;
    private GUIText counterText;

    public bool tutorialActive;
	
	void Start()
	{
        GameObject scriptsGameObject = GameObject.Find("Scripts");
        timerLogic = scriptsGameObject.GetComponent<TimerLogic>();
        objectCreationLogic = scriptsGameObject.GetComponent<ObjectCreationLogic>();
        // The inspector color is captured here and restored by OnMouseUp after each press.
        unmarkedColor = gameObject.GetComponent<GUITexture>().color;
        activeColor = scriptsGameObject.GetComponent<TimerLogic>().activeButtonColor;
	}

    void OnMouseDown()
    {
        // Pressing raises the shared spawning and destruction flags, the same as the other menu
        // buttons.
        objectCreationLogic.blockSpawning = true;
        // Used to keep track of the should-be-avoided case of destroying outlines by touching a GUI button several times
        objectCreationLogic.blockDestruction = true;
        gameObject.GetComponent<GUITexture>().color = activeColor;
    }

    void OnMouseUp()
    {
        gameObject.GetComponent<GUITexture>().color = unmarkedColor;
    }

    void OnMouseUpAsButton()
    {
        // For example, 0 becomes -1 and wraps to 5, so the cycle is 5, 4, 3, 2, 1, 0, 5. A value
        // above 5 only counts down, and the switch leaves the texture unchanged until it reaches
        // 5.
        timerLogic.creativeModeCounterTime--;
        if (timerLogic.creativeModeCounterTime < 0)
            timerLogic.creativeModeCounterTime = 5;
        ChangeButtonCounterNumber(timerLogic.creativeModeCounterTime);
        if (tutorialActive)
        {
            // The first click ends the tutorial blink; later clicks skip this.
            transform.GetChild(0).GetComponent<BlinkingObject>().StopBlinking();
            tutorialActive = false;
        }
        if (timerLogic.soundActive)
            timerLogic.soundLogic.PlayMenuClickSound();
    }

    private void ChangeButtonCounterNumber(int number)
    {
        Texture buttonTexture;
        // Each case loads its number texture by resource name. The tint moves from green at 0
        // toward red at 5.
        switch (number)
        {
            case 0:
                buttonTexture = (Texture)Resources.Load("CreativeModeCounterNumber0");
                transform.GetChild(1).GetComponent<GUITexture>().texture = buttonTexture;
                transform.GetChild(1).GetComponent<GUITexture>().color = new Color(0f, 0.5f, 0.2f);
                break;
            case 1:
                buttonTexture = (Texture)Resources.Load("CreativeModeCounterNumber1");
                transform.GetChild(1).GetComponent<GUITexture>().texture = buttonTexture;
                transform.GetChild(1).GetComponent<GUITexture>().color = new Color(0.2f, 0.5f, 0f);
                break;
            case 2:
                buttonTexture = (Texture)Resources.Load("CreativeModeCounterNumber2");
                transform.GetChild(1).GetComponent<GUITexture>().texture = buttonTexture;
                transform.GetChild(1).GetComponent<GUITexture>().color = new Color(0.4f, 0.5f, 0f);
                break;
            case 3:
                buttonTexture = (Texture)Resources.Load("CreativeModeCounterNumber3");
                transform.GetChild(1).GetComponent<GUITexture>().texture = buttonTexture;
                transform.GetChild(1).GetComponent<GUITexture>().color = new Color(0.5f, 0.4f, 0f);
                break;
            case 4:
                buttonTexture = (Texture)Resources.Load("CreativeModeCounterNumber4");
                transform.GetChild(1).GetComponent<GUITexture>().texture = buttonTexture;
                transform.GetChild(1).GetComponent<GUITexture>().color = new Color(0.5f, 0.2f, 0f);
                break;
            case 5:
                buttonTexture = (Texture)Resources.Load("CreativeModeCounterNumber5");
                transform.GetChild(1).GetComponent<GUITexture>().texture = buttonTexture;
                transform.GetChild(1).GetComponent<GUITexture>().color = new Color(0.5f, 0f, 0f);
                break;
            // Any number outside 0 to 5 changes nothing.
            default:
                break;
        }
    }

    public void ActivateTutorial()
    {
        tutorialActive = true;
    }

    // This method is invoked during loading
    public void ActivateButton()
    {
        // This acts only when the button is hidden, so the blink isn't restarted on a button that
        // is already showing.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            if (tutorialActive)
                // In case the tutorial was re-aktivated, the textures are highlighted again upon loading the saved stage data
                // Since the tutorial is always considered part of level one, all textures are considered to need highlighting
                transform.GetChild(0).GetComponent<BlinkingObject>().BlinkGUITexture(transform.GetChild(0).GetComponent<GUITexture>(), new Color(0.5f, 1f, 0f, 0.5f), false, -1, false, 40);
        }
    }

    public void DeactivateButton()
    {
        // The tutorial blink is stopped when the button is hidden, and ActivateButton starts it
        // again when the button reappears.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
            if (tutorialActive)
                transform.GetChild(0).GetComponent<BlinkingObject>().StopBlinking();
        }
            
    }

}
