/*
 * Drives one block-type button in the build menu. Start looks up the shared "Scripts" object,
 * registers the button with ObjectCreationLogic, takes the lock, present and deco textures from
 * TimerLogic, and keeps the button's scene texture as its active look. A click makes it
 * ObjectCreationLogic's active button and either toggles the color picker or selects blockPrefab
 * for spawning. BlockPlaced counts placements down. HandleMenuVisibility adds the button to or
 * removes it from the MenuButton list and chooses its texture and tint. The tag substrings
 * "Bonus", "Deco" and "Needed" decide both the menu rules and the look.
 */
using UnityEngine;
using System.Collections.Generic;
using GameIDs;

public class AdvancedBuildingBlockButton : MonoBehaviour {

    private TimerLogic timerLogic;
    private ObjectCreationLogic objectCreationLogic;
    private InGameMenuLogic inGameMenuLogic;
    private bool useTutorial;
    /// <summary>
    /// Starts true. DeactivateButton clears it, which makes OnMouseUpAsButton ignore clicks, and
    /// ActivateButton sets it again.
    /// </summary>
    private bool buttonActive = true;

    private Texture2D lockTexture;
    private Texture2D presentTexture;
    private Texture2D decoTexture;
    private Texture2D activeButtonTexture;
    /// <summary>
    /// True while the active texture is applied, so HandleMenuVisibility doesn't set it again on
    /// repeated calls. It is cleared whenever the category texture is put back.
    /// </summary>
    private bool activeTextureEnabled;
    /// <summary>
    /// Still false during the HandleMenuVisibility call inside Start, so that call skips the
    /// category tints and keeps the inactive color from its first line.
    /// </summary>
    private bool initialisationPhaseOver;

    public bool standardButton;
    public bool unlocked;
    /// <summary>
    /// Lets BlockPlaced raise the depletion menu only the first time the count reaches zero.
    /// </summary>
    public bool firstTimeDepletion = true;
    public bool isColorPickerButton;
    public Transform blockPrefab;
    public int blockLimit;
    public int maximalBlockLimit;
    public float menuPosition;
    public GameObject menuButtonGameObject;
    public GameObject colorSpace;
    public GameObject colorSpaceBackground;
    public GameObject firstTutorialObject;

    public bool isNeededBlockButton;
    public bool limitReached;
    public bool inMenu;
    /// <summary>
    /// Refilled from blockLimit by HandleMenuVisibility(true). BlockPlaced lowers it, and
    /// LimitedBuildingBlock.UpdateMatchingButton adds one back when a block is deleted.
    /// </summary>
    public int blocksLeft;
    public bool unlimitedUse;
    /// <summary>
    /// False until the first click after unlocking. While false, HandleMenuVisibility shows the
    /// category texture and blink; once true, it shows the active texture and the count text.
    /// </summary>
    public bool usedAfterUnlock;
 
	
	// Use this for initialization
	void Start ()
	{
        GameObject scriptsGameObject = GameObject.Find("Scripts");
        timerLogic = scriptsGameObject.GetComponent<TimerLogic>();
        objectCreationLogic = scriptsGameObject.GetComponent<ObjectCreationLogic>();
        inGameMenuLogic = scriptsGameObject.GetComponent<InGameMenuLogic>();
        objectCreationLogic.buttonList.Add(this);

        lockTexture = timerLogic.lockTexture;
        presentTexture = timerLogic.presentTexture;
        decoTexture = timerLogic.decoTexture;
        // This must be read before HandleMenuVisibility swaps in a category texture, or the
        // scene-assigned texture would be lost.
        activeButtonTexture = (Texture2D) gameObject.GetComponent<GUITexture>().texture;
        // The count is filled here from blockLimit. initialisationPhaseOver is still false, so no
        // category tint is applied yet.
        HandleMenuVisibility(true);
        if (standardButton)
            scriptsGameObject.GetComponent<ObjectCreationLogic>().referenceButton = this;
        // GetComponentsInChildren also returns the button's own GUITexture, so the button and its
        // children all start hidden, whatever HandleMenuVisibility just decided.
        GUITexture[] buttonTextures = gameObject.GetComponentsInChildren<GUITexture>();
        foreach (GUITexture buttonTexture in buttonTextures)
            buttonTexture.enabled = false;
        gameObject.GetComponentInChildren<GUIText>().enabled = false;
        initialisationPhaseOver = true;
        // This is set after the first HandleMenuVisibility call, which already treats Deco buttons
        // as menu members through its tag check.
        if (gameObject.tag.Contains("Deco"))
            unlimitedUse = true;
    }

    void OnMouseDown()
    {
        objectCreationLogic.blockSpawning = true;
        // Used to keep track of the should-be-avoided case of destroying outlines by touching a GUI button several times
        objectCreationLogic.blockDestruction = true;
    }

    void OnMouseUp()
    {
    }

    void OnMouseUpAsButton()
    {
        // A deactivated button swallows the click entirely, including the tutorial step and the
        // selection.
        if (buttonActive)
        {
            if (useTutorial)
            {
                // Clicking any button while the tutorial is on ends the tutorial on every button
                // in the menu list before advancing to the next step.
                foreach (AdvancedBuildingBlockButton button in menuButtonGameObject.GetComponent<MenuButton>().buttonList)
                    button.DeactivateTutorial();
                timerLogic.ActivateNewTutorialStep();
            }
            // Keeps track of the button that is active at any given time
            if (objectCreationLogic.activeButton != null)
                objectCreationLogic.activeButton.GetComponent<GUITexture>().color = objectCreationLogic.inactiveColor;
            // Only one button carries activeColor at a time; the previous one goes back to
            // inactiveColor first.
            objectCreationLogic.activeButton = this;
            objectCreationLogic.activeButton.GetComponent<GUITexture>().color = objectCreationLogic.activeColor;

            if (isNeededBlockButton)
            {
                // The activeSelf checks call the border methods only when its state actually
                // changes.
                if (!timerLogic.minimalHeightBorder.activeSelf)
                    timerLogic.ActivateMinimalHeightBorder();
            }
            else
            {
                if (timerLogic.minimalHeightBorder.activeSelf)
                    timerLogic.DeactivateMinimalHeightBorder();
            }

            if (isColorPickerButton)
            {
                // currentlyColoring becomes true on both opening and closing clicks of the picker
                // button.
                if (timerLogic.colorPickerActive)
                    CloseColorPicker();
                else
                    OpenColorPicker();
                objectCreationLogic.currentlyColoring = true;
            }
            else
            {
                // The color picker is closed in case the user selected a block instead of using the color picker
                if (timerLogic.colorPickerActive)
                    timerLogic.colorPickerButton.GetComponent<AdvancedBuildingBlockButton>().CloseColorPicker();
                // Choosing a block sets the prefab ObjectCreationLogic spawns next and leaves
                // coloring mode.
                objectCreationLogic.activeBlockPrefab = blockPrefab;
                objectCreationLogic.currentlyColoring = false;
            }

            // This runs only on the first click after unlocking. It swaps the category texture for
            // the active one, stops the blink and plays the click sound.
            if (!usedAfterUnlock)
            {
                gameObject.GetComponent<GUITexture>().texture = activeButtonTexture;
                gameObject.GetComponent<BlinkingObject>().StopBlinking();
                if (timerLogic.soundActive)
                    timerLogic.soundLogic.PlayMenuClickSound();
                if (isNeededBlockButton)
                    gameObject.GetComponent<GUITexture>().color = new Color(0.5f, 0.3125f, 0f);
                if (isColorPickerButton)
                {
                    // Child 0 is the color swatch shown on the picker button once it has been
                    // used.
                    transform.GetChild(0).gameObject.SetActive(true);
                    transform.GetChild(0).gameObject.GetComponent<GUITexture>().enabled = true;
                }
                usedAfterUnlock = true;

                if (unlimitedUse)
                    gameObject.GetComponentInChildren<GUIText>().text = "";
                else
                    objectCreationLogic.SetButtonText(this);

            }
            // The possibility to obtain more of the corresponding blocks is hinted at via a menu message
            if (ConsistentDataHandler.consistentDataHandler != null && !unlimitedUse && limitReached && gameObject.tag.Contains("Deco"))
            {
                // This runs on every click of a depleted Deco button, unlike BlockPlaced, which
                // shows the same menu only on first depletion.
                inGameMenuLogic.ToggleInGameMenu((int)InGameMenuIDs.BLOCK_DEPLETED);
            }

        }
    }

    public void BlockPlaced()
    {
        // Placements are ignored once the limit is reached or when use is unlimited. For example,
        // blocksLeft 1 drops to 0, which sets limitReached.
        if (!limitReached && !unlimitedUse)
        {
            blocksLeft--;
            if (blocksLeft <= 0)
            {
                limitReached = true;
                // The clamp also covers a count that was already 0. With blockLimit 0, a placement
                // gives -1 and is pulled back to 0.
                blocksLeft = 0;
                if (firstTimeDepletion)
                {
                    if (!unlimitedUse && gameObject.tag.Contains("Deco"))
                        inGameMenuLogic.ToggleInGameMenu((int)InGameMenuIDs.BLOCK_DEPLETED);
                    // The flag is cleared for non-Deco buttons too, so no later depletion of this
                    // button raises the menu.
                    firstTimeDepletion = false;
                }
            }
        }
    }

    public void HandleMenuVisibility(bool resetBlock)
    {
        // The tint is reset first; the unused-look branch below may replace it.
        gameObject.GetComponent<GUITexture>().color = objectCreationLogic.inactiveColor;
        // The button joins the menu when unlocked and it has a limit above zero, is unlimited or
        // is Deco. The inMenu check stops it being added twice.
        if ((unlocked && (blockLimit > 0 || unlimitedUse || gameObject.tag.Contains("Deco"))) && !inMenu)
        {
            menuButtonGameObject.GetComponent<MenuButton>().buttonList.Add(this);
            inMenu = true;
        }
        else if (!unlocked || (blockLimit <= 0 && !unlimitedUse && inMenu))
        {
            // Decoration blocks occupy a permanent spot in the menu, even when depleted
            if (unlocked && gameObject.tag.Contains("Deco"))
                limitReached = true;
            else
                DisableButtonInMenu();
        }
        // The tags are tested in order Bonus, Deco, Needed, so a tag containing several uses the
        // first match. Child 1 blinks in the category color only while the button is in the menu.
        if (!usedAfterUnlock)
        {
            if (gameObject.tag.Contains("Bonus"))
            {
                gameObject.GetComponent<GUITexture>().texture = presentTexture;
                gameObject.GetComponentInChildren<GUIText>().text = "";
                if (inMenu)
                    gameObject.GetComponent<BlinkingObject>().BlinkGUITexture(transform.GetChild(1).GetComponent<GUITexture>(), new Color(0.8f, 1f, 0f, 0.25f), false, -1, false, 60);
            }
            else if (gameObject.tag.Contains("Deco"))
            {
                gameObject.GetComponent<GUITexture>().texture = decoTexture;
                gameObject.GetComponentInChildren<GUIText>().text = "";
                if (inMenu)
                    gameObject.GetComponent<BlinkingObject>().BlinkGUITexture(transform.GetChild(1).GetComponent<GUITexture>(), new Color(0.5f, 0f, 1f, 0.25f), false, -1, false, 60);
            }
            else if (gameObject.tag.Contains("Needed"))
            {
                gameObject.GetComponent<GUITexture>().texture = lockTexture;
                gameObject.GetComponentInChildren<GUIText>().text = "";
                if (inMenu)
                    gameObject.GetComponent<BlinkingObject>().BlinkGUITexture(transform.GetChild(1).GetComponent<GUITexture>(), new Color(1f, 0f, 0f, 0.25f), false, -1, false, 60);
            }
            else
            {
                gameObject.GetComponent<GUITexture>().texture = presentTexture;
                gameObject.GetComponentInChildren<GUIText>().text = "";
                if (inMenu)
                    gameObject.GetComponent<BlinkingObject>().BlinkGUITexture(transform.GetChild(1).GetComponent<GUITexture>(), new Color(1f, 1f, 1f, 0.25f), false, -1, false, 60);
            }

            // isNeededBlockButton wins over the tags. None of these tints apply during the call
            // from Start.
            if (isNeededBlockButton && initialisationPhaseOver)
                gameObject.GetComponent<GUITexture>().color = new Color(0.41f, 0f, 0f);
            else if (gameObject.tag.Contains("Bonus") && initialisationPhaseOver)
                gameObject.GetComponent<GUITexture>().color = new Color(0.328f, 0.41f, 0f);
            else if (gameObject.tag.Contains("Deco") && initialisationPhaseOver)
                gameObject.GetComponent<GUITexture>().color = new Color(0.379f, 0f, 0.453f);
            else if (initialisationPhaseOver)
                gameObject.GetComponent<GUITexture>().color = new Color(1f, 1f, 1f);
            // The color swatch stays hidden until the picker button is first used.
            if (isColorPickerButton)
                transform.GetChild(0).gameObject.SetActive(false);
            activeTextureEnabled = false;
        }
        // This prevents any expensive texture change operations in case the active texture is present already
        // This method is also called by the "ResetButtons" method of the object creation logic
        else if (!activeTextureEnabled)
        {
            gameObject.GetComponent<GUITexture>().texture = activeButtonTexture;
            gameObject.GetComponent<BlinkingObject>().StopBlinking();
            if (isColorPickerButton)
                transform.GetChild(0).gameObject.SetActive(true);
            activeTextureEnabled = true;
        }
        // This runs after the Deco branch above, so with resetBlock true a Deco button marked
        // depleted there is cleared again. For example, blockLimit 5 gives blocksLeft 5 and
        // limitReached false.
        if (resetBlock)
        {
            blocksLeft = blockLimit;
            limitReached = false;
        }
        // The text is refreshed after any refill, so a used button shows the reset count.
        if (usedAfterUnlock)
        {
            if (unlimitedUse)
                gameObject.GetComponentInChildren<GUIText>().text = "";
            else
                objectCreationLogic.SetButtonText(this);
        }
    }

    public void CloseColorPicker()
    {
        // Other buttons call this on the picker button found through timerLogic.colorPickerButton,
        // so the shared flag and the color space close together.
        timerLogic.colorPickerActive = false;
        colorSpace.SetActive(false);
        colorSpaceBackground.SetActive(false);
    }

    public void OpenColorPicker()
    {
        // Every block found under the two decoration tags and the fixed tag is marked colorable
        // before the color space is shown.
        List<GameObject> checkList = new List<GameObject>();
        checkList.AddRange(GameObject.FindGameObjectsWithTag("New Decoration Block"));
        checkList.AddRange(GameObject.FindGameObjectsWithTag("Old Decoration Block"));
        GameObject[] fixedBlockList = GameObject.FindGameObjectsWithTag("Fixed Building Block");
        foreach (GameObject checkedGameObject in checkList)
            checkedGameObject.GetComponent<DecorationBlock>().coloringAllowed = true;
        foreach (GameObject checkedGameObject in fixedBlockList)
            checkedGameObject.GetComponent<BasicBuildingBlock>().coloringAllowed = true;
        colorSpace.SetActive(true);
        colorSpaceBackground.SetActive(true);
        timerLogic.colorPickerActive = true;
    }

    public void ActivateTutorial()
    {
        // In the two listed stages, only the named button shows its own tutorial object. Every
        // other button moves TimerLogic's shared second tutorial object to a stage-specific height
        // and shows it instead.
        if (WorldDataHandler.worldDataHandler.currentStage == (int)StageIDs.INFLATION)
        {
            if (gameObject.name.Equals("Medium Pillar Button"))
            {
                firstTutorialObject.SetActive(true);
            }
            else
            {
                timerLogic.secondTutorialObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -301, 0);
                timerLogic.secondTutorialObject.SetActive(true);

            }
        }
        else if (WorldDataHandler.worldDataHandler.currentStage == (int)StageIDs.INFLATION_ULTRA)
        {
            if (gameObject.name.Equals("Big Floating Block Button"))
            {
                firstTutorialObject.SetActive(true);
            }
            else
            {
                timerLogic.secondTutorialObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -374, 0);
                timerLogic.secondTutorialObject.SetActive(true);

            }
        }
        else
        {
            firstTutorialObject.SetActive(true);
        }
        // The flag makes the next click of this button end the tutorial for all menu buttons.
        useTutorial = true;
    }

    public void DeactivateTutorial()
    {
        useTutorial = false;
        // If either object is missing, neither is hidden, but useTutorial is still cleared.
        if (firstTutorialObject != null && timerLogic.secondTutorialObject != null)
        {
            firstTutorialObject.SetActive(false);
            timerLogic.secondTutorialObject.SetActive(false);
        }
    }

    public void ActivateButton(bool highlight)
    {
        // This acts only on a deactivated button, so repeated calls don't recolor an active one.
        if (buttonActive == false)
        {
            buttonActive = true;
            // Saving procedure - the leftover referenced button is reactivated again highlighted in a more subtle color
            if (highlight)
            {
                gameObject.GetComponent<GUITexture>().color = new Color(0.5f, 0.154f, 0f, 1f);
                transform.GetChild(0).GetComponent<GUIText>().color = new Color(0.75f, 0.75f, 0.75f, 1f);
            }            
            // Button state recreation: Every button is colored like they normally are
            else
            {
                // These two buttons get the same base tints that HandleMenuVisibility uses for
                // Needed and Bonus buttons; every other button gets a half-transparent grey.
                if (gameObject.name.Equals("Medium Roof Button"))
                {
                    gameObject.GetComponent<GUITexture>().color = new Color(0.41f, 0f, 0f, 1f);
                    transform.GetChild(0).GetComponent<GUIText>().color = new Color(1f, 0f, 0f, 1f);
                }
                else if (gameObject.name.Equals("Big Floating Block Button"))
                {
                    gameObject.GetComponent<GUITexture>().color = new Color(0.328f, 0.41f, 0f, 1f);
                    transform.GetChild(0).GetComponent<GUIText>().color = new Color(0.797f, 1f, 0f, 1f);
                }
                else
                {
                    gameObject.GetComponent<GUITexture>().color = new Color(0.375f, 0.375f, 0.375f, 0.5f);
                    transform.GetChild(0).GetComponent<GUIText>().color = new Color(0.75f, 0.75f, 0.75f, 1f);
                }
            }
        }
    }

    public void DeactivateButton()
    {
        gameObject.GetComponent<GUITexture>().color = new Color(0.125f, 0.125f, 0.125f, 1f);
        transform.GetChild(0).GetComponent<GUIText>().color = new Color(0.25f, 0.25f, 0.25f, 1f);
        // Clicks are ignored from here until ActivateButton runs.
        buttonActive = false;
    }

    // Routine that hides a button when it's limit is reached
    public void DisableButtonInMenu()
    {
        // Clearing inMenu at the end lets HandleMenuVisibility add the button back later.
        // List.Remove on a button not in the list does nothing.
        menuButtonGameObject.GetComponent<MenuButton>().buttonList.Remove(this);
        GUITexture[] buttonTextures = gameObject.GetComponentsInChildren<GUITexture>();
        foreach (GUITexture buttonTexture in buttonTextures)
            buttonTexture.enabled = false;
        gameObject.GetComponentInChildren<GUIText>().enabled = false;
        // These Buttons aren't hidden upon reaching a certain limit, but they become unavailable for building until the menu is left
        if (unlocked)
            unlimitedUse = false;
        inMenu = false;
    }
}
