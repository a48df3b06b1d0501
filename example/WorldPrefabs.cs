// The prefabs of the world scenes, as the project's prefab files would hold them: the world's blocks
// and deco items, the stage border, bonus crystals, ghost outlines and removable zones, and the
// hazards. Art is blank; sizes are in world units.
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

/// <summary>
/// Creates and registers the world scenes' prefabs, and exposes the ones WorldScene wires into its
/// scripts. Register builds blocks and deco items with colliders and art, and registers each one
/// under a resource path. It then builds the stage border, three bonus items, ghost and removable
/// or forbidden zones, and four hazards. Block, Decoration and ReferenceBlock read prefabs back
/// through Resources.Load, so they only find something once the prefabs are registered. Register
/// fills the public lists and properties that WorldScene.Build reads afterwards. Its ghost outline
/// loads "FixedStandard" from Prefabs.Blocks, so Prefabs.Register has to run before it.
/// </summary>
public static class WorldPrefabs
{
    /// <summary>The world's blocks beside the intro's (Prefabs.Blocks): name and size.</summary>
    private static readonly (string name, float width, float height)[] blocks =
    {
        ("StandardBlock", 4, 2), ("MediumBlock", 6, 2), ("LargeDoublePillar", 4, 8), ("LittleRoof", 2, 1), ("LimitedSmallRoofNeeded", 4, 2),
        ("LimitedMediumRoofNeeded", 6, 3), ("LimitedLargeRoofNeeded", 8, 4), ("FloatingBlock", 4, 2),
        ("BigFloatingBlock", 6, 3), ("LanternBlock", 2, 2), ("BalancedBlock", 4, 2),
    };

    /// <summary>Deco items and their DecorationBlock.blockType (the taps' rotate, flip and scale steps).</summary>
    private static readonly Dictionary<string, int> decorations = new Dictionary<string, int>
    {
        { "Garland", 3 }, { "Banner", 2 }, { "Clock", 0 }, { "Small Flag", 2 }, { "Large Flag Pole", 2 }, { "Window", 0 },
        { "Tiled Window", 0 }, { "Tall Banner", 2 }, { "Door", 2 }, { "Big Flag", 2 }, { "Large Garland", 0 },
        { "Chain Of Lights", 0 }, { "Ivy", 3 }, { "Grass", 8 }, { "Branch", 9 }, { "Chimney", 0 }, { "Telescope", 10 },
        { "Fire", 0 }, { "Cloth", 2 }, { "Large Cloth", 2 }, { "Ornament", 8 }, { "Sphere Pole", 0 }, { "Thorns", 3 },
        { "Flower", 8 }, { "Hut", 2 }, { "Funnel", 0 },
    };

    /// <summary>
    /// WorldScene gives the deco buttons their menu positions in the order this enumeration yields
    /// the keys, which still contain their spaces.
    /// </summary>
    public static IEnumerable<string> DecorationNames { get { return decorations.Keys; } }

    public static GameObject StageBorder { get; private set; }
    /// <summary>
    /// Register appends to this list and to GhostObjects and never clears them, so each list holds
    /// one set only if Register runs once.
    /// </summary>
    public static List<GameObject> BonusItems { get; } = new List<GameObject>();
    public static List<GameObject> GhostObjects { get; } = new List<GameObject>();
    public static GameObject ShootingStar { get; private set; }
    public static GameObject AcidDrop { get; private set; }
    public static GameObject FallingRock { get; private set; }
    public static GameObject Firefly { get; private set; }
    /// <summary>
    /// Each read calls Resources.Load again rather than keeping a cached object.
    /// </summary>
    public static GameObject ReferenceBlock { get { return Block("StandardBlock"); } }

    /// <summary>
    /// If nothing is registered under the path, Resources.Load gives null and the cast passes the
    /// null on.
    /// </summary>
    public static GameObject Block(string name) { return (GameObject)Resources.Load("Prefabs/Blocks/" + name); }

    /// <summary>
    /// Spaces are stripped to match the registered names; for example, "Small Flag" loads
    /// "Prefabs/Blocks/Decoration/SmallFlag", which Prefabs.Register creates.
    /// </summary>
    public static GameObject Decoration(string name) { return (GameObject)Resources.Load("Prefabs/Blocks/Decoration/" + name.Replace(" ", "")); }

    public static void Register()
    {
        foreach ((string name, float width, float height) in blocks)
        {
            GameObject block = Obj(name);
            block.AddComponent<Rigidbody2D>();
            block.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
            // The lantern keeps its art on a "Sprite" child, with light and glow children after
            // it, and gets a BasicBuildingBlock that is not outlined and has no Outline child.
            if (name.Contains("Lantern"))
            {
                block.AddComponent<BasicBuildingBlock>();
                Sized(Obj("Sprite", block), "Block", width, height);
                Obj("Lantern Light", block);
                Sized(Obj("Lantern Glow", block), "Lantern Glow", width, height);
            }
            else
            {
                // LittleRoof and the three Limited…RoofNeeded blocks get "Roof" art; every other
                // block gets "Block" art.
                Sized(block, name.Contains("Roof") ? "Roof" : "Block", width, height);
                Prefabs.Outline(block, width, height);
            }
            // The button name is built from the prefab name: "LimitedMediumRoofNeeded" becomes
            // "MediumRoofNeeded", then "MediumRoof", then "Medium Roof Button". That matches the
            // name WorldScene.BlockButton gives its "Medium Roof" button.
            if (name.Contains("Limited"))
                block.AddComponent<LimitedBuildingBlock>().matchingButtonName = name.Replace("Limited", "").Replace("Needed", "").Replace("Roof", " Roof Button");
            Engine.RegisterAsset("Prefabs/Blocks/" + name, block);
        }
        foreach (KeyValuePair<string, int> deco in decorations)
        {
            string name = deco.Key.Replace(" ", "");
            // Items that Prefabs.Register has already made, such as SmallFlag, Window and Banner,
            // are reused rather than rebuilt. They still receive the collider added below.
            if (!(Resources.Load("Prefabs/Blocks/Decoration/" + name) is GameObject decoration))
            {
                decoration = Obj(name);
                decoration.tag = "New Decoration Block";
                decoration.AddComponent<DecorationBlock>().blockType = deco.Value;
                Prefabs.DecorationArt(decoration, deco.Value);
                if (name == "Clock")
                {
                    // Colouring a clock colours the sprites of its children 0 to 2, the hands.
                    Clock clock = decoration.AddComponent<Clock>();
                    clock.hoursHand = Obj("Hours Hand", decoration).transform;
                    clock.minutesHand = Obj("Minutes Hand", decoration).transform;
                    clock.secondsHand = Obj("Seconds Hand", decoration).transform;
                    foreach (Transform hand in new[] { clock.hoursHand, clock.minutesHand, clock.secondsHand }) Sized(hand.gameObject, "Clock Hand", 0.1f, 0.8f);
                }
                Engine.RegisterAsset("Prefabs/Blocks/Decoration/" + name, decoration);
            }
            // Type-2 items flip about Y with a 2.7 unit shift: their collider lies right of the pivot, as their art does.
            bool flipped = deco.Value == 2;
            BoxCollider2D collider = decoration.AddComponent<BoxCollider2D>();
            // For example, Banner (type 2) gets a 2.7 by 2 box with offset 1.35, spanning x 0 to
            // 2.7. Clock (type 0) gets a 2 by 2 box centred on its pivot.
            collider.size = new Vector2(flipped ? 2.7f : 2, 2);
            collider.offset = new Vector2(flipped ? 1.35f : 0, 0);
        }

        StageBorder = Obj("Stage Border");
        Sized(StageBorder, "Stage Line", 1000, 0.2f); // across the whole world
        StageBorder.AddComponent<StageBorder>().highlightOnActivation = true;
        StageBorder.AddComponent<BlinkingObject>();
        // The collider matches the 1000-unit line and is a trigger, so blocks pass through it
        // instead of resting on it.
        BoxCollider2D line = StageBorder.AddComponent<BoxCollider2D>();
        line.size = new Vector2(1000, 0.2f);
        line.isTrigger = true;
        GameObject glow = Obj("Stage Line Glow", StageBorder);
        Sized(glow, "Stage Line Glow", 1000, 0.4f);
        glow.AddComponent<BlinkingObject>();
        Sized(Obj("Stage Line Shadow", StageBorder), "Stage Line Shadow", 1000, 0.2f);
        GameObject number = Obj("Stage Number", StageBorder);
        number.AddComponent<BlinkingObject>();
        Label("Stage Number Text", number, "");
        GameObject arrows = Obj("Stage Arrows", StageBorder);
        for (int i = 0; i < 3; i++)
        {
            // GetChild(i) is the arrow made on this pass, because the arrows object holds only
            // these arrows, in creation order.
            Sized(Obj("Stage Arrow " + (i + 1), arrows), "Stage Arrow", 1, 1);
            arrows.transform.GetChild(i).gameObject.AddComponent<BlinkingObject>();
        }
        Label("Stage Points Text", StageBorder, "");
        Engine.RegisterAsset("Prefabs/StageBorder", StageBorder);

        string[] items = { "Stardust", "Crystal", "Double Coins" };
        // The loop index becomes bonusType: Stardust is 0, Crystal 1 and Double Coins 2. The
        // object names lose their spaces, so the last one is "DoubleCoins".
        for (int type = 0; type < items.Length; type++)
        {
            GameObject item = Obj(items[type].Replace(" ", ""));
            item.tag = "Bonus Item";
            Sized(item, "Crystal", 2, 2);
            Sized(Obj("Crystal Sprite", item), "Crystal", 2, 2);
            item.AddComponent<Animator>();
            BonusItem bonus = item.AddComponent<BonusItem>();
            bonus.bonusType = type;
            bonus.animate = true;
            bonus.activeColor = Color.white;
            bonus.inactiveColor = new Color(0.5f, 0.5f, 0.5f, 1);
            // Each bonus item gets its own particle object.
            bonus.crystalParticlePrefab = Obj("Crystal Particle");
            bonus.crystalParticlePrefab.AddComponent<ParticleSystem>();
            Engine.RegisterAsset("Prefabs/CrystalParticle", bonus.crystalParticlePrefab);
            BoxCollider2D trigger = item.AddComponent<BoxCollider2D>();
            trigger.size = new Vector2(2, 2);
            trigger.isTrigger = true;
            Engine.RegisterAsset("Prefabs/BonusItems/" + item.name, item);
            BonusItems.Add(item);
        }

        // Unlike the zones, the ghost outline has no outline child; its art and trigger are 4 by
        // 2, the size of FixedStandard.
        GameObject ghost = Removable("GhostOutline", 4, 2, false);
        GhostBlock ghostBlock = ghost.AddComponent<GhostBlock>();
        ghostBlock.objectType = 3;
        ghostBlock.solidBlockPrefab = Block("FixedStandard");
        GhostObjects.Add(ghost);
        GhostObjects.Add(Zone("RemovableZone", 8, 6));
        GhostObjects.Add(Zone("RemovableZoneLarge", 12, 8));
        GhostObjects.Add(Forbidden("ForbiddenCrane", 2, 6));
        GhostObjects.Add(Forbidden("ForbiddenPowerPlant", 3, 4));
        GhostObjects.Add(Forbidden("ForbiddenTip", 1, 2));
        GhostObjects.Add(Forbidden("ForbiddenUpperBorder", 3, 1.5f));
        GhostObjects.Add(Forbidden("ForbiddenPillar", 1, 4));

        // ShootingStar and FallingRock get solid colliders, while AcidDrop and Firefly get trigger
        // colliders. FallingRock gets no behaviour component here.
        ShootingStar = Hazard("ShootingStar", 1, false);
        ShootingStar.AddComponent<ShootingStar>();
        AcidDrop = Hazard("AcidDrop", 0.5f, true);
        AcidDrop.AddComponent<AcidDrop>();
        FallingRock = Hazard("FallingRock", 2, false);
        Firefly = Hazard("Firefly", 0.5f, true);
        Firefly.AddComponent<AutomatedMovement>();
    }

    /// <summary>
    /// Each removable has its own art and a trigger collider of the same size. Zones and forbidden
    /// zones add an "Outline" child of that size, and all of them are registered under
    /// "Prefabs/Removables/".
    /// </summary>
    private static GameObject Removable(string name, float width, float height, bool child)
    {
        GameObject go = Obj(name);
        Sized(go, name, width, height);
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        // GetComponent returns the collider added on the line above, because the new object holds
        // no other BoxCollider2D.
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        if (child) Sized(Obj(name + " Outline", go), "Outline", width, height);
        Engine.RegisterAsset("Prefabs/Removables/" + name, go);
        return go;
    }

    private static GameObject Zone(string name, float width, float height)
    {
        GameObject zone = Removable(name, width, height, true);
        zone.AddComponent<RemovableZone>();
        return zone;
    }

    private static GameObject Forbidden(string name, float width, float height)
    {
        GameObject zone = Removable(name, width, height, true);
        zone.tag = "Forbidden Zone";
        zone.AddComponent<BlinkingObject>();
        zone.AddComponent<ForbiddenZone>();
        return zone;
    }

    private static GameObject Hazard(string name, float size, bool trigger)
    {
        GameObject hazard = Obj(name);
        Sized(hazard, name, size, size);
        hazard.AddComponent<Rigidbody2D>();
        hazard.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        // Each hazard is registered under "Prefabs/Hazards/" with a square collider whose side
        // equals its art size.
        hazard.GetComponent<BoxCollider2D>().isTrigger = trigger;
        Engine.RegisterAsset("Prefabs/Hazards/" + name, hazard);
        return hazard;
    }

    private static void Sized(GameObject go, string sprite, float width, float height)
    {
        go.AddComponent<SpriteRenderer>().sprite = SizedArt(sprite, width, height);
    }
}
