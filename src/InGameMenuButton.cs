/*
 * Opens the in-game main menu. Pressing tints the button with TimerLogic's activeButtonColor and
 * releasing restores the color read in Start. A completed click calls ToggleInGameMenu with
 * MAIN_MENU and plays the click sound when sound is on.
 */
using UnityEngine;
using GameIDs;

public class InGameMenuButton : MonoBehaviour {

    private TimerLogic timerLogic;
    private InGameMenuLogic inGameMenuLogic;
    private Color unmarkedColor;
    private Color activeColor;
	
	void Start()
	{
        GameObject scriptsGameObject = GameObject.Find("Scripts");
        timerLogic = scriptsGameObject.GetComponent<TimerLogic>();
        inGameMenuLogic = scriptsGameObject.GetComponent<InGameMenuLogic>();
        unmarkedColor = gameObject.GetComponent<GUITexture>().color;
        activeColor = scriptsGameObject.GetComponent<TimerLogic>().activeButtonColor;
	}

    void OnMouseDown()
    {
        gameObject.GetComponent<GUITexture>().color = activeColor;
    }

    void OnMouseUp()
    {
        gameObject.GetComponent<GUITexture>().color = unmarkedColor;
    }

    void OnMouseUpAsButton()
    {
        // The same call is used whether the menu is currently open or closed.
        inGameMenuLogic.ToggleInGameMenu((int)InGameMenuIDs.MAIN_MENU);
        if (timerLogic.soundActive)
            timerLogic.soundLogic.PlayMenuClickSound();
    }
}
