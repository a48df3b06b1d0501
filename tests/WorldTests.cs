/*
 * Covers building in worlds 2 and 3 from a fresh install: the defaults saved at world start and
 * the tutorial castle, the basic tutorial, placing, removing and running out of blocks, the paged
 * build menu, resuming an autosave, undo, camera pan and zoom, rounds with their countdown and
 * failure rules, decorations with the colour picker, and stage points. The classes build on
 * WorldTest's helpers, which launch the host, skip the tutorial and clear rounds with
 * BuildToTheLineAndPlay. Many counts rest on the world's start: five Standard and five Half blocks
 * in the castle, with ten uses of each.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : WorldTest
{
    [Fact]
    public void StartingAWorldSavesItsDefaultsHandsOutTheStageAndBuildsTheTutorialCastle()
    {
        // StartWorld stops after closing the stage video, with the basic tutorial still running.
        StartWorld();

        Assert.Equal(2, Engine.ActiveScene);
        // gameData1 and gameData2 are written as soon as the world starts, while gameData3 appears
        // only once a round is played.
        Assert.True(File.Exists(Path.Combine(saveFolder, "gameData1World1.dat")));
        Assert.True(File.Exists(Path.Combine(saveFolder, "gameData2World1.dat")));
        // The castle holds one Quadratic block, five Standard blocks and five Half blocks, and
        // each of those two buttons offers ten more.
        Assert.Single(Blocks("Quadratic"));
        Assert.Equal(5, Blocks("StandardBlock").Length);
        Assert.Equal(5, Blocks("HalfBlock").Length);
        Assert.True(OnScreen("guitext Standard Count: 10"));
        Assert.True(OnScreen("guitext Half Block Count: 10"));
        Assert.True(OnScreen("text Tutorial Counter Text: Tutorial - 1/3"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheBasicTutorialStepsOnTheMasterMenuTheStandardButtonAndItsTaps()
    {
        Host host = StartWorld();
        // The tutorial moves on only when the player does what it points at, first the master menu
        // and then the Standard button, which brings it to step 1.
        Play(host, "click Master Menu Button", "wait 2", "click Standard Button");
        Assert.Equal(1, Timer().currentTutorialStep);
        Assert.True(OnScreen("text Tutorial Text: spawn blocks until / you reach the line..."));

        // Each arrow click lets the tutorial place a block: two clicks reach step 3, raise the
        // Standard blocks from 5 to 7 and leave 8 of the ten uses.
        Play(host, "click First Tutorial Arrow", "wait 1", "click First Tutorial Arrow", "wait 1");

        Assert.Equal(3, Timer().currentTutorialStep);
        Assert.Equal(7, Blocks("StandardBlock").Length);
        Assert.True(OnScreen("guitext Standard Count: 8"));
    }

    [Fact]
    public void ATapBuildsASnappedBlockAndATapOnItRemovesItAndGivesItsUseBack()
    {
        Host host = StartBuilding();
        Play(host, "click Standard Button", "tap 1100 700", "wait 1");

        GameObject placed = Blocks("StandardBlock").Last();
        ObjectCreationLogic creation = GameObject.Find("Scripts").GetComponent<ObjectCreationLogic>();
        // RoundToPosition gives the snapped x for this block, and the placed block's x must match
        // it to three decimals, so taps snap to the grid.
        Assert.Equal(creation.RoundToPosition(placed.transform.position.x, placed.name), placed.transform.position.x, 3);
        Assert.Equal(6, Blocks("StandardBlock").Length);
        Assert.True(OnScreen("guitext Standard Count: 9"));

        // A tap on the same spot hits the new block and removes it, which returns the count to 10
        // and the castle to five blocks.
        Play(host, "tap 1100 700", "wait 1");

        Assert.Equal(5, Blocks("StandardBlock").Length);
        Assert.True(OnScreen("guitext Standard Count: 10"));
    }

    [Fact]
    public void ALimitedBlockTypeRunsOutAndItsButtonShowsIt()
    {
        Host host = StartBuilding();
        Play(host, "click Half Block Button");
        // Ten taps on a 5 by 2 grid: x = 350 + 300 × (i mod 5) gives 350, 650, 950, 1250 and 1550,
        // with y 150 for the first five taps and 950 for the rest, spread out so no tap lands on a
        // block already placed.
        for (int i = 0; i < 10; i++) Play(host, "tap " + (350 + 300 * (i % 5)) + " " + (i < 5 ? 150 : 950), "wait 0.5");
        Assert.True(OnScreen("guitext Half Block Count: 0"));
        // Fifteen Half blocks: the castle's five plus the ten placed.
        Assert.Equal(15, Blocks("HalfBlock").Length);

        // An eleventh tap finds no uses left and builds nothing.
        Play(host, "tap 1800 800", "wait 0.5");

        Assert.Equal(15, Blocks("HalfBlock").Length);
    }

    [Fact]
    public void TheBuildMenuPagesPastSevenButtonsInCreativeMode()
    {
        Host host = StartBuilding("Creative");
        // In creative mode the menu starts open; the first Menu Button click closes it and the
        // second reopens it on page one.
        Assert.True(OnScreen("guitexture Menu Button Background [Menu Background]"));
        Play(host, "click Menu Button", "wait 1");
        Assert.False(OnScreen("guitexture Menu Button Background [Menu Background]"));
        Play(host, "click Menu Button", "wait 1");
        Assert.True(OnScreen("guitexture Menu Button Background [Menu Background]"));
        Assert.True(OnScreen("guitexture Standard Button [Standard]"));
        Assert.True(OnScreen("guitexture Right Wedge Block Button [Right Wedge Block]"));
        // Page one ends with Right Wedge Block, and Medium Pillar is on page two.
        Assert.False(OnScreen("guitexture Medium Pillar Button [Medium Pillar]"));

        Play(host, "click Menu Button Page Button", "wait 1");

        Assert.False(OnScreen("guitexture Standard Button [Standard]"));
        Assert.True(OnScreen("guitexture Medium Pillar Button [Medium Pillar]"));
        Assert.True(OnScreen("guitexture Large Double Pillar Button [Large Double Pillar]"));
        // A button of the other page is not on screen: a click on it builds nothing.
        int built = Engine.SceneObjects().Count(o => o.name.EndsWith("(Clone)"));
        // Click commands reach only objects on screen; for any other the host logs a "Nothing
        // named" line and the clone count stays the same.
        Play(host, "click Standard Button", "wait 1");
        Assert.Contains("Nothing named \"Standard Button\" is on screen.", Output.ToString());
        Assert.Equal(built, Engine.SceneObjects().Count(o => o.name.EndsWith("(Clone)")));
    }

    [Fact]
    public void AResumedWorldRebuildsTheAutosavedTowerWithoutTheTutorial()
    {
        Host host = StartBuilding();
        Play(host, "click Standard Button", "tap 1100 700", "wait 1");
        Vector3 placed = Blocks("StandardBlock").Last().transform.position;
        // Saving to a slot and then leaving by the main menu leaves autoSaveV2World1.dat behind,
        // and entering the world again rebuilds from it.
        Play(host, "key escape", "click Save Button", "wait 1", "click Save Slot 1", "wait 1", "key escape", "click Main Menu Button", "wait 1");
        Assert.Equal(0, Engine.ActiveScene);
        Assert.True(File.Exists(Path.Combine(saveFolder, "autoSaveV2World1.dat")));

        // The route into the world is StartWorld's route without the settings and video steps.
        Play(host, "click Play Button", "click Forward Button", "click World 1 Picture", "click Story Mode Button", "wait 1");

        Assert.Equal(2, Engine.ActiveScene);
        Assert.Contains(Blocks("StandardBlock"), block => block.transform.position == placed);
        // runBasicTutorial false shows that the tutorial is not restarted on a resumed world.
        Assert.False(Timer().runBasicTutorial);
    }

    [Fact]
    public void WorldThreeOpensWithoutATutorialAndUndoTakesBackPlacementsAndRemovals()
    {
        // StartWorldThree marks world index 1 unlocked and saves before relaunching, so two
        // Forward clicks reach the World 2 picture, which opens scene 3.
        Host host = StartWorldThree();
        Assert.Equal(3, Engine.ActiveScene);
        Assert.Equal(2, WorldDataHandler.worldDataHandler.currentWorld);
        Assert.Empty(Blocks("StandardBlock"));
        Play(host, "wait 2", "click Standard Button", "tap 1000 600", "wait 1", "tap 1300 600", "wait 1");
        Assert.Equal(2, Blocks("StandardBlock").Length);

        // Tapping the first block removes it; the first Undo puts it back (two blocks) and the
        // second takes back the later placement (one block).
        Play(host, "tap 1000 600", "wait 1");
        Assert.Single(Blocks("StandardBlock"));
        Play(host, "click Undo Button", "wait 1");
        Assert.Equal(2, Blocks("StandardBlock").Length);
        Play(host, "click Undo Button", "wait 1");
        Assert.Single(Blocks("StandardBlock"));
    }

    [Fact]
    public void DragPansScrollZoomsAndPinchZoomsTheWorldCameraWithItsParallax()
    {
        Host host = StartBuilding();
        Camera camera = Camera.main;
        Vector3 before = camera.transform.position;
        // Child 1 of the parallax background is a layer whose position must change when the view
        // pans.
        Vector3 layer = GameObject.Find("Parallax Background").transform.GetChild(1).position;
        string view = View();

        // Dragging from x 1200 to x 800, right to left, must move the camera to the right.
        Play(host, "drag 1200 300 800 300");
        Assert.True(camera.transform.position.x > before.x);
        Assert.NotEqual(layer, GameObject.Find("Parallax Background").transform.GetChild(1).position);
        // View returns the camera's line, and each NotEqual also stores the new line in view for
        // the next step.
        Assert.NotEqual(view, view = View());

        float size = camera.orthographicSize;
        // scroll -1 zooms out, growing the orthographic size, and the pinch 600 200 that follows
        // must grow it as well.
        Play(host, "scroll -1");
        Assert.True(camera.orthographicSize > size);
        Assert.NotEqual(view, view = View());
        size = camera.orthographicSize;
        Play(host, "pinch 600 200");
        Assert.True(camera.orthographicSize > size);
        Assert.NotEqual(view, View());

        // Three more pinches push the size past photoEndFadeSize, which turns photo mode on and
        // puts the photo button in place of the open master menu button.
        Play(host, "pinch 1800 100", "pinch 1800 100", "pinch 1800 100");
        Assert.True(camera.orthographicSize > Timer().photoEndFadeSize);
        Assert.True(GameObject.Find("Scripts").GetComponent<ObjectCreationLogic>().photoModeActive);
        Assert.True(OnScreen("guitexture Master Photo Button [Camera]"));
        Assert.False(OnScreen("guitexture Master Menu Button [Master Menu Open]"));
    }
}

/// <summary>
/// Round tests: the blink helper, when Play is refused, and a round's countdown, clearing and
/// failure.
/// </summary>
public class RoundTests : WorldTest
{
    [Fact]
    public void StopBlinkingRestoresTheRunningBlinkWhenAnotherKindWasAskedForMeanwhile()
    {
        BlinkingObject blinker = null;
        SpriteRenderer sprite = null;
        UnityEngine.UI.Text text = null;
        Engine.Build(() =>
        {
            blinker = new GameObject("Blinker").AddComponent<BlinkingObject>();
            sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
            text = new GameObject("Text").AddComponent<UnityEngine.UI.Text>();
        });
        sprite.color = Color.black;
        // The sprite starts black. A blink is started on it, and a frame later a text blink is
        // asked for on the same blinker; StopBlinking must still give the sprite back its black.
        blinker.BlinkSprite(sprite, Color.red, false, 1, false, 40);
        Engine.Frame();
        blinker.BlinkText(text, Color.red, false, 1, false, 40);
        Engine.Frame();

        blinker.StopBlinking();

        Assert.Equal(Color.black, sprite.color);
    }

    [Fact]
    public void PlayIsRefusedWhileTheStageLineIsNotReached()
    {
        Host host = StartBuilding();
        // A block at y 200 does not reach the stage line, so Play is refused: no round starts,
        // gameData3World1.dat is not written and the Sorcerer does not rise.
        Play(host, "click Standard Button", "tap 960 200", "wait 1", "click Play Button", "wait 1");

        Assert.False(Timer().simulationStarted);
        Assert.False(File.Exists(Path.Combine(saveFolder, "gameData3World1.dat")));
        Assert.False(OnScreen("animation Sorcerer: Rise"));

        // Stage 3 hands out a roof: Play is refused while it is unused, and its button's highlight blinks red.
        ClearRound(host);
        ClearRound(host);
        // Only a Standard block goes on the line, which leaves the stage's roof unused.
        int line = StageLine();
        Play(host, "click Standard Button", "tap 960 " + line, "wait 1", "click Play Button");

        Assert.False(Timer().simulationStarted);
        // The listing shows the highlight in its red blink state: 0.95, 0.05, 0.05 at half alpha.
        Assert.True(OnScreen("guitexture Medium Roof Highlight [Button Highlight] RGBA(0.950, 0.050, 0.050, 0.500)"));
    }

    [Fact]
    public void ABlockOnTheStageLineStartsARoundThatClearsTheStage()
    {
        Host host = StartBuilding();
        // At stage 1 the centre tap at 960 540 reaches the line, and Play writes
        // gameData3World1.dat as the round starts.
        Play(host, "click Standard Button", "tap 960 540", "wait 1", "click Play Button", "wait 1");

        Assert.True(File.Exists(Path.Combine(saveFolder, "gameData3World1.dat")));
        Assert.True(OnScreen("animation Sorcerer: Rise"));
        // The countdown starts at 5 and drops by one each second, so it reads 2 after three
        // seconds.
        Assert.True(OnScreen("guitext Countdown: 5"));
        Play(host, "wait 3");
        Assert.True(OnScreen("guitext Countdown: 2"));

        // Eight more seconds run the round to its end: stage 2 is reached and the cleared menu
        // shows.
        Play(host, "wait 8");

        Assert.Equal(2, WorldDataHandler.worldDataHandler.currentStage);
        Assert.True(OnScreen("button Continue Button"));
        GameObject block = Engine.SceneObjects().Last(o => o.name == "StandardBlock(Clone)");
        // Clearing a round freezes its blocks: they are retagged Fixed Building Block and drawn
        // black.
        Assert.Equal("Fixed Building Block", block.tag);
        Assert.Equal(Color.black, block.GetComponentInChildren<SpriteRenderer>().color);
    }

    [Fact]
    public void CreativeModesCounterButtonSetsTheCountdownAndTheClearedMenuShowsTheLevel()
    {
        Host host = StartBuilding("Creative");
        // Each click on the counter button changes the countdown: one click shows number 5, and a
        // second makes the round start at 4.
        Play(host, "click Creative Mode Counter Button");
        Assert.Contains(Host.Screenshot(), line => line.StartsWith("guitexture Counter Number [CreativeModeCounterNumber5]"));
        Play(host, "click Creative Mode Counter Button", "click Standard Button", "tap 960 540", "wait 1", "click Play Button", "wait 1");
        Assert.True(OnScreen("guitext Countdown: 4"));

        Play(host, "wait 12");

        // The first cleared slot reads Level and 1 on two lines, shown joined by " / ".
        Assert.True(OnScreen("text Cleared Slot 0: Level / 1"));
        Assert.Equal(2, WorldDataHandler.worldDataHandler.currentStage);

        // A block dropped above the line is removed and the round fails: the round's list keeps no destroyed block.
        Play(host, "click Continue Button", "wait 2", "click Video Overlay Picture", "wait 1", "click Video Close Button", "wait 1");
        // The tap puts the block 300 pixels above the line; Unity's == makes a destroyed block
        // equal null, which DoesNotContain checks the round's list for.
        Play(host, "click Standard Button", "tap 960 " + (StageLine() + 300), "wait 1", "click Play Button", "wait 12");
        Assert.Equal(2, WorldDataHandler.worldDataHandler.currentStage);
        Assert.DoesNotContain(Timer().activeBuildingBlockList, block => block == null);
    }
}

/// <summary>
/// Decoration tests from stage 7 on: placing, turning and removing deco items, colouring with the
/// picker, and undo.
/// </summary>
public class DecorationTests : WorldTest
{
    [Fact]
    public void StageSevenUnlocksDecoItemsThatTurnOnTapsAndTheColourPickerThatColoursDraggedOverBlocks()
    {
        // ReachStageSeven clears rounds until stage 7, which unlocks the deco items.
        Host host = ReachStageSeven();
        Assert.Equal(7, WorldDataHandler.worldDataHandler.currentStage);

        Play(host, "click Garland Button", "tap 300 500", "wait 1");
        GameObject garland = Engine.SceneObjects().Single(o => o.name == "Garland(Clone)");
        // A placed decoration is tagged New Decoration Block; a tap on it turns it to 335 degrees
        // about z, and two more taps remove it.
        Assert.Equal("New Decoration Block", garland.tag);
        Vector3 at = ScreenPoint(garland);
        Play(host, "tap " + (int)at.x + " " + (int)at.y, "wait 1");
        Assert.Equal(335, garland.transform.eulerAngles.z, 1);
        Play(host, "tap " + (int)at.x + " " + (int)at.y, "wait 1", "tap " + (int)at.x + " " + (int)at.y, "wait 1");
        Assert.True(garland == null);

        // With the colour picker active, the tap at 1132 702 must choose a colour whose red and
        // green are above 0.7 and whose blue is below 0.3.
        Play(host, "click Color Picker Button", "tap 1132 702", "wait 1");
        TimerLogic timer = GameObject.Find("Scripts").GetComponent<TimerLogic>();
        Assert.True(timer.chosenColor.r > 0.7f && timer.chosenColor.g > 0.7f && timer.chosenColor.b < 0.3f);
        GameObject[] fixedBlocks = GameObject.FindGameObjectsWithTag("Fixed Building Block").Where(b => b.name == "HalfBlock(Clone)").ToArray();
        Vector3 from = ScreenPoint(fixedBlocks[0]), to = ScreenPoint(fixedBlocks[1]);
        // Dragging from one frozen Half block to another paints both with the chosen colour.
        Play(host, "drag " + (int)from.x + " " + (int)from.y + " " + (int)to.x + " " + (int)to.y);

        Assert.Equal(timer.chosenColor, fixedBlocks[0].GetComponentInChildren<SpriteRenderer>().color);
        Assert.Equal(timer.chosenColor, fixedBlocks[1].GetComponentInChildren<SpriteRenderer>().color);

        // Coloured counts frozen blocks that carry exactly the chosen colour; one Undo takes the
        // colour off one block, so the count drops by one.
        int Coloured() { return GameObject.FindGameObjectsWithTag("Fixed Building Block").Count(b => b.GetComponentInChildren<SpriteRenderer>().color == timer.chosenColor); }
        int coloured = Coloured();
        Play(host, "click Undo Button", "wait 1");
        Assert.Equal(coloured - 1, Coloured());

        // Stage 8 unlocks the banner: its first tap flips it about its art, which stays in place for the next tap.
        ClearRound(host);
        Play(host, "click Banner Button", "tap 300 500", "wait 1");
        GameObject banner = Engine.SceneObjects().Single(o => o.name == "Banner(Clone)");
        // The banner is tapped at its collider's centre rather than its transform position; after
        // the flip to 180 degrees about y, that centre must stay on the same screen point so the
        // second tap hits the banner again.
        Vector3 art = Camera.main.WorldToScreenPoint(banner.GetComponent<Collider2D>().bounds.center);
        Play(host, "tap " + (int)art.x + " " + (int)art.y, "wait 1");
        Assert.Equal(180, banner.transform.eulerAngles.y, 1);
        Assert.Equal(art, Camera.main.WorldToScreenPoint(banner.GetComponent<Collider2D>().bounds.center));
        Play(host, "tap " + (int)art.x + " " + (int)art.y, "wait 1");
        Assert.True(banner == null);

        // Stage 11 unlocks the clock: colouring it colours its hands too.
        ReachStage(host, 11);
        // The clock is placed and then, with the picker active, tapped to colour it; child 1 must
        // take the chosen colour along with the clock.
        Play(host, "click Clock Button", "tap 300 500", "wait 1", "click Color Picker Button", "tap 1132 702", "wait 1");
        GameObject clock = Engine.SceneObjects().Single(o => o.name == "Clock(Clone)");
        at = ScreenPoint(clock);
        Play(host, "tap " + (int)at.x + " " + (int)at.y, "wait 1");
        Assert.Equal(timer.chosenColor, clock.transform.GetChild(1).GetComponent<SpriteRenderer>().color);
    }
}

/// <summary>
/// Points tests: covered crystals feed the world and chapter totals, and the cleared menu previews
/// the next stage.
/// </summary>
public class StageProgressTests : WorldTest
{
    [Fact]
    public void CoveredCrystalsPayTheirPointsIntoTheWorldAndChapterPoints()
    {
        Host host = ReachStageSeven();

        // By stage 7 the world total must equal the chapter-1 total, and the info display shows it
        // after an x.
        int points = WorldDataHandler.worldDataHandler.worldPoints;
        Assert.True(points > 0);
        Assert.Equal(points, WorldDataHandler.worldDataHandler.chapter1Points);
        Assert.True(OnScreen("guitext Info Display: x " + points));
    }

    [Fact]
    public void TheClearedMenuShowsTheNextStagesNewBlockTypes()
    {
        Host host = StartBuilding();
        // Clearing stage 10 reaches stage 11, and the cleared menu must show a + figure in slot 2
        // and a third row of new items.
        ReachStage(host, 10);
        BuildToTheLineAndPlay(host);

        Play(host, "wait 12");

        Assert.Equal(11, WorldDataHandler.worldDataHandler.currentStage);
        Assert.Contains(Host.Screenshot(), line => line.StartsWith("text Cleared Slot 2: +"));
        Assert.Contains(Host.Screenshot(), line => line.StartsWith("image New Items Row 3"));
    }
}
