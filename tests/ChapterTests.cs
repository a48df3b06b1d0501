/*
 * Drives a running game through a Host with scripted input steps (clicks, waits, keys, pinches)
 * and checks what is on screen and in the data handlers' singletons. ChapterTests uses the
 * WorldTest helpers to build up to the first chapter's last stage and clear it. It then takes the
 * next chapter and checks chapter switching, the wind danger, photo mode's tower buttons and the
 * reports that reach the game services lists. RockTests does the same for world three's falling
 * rocks at stage 21.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChapterTests : WorldTest
{
    /// <summary>World 2 played through cleared rounds up to stage 20, the first chapter's last.</summary>
    private Host ReachStageTwenty()
    {
        Host host = StartBuilding();
        ReachStage(host, 20);
        return host;
    }

    /// <summary>Stage 20 cleared, the chapter choice taken: chapter 2 opens at stage 21.</summary>
    private Host EnterChapterTwo()
    {
        Host host = ReachStageTwenty();
        BuildToTheLineAndPlay(host);
        // The chapter choice appears only after the round's waits and the Continue click, as the
        // next test checks step by step; Next Chapter then opens stage 21.
        Play(host, "wait 12", "click Continue Button", "wait 2", "click Next Chapter Button", "wait 2");
        return host;
    }

    [Fact]
    public void ClearingTheChaptersLastStageOffersTheNextChapterWhichOpensWithItsDangerAndHeadline()
    {
        Host host = ReachStageTwenty();
        Assert.Equal(20, WorldDataHandler.worldDataHandler.currentStage);
        BuildToTheLineAndPlay(host);
        Play(host, "wait 12", "click Continue Button", "wait 2");
        Assert.True(OnScreen("text Chapter Choice Text: A new chapter awaits."));

        Play(host, "click Next Chapter Button", "wait 2");

        // Once chapter two opens, chapter one's tower is kept as a non-empty building-blocks
        // string.
        Assert.Equal(2, WorldDataHandler.worldDataHandler.currentChapter);
        Assert.NotEmpty(WorldDataHandler.worldDataHandler.chapter1BuildingBlocksString);
        Play(host, "click Danger Menu Close Button");
        Assert.True(OnScreen("guitexture Danger Display [Wind]"));
        Assert.True(OnScreen("text Chapter Headline Title: Chapter Two"));
    }

    [Fact]
    public void TheChapterSwitchMenuGoesBackToAReachedChapterAndRebuildsItsTower()
    {
        Host host = EnterChapterTwo();
        Play(host, "click Danger Menu Close Button", "wait 1");
        // Block count with only chapter two's tower standing; the rebuilt chapter one tower must
        // exceed it.
        int chapterTwoBlocks = Blocks("StandardBlock").Length;
        Play(host, "key escape", "click Switch Chapter Button", "wait 1");
        // Only reached chapters get an interactable button: chapter 2 is reached, chapter 3 is
        // not.
        Assert.True(GameObject.Find("Chapter 2 Button").GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.False(GameObject.Find("Chapter 3 Button").GetComponent<UnityEngine.UI.Button>().interactable);

        Play(host, "click Chapter 1 Button");

        Assert.Equal(1, WorldDataHandler.worldDataHandler.currentChapter);
        Assert.True(Blocks("StandardBlock").Length > chapterTwoBlocks);
        Assert.True(OnScreen("text Chapter Headline Title: Chapter One"));
    }

    [Fact]
    public void TheWindOfStageTwentyOnePushesTheBlocksDuringTheCountdown()
    {
        Host host = EnterChapterTwo();
        Play(host, "click Danger Menu Close Button", "wait 1");
        BuildToTheLineAndPlay(host);
        // The last standard block is tracked, and four seconds into the countdown the wind must
        // have moved it toward positive x.
        GameObject block = Blocks("StandardBlock").Last();
        float x = block.transform.position.x;

        Play(host, "wait 4");

        Assert.True(block.transform.position.x > x);
    }

    [Fact]
    public void InPhotoModeTheTowerButtonsBuildAndRemoveAReachedChaptersTower()
    {
        Host host = EnterChapterTwo();
        Play(host, "click Danger Menu Close Button", "wait 1", "pinch 1800 100", "pinch 1800 100", "pinch 1800 100", "click Master Photo Load Button", "wait 1");
        // The photo load screen is closed only if it showed, so the steps hold whether or not it
        // opens.
        if (OnScreen("button Photo Load Screen Close Button")) Play(host, "click Photo Load Screen Close Button", "wait 1");
        Assert.True(OnScreen("guitexture Chapter 1 Tower Button [Chapter 1]"));
        // Baseline block count with only chapter two's tower standing.
        int chapterTwoBlocks = Blocks("StandardBlock").Length;

        Play(host, "click Chapter 1 Tower Button", "wait 2");
        Assert.True(Blocks("StandardBlock").Length > chapterTwoBlocks);
        // Chapter 3 is not reached, so its click adds no blocks; the second Chapter 1 click takes
        // away the tower the first one built, bringing the count back to the baseline.
        Play(host, "click Chapter 3 Tower Button", "click Chapter 1 Tower Button", "wait 2");

        Assert.Equal(chapterTwoBlocks, Blocks("StandardBlock").Length);
        // The unreached chapter's button stays at (0.2, 0.2, 0.2, 0.5), darker than the GUITexture
        // default grey of 0.5.
        Assert.Equal(new Color(0.2f, 0.2f, 0.2f, 0.5f), GameObject.Find("Chapter 3 Tower Button").GetComponent<GUITexture>().color);
    }

    [Fact]
    public void ReachingChapterTwoUnlocksItsAchievementAndTheWorldsPointsReachTheLeaderboardAfterSignIn()
    {
        Host host = EnterChapterTwo();
        // Reaching chapter two sets index 10 of achievementsUnlocked, and the first leaderboard
        // slot already holds the world's points before any sign-in.
        Assert.True(ConsistentDataHandler.consistentDataHandler.achievementsUnlocked[10]);
        int points = WorldDataHandler.worldDataHandler.worldPoints;
        Assert.True(points > 0);
        Assert.Equal(points, ConsistentDataHandler.consistentDataHandler.leaderboardPoints[0]);

        Play(host, "click Danger Menu Close Button", "key escape", "click Main Menu Button", "wait 1", "click Game Services Button", "wait 1",
            "click Achievements Button", "click Leaderboards Button");

        // The game services buttons print their lists to Output one line each, so the achievement
        // report and the world's points are looked for line by line.
        string[] lines = Output.ToString().Split('\n');
        Assert.Contains(lines, line => line.StartsWith("Achievements: ") && line.Contains("achievement_10 100%"));
        Assert.Contains(lines, line => line.StartsWith("Leaderboards: ") && line.Contains("leaderboard_world_1 " + points));
    }
}

public class RockTests : WorldTest
{
    [Fact]
    public void WorldThreesSecondChapterRainsRocksDuringTheCountdown()
    {
        Host host = StartWorldThree();
        ReachStage(host, 21);
        Assert.True(OnScreen("guitexture Danger Display [Falling Rock]"));

        BuildToTheLineAndPlay(host);
        Play(host, "wait 1.5");

        // Rocks are found by their clone name, so the prefab itself is never counted.
        GameObject[] rocks = Engine.SceneObjects().Where(o => o.name == "FallingRock(Clone)").ToArray();
        Assert.NotEmpty(rocks);
        float height = rocks[0].transform.position.y;
        Play(host, "wait 0.1");
        // A rock destroyed within the 0.1 seconds compares equal to null and passes too.
        Assert.True(rocks[0] == null || rocks[0].transform.position.y < height);
    }
}
