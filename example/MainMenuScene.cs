// Scene 0, the main menu, as its scene file would hold it: the objects MainMenuLogic and the settings
// buttons use, wired to their handlers. Art is blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds scene 0 by creating the menu objects and assigning them to MainMenuLogic's fields; each
/// close button passes its own number (1 world selection, 2 settings, 3 info, 4 quit, 5 tips, 6
/// shop, 7 message).
/// </summary>
public static class MainMenuScene
{
    public static void Build()
    {
        PersistentHandlers();
        MainCamera(5);
        GameObject scripts = Obj("Scripts");
        MainMenuLogic menu = scripts.AddComponent<MainMenuLogic>();
        menu.menuClickSource = scripts.AddComponent<AudioSource>();

        // Every UI button plays the click sound before its own handler.
        GameObject Button(string name, GameObject parent, Action handler)
        {
            // UIButton gets two handlers: the click sound, then the button's own handler.
            return UIButton(name, parent, menu.PlayMenuClickSound, handler);
        }

        menu.menuElements = Obj("Menu Elements");
        menu.titleText = Label("Title", menu.menuElements, "Main Menu").gameObject;
        Button("Play Button", menu.menuElements, menu.WorldSelectionButtonClicked);
        Button("Settings Button", menu.menuElements, menu.SettingsButtonClicked);
        Button("Info Button", menu.menuElements, menu.InfoButtonClicked);
        Button("Tips Button", menu.menuElements, menu.TipsButtonClicked);
        // The shop opened from here passes 0 and the one in world selection passes 1; the homepage
        // and blog buttons pass 1 and 2.
        Button("Shop Button", menu.menuElements, () => menu.ShopButtonClicked(0));
        Button("Full Game Button", menu.menuElements, menu.SimpleShopButtonClicked);
        Button("Homepage Button", menu.menuElements, () => menu.HomepageButtonClicked(1));
        Button("Blog Button", menu.menuElements, () => menu.HomepageButtonClicked(2));
        Button("Facebook Button", menu.menuElements, menu.FacebookButtonClicked);
        Button("Twitter Button", menu.menuElements, menu.TwitterButtonClicked);
        Button("Discord Button", menu.menuElements, menu.DiscordButtonClicked);
        Button("Privacy Policy Button", menu.menuElements, menu.PrivacyPolicyButtonClicked);
        Button("Rating Button", menu.menuElements, menu.RatingButtonClicked);
        Button("Game Controller Button", menu.menuElements, menu.GameControllerButtonClicked);

        menu.gameServicesActiveTexture = Art("Game Services Signed In");
        menu.gameServicesInactiveTexture = Art("Game Services Signed Out");
        menu.gameServicesDisabledTexture = Art("Game Services Signing In");
        menu.gameServicesMenuContainer = Obj("Game Services Menu", menu.menuElements);
        menu.gameServicesLogInButton = Button("Game Services Button", menu.gameServicesMenuContainer, menu.GameServicesLogInButtonClicked);
        // The log-in button starts with the signed-out texture as its sprite.
        menu.gameServicesLogInButton.GetComponent<Image>().sprite = menu.gameServicesInactiveTexture;
        Button("Achievements Button", menu.gameServicesMenuContainer, menu.AchievementsButtonClicked);
        Button("Leaderboards Button", menu.gameServicesMenuContainer, menu.LeaderboardsButtonClicked);
        menu.bookmarks = Obj("Bookmarks");
        Label("Achievements Bookmark", menu.bookmarks, "Achievements");
        Label("Leaderboards Bookmark", menu.bookmarks, "Leaderboards");

        // The local Button function is passed on, so world-selection buttons also play the click
        // sound.
        BuildWorldSelection(menu, Button);
        BuildSettings(menu);

        menu.infoMenu = Obj("Info Menu", null, false);
        Label("Info Text", menu.infoMenu, "Build the tower stage by stage.");
        Button("Info Close Button", menu.infoMenu, () => menu.CloseButtonClicked(3));

        menu.quitMenu = Obj("Quit Menu", null, false);
        Label("Quit Text", menu.quitMenu, "Quit the game?");
        Button("Quit Yes Button", menu.quitMenu, menu.QuitGameButtonClicked);
        Button("Quit No Button", menu.quitMenu, () => menu.CloseButtonClicked(4));

        menu.tipsMenu = Obj("Tips Menu", null, false);
        GameObject tipsBackground = Obj("Tips Background", menu.tipsMenu);
        Obj("Tip Image", tipsBackground).AddComponent<RawImage>();
        Label("Tip Text", tipsBackground, "");
        // The Next button passes false to IterateTipsButton and the Previous button passes true.
        Button("Next Tip Button", menu.tipsMenu, () => menu.IterateTipsButton(false));
        Button("Previous Tip Button", menu.tipsMenu, () => menu.IterateTipsButton(true));
        Button("Tips Close Button", menu.tipsMenu, () => menu.CloseButtonClicked(5));

        menu.shopMenu = Obj("Shop Menu", null, false);
        Label("Shop Title", menu.shopMenu, "Shop");
        GameObject shopBackground = Obj("Shop Background", menu.shopMenu);
        string[] items = { "Remove Ads", "Unlimited Deco Items", "Unlock Worlds", "Ads And Deco", "Ads And Worlds", "All In One" };
        for (int i = 0; i < items.Length; i++)
        {
            // Items are numbered from 1 in array order, so "Buy Remove Ads" passes 1 and "Buy All
            // In One" passes 6; the copy gives each lambda its own number.
            int item = i + 1;
            GameObject itemButton = Button("Buy " + items[i], shopBackground, () => menu.BuyButtonClicked(item));
            Label(items[i] + " Label", itemButton, items[i]);
        }
        Button("Motivation Text Button", menu.shopMenu, menu.MotivationTextButtonClicked);
        Button("Shop Close Button", menu.shopMenu, () => menu.CloseButtonClicked(6));
        // A hidden child of the shop menu, shown only while the shop menu is active.
        menu.motivationTextScreen = Obj("Motivation Text Screen", menu.shopMenu, false);
        Label("Motivation Text", menu.motivationTextScreen, "Your support keeps new worlds coming.");

        menu.messageScreen = Obj("Message Screen", null, false);
        GameObject messageBackground = Obj("Message Background", menu.messageScreen);
        Obj("Message Frame", messageBackground);
        Label("Message Text", messageBackground, "");
        Button("Message Close Button", menu.messageScreen, () => menu.CloseButtonClicked(7));

        menu.loadingScreen = Obj("Loading Screen", null, false);
        Label("Loading Text", menu.loadingScreen, "Loading...");
    }

    private static void BuildWorldSelection(MainMenuLogic menu, Func<string, GameObject, Action, GameObject> Button)
    {
        menu.worldSelectionMenu = Obj("World Selection Menu", null, false);
        GameObject background = Obj("World Selection Background", menu.worldSelectionMenu);
        string[] names = { "Intro", "World 1", "World 2" };
        // World ids run 1 to 3 for "Intro", "World 1" and "World 2", and the name is read at index
        // id − 1.
        for (int id = 1; id <= names.Length; id++)
        {
            int world = id;
            string name = names[world - 1];
            GameObject picture = Button(name + " Picture", background, () => menu.StartWorldButtonClicked(world));
            // Only the intro picture starts visible.
            picture.SetActive(world == 1);
            GameObject overlay = Picture(name + " Lock", picture, "Lock", false).gameObject;
            // World id 2 gets the "play the intro" text; ids 1 and 3 get the stage 10 text.
            Label(name + " Locked Text", overlay, world == 2 ? "Play the intro to unlock." : "Reach stage 10 of world 1 to unlock.");
            Picture(name + " Lock Frame", overlay);
            Picture(name + " Lock Shine", overlay);
            Label(name + " Purchase Text", overlay, "Unlock every world in the shop.", false);
            Picture(name + " Purchase Icon", overlay, "Shop", false);
            Label(name + " Title", picture, name);
            // List index 0 is the intro picture, following the id order.
            menu.gameWorldPictureButtons.Add(picture);
        }
        Button("Forward Button", menu.worldSelectionMenu, menu.ForwardButtonClicked);
        Button("Back Button", menu.worldSelectionMenu, menu.BackButtonClicked);
        // Both mode buttons start hidden; the story-mode button passes 1 and the creative-mode
        // button 2.
        menu.challengeModeButton = Button("Story Mode Button", menu.worldSelectionMenu, () => menu.StartGameModeButtonClicked(1));
        menu.challengeModeButton.SetActive(false);
        menu.creativeModeButton = Button("Creative Mode Button", menu.worldSelectionMenu, () => menu.StartGameModeButtonClicked(2));
        menu.creativeModeButton.SetActive(false);
        Button("World Selection Shop Button", menu.worldSelectionMenu, () => menu.ShopButtonClicked(1));
        Button("World Selection Close Button", menu.worldSelectionMenu, () => menu.CloseButtonClicked(1));
    }

    private static void BuildSettings(MainMenuLogic menu)
    {
        menu.settingsMenu = Obj("Settings Menu", null, false);
        GameObject SettingsButton(string name, Action<GameObject> click)
        {
            // Created without a handler, so the click sound and the click action are added as two
            // listeners in that order.
            GameObject go = UIButton(name, menu.settingsMenu);
            go.GetComponent<Button>().onClick.AddListener(menu.PlayMenuClickSound);
            // The button object is passed in at click time, so the handler can look up a component
            // that is added only after SettingsButton returns.
            go.GetComponent<Button>().onClick.AddListener(() => click(go));
            Label(name + " Label", go, "");
            return go;
        }
        // The component is added after the button exists; its click handler finds it through
        // GetComponent.
        SoundButton sound = SettingsButton("Sound Button", go => go.GetComponent<SoundButton>().SoundButtonClicked()).AddComponent<SoundButton>();
        sound.soundOnTexture = Art("Sound On");
        sound.soundOffTexture = Art("Sound Off");
        MusicButton music = SettingsButton("Music Button", go => go.GetComponent<MusicButton>().MusicButtonClicked()).AddComponent<MusicButton>();
        music.musicOnTexture = Art("Music On");
        music.musicOffTexture = Art("Music Off");
        GraphicsButton graphics = SettingsButton("Graphics Button", go => go.GetComponent<GraphicsButton>().GraphicsButtonClicked()).AddComponent<GraphicsButton>();
        graphics.graphicsHighTexture = Art("Graphics High");
        graphics.graphicsLowTexture = Art("Graphics Low");
        // The close button uses the same sound-then-handler form as the local Button function in
        // Build.
        UIButton("Settings Close Button", menu.settingsMenu, menu.PlayMenuClickSound, () => menu.CloseButtonClicked(2));
    }
}
