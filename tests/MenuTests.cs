/*
 * Drives world 2 through the text commands a player's input would send, using Play, and checks the
 * in-game menus: pause, save and load slots, level reset, the info and video screens, the chapter
 * switch shop, look mode, failed rounds, the outline offer, the rating question and chapter and
 * world resets. Every class derives from WorldTest, so each test gets a fresh launch and save
 * folder, and most tests begin with StartBuilding, which passes the intro and skips the basic
 * tutorial. Screen checks go through OnScreen, which needs an exact line of the host's screen
 * listing. State checks read the game's singletons, such as WorldDataHandler.worldDataHandler and
 * ConsistentDataHandler.consistentDataHandler.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of the pause menu and the screens reached from the build view; each test first places one
/// block, so there is a tower to save, reset or look at.
/// </summary>
public class InGameMenuTests : WorldTest
{
    /// <summary>World 2 in story mode, its tutorial skipped, one Standard block placed at the screen's centre.</summary>
    private Host StartWithABlock()
    {
        // StartBuilding launches twice, once for the intro and once into the world, then skips the
        // tutorial, so the tap below builds a block instead of stepping through the tutorial.
        Host host = StartBuilding();
        // The one-second wait lets the placement finish before callers count blocks; the tutorial
        // castle already holds five Standard blocks, so the count becomes six.
        Play(host, "click Standard Button", "tap 960 540", "wait 1");
        return host;
    }

    /// <summary>
    /// Counts Standard block clones in the scene, including the five that belong to the tutorial
    /// castle.
    /// </summary>
    private static int Placed()
    {
        return Blocks("StandardBlock").Length;
    }

    [Fact]
    public void BackOpensThePauseMenuWhichStopsTimeAndResumeGoesOn()
    {
        Host host = StartWithABlock();
        Play(host, "key escape");
        Assert.True(OnScreen("text Pause Menu Title: Paused"));
        // Pausing is checked through the engine clock as well as the menu: a timeScale of 0 means
        // Unity's physics stand still.
        Assert.Equal(0, Time.timeScale);

        Play(host, "click Resume Button");

        Assert.False(OnScreen("text Pause Menu Title: Paused"));
        Assert.Equal(1, Time.timeScale);
        // The on-screen Pause Button is a second way into the same menu; it is checked after
        // Resume, so the menu is known to be closed first.
        Play(host, "click Pause Button");
        Assert.True(OnScreen("text Pause Menu Title: Paused"));
    }

    [Fact]
    public void ASavedSlotKeepsItsDateLabelAndLoadingItRestoresTheTower()
    {
        Host host = StartWithABlock();
        // A device whose locale writes decimals with a comma, as the save's fields are split on commas.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // The slot writes gameData4World1.dat, next to the gameData1 to gameData3 files that world
        // start and Play write.
        Play(host, "key escape", "click Save Button", "wait 1", "click Save Slot 1", "wait 1");
        Assert.True(File.Exists(Path.Combine(saveFolder, "gameData4World1.dat")));
        // The label is read from the handler and its line breaks are turned into " / ", the form
        // the screen listing uses for multi-line text, so one string can be matched on both the
        // save menu and the load menu.
        string label = ConsistentDataHandler.consistentDataHandler.savegameLabelsWorld1[0].Replace("\n", " / ");
        // A label other than Empty shows that the save gave the slot a date label.
        Assert.NotEqual("Empty", label);
        Assert.True(OnScreen("text Save Slot 1 Label: " + label));
        // Two escapes close the save menu and then the pause menu, returning to building.
        Play(host, "key escape", "key escape");
        // The newest Standard clone's position is kept, so the loaded tower can later be checked
        // for a block at exactly that spot.
        Vector3 saved = Engine.SceneObjects().Last(o => o.name == "StandardBlock(Clone)").transform.position;
        Vector3 placed = Camera.main.WorldToScreenPoint(saved);
        // The tap lands on the saved block, 40 pixels lower so it avoids the stage line, and
        // removes it: the count drops from six to five, which gives the load something to restore.
        Play(host, "tap " + (int)placed.x + " " + (int)(placed.y - 40), "wait 1"); // below the stage line that crosses it
        Assert.Equal(5, Placed());

        // Load is reached from the pause menu just as Save was, and its list must show the same
        // label the save list showed.
        Play(host, "key escape", "click Load Button", "wait 1");
        Assert.True(OnScreen("text Load Slot 1 Label: " + label));
        // Two seconds give the scene time to rebuild the loaded tower before it is counted.
        Play(host, "click Load Slot 1", "wait 2");

        Assert.Equal(6, Placed());
        // Unity's Vector3 == compares with only a tiny tolerance, so the restored block must sit
        // on the saved spot, not merely near it.
        Assert.Contains(Blocks("StandardBlock"), block => block.transform.position == saved);
    }

    [Fact]
    public void ResetLevelGoesBackToTheStagesStartAndMainMenuLeavesTheWorld()
    {
        Host host = StartWithABlock();
        // Six Standard blocks: the castle's five plus the one just placed.
        Assert.Equal(6, Placed());
        // Reset Level reloads the stage's start; two seconds pass before the blocks are counted.
        Play(host, "key escape", "click Reset Level Button", "wait 2");
        Assert.Equal(0, Placed()); // the stage's start was saved before the tutorial castle was built

        Play(host, "key escape", "click Main Menu Button", "wait 1");

        // Leaving the world shows up as the active scene changing from 2 to 0.
        Assert.Equal(0, Engine.ActiveScene);
    }

    [Fact]
    public void TheInfoButtonLeadsThroughThePointsFlyingBlocksAndBonusPointsScreensBackToTheGame()
    {
        Host host = StartWithABlock();
        // The Info Button opens a chain of three screens, and each close button opens the next
        // one; time is frozen while the first screen is open.
        Play(host, "click Info Button");
        Assert.True(OnScreen("text Points Info Text: Cover energy crystals with blocks: each one adds its points."));
        Assert.Equal(0, Time.timeScale);

        Play(host, "click Points Screen Close Button");
        Assert.True(OnScreen("text Flying Blocks Screen Title: Flying Blocks"));
        Play(host, "click Flying Blocks Screen Close Button");
        Assert.True(OnScreen("text Bonus Points Screen Title: Bonus Points"));
        // Closing the last screen returns to building and sets timeScale back to 1.
        Play(host, "click Bonus Points Screen Close Button");

        Assert.False(OnScreen("text Bonus Points Screen Title: Bonus Points"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheVideoTipsButtonOpensTheStagesVideo()
    {
        Host host = StartWithABlock();
        // The video menu plays the stage's clip; the listing names the clip on the menu
        // background, Tutorial Video 1 for this stage.
        Play(host, "click Video Tips Button");

        Assert.True(OnScreen("button Video Close Button"));
        Assert.True(OnScreen("video Video Menu Background: Tutorial Video 1"));
    }

    [Fact]
    public void TheShopInTheChapterSwitchMenuEndsUnpaid()
    {
        Host host = StartWithABlock();
        // The chapter switch menu is reached from the pause menu, and its Chapter 1 button shows
        // it is open before the shop is tried.
        Play(host, "key escape", "click Switch Chapter Button", "wait 1");
        Assert.True(OnScreen("button Chapter 1 Button"));

        Play(host, "click Shop Button");

        // This assertion fails only if some IAP is unlocked and the all_in_one item is also held;
        // the shop must also have replaced the chapter menu.
        Assert.False(IAPHandler.iapHandler.IsAnyIAPUnlocked() && Soomla.Store.StoreInventory.GetItemBalance("all_in_one") > 0);
        Assert.False(OnScreen("button Chapter 1 Button"));
    }

    [Fact]
    public void LookModeHidesTheClearedMenuAndShowsItAgain()
    {
        Host host = StartWithABlock();
        // Play with the block on the line starts the round, and twelve seconds cover the countdown
        // and the end of the round, when the cleared menu with its Continue button appears.
        Play(host, "click Play Button", "wait 12");
        Assert.True(OnScreen("button Continue Button"));

        // Look hides the cleared menu so the tower can be seen and relabels its own button Menu; a
        // second click brings the menu back.
        Play(host, "click Look Button");
        Assert.False(OnScreen("button Cleared Save Button"));
        Assert.True(OnScreen("text Look Button Label: Menu"));
        Play(host, "click Look Button");
        Assert.True(OnScreen("button Cleared Save Button"));
    }
}

/// <summary>
/// Failed-round tests: stage 3 hands out a Medium Roof, and the shared setup places it 250 pixels
/// above the stage line.
/// </summary>
public class FailedRoundTests : WorldTest
{
    /// <summary>Stage 3 hands out a roof; placed high above the line it fails the round.</summary>
    private Host FailWithARoofTooHigh()
    {
        Host host = StartBuilding();
        // Two cleared rounds advance from stage 1 to stage 3.
        ClearRound(host);
        ClearRound(host);
        // The stage line's screen height is read once here, so both taps below are placed relative
        // to it.
        int line = StageLine();
        // The Standard block on the line meets the height need, and the roof goes at x 1400, 250
        // pixels above the line; Play and a 12-second wait run the round to its end.
        Play(host, "click Standard Button", "tap 960 " + line, "wait 1", "click Medium Roof Button", "tap 1400 " + (line + 250), "wait 1",
            "click Play Button", "wait 12");
        return host;
    }

    [Fact]
    public void ARoofAboveTheLineFailsTheRoundWithItsReasonAndTheFailedSound()
    {
        FailWithARoofTooHigh();

        // The stage stays at 3, because a failed round does not advance.
        Assert.Equal(3, WorldDataHandler.worldDataHandler.currentStage);
        Assert.True(OnScreen("text Stage Failed Menu Title: roof placed too high!"));
        Assert.True(GameObject.Find("Sound Logic").GetComponent<SoundLogic>().levelFailedSource.isPlaying);
        // The roof that failed the round is gone from the scene afterwards.
        Assert.Empty(Blocks("LimitedMediumRoofNeeded"));
    }

    [Fact]
    public void TipsAndTheExampleFromTheFailedMenuPageAndReturnToIt()
    {
        Host host = FailWithARoofTooHigh();
        // Tips and Example both open from the failed menu, and each close returns to it, which the
        // Retry button's presence confirms.
        Play(host, "click Failed Tips Button");
        Assert.True(OnScreen("image Tips Menu Picture [Tip01]"));
        Play(host, "click Tips Menu Next Button");
        Assert.True(OnScreen("image Tips Menu Picture [Tip02]"));
        Play(host, "click Tips Menu Close Button");
        Assert.True(OnScreen("button Retry Button"));

        Play(host, "click Failed Example Button");
        Assert.True(OnScreen("image Example Menu Picture [Example1]"));
        // Previous from the first example wraps around to the last one, Example29.
        Play(host, "click Example Menu Previous Button");
        Assert.True(OnScreen("image Example Menu Picture [Example29]"));
        Play(host, "click Example Menu Close Button");
        Assert.True(OnScreen("button Retry Button"));
    }

    [Fact]
    public void RetryRebuildsTheTowerAsItStoodBeforeTheRound()
    {
        Host host = FailWithARoofTooHigh();
        Assert.Empty(Blocks("LimitedMediumRoofNeeded"));

        // Retry restores the tower as it stood when Play was pressed, roof included, and the
        // failed menu closes.
        Play(host, "click Retry Button", "wait 2");

        Assert.Single(Blocks("LimitedMediumRoofNeeded"));
        Assert.False(OnScreen("button Retry Button"));
    }
}

/// <summary>
/// Tests of the outline offer that opens when a ghost outline, an outlined frozen block or a
/// removable zone is tapped.
/// </summary>
public class OutlineTests : WorldTest
{
    [Fact]
    public void ATappedGhostOutlineIsOfferedForPointsItCannotYetAffordAndCancelKeepsIt()
    {
        Host host = ReachStageSeven();
        // Only ghosts that carry a GhostBlock component and whose screen point lies well inside
        // the 1920 by 1080 view are picked, so the tap hits the ghost rather than an edge or a
        // menu.
        GameObject ghost = WorldDataHandler.worldDataHandler.ghostObjectList.Where(g => g != null && g.GetComponent<GhostBlock>() != null)
            .First(g => { Vector3 p = ScreenPoint(g); return p.x > 300 && p.x < 1600 && p.y > 150 && p.y < 900; });
        Vector3 at = ScreenPoint(ghost);
        // The points are kept so the test can show that cancelling costs nothing.
        int points = WorldDataHandler.worldDataHandler.worldPoints;

        Play(host, "tap " + (int)at.x + " " + (int)at.y, "wait 1");

        // The ghost costs 3000 points, which the player cannot yet afford, so the confirm button
        // is shown but cannot be clicked.
        Assert.True(OnScreen("text Outline Question: Buy?"));
        Assert.True(OnScreen("text Outline Cost: -3000"));
        Assert.False(GameObject.Find("Outline Confirm Button").GetComponent<UnityEngine.UI.Button>().interactable);
        Play(host, "click Outline Cancel Button", "wait 1");
        Assert.False(OnScreen("text Outline Question: Buy?"));
        Assert.True(ghost != null);
        Assert.Equal(points, WorldDataHandler.worldDataHandler.worldPoints);

        // Frozen blocks are outlined: a tap on one offers its deletion for points, and Remove outline keeps it, unoutlined.
        GameObject block = GameObject.FindGameObjectsWithTag("Fixed Building Block").Where(b => b.name == "StandardBlock(Clone)")
            .First(b => { Vector3 p = ScreenPoint(b); return p.x > 300 && p.x < 1600 && p.y > 150 && p.y < 900; });
        // Child 0 of a frozen block is its outline, and that child's active flag shows whether the
        // block is outlined.
        Assert.True(block.transform.GetChild(0).gameObject.activeSelf);
        at = ScreenPoint(block);
        Play(host, "tap " + (int)at.x + " " + (int)at.y, "wait 1");
        Assert.True(OnScreen("text Outline Question: Delete?"));
        Play(host, "click Outline Remove Button", "wait 1");
        Assert.False(OnScreen("text Outline Question: Delete?"));
        Assert.True(block != null);
        // Remove outline leaves the block in place and only turns off that child, at no cost in
        // points.
        Assert.False(block.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(points, WorldDataHandler.worldDataHandler.worldPoints);
    }

    [Fact]
    public void DeletingARemovableZoneCostsItsPoints()
    {
        Host host = StartBuilding();
        // ReachStage clears rounds until currentStage reaches 26, a stage that has removable
        // zones.
        ReachStage(host, 26);
        // The zones stand under the line, above the view: the player drags the nearest one into it.
        GameObject zone = Engine.SceneObjects().Where(o => o.name == "RemovableZone(Clone)").OrderBy(o => Mathf.Abs(ScreenPoint(o).x - 960)).First();
        Vector3 from = ScreenPoint(zone);
        // The drag goes from the centre to the zone's screen point mirrored through the centre.
        // For a zone at (1200, 1500) the drag ends at (720, -420), an offset of (-240, -960),
        // which brings the zone to (960, 540) if the view follows the finger one to one.
        Play(host, "drag 960 540 " + (int)(1920 - from.x) + " " + (int)(1080 - from.y), "wait 1");
        Vector3 at = ScreenPoint(zone);
        // Both the world total and the chapter total from GetChapterPoints(2) must drop by the
        // zone's cost.
        int points = WorldDataHandler.worldDataHandler.worldPoints, chapterPoints = Timer().GetChapterPoints(2);
        // At least 1000 points are needed, or the confirm button could not be used.
        Assert.True(points >= 1000);

        Play(host, "tap " + (int)at.x + " " + (int)at.y, "wait 1");
        Assert.True(OnScreen("text Outline Question: Delete?"));
        Assert.True(OnScreen("text Outline Cost: -1000"));
        Play(host, "click Outline Confirm Button", "wait 1");

        // Unity's overloaded == reports a destroyed object as null, which is how the zone's
        // removal is detected.
        Assert.True(zone == null);
        Assert.Equal(points - 1000, WorldDataHandler.worldDataHandler.worldPoints);
        Assert.Equal(chapterPoints - 1000, Timer().GetChapterPoints(2));
    }
}

/// <summary>
/// Tests of the rating question and of the pause menu's chapter and world resets.
/// </summary>
public class RatingAndResetTests : WorldTest
{
    [Fact]
    public void StageFifteenAsksForARatingAndYesTwiceOpensTheStorePage()
    {
        Host host = StartBuilding();
        ReachStage(host, 14);
        // Clearing stage 14 leads to stage 15; the video notices that may follow the cleared menu
        // are dismissed before the rating question is checked.
        BuildToTheLineAndPlay(host);
        Play(host, "wait 12", "click Continue Button", "wait 2");
        if (Host.Screenshot().Any(l => l.StartsWith("button Video Overlay Picture"))) Play(host, "click Video Overlay Picture", "wait 1");
        if (OnScreen("button Video Close Button")) Play(host, "click Video Close Button", "wait 1");
        Assert.True(OnScreen("text Rating Question: Do you enjoy the game?"));

        Play(host, "click Rating Yes Button");
        // ratingQuestionState becomes 2 after the first Yes and 3 after the second, and the second
        // Yes opens the store page, seen as an OpenURL line in the host output.
        Assert.Equal(2, ConsistentDataHandler.consistentDataHandler.ratingQuestionState);
        Assert.True(OnScreen("text Rating Yes Button Label: Yes"));
        Play(host, "click Rating Yes Button");

        Assert.Equal(3, ConsistentDataHandler.consistentDataHandler.ratingQuestionState);
        Assert.Contains(Output.ToString().Split('\n'), line => line.StartsWith("OpenURL "));
        Assert.False(OnScreen("button Rating Yes Button"));
    }

    [Fact]
    public void ResetChapterClearsTheChaptersTowerStagesAndPoints()
    {
        Host host = StartBuilding();
        // Reaching stage 4 means at least one chapter-1 round was cleared, so chapter1Points is
        // above zero before the reset.
        ReachStage(host, 4);
        Assert.Equal(4, WorldDataHandler.worldDataHandler.currentStage);
        Assert.True(WorldDataHandler.worldDataHandler.chapter1Points > 0);

        // Reset Chapter must bring the stage back to 1, leave no frozen blocks and set the chapter
        // and world points to zero.
        Play(host, "key escape", "click Reset Chapter Button", "wait 2");

        Assert.Equal(1, WorldDataHandler.worldDataHandler.currentStage);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Fixed Building Block"));
        Assert.Equal(0, WorldDataHandler.worldDataHandler.chapter1Points);
        Assert.Equal(0, WorldDataHandler.worldDataHandler.worldPoints);
    }

    [Fact]
    public void ResetWorldStartsTheWorldOverFromItsDefaultSave()
    {
        Host host = StartBuilding();
        // Afterwards there are six Standard blocks: the castle's five plus this one.
        Play(host, "click Standard Button", "tap 1100 700", "wait 1");
        Assert.Equal(6, Blocks("StandardBlock").Length);
        Vector3 placed = Blocks("StandardBlock").Last().transform.position;

        // Reset World reloads the world's default save, so the castle's five blocks come back and
        // the new block does not.
        Play(host, "key escape", "click Reset World Button", "wait 2");

        Assert.Equal(5, Blocks("StandardBlock").Length);
        Assert.DoesNotContain(Blocks("StandardBlock"), block => block.transform.position == placed);
        Assert.Equal(1, WorldDataHandler.worldDataHandler.currentStage);
        // The autosave must then match, byte for byte, gameData1World1.dat, the default file
        // written when the world first started.
        Assert.Equal(File.ReadAllBytes(System.IO.Path.Combine(saveFolder, "gameData1World1.dat")), File.ReadAllBytes(System.IO.Path.Combine(saveFolder, "autoSaveV2World1.dat")));
    }
}
