/*
 * Drives the main menu scene. Each button handler opens one overlay panel, records its numeric
 * code in activeMenu, hides the main menu elements and pauses time. CloseButtonClicked uses that
 * same code to reverse the change, whether it comes from a close button or from the Escape/Menu
 * key polled in Update. Start prepares the Google Play Games sign-in state once per run, using
 * flags kept on ConsistentDataHandler. The world selection, tips and shop panels also read unlock,
 * purchase and tip-position state. They either load a scene directly or pass through a mode choice
 * that StartGameModeButtonClicked completes.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using System;

/// <summary>
/// Paired public GameObjects are panels toggled with SetActive; the private *Background fields are
/// children of those panels, cached in Start.
/// </summary>
public class MainMenuLogic : MonoBehaviour
{
    public GameObject titleText;
    public GameObject menuElements;
    public GameObject worldSelectionMenu;
    public GameObject settingsMenu;
    public GameObject infoMenu;
    public GameObject quitMenu;
    public GameObject tipsMenu;
    public GameObject shopMenu;
    public GameObject loadingScreen;
    public GameObject messageScreen;
    public AudioSource menuClickSource;
    public Sprite gameServicesActiveTexture;
    public Sprite gameServicesInactiveTexture;
    public Sprite gameServicesDisabledTexture;
    public GameObject gameServicesLogInButton;
    public GameObject gameServicesMenuContainer;
    public GameObject bookmarks;
    public GameObject motivationTextScreen;
    /// <summary>
    /// While true, the back and menu keys do not open the quit menu when no panel is open.
    /// </summary>
    public bool adActive = false;
    public GameObject challengeModeButton;
    public GameObject creativeModeButton;
    /// <summary>
    /// Child 0 of tipsMenu; its child 0 shows the tip picture and its child 1 the tip text.
    /// </summary>
    private GameObject tipsMenuBackground;
    private GameObject worldSelectionMenuBackground;
    /// <summary>
    /// Child 1 of shopMenu; its children 0 to 5 are the six item tiles tinted by
    /// UpdatePurchasedItems.
    /// </summary>
    private GameObject shopMenuBackground;
    private GameObject messageScreenBackground;
    private AudioSource musicSource;
    /// <summary>
    /// True while any overlay panel opened through this class is showing, so a back key press
    /// closes it instead of opening the quit menu.
    /// </summary>
    private bool menuActive;
    /// <summary>
    /// Code of the open panel, as understood by CloseButtonClicked: 1 world selection, 2 settings,
    /// 3 info, 4 quit, 5 tips, 6 shop, 7 message screen.
    /// </summary>
    private int activeMenu;
    /// <summary>
    /// Set while an Authenticate callback is pending; the log-in button ignores clicks until the
    /// callback clears it.
    /// </summary>
    private bool signingInToGameServices = false;
    /// <summary>
    /// One-based index into gameWorldPictureButtons of the page currently shown.
    /// </summary>
    private int currentWorldPage = 1;
    /// <summary>
    /// Zero-based index shared by the tip texture list and the tip text switch; it is not reset
    /// when the tips panel closes, so reopening resumes at the same tip.
    /// </summary>
    private int currentTip = 0;
    private bool unlockAllWorlds = false;
    private List<Texture2D> tipTexturesList = new List<Texture2D>();
    /// <summary>
    /// Scene index stored by StartWorldButtonClicked for worlds above 1 and loaded later by
    /// StartGameModeButtonClicked.
    /// </summary>
    private int currentlySelectedWorld;
    /// <summary>
    /// Lets Update run its one-time setup on the first frame, after every Start in the scene has
    /// run.
    /// </summary>
    private bool firstUpdate = true;

    public bool useQuitMenu = true;
    public List<GameObject> gameWorldPictureButtons = new List<GameObject>();

    void Awake()
    {
        // Lifts the frame rate cap so the menu is not held to the platform default.
        Application.targetFrameRate = 300;
    }

    void Start()
    {
        // The children are fetched by index, so the order of children in each panel's hierarchy
        // must stay as it is.
        tipsMenuBackground = tipsMenu.transform.GetChild(0).gameObject;
        worldSelectionMenuBackground = worldSelectionMenu.transform.GetChild(0).gameObject;
        shopMenuBackground = shopMenu.transform.GetChild(1).gameObject;
        messageScreenBackground = messageScreen.transform.GetChild(0).gameObject;
        musicSource = Camera.main.gameObject.GetComponent<AudioSource>();
        // Platform 1 with services already activated means Activate ran in an earlier visit to
        // this scene; only the button sprite and menu visibility are restored from the current
        // authentication and stored menu flag.
        if(ConsistentDataHandler.consistentDataHandler.currentPlatform == 1 && ConsistentDataHandler.consistentDataHandler.gameServicesActivated)
        {
            if(GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
            {
                if(!ConsistentDataHandler.consistentDataHandler.gameServicesMenuActive)
                {
                    gameServicesLogInButton.GetComponent<Image>().sprite = gameServicesActiveTexture;
                    gameServicesMenuContainer.SetActive(false);
                    // Bookmarks follow the game services container, hidden whenever it is hidden.
                    foreach (Transform child in bookmarks.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
                else
                {
                    gameServicesLogInButton.GetComponent<Image>().sprite = gameServicesActiveTexture;
                    gameServicesMenuContainer.SetActive(true);
                    foreach (Transform child in bookmarks.transform)
                    {
                        child.gameObject.SetActive(true);
                    }
                }    
            }
            else
            {
                if(!ConsistentDataHandler.consistentDataHandler.gameServicesMenuActive)
                {
                    gameServicesLogInButton.GetComponent<Image>().sprite = gameServicesInactiveTexture;
                    gameServicesMenuContainer.SetActive(false);
                    foreach (Transform child in bookmarks.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
                else
                {
                    gameServicesLogInButton.GetComponent<Image>().sprite = gameServicesInactiveTexture;
                    gameServicesMenuContainer.SetActive(true);
                    foreach (Transform child in bookmarks.transform)
                    {
                        child.gameObject.SetActive(true);
                    }
                }    
            }

        }
        // First visit on platform 1: Activate is called once, and gameServicesActivated is set
        // below so later visits take the branch above instead.
        if(ConsistentDataHandler.consistentDataHandler.currentPlatform == 1 && !ConsistentDataHandler.consistentDataHandler.gameServicesActivated)
        {
            PlayGamesPlatform.Activate();
            // A silent sign-in is tried only if the stored flag says the player was signed in
            // before; otherwise the button stays in its default look.
            if(ConsistentDataHandler.consistentDataHandler.gameServicesActive) //user login active
            {
                // While authentication is pending, the services menu is hidden and the button
                // shows the disabled sprite, so no second sign-in can start.
                gameServicesMenuContainer.SetActive(false);
                foreach (Transform child in bookmarks.transform)
                {
                    child.gameObject.SetActive(false);
                }
                ConsistentDataHandler.consistentDataHandler.gameServicesMenuActive = false;
                signingInToGameServices = true;
                gameServicesLogInButton.GetComponent<Image>().sprite = gameServicesDisabledTexture;
                // The callback may run on a later frame; it clears signingInToGameServices on both
                // outcomes so the log-in button works again.
                Social.localUser.Authenticate(success =>
                {
                    if(success)
                    {
                        signingInToGameServices = false;
                        ConsistentDataHandler.consistentDataHandler.userSignedInToGameServices = true;
                        gameServicesLogInButton.GetComponent<Image>().sprite = gameServicesActiveTexture;
                        ConsistentDataHandler.consistentDataHandler.UpdateGameServicesStates();
                    }
                    else
                    {
                        signingInToGameServices = false;
                        ConsistentDataHandler.consistentDataHandler.userSignedInToGameServices = false;
                        gameServicesLogInButton.GetComponent<Image>().sprite = gameServicesInactiveTexture;
                        // On failure the services menu and bookmarks are shown again, so the
                        // player can sign in by hand.
                        gameServicesMenuContainer.SetActive(true);
                        foreach (Transform child in bookmarks.transform)
                        {
                            child.gameObject.SetActive(true);
                        }
                        ConsistentDataHandler.consistentDataHandler.gameServicesMenuActive = true;
                    }
                });
            }
            ConsistentDataHandler.consistentDataHandler.gameServicesActivated = true;
        }
    }

    void Update()
    {
        //check if escape or back button was pressed 
        if(firstUpdate)
        {
            // Music starts or stops here rather than in Start, so it follows the setting saved on
            // the shared data handler.
            if(ConsistentDataHandler.consistentDataHandler.musicActive)
            {
                musicSource.Play();
            }
            else
            {
                musicSource.Stop();
            }
            // Another scene can ask for the settings or the shop to open when the menu loads; each
            // request flag is cleared after use so it fires only once.
            if(ConsistentDataHandler.consistentDataHandler.openSettingsOnFirstUpdate)
            {
                menuActive = true;
                activeMenu = 2;
                DeactivateMenuElements();
                settingsMenu.SetActive(true);
                ConsistentDataHandler.consistentDataHandler.openSettingsOnFirstUpdate = false;
            }
            else if(ConsistentDataHandler.consistentDataHandler.openShopOnFirstUpdate)
            {
                // Zero tells ShopButtonClicked that no panel needs closing first, and it also logs
                // the opening as coming from the main menu.
                ShopButtonClicked(0);
                ConsistentDataHandler.consistentDataHandler.openShopOnFirstUpdate = false;
            }
            // Outside testing mode, flag slot 6 of the shared storage is reset to 0 whenever it is
            // found set to 1.
            if(ConsistentDataHandler.consistentDataHandler.testingMode || ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[6] == 1)
            {
                if(!ConsistentDataHandler.consistentDataHandler.testingMode)
                {
                    ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[6] = 0;
                }
            }
            firstUpdate = false;
        }
        // Escape and the Menu key do the same thing: close the open panel, or open the quit menu
        // if none is open, ads allow it and the quit menu is in use.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(menuActive)
            {
                CloseButtonClicked(activeMenu);
            }
            else
            {
                if(useQuitMenu && !adActive)
                {
                    OpenQuitMenu();
                }
            }
        }
        if(Input.GetKeyDown(KeyCode.Menu))
        {
            if(menuActive)
            {
                CloseButtonClicked(activeMenu);
            }
            else
            {
                if(useQuitMenu && !adActive)
                {
                    OpenQuitMenu();
                }
            }
        }
    }

    /// <summary>
    /// Called by every panel opener; setting timeScale to 0 pauses time-based animation and physics
    /// behind the panel.
    /// </summary>
    public void DeactivateMenuElements()
    {
        Time.timeScale = 0f;
        menuElements.SetActive(false);
        foreach (Transform child in bookmarks.transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    public void ActivateMenuElements()
    {
        // Time scale is global and survives scene loads, so every path that leaves a panel or
        // loads a scene sets it back to 1.
        Time.timeScale = 1f;
        menuElements.SetActive(true);
        // Bookmarks come back only when the game services container is visible, so they stay
        // matched with it.
        if(gameServicesMenuContainer.activeSelf)
        {
            foreach (Transform child in bookmarks.transform)
            {
                child.gameObject.SetActive(true);
            }
        }
    }

    private void OpenQuitMenu()
    {
        menuActive = true;
        activeMenu = 4;
        DeactivateMenuElements();
        quitMenu.SetActive(true);
    }

    /// <summary>
    /// Tip texts are indexed the same way as the textures loaded from Resources; any currentTip
    /// above 12 clears the text, so a 14th texture would show with no caption.
    /// </summary>
    private void SwitchTipsText()
    {
        switch(currentTip)
        {
            case 0:
                tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\nTry building\nstable towers.";
                break;
            case 1:
                tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Delete black blocks\nto get more space\nand building options. ";
                break;
            case 2:
                tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Use black blocks as\nanchor to keep the\nupward path open.";
                break;
            case 3:
                tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Squeeze blocks into\ncarved out holes.\nEven if it seems\npointless at first...";
                break;
            case 4:
                tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\nFinish a level with a\nsolid foundation\nfor the next one.";
                break;
            case 5:
                tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "You get more points\nfor collecting items\nthan for minimizing\nthe block count.";
                break;
            case 6:
                tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Use flying blocks\nif you can't go on.\n\n(0 points then)";
                break;
            case 7:
                tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\nUse wedges to\nadjust imbalances.";
                break;
            case 8:
                tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "These blocks\ndon't tilt or rotate.\nUse them as\nstable base.";
                break;
            case 9:
                tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Use lowered blocks\nto reach items below\nyour current position.";
                break;
            case 10:
                tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Blocks on the left stay.\n\nBlocks on the right don't.\nSo use them!";
                break;
            case 11:
                tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\nMake use of the many\nsavegame slots.";
                break;
            case 12:
                tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\nLet others know about\nyour awesomeness.";
                break;
            default:
                tipsMenuBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Shop items are numbered 1 to 6, and item i tints tile i - 1; purchased items get the darker
    /// grey, unpurchased ones the lighter grey.
    /// </summary>
    public void UpdatePurchasedItems()
    {
        for(int i = 1; i <= 6; i++)
        {
            if(IAPHandler.iapHandler.CheckIfPurchased(i))
            {
                shopMenuBackground.transform.GetChild(i - 1).gameObject.GetComponent<Image>().color = new Color(0.1875f,0.1875f,0.1875f,1f);
            }
            else
            {
                shopMenuBackground.transform.GetChild(i - 1).gameObject.GetComponent<Image>().color = new Color(0.4844f,0.4844f,0.4844f,1f);
            }
        }
    }

    /// <summary>
    /// itemNumber uses the same one-based numbering as UpdatePurchasedItems, so item 1 colours tile
    /// 0.
    /// </summary>
    public void ColorItemInShop(int itemNumber, Color color)
    {
        shopMenuBackground.transform.GetChild(itemNumber - 1).gameObject.GetComponent<Image>().color = color;
    }

    /// <summary>
    /// Unless unlockAllWorlds is set, each world tile's overlay (child 0 of tile i) is updated
    /// before the panel opens; tile 0 is never touched.
    /// </summary>
    public void WorldSelectionButtonClicked()
    {
        menuActive = true;
        activeMenu = 1;
        if(!unlockAllWorlds)
        {
            // The loop stops at gameWorldPictureButtons.Count - 1, and tile i reads
            // worldsUnlocked[i - 1]; for example tile 1 reads slot 0 and tile 3 reads slot 2.
            for(int i = 1; i < gameWorldPictureButtons.Count; i++)
            {
                // A zero slot shows the overlay as it is, which blocks that tile.
                if(ConsistentDataHandler.consistentDataHandler.worldsUnlocked[i-1] == 0)
                {
                    worldSelectionMenuBackground.transform.GetChild(i).gameObject.transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    // For tiles 2 and above, an unlocked world still shows an overlay until any
                    // in-app purchase is owned; children 0 and 1 of the overlay are hidden and 3
                    // and 4 shown, so it looks different from the locked overlay.
                    if(i >= 2)
                    {
                        if(!IAPHandler.iapHandler.IsAnyIAPUnlocked())
                        {
                            worldSelectionMenuBackground.transform.GetChild(i).gameObject.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                            worldSelectionMenuBackground.transform.GetChild(i).gameObject.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                            worldSelectionMenuBackground.transform.GetChild(i).gameObject.transform.GetChild(0).GetChild(3).gameObject.SetActive(true);
                            worldSelectionMenuBackground.transform.GetChild(i).gameObject.transform.GetChild(0).GetChild(4).gameObject.SetActive(true);
                            worldSelectionMenuBackground.transform.GetChild(i).gameObject.transform.GetChild(0).gameObject.SetActive(true);
                        }
                        else
                        {
                            worldSelectionMenuBackground.transform.GetChild(i).gameObject.transform.GetChild(0).gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        worldSelectionMenuBackground.transform.GetChild(i).gameObject.transform.GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
        }
        DeactivateMenuElements();
        worldSelectionMenu.SetActive(true);
    }

    public void SettingsButtonClicked()
    {
        menuActive = true;
        activeMenu = 2;
        DeactivateMenuElements();
        settingsMenu.SetActive(true);
        // Analytics events are sent only when the handler exists and has the analytics flag set;
        // the same guard is used by every handler below.
        if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
        {
            AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Settings menu activated");
        }
    }

    public void InfoButtonClicked()
    {
        menuActive = true;
        activeMenu = 3;
        DeactivateMenuElements();
        infoMenu.SetActive(true);
    }

    /// <summary>
    /// Tip textures are loaded from the Resources folder "Tips/" each time the panel opens and
    /// released in CloseButtonClicked case 5, so they are only in memory while the panel is
    /// visible.
    /// </summary>
    public void TipsButtonClicked()
    {
        menuActive = true;
        activeMenu = 5;
        DeactivateMenuElements();
        tipsMenu.SetActive(true);
        tipTexturesList.Clear();
        Texture2D[] allTips = Resources.LoadAll<Texture2D>("Tips/");
        for(int i = 0; i < allTips.Length; i++)
        {
            tipTexturesList.Add(allTips[i]);
        }
        // currentTip is used as an index straight away, so the folder must hold more textures than
        // the value of currentTip left from the last visit.
        tipsMenuBackground.transform.GetChild(0).gameObject.GetComponent<RawImage>().texture = tipTexturesList[currentTip];
        SwitchTipsText();
        if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
        {
            AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Tips screen activated");
        }
    }

    public void HomepageButtonClicked(int type)
    {
        if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
        {
            AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Homepage button activated");
        }
        // Type 1 opens the main homepage; any other value opens the blog page.
        if(type == 1)
        {
            Application.OpenURL("http://www.studio.example");
        }
        else
        {
            Application.OpenURL("http://www.studio.example/blog/");
        }
    }

    public void FacebookButtonClicked()
    {
        if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
        {
            AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Facebook button activated");
        }
        Application.OpenURL("https://www.facebook.com/pages/Studio-Page/000000000000000");
    }

    public void TwitterButtonClicked()
    {
        if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
        {
            AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Twitter button activated");
        }
        Application.OpenURL("https://twitter.com/StudioAccount");
    }

    public void DiscordButtonClicked()
    {
        if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
        {
            AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Discord button activated");
        }
        Application.OpenURL("https://discord.gg/studioinvite");
    }

    public void PrivacyPolicyButtonClicked()
    {
        if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
        {
            AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Privacy policy button activated");
        }
        Application.OpenURL("http://www.studio.example/privacy-policy/");
    }

    public void RatingButtonClicked()
    {
        if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
        {
            AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Rating button activated");
        }
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.studio.thetowergame");
    }

    public void QuitGameButtonClicked()
    {
        Application.Quit();
    }

    /// <summary>
    /// menuType takes the same codes as activeMenu; each case hides its panel and does any
    /// clean-up, then the main menu is restored unless activateMenu was cleared.
    /// </summary>
    public void CloseButtonClicked(int menuType)
    {
        bool activateMenu = true;
        switch(menuType)
        {
            case 1:
                // Closing world selection also hides the mode buttons, so a half-finished mode
                // choice does not show up the next time the panel opens.
                ToggleModeButtons(false);
                worldSelectionMenu.SetActive(false);
                break;
            case 2:
                // Settings are saved when the panel closes, so changes made inside it last beyond
                // this run.
                ConsistentDataHandler.consistentDataHandler.SaveData();
                settingsMenu.SetActive(false);
                break;
            case 3:
                infoMenu.SetActive(false);
                break;
            case 4:
                quitMenu.SetActive(false);
                break;
            case 5:
                tipTexturesList.Clear();
                // After the list is cleared, the textures have no references left, so
                // UnloadUnusedAssets can free them.
                Resources.UnloadUnusedAssets();
                tipsMenu.SetActive(false);
                break;
            case 6:
                // In the shop, the first close only dismisses the motivation overlay; the shop
                // stays open, and menuActive and activeMenu remain 6, so a second back press
                // closes the shop itself.
                if(motivationTextScreen.activeSelf)
                {
                    activateMenu = false; 
                    motivationTextScreen.SetActive(false);
                }
                else
                {
                    // Stops the billing service started in ShopButtonClicked.
                    SoomlaStore.StopIabServiceInBg();
                    shopMenu.SetActive(false);
                }
                break;
            case 7:
                messageScreen.SetActive(false);
                break;
            // Any unknown code is treated like world selection.
            default:
                ToggleModeButtons(false);
                worldSelectionMenu.SetActive(false);
                break;
        }
        if(activateMenu)
        {
            ActivateMenuElements();
            menuActive = false;
        }
    }

    /// <summary>
    /// Applies lock and purchase rules, then either loads world 1's scene directly or, for higher
    /// worlds, shows the mode buttons and leaves loading to StartGameModeButtonClicked.
    /// </summary>
    public void StartWorldButtonClicked(int worldId)
    {
        if(!unlockAllWorlds)
        {
            if(worldId == 1)
            {
                // World 1 never blocks; if slot 0 is still locked, the settings panel is set to
                // open when the menu scene next loads.
                if(ConsistentDataHandler.consistentDataHandler.worldsUnlocked[0] == 0)
                {
                    ConsistentDataHandler.consistentDataHandler.openSettingsOnFirstUpdate = true;
                }
            }
            else if(worldId > 1)
            {
                // worldId n reads worldsUnlocked[n - 2]; for example world 3 reads slot 1, and a
                // locked slot makes the click do nothing, without any analytics event.
                if(ConsistentDataHandler.consistentDataHandler.worldsUnlocked[worldId - 2] == 0)
                {
                    return;
                }
                // Worlds from 3 up also need any in-app purchase; without one, world selection is
                // closed and purchase item 6 is started.
                if(worldId > 2 && !IAPHandler.iapHandler.IsAnyIAPUnlocked())
                {
                    CloseButtonClicked(1);
                    IAPHandler.iapHandler.performIAP(6);
                    return;
                }
            }
        }
        if(worldId > 1)
        {
            currentlySelectedWorld = worldId;
            ToggleModeButtons(true);
        }
        else
        {
            // Time is resumed first because DeactivateMenuElements paused it when the panel
            // opened.
            Time.timeScale = 1f;
            loadingScreen.SetActive(true);
            worldSelectionMenu.SetActive(false);
            // The world id is also the build index of its scene. LoadScene finishes on a later
            // frame, so the analytics call below still runs.
            SceneManager.LoadScene(worldId);
        }
        if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
        {
            // The logged number is one less than the world id, so world 3 is logged as 2.
            AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("World started: " + (worldId - 1));
        }
    }

    /// <summary>
    /// Pages wrap around; with four pages, Forward from page 4 goes to page 1. Any mode choice in
    /// progress is cancelled first.
    /// </summary>
    public void ForwardButtonClicked()
    {
        ToggleModeButtons(false);
        gameWorldPictureButtons[currentWorldPage - 1].SetActive(false);
        if(currentWorldPage < gameWorldPictureButtons.Count)
        {
            currentWorldPage++;
        }
        else
        {
            currentWorldPage = 1;
        }
        gameWorldPictureButtons[currentWorldPage - 1].SetActive(true);
    }

    /// <summary>
    /// Back from page 1 wraps to the last page, which is gameWorldPictureButtons.Count.
    /// </summary>
    public void BackButtonClicked()
    {
        ToggleModeButtons(false);
        gameWorldPictureButtons[currentWorldPage - 1].SetActive(false);
        if(currentWorldPage > 1)
        {
            currentWorldPage--;
        }
        else
        {
            currentWorldPage = gameWorldPictureButtons.Count;
        }
        gameWorldPictureButtons[currentWorldPage - 1].SetActive(true);
    }

    /// <summary>
    /// Both directions wrap over the loaded texture list; with 13 textures, forward from 12 goes to
    /// 0 and backward from 0 goes to 12. The text is refreshed after each step so it matches the
    /// picture.
    /// </summary>
    public void IterateTipsButton(bool backwards)
    {
        if(backwards)
        {
            if(currentTip <= 0)
            {
                currentTip = tipTexturesList.Count - 1;
            }
            else
            {
                currentTip--;
            }
            tipsMenuBackground.transform.GetChild(0).gameObject.GetComponent<RawImage>().texture = tipTexturesList[currentTip];
            SwitchTipsText();
        }
        else
        {
            if(currentTip >= (tipTexturesList.Count - 1))
            {
                currentTip = 0;
            }
            else
            {
                currentTip++;
            }
            tipsMenuBackground.transform.GetChild(0).gameObject.GetComponent<RawImage>().texture = tipTexturesList[currentTip];
            SwitchTipsText();
        }
    }

    /// <summary>
    /// Toggles the game services container and bookmarks together and stores the state, so Start
    /// restores it the next time the menu loads.
    /// </summary>
    public void GameControllerButtonClicked()
    {
        if(ConsistentDataHandler.consistentDataHandler.gameServicesMenuActive)
        {
            gameServicesMenuContainer.SetActive(false);
            foreach (Transform child in bookmarks.transform)
            {
                child.gameObject.SetActive(false);
            }
            ConsistentDataHandler.consistentDataHandler.gameServicesMenuActive = false;
        }
        else
        {
            gameServicesMenuContainer.SetActive(true);
            foreach (Transform child in bookmarks.transform)
            {
                child.gameObject.SetActive(true);
            }
            ConsistentDataHandler.consistentDataHandler.gameServicesMenuActive = true;    
        }
    }

    public void AchievementsButtonClicked()
    {
        if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
        {
            AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Achievements button activated");
        }
        Social.ShowAchievementsUI();
    }

    public void LeaderboardsButtonClicked()
    {
        if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
        {
            AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Leaderboards button activated");
        }
        Social.ShowLeaderboardUI();
    }

    public void iOSLeaderboardsButtonClicked()
    {
    }

    public void iOSAchievementsButtonClicked()
    {
    }

    /// <summary>
    /// A second click while a sign-in is pending does nothing. When signed in, a click signs out
    /// and saves; otherwise it starts an interactive sign-in.
    /// </summary>
    public void GameServicesLogInButtonClicked()
    {
        if(!signingInToGameServices)
        {
            if(ConsistentDataHandler.consistentDataHandler.userSignedInToGameServices)
            {
                GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
                // Clearing gameServicesActive stops Start from trying a silent sign-in on later
                // launches.
                ConsistentDataHandler.consistentDataHandler.gameServicesActive = false;
                ConsistentDataHandler.consistentDataHandler.userSignedInToGameServices = false;
                gameServicesLogInButton.GetComponent<Image>().sprite = gameServicesInactiveTexture;
                ConsistentDataHandler.consistentDataHandler.SaveData();
            }
            else
            {
                signingInToGameServices = true;
                gameServicesLogInButton.GetComponent<Image>().sprite = gameServicesDisabledTexture;
                Social.localUser.Authenticate(success =>
                {
                    if(success)
                    {
                        // gameServicesActive is set only on success, so a failed attempt does not
                        // turn on silent sign-in for later launches.
                        ConsistentDataHandler.consistentDataHandler.gameServicesActive = true;
                        ConsistentDataHandler.consistentDataHandler.userSignedInToGameServices = true;
                        gameServicesLogInButton.GetComponent<Image>().sprite = gameServicesActiveTexture;
                        signingInToGameServices = false;
                        ConsistentDataHandler.consistentDataHandler.UpdateGameServicesStates();
                    }
                    else
                    {
                        ConsistentDataHandler.consistentDataHandler.userSignedInToGameServices = false;
                        gameServicesLogInButton.GetComponent<Image>().sprite = gameServicesInactiveTexture;
                        signingInToGameServices = false;
                    }
                });
                // SaveData runs right after the request is sent, before the callback has reported
                // its result.
                ConsistentDataHandler.consistentDataHandler.SaveData();
            }
        }
    }

    /// <summary>
    /// Starts purchase item 6 unless some in-app purchase is already owned, in which case a
    /// thank-you message is shown instead.
    /// </summary>
    public void SimpleShopButtonClicked()
    {
        if(!IAPHandler.iapHandler.IsAnyIAPUnlocked())
        {
            IAPHandler.iapHandler.performIAP(6);
        }
        else
        {
            ActivateMessageScreen("You already paid\nfor the game.\n\nThanks!");
        }
    }

    /// <summary>
    /// currentlyActiveMenu is the code of the panel the shop is opened from, or 0 from the main
    /// menu; that panel is closed first, and the menu is hidden and time paused again right after.
    /// </summary>
    public void ShopButtonClicked(int currentlyActiveMenu)
    {   
        if(currentlyActiveMenu > 0)
        {
            CloseButtonClicked(currentlyActiveMenu);
        }
        menuActive = true;
        activeMenu = 6;
        DeactivateMenuElements();
        // The motivation overlay appears automatically once, the first time the shop opens from
        // anywhere except world selection; flag slot 5 is saved at once so it does not appear
        // again.
        if(ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[5] == 0 && currentlyActiveMenu != 1)
        {
            ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[5] = 1;
            ConsistentDataHandler.consistentDataHandler.SaveData();
            motivationTextScreen.SetActive(true);
        }
        shopMenu.SetActive(true);
        if(AnalyticsHandler.analyticsHandler != null && currentlyActiveMenu == 0 && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
        {
            AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Shop opened from main menu");
        }
        // The billing service runs only while the shop is open; CloseButtonClicked case 6 stops
        // it. Tile colours are refreshed every time the shop opens.
        SoomlaStore.StartIabServiceInBg();
        UpdatePurchasedItems();
    }

    public void BuyButtonClicked(int itemType)
    {
        if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
        {
            AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Buy button activated: " + itemType);
        }
        IAPHandler.iapHandler.performIAP(itemType);
    }

    /// <summary>
    /// Toggles the motivation overlay; opening it by hand also sets slot 5, so the automatic
    /// showing in ShopButtonClicked is skipped from then on.
    /// </summary>
    public void MotivationTextButtonClicked()
    {
        if(motivationTextScreen.activeSelf)
        {
            motivationTextScreen.SetActive(false);
        }
        else
        {
            if(ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[5] == 0)
            {
                ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[5] = 1;
                ConsistentDataHandler.consistentDataHandler.SaveData();
            }
            motivationTextScreen.SetActive(true);
            if(AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
            {
                AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Motivation text button activated");
            }
        }
    }

    /// <summary>
    /// Uses code 7, so a close or back press hides the message screen and restores the main menu.
    /// </summary>
    public void ActivateMessageScreen(string message)
    {
        menuActive = true;
        activeMenu = 7;
        messageScreenBackground.transform.GetChild(1).gameObject.GetComponent<Text>().text = message;
        DeactivateMenuElements();
        messageScreen.SetActive(true);
    }

    public void PlayMenuClickSound()
    {
        if(ConsistentDataHandler.consistentDataHandler.soundActive)
        {
            menuClickSource.Play();
        }
    }

    /// <summary>
    /// Finishes the two-step start for worlds above 1: it stores the chosen mode on the shared data
    /// handler, resumes time and loads the scene picked in StartWorldButtonClicked.
    /// </summary>
    public void StartGameModeButtonClicked(int mode)
    {
        ConsistentDataHandler.consistentDataHandler.gameMode = mode;
        Time.timeScale = 1f;
        loadingScreen.SetActive(true);
        worldSelectionMenu.SetActive(false);
        ToggleModeButtons(false);
        SceneManager.LoadScene(currentlySelectedWorld);
    }

    /// <summary>
    /// Showing the challenge and creative buttons hides child 1 of every world tile, and hiding
    /// them shows it again, so only one of the two is visible at a time.
    /// </summary>
    private void ToggleModeButtons(bool activate)
    {
        if(activate)
        {
            challengeModeButton.SetActive(true);
            creativeModeButton.SetActive(true);
            foreach(GameObject button in gameWorldPictureButtons)
            {
                button.transform.GetChild(1).gameObject.SetActive(false);
            }
        }
        else
        {
            challengeModeButton.SetActive(false);
            creativeModeButton.SetActive(false);
            foreach(GameObject button in gameWorldPictureButtons)
            {
                button.transform.GetChild(1).gameObject.SetActive(true);
            }
        }
    }

    
}
