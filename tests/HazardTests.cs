/*
 * Plays stages that have hazards through the WorldTest helpers and checks each hazard by tracking
 * its clones over the countdown. The hazards are shooting stars at stage 42, acid drops at stage
 * 81 and fireflies in world three at stage 86. A rock dropped straight into the water checks the
 * surface splash. Destroyed objects compare equal to null, which several checks rely on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HazardTests : WorldTest
{
    [Fact]
    public void StageFortyTwosShootingStarsFallFromAboveTheLineOntoTheTowerAndAreGoneAfter()
    {
        Host host = StartBuilding();
        ReachStage(host, 42);
        Assert.True(OnScreen("guitexture Danger Display [Shooting Star]"));
        // The stage border's height serves as the build line that every star must start above.
        float line = Engine.SceneObjects().First(o => o.name == "Stage Border(Clone)").transform.position.y;

        BuildToTheLineAndPlay(host);
        Play(host, "wait 1");
        GameObject[] stars = Blocks("ShootingStar");
        Assert.Equal(10, stars.Length);
        Assert.All(stars, star => Assert.True(star.transform.position.y > line));
        float height = stars[0].transform.position.y;
        Play(host, "wait 1");
        Assert.True(stars[0].transform.position.y < height);

        Play(host, "wait 5");
        Assert.All(stars, star => Assert.True(star == null));
    }

    [Fact]
    public void ABodyFallingIntoTheWaterSplashesItsSurfaceWhichSettlesAgain()
    {
        Host host = StartBuilding();
        Transform surface = GameObject.Find("Water Detector").transform;
        float rest = surface.position.y;
        // The rock is made straight from the prefab with no stage started, placed ten units above
        // the resting surface and thrown down at 50 units per second.
        Transform rock = Object.Instantiate(GameObject.Find("Scripts").GetComponent<ObjectCreationLogic>().fallingRockPrefab);
        rock.position = new Vector3(surface.position.x, rest + 10, 0);
        rock.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -50);

        Play(host, "wait 0.5");
        Assert.True(surface.position.y < rest - 0.5f);

        Play(host, "wait 20");
        // Twenty seconds later the surface must be back within 0.01 of its resting height.
        Assert.Equal(rest, surface.position.y, 0.01f);
    }

    [Fact]
    public void StageEightyOnesAcidDropsFallFromAboveTheTowerAndDissolveItsBlocks()
    {
        Host host = StartBuilding();
        EnterChapterFive(host);
        Assert.Equal(81, WorldDataHandler.worldDataHandler.currentStage);
        Assert.True(OnScreen("guitexture Danger Display [Acid Drop]"));

        BuildToTheLineAndPlay(host);
        // Single fails unless the round has exactly one standard block.
        GameObject block = Blocks("StandardBlock").Single();
        Play(host, "wait 0.5");
        Assert.Contains(Blocks("AcidDrop"), drop => drop.transform.position.y > block.transform.position.y);

        Play(host, "wait 3.5");
        Assert.True(block == null);
    }

    [Fact]
    public void WorldThreesFirefliesCarryOffABlockButNoNeededRoof()
    {
        Host host = StartWorldThree();
        EnterChapterFive(host);
        ReachStage(host, 86);
        Assert.True(OnScreen("guitexture Danger Display [Firefly]"));

        BuildToTheLineAndPlay(host);
        // The round's blocks are captured before the wait, so entries destroyed later read as
        // null.
        GameObject[] round = GameObject.FindGameObjectsWithTag("Active Building Block");
        Play(host, "wait 1");
        Assert.NotEmpty(Blocks("Firefly"));

        Play(host, "wait 3");
        // Exactly one entry may be null or standard, and it must be null: the one standard block
        // was carried off while the others stay.
        Assert.True(round.Single(b => b == null || b.name.StartsWith("Standard")) == null);
        Assert.All(round.Where(b => b != null), b => Assert.Contains("Needed", b.name));
    }
}
