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
}
