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

    /// <summary>Decoration prefab names and their DecorationBlock.blockType.</summary>
    public static readonly (string name, int type)[] Decorations = { ("SmallFlag", 2), ("Window", 0), ("Banner", 2) };

    public static GameObject LightningSegment { get; private set; }

    public static void Register()
    {
        foreach ((string name, float width, float height) in Blocks)
        {
            GameObject block = Obj(name);
            block.AddComponent<Rigidbody2D>();
            block.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
            BlockArt(block, "Block", width, height);
            Outline(block, width, height);
            Engine.RegisterAsset("Prefabs/Blocks/" + name, block);
        }
        foreach ((string name, int type) in Decorations)
        {
            GameObject decoration = Obj(name);
            decoration.tag = "New Decoration Block";
            decoration.AddComponent<DecorationBlock>().blockType = type;
            DecorationArt(decoration, type);
            Engine.RegisterAsset("Prefabs/Blocks/Decoration/" + name, decoration);
        }
        LightningSegment = Obj("Lightning Segment");
        BlockArt(LightningSegment, "Lightning", 1, 0.2f);
        Engine.RegisterAsset("Prefabs/LightningSegment", LightningSegment);
    }

    /// <summary>A plain building block's outline, as BasicBuildingBlock expects it: child 0, hidden until the block freezes.</summary>
    public static void Outline(GameObject block, float width, float height)
    {
        block.AddComponent<BasicBuildingBlock>().outlined = true;
        BlockArt(Obj("Outline", block, false), "Outline", width, height);
    }

    /// <summary>A deco item's art; items of type 2 flip about Y with a 2.7 unit shift, so their art lies right of the pivot, 2.7 wide.</summary>
    public static void DecorationArt(GameObject decoration, int type)
    {
        if (type != 2)
        {
            BlockArt(decoration, "Decoration", 2, 2);
            return;
        }
        GameObject art = Obj("Art", decoration);
        art.transform.localPosition = new Vector3(1.35f, 0, 0);
        BlockArt(art, "Decoration", 2.7f, 2);
    }

    private static void BlockArt(GameObject go, string sprite, float width, float height)
    {
        go.AddComponent<SpriteRenderer>().sprite = SizedArt(sprite, width, height);
    }
}
