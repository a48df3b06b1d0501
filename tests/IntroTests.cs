/*
 * Plays the intro world from the main menu with scripted input and checks its story steps, camera
 * moves, block rebuilds, countdown and menus. StartIntro enters the intro from a fresh launch.
 * StartCollapseTrial clicks through the story, lets the first Play's scroll and zoom finish, then
 * presses Play again to start the countdown; later tests build on that. Blocks and Intro read the
 * live scene, by clone name and by the intro's script object.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class IntroTests : GameTest
{
    /// <summary>A new user's way into the intro: main menu, world selection, the intro world.</summary>
    private Host StartIntro()
    {
        Host host = Launch();
        Play(host, "click Play Button", "click Intro Picture");
        return host;
    }

    /// <summary>Through the story to the play button, then press it until the countdown starts.</summary>
    private Host StartCollapseTrial()
    {
        Host host = StartIntro();
        // The three Story clicks step through the pictures, and the first Play click scrolls and
        // zooms; the three-second wait lets that finish before the second Play click.
        Play(host, "wait 2", "click Story Button", "click Story Button", "click Story Button", "click Play Button", "wait 3");
        Play(host, "click Play Button");
        return host;
    }

    private static GameObject[] Blocks(string name)
    {
        // Instances carry the (Clone) suffix, so a prefab with the bare name is never matched.
        return Engine.SceneObjects().Where(o => o.name == name + "(Clone)").ToArray();
    }

    private static IntroLogic Intro()
    {
        return GameObject.Find("Intro Scripts").GetComponent<IntroLogic>();
    }

    [Fact]
    public void TheStoryUnlocksWorldTwoShowsItsBubblesOneByOneAndStepsThroughItsPictures()
    {
        Host host = StartIntro();
        // Entering the intro already unlocks world two; the relaunch at the end shows the flag was
        // saved.
        Assert.Equal(1, ConsistentDataHandler.consistentDataHandler.worldsUnlocked[0]);
        Play(host, "wait 0.8");
        Assert.True(OnScreen("sprite Story Bubble/Bubble 1 [Bubble]"));
        Assert.False(OnScreen("sprite Story Bubble/Bubble 2 [Bubble]"));
        Play(host, "wait 1");
        Assert.True(OnScreen("sprite Story Bubble/Story Picture [Story 1]"));
        Assert.True(OnScreen("text Intro Text 1: Long ago a tower rose high above the land."));

        // From picture 1, the Story click and the escape key together reach picture 3, so escape
        // steps the story on here instead of opening the quit menu.
        Play(host, "click Story Button", "key escape");

        Assert.True(OnScreen("sprite Story Bubble/Story Picture [Story 3]"));
        Assert.True(OnScreen("text Intro Text 3: His lightning froze the tower to stone."));
        Assert.False(OnScreen("text Intro Text 1: Long ago a tower rose high above the land."));
        Play(host, "click Story Button");
        Assert.False(OnScreen("button Story Button"));
        Assert.True(OnScreen("guitexture Play Button [Play]"));

        Launch();
        Assert.Equal(1, ConsistentDataHandler.consistentDataHandler.worldsUnlocked[0]);
    }

    [Fact]
    public void ThePlayButtonScrollsZoomsAndRebuildsTheSavedTower()
    {
        Host host = StartIntro();
        Play(host, "wait 2", "click Story Button", "click Story Button", "click Story Button", "click Play Button", "wait 3");

        // Step 4 ends with the camera zoomed to size 20 at (-1, 50), the saved tower rebuilt and
        // text 6 in place of text 4.
        Assert.Equal(4, Intro().currentIntroStep);
        Assert.Equal(20, Camera.main.orthographicSize);
        Assert.Equal(new Vector3(-1, 50, -10), Camera.main.transform.position);
        Assert.Equal(new Color(0.3f, 0.5f, 0.8f, 1), Blocks("Quadratic").Single().GetComponentInChildren<SpriteRenderer>().color);
        Assert.Single(Blocks("LeftHalfArch"));
        Assert.True(OnScreen("text Intro Text 6: Press Play: the blocks must stand until the countdown ends."));
        Assert.False(OnScreen("text Intro Text 4: Press Play to look up."));
    }

    [Fact]
    public void TheCountdownRunsTheSorcererStrikesAndTheBlocksFreezeBlackAndFixed()
    {
        Host host = StartCollapseTrial();
        GameObject pillar = Blocks("LargePillar").Single();
        Assert.Equal(RigidbodyType2D.Dynamic, pillar.GetComponent<Rigidbody2D>().bodyType);
        Play(host, "wait 0.5");
        // The countdown shows one number per second from 5: 5 at 0.5 s, 1 at 4.1 s and 0 at 5.1 s,
        // when the blocks freeze.
        Assert.True(OnScreen("guitext Countdown: 5"));
        Assert.True(OnScreen("animation Sorcerer: Rise"));

        Play(host, "wait 3.6");
        Assert.True(OnScreen("guitext Countdown: 1"));
        Assert.Contains(Host.Screenshot(), line => line.StartsWith("sprite Lightning Segment(Clone)"));
        // Every segment takes its bolt's line colour (black); the prefab keeps its own.
        Assert.All(Engine.SceneObjects().Where(o => o.name == "Lightning Segment(Clone)"),
            segment => Assert.Equal(0f, segment.GetComponent<SpriteRenderer>().color.r));
        Assert.Equal(Color.white, Prefabs.LightningSegment.GetComponent<SpriteRenderer>().color);
        Play(host, "wait 1");

        Assert.True(OnScreen("guitext Countdown: 0"));
        Assert.Equal(RigidbodyType2D.Static, pillar.GetComponent<Rigidbody2D>().bodyType);
        Assert.Equal(Color.black, pillar.GetComponentInChildren<SpriteRenderer>().color);
        Assert.Equal("Fixed Building Block", pillar.tag);
    }

    [Fact]
    public void LaterStepsRemoveBlocksRecolourBlackRoofsAndRebuildTheLastTowers()
    {
        Host host = StartCollapseTrial();
        // Nine seconds covers the countdown; the next Play click clears the frozen blocks except
        // one small roof.
        Play(host, "wait 9", "click Play Button");
        Assert.Empty(Blocks("Quadratic"));
        Assert.Empty(Blocks("LargePillar"));
        Assert.Single(Blocks("SmallRoof"));
        Assert.True(OnScreen("text Intro Text 8: Cleared. Press Play to build on."));

        Play(host, "click Play Button", "wait 6");
        // Six seconds after the next Play, the remaining roof is no longer black and one banner
        // stands.
        Assert.Equal(new Color(0.8824f, 0.2784f, 0), Blocks("SmallRoof").Single().GetComponent<SpriteRenderer>().color);
        Assert.Single(Blocks("Banner"));

        // Two more Play steps remove the banner and rebuild the last towers, ending at text 11.
        Play(host, "click Play Button", "wait 1", "click Play Button", "wait 1");
        Assert.Empty(Blocks("Banner"));
        Assert.Single(Blocks("BigQuadratic"));
        Assert.Single(Blocks("Window"));
        Assert.True(OnScreen("text Intro Text 11: ...higher and higher."));
    }

    [Fact]
    public void TheLastStoryStepReturnsToTheMenuWhereWorldTwoStarts()
    {
        Host host = StartCollapseTrial();
        // Each later Play step is taken in turn until story picture 4 shows.
        Play(host, "wait 9", "click Play Button", "click Play Button", "wait 6", "click Play Button", "wait 1",
            "click Play Button", "wait 1", "click Play Button", "wait 2", "click Play Button", "wait 2");
        Assert.True(OnScreen("sprite Story Bubble/Story Picture [Story 4]"));

        // The last Story click returns to the main menu, scene 0, within three seconds.
        Play(host, "click Story Button", "wait 3");
        Assert.Equal(0, Engine.ActiveScene);
        // The Settings screen is closed first; Forward then reaches World 1, whose Story Mode
        // starts scene 2.
        Play(host, "click Settings Close Button", "click Play Button", "click Forward Button", "click World 1 Picture", "click Story Mode Button");

        Assert.Equal(2, Engine.ActiveScene);
        Assert.Equal(1, ConsistentDataHandler.consistentDataHandler.gameMode);
    }

    [Fact]
    public void BackOutsideTheStoryOpensTheQuitMenuWhichResumesOrLeaves()
    {
        Host host = StartIntro();
        Play(host, "wait 2", "click Story Button", "click Story Button", "click Story Button", "key escape");
        Assert.True(OnScreen("text Quit Text: Leave the intro?"));
        // The quit menu pauses with timeScale 0; Resume sets it back to 1, and the menu key opens
        // the same menu again.
        Assert.Equal(0, Time.timeScale);

        Play(host, "click Resume Button");
        Assert.False(OnScreen("text Quit Text: Leave the intro?"));
        Assert.Equal(1, Time.timeScale);

        Play(host, "key menu", "click Main Menu Button");
        Assert.Equal(0, Engine.ActiveScene);
    }

    [Fact]
    public void DragPansScrollAndPinchZoomTheIntroCameraWithItsParallax()
    {
        Host host = StartIntro();
        Play(host, "wait 2", "click Story Button", "click Story Button", "click Story Button", "click Play Button", "wait 3");
        Vector3 before = Camera.main.transform.position;
        Vector3 layer = GameObject.Find("Parallax Background").transform.GetChild(1).position;
        // Each NotEqual evaluates the old view before view = View() stores the new one, so every
        // check compares against the state just before its step.
        string view = View();

        // Dragging from x 1200 to 800, right to left, pans the camera toward positive x and shifts
        // the second parallax layer.
        Play(host, "drag 1200 300 800 300");
        Assert.True(Camera.main.transform.position.x > before.x);
        Assert.NotEqual(layer, GameObject.Find("Parallax Background").transform.GetChild(1).position);
        Assert.NotEqual(view, view = View());

        float size = Camera.main.orthographicSize;
        // Scroll -1 zooms out, raising orthographicSize; the pinch from 200 to 800 zooms in,
        // lowering it.
        Play(host, "scroll -1");
        Assert.True(Camera.main.orthographicSize > size);
        Assert.NotEqual(view, view = View());
        size = Camera.main.orthographicSize;
        Play(host, "pinch 200 800");
        Assert.True(Camera.main.orthographicSize < size);
        Assert.NotEqual(view, View());
    }
}
