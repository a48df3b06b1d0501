using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class InGameMenuTests : GameTest
{
    /// <summary>World 2 in story mode, its tutorial skipped, one Standard block placed at the screen's centre.</summary>
    private Host StartWithABlock()
    {
        Host host = Launch();
        Play(host, "click Play Button", "click Intro Picture");
        host = Launch();
        Play(host, "click Settings Close Button", "click Play Button", "click Forward Button", "click World 1 Picture", "click Story Mode Button",
            "wait 1", "click Video Close Button", "wait 1", "key escape", "click Skip Yes Button", "wait 1",
            "click Standard Button", "tap 960 540", "wait 1");
        return host;
    }

    private static int Placed()
    {
        return Engine.SceneObjects().Count(o => o.name == "StandardBlock(Clone)");
    }

    [Fact]
    public void BackOpensThePauseMenuWhichStopsTimeAndResumeGoesOn()
    {
        Host host = StartWithABlock();
        Play(host, "key escape");
        Assert.True(OnScreen("text Pause Menu Title: Paused"));
        Assert.Equal(0, Time.timeScale);

        Play(host, "click Resume Button");

        Assert.False(OnScreen("text Pause Menu Title: Paused"));
        Assert.Equal(1, Time.timeScale);
        Play(host, "click Pause Button");
        Assert.True(OnScreen("text Pause Menu Title: Paused"));
    }

    [Fact]
    public void ASavedSlotKeepsItsDateLabelAndLoadingItRestoresTheTower()
    {
        Host host = StartWithABlock();
        Play(host, "key escape", "click Save Button", "wait 1", "click Save Slot 1", "wait 1");
        Assert.True(File.Exists(Path.Combine(saveFolder, "gameData4World1.dat")));
        string label = ConsistentDataHandler.consistentDataHandler.savegameLabelsWorld1[0].Replace("\n", " / ");
        Assert.NotEqual("Empty", label);
        Assert.True(OnScreen("text Save Slot 1 Label: " + label));
        Play(host, "key escape", "key escape");
        Vector3 placed = Camera.main.WorldToScreenPoint(Engine.SceneObjects().Last(o => o.name == "StandardBlock(Clone)").transform.position);
        Play(host, "tap " + (int)placed.x + " " + (int)(placed.y - 40), "wait 1"); // below the stage line that crosses it
        Assert.Equal(5, Placed());

        Play(host, "key escape", "click Load Button", "wait 1");
        Assert.True(OnScreen("text Load Slot 1 Label: " + label));
        Play(host, "click Load Slot 1", "wait 2");

        Assert.Equal(6, Placed());
    }

    [Fact]
    public void ResetLevelGoesBackToTheStagesStartAndMainMenuLeavesTheWorld()
    {
        Host host = StartWithABlock();
        Assert.Equal(6, Placed());
        Play(host, "key escape", "click Reset Level Button", "wait 2");
        Assert.Equal(0, Placed()); // the stage's start was saved before the tutorial castle was built

        Play(host, "key escape", "click Main Menu Button", "wait 1");

        Assert.Equal(0, Engine.ActiveScene);
    }

    [Fact]
    public void TheVideoTipsButtonOpensTheStagesVideo()
    {
        Host host = StartWithABlock();
        Play(host, "click Video Tips Button");

        Assert.True(OnScreen("button Video Close Button"));
        Assert.Equal("Tutorial Video 1", GameObject.Find("Video Menu Background").GetComponent<UnityEngine.Video.VideoPlayer>().clip.name);
    }

    [Fact]
    public void TheShopInTheChapterSwitchMenuEndsUnpaid()
    {
        Host host = StartWithABlock();
        Play(host, "key escape", "click Switch Chapter Button", "wait 1");
        Assert.True(OnScreen("button Chapter 1 Button"));

        Play(host, "click Shop Button");

        Assert.False(IAPHandler.iapHandler.IsAnyIAPUnlocked() && Soomla.Store.StoreInventory.GetItemBalance("all_in_one") > 0);
        Assert.False(OnScreen("button Chapter 1 Button"));
    }

    [Fact]
    public void LookModeHidesTheClearedMenuAndShowsItAgain()
    {
        Host host = StartWithABlock();
        Play(host, "click Play Button", "wait 12");
        Assert.True(OnScreen("button Continue Button"));

        Play(host, "click Look Button");
        Assert.False(OnScreen("button Cleared Save Button"));
        Assert.True(OnScreen("text Look Button Label: Menu"));
        Play(host, "click Look Button");
        Assert.True(OnScreen("button Cleared Save Button"));
    }
}

public class FailedRoundTests : WorldTest
{
    /// <summary>Stage 3 hands out a roof; placed high above the line it fails the round.</summary>
    private Host FailWithARoofTooHigh()
    {
        Host host = StartBuilding();
        ClearRound(host);
        ClearRound(host);
        int line = (int)ScreenPoint(Engine.SceneObjects().First(o => o.name == "Stage Border(Clone)")).y;
        Play(host, "click Standard Button", "tap 960 " + line, "wait 1", "click Medium Roof Button", "tap 1400 " + (line + 250), "wait 1",
            "click Play Button", "wait 12");
        return host;
    }

    [Fact]
    public void ARoofAboveTheLineFailsTheRoundWithItsReasonAndTheFailedSound()
    {
        FailWithARoofTooHigh();

        Assert.Equal(3, WorldDataHandler.worldDataHandler.currentStage);
        Assert.True(OnScreen("text Stage Failed Menu Title: roof placed too high!"));
        Assert.True(GameObject.Find("Sound Logic").GetComponent<SoundLogic>().levelFailedSource.isPlaying);
        Assert.Empty(Blocks("LimitedMediumRoofNeeded"));
    }

    [Fact]
    public void TipsAndTheExampleFromTheFailedMenuPageAndReturnToIt()
    {
        Host host = FailWithARoofTooHigh();
        Play(host, "click Failed Tips Button");
        Assert.True(OnScreen("image Tips Menu Picture [Tip01]"));
        Play(host, "click Tips Menu Next Button");
        Assert.True(OnScreen("image Tips Menu Picture [Tip02]"));
        Play(host, "click Tips Menu Close Button");
        Assert.True(OnScreen("button Retry Button"));

        Play(host, "click Failed Example Button");
        Assert.True(OnScreen("image Example Menu Picture [Example1]"));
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

        Play(host, "click Retry Button", "wait 2");

        Assert.Single(Blocks("LimitedMediumRoofNeeded"));
        Assert.False(OnScreen("button Retry Button"));
    }
}
