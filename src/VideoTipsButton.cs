/*
 * Drives the video tips button and picks which tip video it offers. Start caches the timer,
 * spawning and menu components from the object named "Scripts". Pressing the button pauses
 * spawning and destruction and tints it, and releasing it restores the tint. A full click stops
 * any tutorial blink, toggles in-game menu 11 and may play a click sound. HandleButton hides the
 * button and, only in world 1 stages 1 to 7, picks a video by stage and game mode, optionally
 * opens the blinking video overlay, then shows the button again.
 */
using UnityEngine;

public class VideoTipsButton : MonoBehaviour
{
    /// <summary>
    /// These are filled only in Start, so the mouse handlers and HandleButton depend on a
    /// GameObject named "Scripts" carrying all three components.
    /// </summary>
    private TimerLogic timerLogic;
    private ObjectCreationLogic objectCreationLogic;
    private InGameMenuLogic inGameMenuLogic;
    /// <summary>
    /// unmarkedColor is the GUITexture tint at Start, so OnMouseUp returns the button to its scene
    /// look rather than to a fixed colour.
    /// </summary>
    private Color unmarkedColor, activeColor;

    /// <summary>
    /// While true, ActivateButton makes child 0 blink, and a click or DeactivateButton stops that
    /// blink.
    /// </summary>
    public bool tutorialActive;

    // Start is called before the first frame update
    void Start()
    {
        GameObject scripts = GameObject.Find("Scripts");
        timerLogic = scripts.GetComponent<TimerLogic>();
        objectCreationLogic = scripts.GetComponent<ObjectCreationLogic>();
        inGameMenuLogic = scripts.GetComponent<InGameMenuLogic>();

        unmarkedColor = gameObject.GetComponent<GUITexture>().color;
        // The pressed tint comes from TimerLogic.activeButtonColor, so this button uses the same
        // pressed colour as TimerLogic's.
        activeColor = scripts.GetComponent<TimerLogic>().activeButtonColor;
    }

    /// <summary>
    /// Both flags are set on press, before any release, so they are set even when the pointer is
    /// released off the button.
    /// </summary>
    void OnMouseDown()
    {
        objectCreationLogic.blockSpawning = true;
        objectCreationLogic.blockDestruction = true;
        gameObject.GetComponent<GUITexture>().color = activeColor;
    }

    void OnMouseUp()
    {
        gameObject.GetComponent<GUITexture>().color = unmarkedColor;
    }

    /// <summary>
    /// Unity calls this only when the release happens over the same collider that was pressed. The
    /// blink is stopped before the flag is cleared, so a later DeactivateButton does not call
    /// StopBlinking again.
    /// </summary>
    void OnMouseUpAsButton()
    {
        if (tutorialActive)
        {
            transform.GetChild(0).GetComponent<BlinkingObject>().StopBlinking();
            tutorialActive = false;
        }
        inGameMenuLogic.ToggleInGameMenu(11);
        
        // The click sound plays only while TimerLogic reports sound as active.
        if (timerLogic.soundActive)
        {
            timerLogic.soundLogic.PlayMenuClickSound();
        }
    }

    /// <summary>
    /// The object is enabled first because the blink runs on its child 0. That child's GUITexture
    /// is made to blink in half-transparent green (0.5, 1, 0, 0.5).
    /// </summary>
    public void ActivateButton()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        if (tutorialActive)
        {
            transform.GetChild(0).GetComponent<BlinkingObject>().BlinkGUITexture(transform.GetChild(0).GetComponent<GUITexture>(), new Color(0.5f, 1f, 0f, 0.5f), false, -1, false, 40);
        }
    }

    public void DeactivateButton()
    {
        // Nothing happens when the button is already hidden. Otherwise any tutorial blink is
        // stopped before the object is disabled.
        if (gameObject.activeSelf)
        {
            if (tutorialActive)
            {
                transform.GetChild(0).GetComponent<BlinkingObject>().StopBlinking();
            }
            gameObject.SetActive(false);
        }
    }

    public void HandleButton(bool useOverlay)
    {
        // Hiding first means that outside world 1, or on a stage with no case, the button simply
        // stays hidden.
        DeactivateButton();

        if (WorldDataHandler.worldDataHandler.currentWorld == 1)
        {
            int currentStageHelper = WorldDataHandler.worldDataHandler.currentStage;

            // The flag is cleared before every case, so the ActivateButton call that ends each
            // case never starts the child blink.
            tutorialActive = false;
            switch (currentStageHelper)
            {
                // Each case picks a video by game mode. For example, stage 1 in game mode 2 gets
                // video 8 at 1.25f, and any other mode gets video 1 at 1f.
                case 1:
                    if (ConsistentDataHandler.consistentDataHandler.gameMode == 2)
                    {
                        inGameMenuLogic.SetActiveVideo(8, 1.25f);
                    }
                    else
                    {
                        inGameMenuLogic.SetActiveVideo(1, 1f);
                    }
                    // With useOverlay, menu 27 is toggled and the first child Image of
                    // videoOverlayScreen blinks in green at 0.75 alpha.
                    if (useOverlay)
                    {
                        inGameMenuLogic.ToggleInGameMenu(27);
                        inGameMenuLogic.videoOverlayScreen.transform.GetChild(0).GetComponent<BlinkingObject>().BlinkImage(inGameMenuLogic.videoOverlayScreen.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(), new Color(0.5f, 1f, 0f, 0.75f), false, -1, false, 40);
                    }
                    ActivateButton();
                    break;
                case 2:
                    if (ConsistentDataHandler.consistentDataHandler.gameMode == 2)
                    {
                        inGameMenuLogic.SetActiveVideo(9,1f);
                    }
                    else
                    {
                        inGameMenuLogic.SetActiveVideo(2, 1.5f);
                    }
                    if (useOverlay)
                    {
                        inGameMenuLogic.ToggleInGameMenu(27);
                        inGameMenuLogic.videoOverlayScreen.transform.GetChild(0).GetComponent<BlinkingObject>().BlinkImage(inGameMenuLogic.videoOverlayScreen.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(), new Color(0.5f, 1f, 0f, 0.75f), false, -1, false, 40);
                    }
                    ActivateButton();
                    break;
                case 3:
                    if (ConsistentDataHandler.consistentDataHandler.gameMode == 2)
                    {
                        inGameMenuLogic.SetActiveVideo(7, 1f);
                    }
                    else
                    {
                        inGameMenuLogic.SetActiveVideo(3, 1.5f);
                    }
                    if (useOverlay)
                    {
                        inGameMenuLogic.ToggleInGameMenu(27);
                        inGameMenuLogic.videoOverlayScreen.transform.GetChild(0).GetComponent<BlinkingObject>().BlinkImage(inGameMenuLogic.videoOverlayScreen.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(), new Color(0.5f, 1f, 0f, 0.75f), false, -1, false, 40);
                    }
                    ActivateButton();
                    break;
                case 4:
                    if (ConsistentDataHandler.consistentDataHandler.gameMode == 2)
                    {
                        inGameMenuLogic.SetActiveVideo(10, 1f);
                    }
                    else
                    {
                        inGameMenuLogic.SetActiveVideo(4, 3f);
                    }
                    if (useOverlay)
                    {
                        inGameMenuLogic.ToggleInGameMenu(27);
                        inGameMenuLogic.videoOverlayScreen.transform.GetChild(0).GetComponent<BlinkingObject>().BlinkImage(inGameMenuLogic.videoOverlayScreen.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(), new Color(0.5f, 1f, 0f, 0.75f), false, -1, false, 40);
                    }
                    ActivateButton();
                    break;
                // Stage 5 ignores the game mode and always offers video 5 at 1.5f.
                case 5:
                    inGameMenuLogic.SetActiveVideo(5, 1.5f);
                    if (useOverlay)
                    {
                        inGameMenuLogic.ToggleInGameMenu(27);
                        inGameMenuLogic.videoOverlayScreen.transform.GetChild(0).GetComponent<BlinkingObject>().BlinkImage(inGameMenuLogic.videoOverlayScreen.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(), new Color(0.5f, 1f, 0f, 0.75f), false, -1, false, 40);
                    }
                    ActivateButton();
                    break;
                // In game mode 2, stage 6 offers video 4 at 3f, the same as stage 4 outside mode
                // 2.
                case 6:
                    if (ConsistentDataHandler.consistentDataHandler.gameMode == 2)
                    {
                        inGameMenuLogic.SetActiveVideo(4, 3f);
                    }
                    else
                    {
                        inGameMenuLogic.SetActiveVideo(6, 1f);
                    }
                    if (useOverlay)
                    {
                        inGameMenuLogic.ToggleInGameMenu(27);
                        inGameMenuLogic.videoOverlayScreen.transform.GetChild(0).GetComponent<BlinkingObject>().BlinkImage(inGameMenuLogic.videoOverlayScreen.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(), new Color(0.5f, 1f, 0f, 0.75f), false, -1, false, 40);
                    }
                    ActivateButton();
                    break;
                // In game mode 2 this case does nothing, so the button hidden at the top of the
                // method stays hidden.
                case 7:
                    if (ConsistentDataHandler.consistentDataHandler.gameMode != 2)//if the user is in boss mode, no further tips apply.
                    {
                        inGameMenuLogic.SetActiveVideo(7, 1f);
                        if (useOverlay)
                        {
                            inGameMenuLogic.ToggleInGameMenu(27);
                            inGameMenuLogic.videoOverlayScreen.transform.GetChild(0).GetComponent<BlinkingObject>().BlinkImage(inGameMenuLogic.videoOverlayScreen.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(), new Color(0.5f, 1f, 0f, 0.75f), false, -1, false, 40);
                        }
                        ActivateButton();
                    }
                    break;
                // Any stage outside 1 to 7 leaves the button hidden.
                default:
                    break;
            }
        }
    }
}
