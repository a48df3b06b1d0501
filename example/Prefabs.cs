// The prefabs the scripts load by path or get on their fields, as the project's prefab files would
// hold them: blocks, decoration blocks and the lightning segment, with blank art.
using UnityEngine;
using static SceneKit;

public static class Prefabs
{
    /// <summary>Block prefab names (they carry the words the scripts test) and their sizes in world units.</summary>
    public static readonly (string name, float width, float height)[] Blocks =
    {
        ("Standard", 4, 2), ("HalfBlock", 2, 2), ("Quadratic", 4, 4), ("BigQuadratic", 6, 6), ("LongBlock", 8, 2),
        ("MediumPillar", 2, 6), ("LargePillar", 2, 8), ("LeftHalfArch", 4, 4), ("RightHalfArch", 4, 4),
        ("LeftWedge", 4, 2), ("RightWedge", 4, 2), ("SmallRoof", 4, 2), ("MediumRoof", 6, 3), ("LargeRoof", 8, 4),
        ("FixedStandard", 4, 2), ("StableStandard", 4, 2),
    };

    public static readonly string[] Decorations = { "SmallFlag", "Window", "Banner" };

    public static GameObject LightningSegment { get; private set; }

    public static void Register()
    {
        foreach ((string name, float width, float height) in Blocks)
        {
            GameObject block = Obj(name);
            block.AddComponent<Rigidbody2D>();
            block.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
            block.AddComponent<BasicBuildingBlock>();
            if (name.Contains("Roof")) BlockArt(block, "Block", width, height);
            BlockArt(Obj("Sprite", block), "Block", width, height);
            Engine.RegisterAsset("Prefabs/Blocks/" + name, block);
        }
        for (int type = 0; type < Decorations.Length; type++)
        {
            GameObject decoration = Obj(Decorations[type]);
            decoration.tag = "New Decoration Block";
            decoration.AddComponent<DecorationBlock>().blockType = type;
            BlockArt(decoration, "Decoration", 2, 2);
            Engine.RegisterAsset("Prefabs/Blocks/Decoration/" + Decorations[type], decoration);
        }
        LightningSegment = Obj("Lightning Segment");
        BlockArt(LightningSegment, "Lightning", 1, 0.2f);
        Engine.RegisterAsset("Prefabs/LightningSegment", LightningSegment);
    }

    private static void BlockArt(GameObject go, string sprite, float width, float height)
    {
        go.AddComponent<SpriteRenderer>().sprite = SizedArt(sprite, width, height);
    }
}
