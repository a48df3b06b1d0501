using System.Linq;
using UnityEngine;

/// <summary>A new user's way into world 2 (scene 2): the intro once, then world 2 in story or creative mode.</summary>
public abstract class WorldTest : GameTest
{
    protected Host StartWorld(string mode = "Story")
    {
        Host host = Launch();
        Play(host, "click Play Button", "click Intro Picture");
        host = Launch();
        Play(host, "click Settings Close Button", "click Play Button", "click Forward Button", "click World 1 Picture", "click " + mode + " Mode Button",
            "wait 1", "click Video Close Button");
        return host;
    }

    /// <summary>The world with its basic tutorial skipped, so every tap builds.</summary>
    protected Host StartBuilding(string mode = "Story")
    {
        Host host = StartWorld(mode);
        Play(host, "wait 1", "key escape", "click Skip Yes Button", "wait 1");
        return host;
    }

    /// <summary>World 3 (scene 3), once world 2 has unlocked it; it has no tutorial.</summary>
    protected Host StartWorldThree()
    {
        Host host = Launch();
        Play(host, "click Play Button", "click Intro Picture");
        ConsistentDataHandler.consistentDataHandler.worldsUnlocked[1] = 1;
        ConsistentDataHandler.consistentDataHandler.SaveData();
        host = Launch();
        Play(host, "click Settings Close Button", "click Play Button", "click Forward Button", "click Forward Button", "click World 2 Picture",
            "click Story Mode Button", "wait 2");
        return host;
    }

    /// <summary>Chapter 5 (stage 81) from the chapter switch menu, as for a player whose save reached it.</summary>
    protected static void EnterChapterFive(Host host)
    {
        WorldDataHandler.worldDataHandler.reachedChapter = 5;
        Play(host, "key escape", "click Switch Chapter Button", "wait 1", "click Chapter 5 Button", "wait 2");
        if (OnScreen("button Danger Menu Close Button")) Play(host, "click Danger Menu Close Button", "wait 1");
    }

    /// <summary>The screen height of the stage line.</summary>
    protected static int StageLine()
    {
        return (int)ScreenPoint(Engine.SceneObjects().First(o => o.name == "Stage Border(Clone)")).y;
    }

    protected static Vector3 ScreenPoint(GameObject go)
    {
        return Camera.main.WorldToScreenPoint(go.transform.position);
    }

    protected static GameObject[] Blocks(string name)
    {
        return Engine.SceneObjects().Where(o => o.name == name + "(Clone)").ToArray();
    }

    protected static TimerLogic Timer()
    {
        return GameObject.Find("Scripts").GetComponent<TimerLogic>();
    }

    /// <summary>A Standard block and every roof the stage needs on the stage line, then Play.</summary>
    protected static void BuildToTheLineAndPlay(Host host)
    {
        int line = StageLine();
        // A tap on an outlined block or a removable zone offers to delete it: that offer is declined.
        void Tap(int x)
        {
            Play(host, "tap " + x + " " + line, "wait 1");
            if (OnScreen("button Outline Cancel Button")) Play(host, "click Outline Cancel Button", "wait 1");
        }
        // Obstacles may stand on the line: blocks go where none of them is.
        Bounds[] obstacles = GameObject.FindGameObjectsWithTag("Forbidden Zone").Select(o => o.GetComponent<Collider2D>().bounds).ToArray();
        bool Free(int x, AdvancedBuildingBlockButton button)
        {
            Vector3 at = Camera.main.ScreenToWorldPoint(new Vector3(x, line, 0));
            Vector3 size = button.blockPrefab.GetComponent<BoxCollider2D>().size;
            return !obstacles.Any(o => o.Intersects(new Bounds(new Vector3(at.x, at.y, o.center.z), size + Vector3.one)));
        }
        if (!GameObject.Find("Standard Button").GetComponent<GUITexture>().enabled) Play(host, "click Master Menu Button", "wait 1");
        Play(host, "click Standard Button");
        Tap(Enumerable.Range(0, 18).SelectMany(i => new[] { 960 + 40 * i, 920 - 40 * i })
            .First(x => Free(x, GameObject.Find("Standard Button").GetComponent<AdvancedBuildingBlockButton>())));
        foreach (AdvancedBuildingBlockButton roof in GameObject.Find("Scripts").GetComponent<ObjectCreationLogic>().buttonList
            .Where(b => b.inMenu && b.tag.Contains("Needed") && b.blocksLeft > 0).ToList())
        {
            if (!roof.GetComponent<GUITexture>().enabled) Play(host, "click Menu Button", "wait 1", "click Menu Button", "wait 1");
            for (int page = 0; page < 3 && !roof.GetComponent<GUITexture>().enabled; page++) Play(host, "click Menu Button Page Button", "wait 1");
            Play(host, "click " + roof.name);
            for (int x = 1700; x > 300 && roof.blocksLeft > 0; x -= 40) if (Free(x, roof)) Tap(x);
        }
        Play(host, "click Play Button");
    }

    /// <summary>One cleared round, its menu and the notices after it closed.</summary>
    protected static void ClearRound(Host host)
    {
        BuildToTheLineAndPlay(host);
        Play(host, "wait 12", "click Continue Button", "wait 2");
        if (Host.Screenshot().Any(l => l.StartsWith("button Video Overlay Picture"))) Play(host, "click Video Overlay Picture", "wait 1");
        if (OnScreen("button Video Close Button")) Play(host, "click Video Close Button", "wait 1");
        if (OnScreen("button Rating Maybe Button")) Play(host, "click Rating Maybe Button", "wait 1");
    }

    /// <summary>Cleared rounds up to the stage, each chapter's choice taken for the next one and its danger notice closed.</summary>
    protected static void ReachStage(Host host, int stage)
    {
        for (int round = 0; round < 2 * stage && WorldDataHandler.worldDataHandler.currentStage < stage; round++)
        {
            ClearRound(host);
            if (OnScreen("button Next Chapter Button")) Play(host, "click Next Chapter Button", "wait 2");
            if (OnScreen("button Danger Menu Close Button")) Play(host, "click Danger Menu Close Button", "wait 1");
        }
    }

    /// <summary>Cleared rounds in world 2, each with a block on the stage line, up to stage 7's deco milestone.</summary>
    protected Host ReachStageSeven()
    {
        Host host = StartBuilding();
        ReachStage(host, 7);
        return host;
    }
}
