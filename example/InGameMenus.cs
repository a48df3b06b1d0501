// The in-game menus of the world scenes, as the scene files hold them: each menu with the children
// InGameMenuLogic indexes and its UI buttons wired to the handlers. Art is blank.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static SceneKit;

/// <summary>
/// Fills each menu field of InGameMenuLogic with a hidden object tree. Each button calls its
/// handler with a fixed number naming the menu it sits in (0 pause, 1 stage cleared, 2 stage failed
/// and so on), the same number Notice passes as menuType.
/// </summary>
public static class InGameMenus
{
    /// <summary>
    /// photoButtons needs at least one element: the first one's screenshot holder is moved into the
    /// screenshot menu.
    /// </summary>
    public static void Build(InGameMenuLogic logic, int world, PhotoButton[] photoButtons)
    {
        // The pause menu has only a title before its eight buttons, and every button passes 0.
        logic.pauseMenu = Menu("Pause Menu", "Paused", 0);
        Buttons(logic.pauseMenu, ("Resume Button", () => logic.ResumeButtonClicked(0)), ("Reset Level Button", () => logic.ResetLevelButtonClicked(0)),
            ("Reset Chapter Button", () => logic.ResetChapterButtonClicked(0)), ("Reset World Button", () => logic.ResetWorldButtonClicked(0)),
            ("Save Button", () => logic.MainSaveButtonClicked(0)), ("Load Button", () => logic.MainLoadButtonClicked(0)),
            ("Switch Chapter Button", () => logic.MainSwitchChapterButtonClicked(0)), ("Main Menu Button", () => logic.MainMenuButtonClicked(0)));

        // Stage cleared: children 0-2 the "+N" rows, 3 the background, 4 the Look button.
        logic.stageClearedMenu = Obj("Stage Cleared Menu", null, false);
        // The three rows are created before the background, so they take children 0-2 and the
        // background child 3.
        for (int i = 0; i < 3; i++)
        {
            Image row = Picture("New Items Row " + (i + 1), logic.stageClearedMenu, "New Items", false);
            Label("New Items Row " + (i + 1) + " Text", row.gameObject, "");
        }
        GameObject cleared = Obj("Stage Cleared Background", logic.stageClearedMenu);
        // Slots names each slot after the background's child count at that moment. The first ten
        // are "Cleared Slot 0" to "Cleared Slot 9", the two buttons take indices 10 and 11, and
        // the next fifteen are "Cleared Slot 12" to "Cleared Slot 26".
        Slots(cleared, 10, "Cleared");
        ButtonWithText("Cleared Save Button", cleared, "Save", () => logic.MainSaveButtonClicked(1));
        ButtonWithText("Cleared Main Menu Button", cleared, "Main menu", () => logic.MainMenuButtonClicked(1));
        Slots(cleared, 15, "Cleared");
        ButtonWithText("Look Button", logic.stageClearedMenu, "Look", logic.LookButtonClicked);
        // Continue comes after the Look button, so it is child 5 of the menu.
        Buttons(logic.stageClearedMenu, ("Continue Button", () => logic.ResumeButtonClicked(1)));

        // A title followed by seven empty slots; all five buttons pass 2.
        logic.stageFailedMenu = Menu("Stage Failed Menu", "Stage failed", 7);
        ButtonWithText("Failed Look Button", logic.stageFailedMenu, "Look", logic.LookButtonClicked);
        Buttons(logic.stageFailedMenu, ("Retry Button", () => logic.RetryButtonClicked(2)), ("Failed Reset Level Button", () => logic.ResetLevelButtonClicked(2)),
            ("Failed Tips Button", () => logic.TipsButtonClicked(2)), ("Failed Example Button", () => logic.ExampleButtonClicked(2)),
            ("Failed Main Menu Button", () => logic.MainMenuButtonClicked(2)));

        logic.skipMenu = Menu("Skip Menu", "Skip the tutorial?", 0);
        // Yes skips and No resumes; both pass 3.
        Buttons(logic.skipMenu, ("Skip Yes Button", () => logic.SkipButtonClicked(3)), ("Skip No Button", () => logic.ResumeButtonClicked(3)));
        // A title only, with no buttons.
        logic.pointsMenu = Menu("Points Menu", "Points", 0);
        // Each notice is titled after its name without " Screen" or " Menu" (here "Bonus Item")
        // and closes by resuming with its number.
        logic.bonusItemScreen = Notice("Bonus Item Screen", logic, 4);
        logic.redBlocksScreen = Notice("Red Blocks Screen", logic, 5);
        logic.insertionScreen = Notice("Insertion Screen", logic, 6);
        logic.flyingBlocksScreen = Notice("Flying Blocks Screen", logic, 7);
        logic.pointsScreen = Notice("Points Screen", logic, 8);
        // Goes under the background after its title, at index 1.
        Label("Points Info Text", logic.pointsScreen.transform.GetChild(0).gameObject, "Cover energy crystals with blocks: each one adds its points.");
        // The info button beside the points display opens the points screen while no menu is open.
        UIButton("Info Button", null, () => logic.InfoButtonClicked(8));
        logic.bonusPointsScreen = Notice("Bonus Points Screen", logic, 9);

        logic.videoScreen = Menu("Video Menu", "Video", 0);
        logic.videoScreen.transform.GetChild(0).gameObject.AddComponent<VideoPlayer>(); // searched on the background itself, also while the menu is hidden
        // Clip names number from 1, so index 0 of videoClips is "Tutorial Video 1".
        for (int i = 1; i <= 10; i++) logic.videoClips.Add(new VideoClip { name = "Tutorial Video " + i });
        Buttons(logic.videoScreen, ("Video Close Button", () => logic.ResumeButtonClicked(11)));

        // Each background holds a title and two slots, so the three slot buttons added below sit
        // at indices 3, 4 and 5.
        logic.loadingMenu = Menu("Load Menu", "Load", 2);
        logic.savegameMenu = Menu("Save Menu", "Save", 2);
        for (int slot = 1; slot <= 3; slot++)
        {
            // A copy for each pass: the lambda captures s, so each button keeps its own slot
            // number instead of the loop variable's final value.
            int s = slot;
            ButtonWithText("Load Slot " + slot, logic.loadingMenu.transform.GetChild(0).gameObject, "Empty", () => logic.SimpleLoadButtonClicked(s));
            ButtonWithText("Save Slot " + slot, logic.savegameMenu.transform.GetChild(0).gameObject, "Empty", () => logic.SimpleSaveButtonClicked(s));
        }
        Buttons(logic.loadingMenu, ("Load Close Button", () => logic.ResumeButtonClicked(12)));
        Buttons(logic.savegameMenu, ("Save Close Button", () => logic.ResumeButtonClicked(13)));

        // Screenshot menu background: 0 title, 1 the picture, 2 where it is stored, 3 save, 4 the first picture's hint, 5 saved.
        logic.screenshotScreen = Menu("Screenshot Menu", "Your picture", 0);
        GameObject shot = logic.screenshotScreen.transform.GetChild(0).gameObject;
        // This must come straight after Menu so the holder becomes child 1. Passing false to
        // SetParent keeps the holder's local position, rotation and scale rather than its world
        // ones.
        photoButtons[0].screenshotHolder.transform.SetParent(shot.transform, false);
        Label("Storage Path Text", shot, "").gameObject.AddComponent<DisplayStoragePathText>();
        ButtonWithText("Screenshot Save Button", shot, "Save", logic.ScreenshotSaveButton);
        GameObject hint = Label("First Screenshot Hint", shot, "Save or share your picture.", false).gameObject;
        // All photo buttons point at this one hint object.
        foreach (PhotoButton photoButton in photoButtons) photoButton.secondTutorialObject = hint;
        Label("Screenshot Saved Text", shot, "Saved to the gallery.", false);
        Buttons(logic.screenshotScreen, ("Screenshot Share Button", logic.ScreenshotShareButton), ("Gallery Button", logic.ScreenshotGalleryButtonClicked),
            ("Screenshot Close Button", () => logic.ResumeButtonClicked(14)));

        // With an empty title, Menu puts a slot at child 0 instead, followed by six more.
        logic.choiceMenu = Menu("Chapter Choice Menu", "", 6);
        // Placed under that first slot's own inner label, two levels below the background.
        Label("Chapter Choice Text", logic.choiceMenu.transform.GetChild(0).GetChild(0).gameObject, "A new chapter awaits.");
        // Next Chapter resumes and Stay cancels the switch; both pass 15.
        Buttons(logic.choiceMenu, ("Next Chapter Button", () => logic.ResumeButtonClicked(15)), ("Stay Button", () => logic.AbortLevelSwitchButtonClicked(15)));
        logic.chapterSwitchMenu = Obj("Chapter Switch Menu", null, false);
        GameObject chapters = Obj("Chapter Switch Background", logic.chapterSwitchMenu);
        for (int chapter = 1; chapter <= 6; chapter++)
        {
            // Copied for the same reason as s above, so each button switches to its own chapter.
            int c = chapter;
            ButtonWithText("Chapter " + chapter + " Button", chapters, "Chapter " + chapter, () => logic.SimpleSwitchChapterButtonClicked(c));
        }
        Buttons(logic.chapterSwitchMenu, ("Chapter Switch Close Button", () => logic.AbortLevelSwitchButtonClicked(16)),
            ("Shop Button", () => logic.ShopButtonClicked(16)));

        // The Next button passes false to IterateTipsButton and the Previous button passes true.
        logic.tipsMenu = PagedMenu("Tips Menu", () => logic.IterateTipsButton(false), () => logic.IterateTipsButton(true), () => logic.ResumeButtonClicked(17));
        logic.dangerScreen = Notice("Danger Menu", logic, 18);
        logic.textScreen = Notice("Text Screen", logic, 19);
        logic.lastChapterScreen = Notice("Last Chapter Screen", logic, 20);
        logic.photoLoadScreen = Notice("Photo Load Screen", logic, 21);

        // This menu has no close button; each of its three buttons has its own handler.
        logic.ratingMenu = Obj("Rating Menu", null, false);
        GameObject rating = Obj("Rating Background", logic.ratingMenu);
        Label("Rating Title", rating, "Rating");
        Label("Rating Question", rating, "Do you enjoy the game?");
        ButtonWithText("Rating No Button", rating, "No", logic.RatingNoButton);
        ButtonWithText("Rating Maybe Button", rating, "Maybe later", logic.RatingMaybeButton);
        ButtonWithText("Rating Yes Button", rating, "Yes", logic.RatingYesButton);

        logic.decoChoiceMenu = Obj("Deco Choice Menu", null, false);
        GameObject decoChoice = Obj("Deco Choice Background", logic.decoChoiceMenu);
        Label("Deco Choice Title", decoChoice, "Deco items");
        Label("Deco Choice Text", decoChoice, "Some more deco items?");
        ButtonWithText("Deco Video Button", decoChoice, "Watch a video", logic.DecoVideoButton);
        ButtonWithText("Deco Shop Button", decoChoice, "Shop", logic.DecoShopButton);
        Buttons(logic.decoChoiceMenu, ("Deco Choice Close Button", () => logic.ResumeButtonClicked(23)));

        logic.exampleMenu = PagedMenu("Example Menu", () => logic.IterateExampleButton(false), () => logic.IterateExampleButton(true), () => logic.ResumeButtonClicked(24));
        logic.tutorialCompletedMenu = Menu("Tutorial Completed Menu", "Tutorial completed!", 0);
        Buttons(logic.tutorialCompletedMenu, ("Tutorial Completed Close Button", () => logic.ResumeButtonClicked(25)),
            ("Tutorial Completed Example Button", () => logic.ExampleButtonClicked(25)));

        // The three labels start empty and are filled by the logic.
        logic.outlineMenu = Obj("Outline Menu", null, false);
        GameObject outline = Obj("Outline Background", logic.outlineMenu);
        Label("Outline Question", outline, "");
        Label("Outline Cost", outline, "");
        Label("Outline Points Icon", outline, "");
        ButtonWithText("Outline Cancel Button", outline, "Cancel", () => logic.ResumeButtonClicked(26));
        ButtonWithText("Outline Confirm Button", outline, "OK", logic.HandleOutlineButton);
        ButtonWithText("Outline Remove Button", outline, "Remove outline", logic.RemoveOutlineButton);

        logic.videoOverlayScreen = Obj("Video Overlay", null, false);
        Image overlay = Picture("Video Overlay Picture", logic.videoOverlayScreen, "Video Overlay");
        overlay.gameObject.AddComponent<BlinkingObject>();
        // The blinking overlay picture is itself the button, and a tap on it resumes with 27.
        overlay.gameObject.AddComponent<Button>().onClick.AddListener(() => logic.ResumeButtonClicked(27));
        logic.worldClearedScreen = Notice("World Cleared Menu", logic, 28);
        Label("World Cleared Text", logic.worldClearedScreen.transform.GetChild(0).gameObject, "World cleared!");

        logic.chapterHeadlineDisplay = Obj("Chapter Headline", null, false);
        logic.chapterHeadlineDisplay.AddComponent<HeadlineDisplay>();
        Label("Chapter Headline Title", logic.chapterHeadlineDisplay, "");
        Label("Chapter Headline Subtitle", logic.chapterHeadlineDisplay, "");
        // This container is created active, unlike the menus.
        logic.tutorialObjectsContainer = Obj("Tutorial Objects");
    }

    /// <summary>A menu (inactive) whose child 0 is its background with a title and slotCount empty slots after it.</summary>
    private static GameObject Menu(string name, string title, int slotCount)
    {
        GameObject menu = Obj(name, null, false);
        GameObject background = Obj(name + " Background", menu);
        // An empty title is replaced by one slot, so the background still has a child at index 0.
        // With slotCount 6 that makes seven slots, named Slot 0 to Slot 6.
        if (title.Length > 0) Label(name + " Title", background, title);
        else Slots(background, 1, name);
        Slots(background, slotCount, name);
        return menu;
    }

    private static GameObject Notice(string name, InGameMenuLogic logic, int menuType)
    {
        // For example, "Danger Menu" is titled "Danger". The background is child 0 of the notice
        // and its close button child 1.
        GameObject screen = Menu(name, name.Replace(" Screen", "").Replace(" Menu", ""), 0);
        Buttons(screen, (name + " Close Button", () => logic.ResumeButtonClicked(menuType)));
        return screen;
    }

    /// <summary>Tips and example menus: background children 0 picture, 1 text, 2 the close button; then next and previous.</summary>
    private static GameObject PagedMenu(string name, Action next, Action previous, Action close)
    {
        GameObject menu = Obj(name, null, false);
        GameObject background = Obj(name + " Background", menu);
        Obj(name + " Picture", background).AddComponent<RawImage>();
        Label(name + " Text", background, "");
        ButtonWithText(name + " Close Button", background, "Close", close);
        // Next and previous are menu children 1 and 2, after the background.
        Buttons(menu, (name + " Next Button", next), (name + " Previous Button", previous));
        return menu;
    }

    /// <summary>Empty slots the menu code fills by index: a Text with a child 0 Text.</summary>
    private static void Slots(GameObject parent, int count, string name)
    {
        for (int i = 0; i < count; i++)
        {
            // The name uses the parent's child count, so it matches the slot's index under the
            // parent, earlier non-slot children included.
            Text slot = Label(name + " Slot " + parent.transform.childCount, parent, "");
            Label(slot.name + " Label", slot.gameObject, "");
        }
    }

    private static GameObject ButtonWithText(string name, GameObject parent, string text, Action onClick)
    {
        GameObject button = UIButton(name, parent, onClick);
        Label(name + " Label", button, text);
        return button;
    }

    private static void Buttons(GameObject parent, params (string name, Action onClick)[] buttons)
    {
        // Buttons are added in argument order, which fixes their child indices.
        foreach ((string name, Action onClick) in buttons) UIButton(name, parent, onClick);
    }
}
