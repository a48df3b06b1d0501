// Scenes 2 and 3, the worlds, as their scene files would hold them: the objects TimerLogic,
// ObjectCreationLogic, InGameMenuLogic, the GUI buttons and the camera use, wired together. Art is blank.
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds one world scene, world 1 or world 2, by creating its objects and wiring them into
/// TimerLogic, ObjectCreationLogic, PhotoModeLogic, the sound logic, the camera and the GUI
/// buttons. Build runs in a fixed order: handlers and world data, camera, scripts, sound, sorcerer,
/// scenery, HUD, prefab wiring, then the buttons and the in-game menus. It reads
/// Prefabs.LightningSegment, the WorldPrefabs lists and properties, and blocks loaded by path, so
/// both prefab registrations must run first. The two worlds differ only in camera start and
/// borders, sorcerer position and world 1's water. GUI objects are placed in viewport units through
/// Gui and GuiText.
/// </summary>
public static class WorldScene
{
    /// <summary>Build menu buttons: name, prefab, tag; Needed buttons are roofs, Bonus and Deco buttons go to the bonus menu.</summary>
    private static readonly (string name, string prefab, string tag)[] blockButtons =
    {
        ("Standard", "StandardBlock", "Untagged"), ("Half Block", "HalfBlock", "Untagged"),
        ("Quadratic Block", "Quadratic", "Type 1 Button"), ("Long Block", "LongBlock", "Type 1 Button"),
        ("Medium Block", "MediumBlock", "Type 2 Button"), ("Left Wedge Block", "LeftWedge", "Type 2 Button"),
        ("Right Wedge Block", "RightWedge", "Type 2 Button"), ("Medium Pillar", "MediumPillar", "Type 3 Button"),
        ("Large Pillar", "LargePillar", "Type 3 Button"), ("Left Half Arch", "LeftHalfArch", "Type 3 Button"),
        ("Right Half Arch", "RightHalfArch", "Type 3 Button"), ("Big Quadratic Block", "BigQuadratic", "Type 4 Button"),
        ("Large Double Pillar", "LargeDoublePillar", "Type 4 Button"), ("Little Roof", "LittleRoof", "Type 4 Button"),
        ("Small Roof", "LimitedSmallRoofNeeded", "Needed Block Button"), ("Medium Roof", "LimitedMediumRoofNeeded", "Needed Block Button"),
        ("Large Roof", "LimitedLargeRoofNeeded", "Needed Block Button"),
        ("Floating Block", "FloatingBlock", "Bonus Type 3 Button"), ("Big Floating Block", "BigFloatingBlock", "Bonus Type 3 Button"),
        ("Lantern Block", "LanternBlock", "Bonus Type 2 Button"), ("Balanced Block", "BalancedBlock", "Bonus Type 2 Button"),
    };

    public static void BuildWorld1() { Build(1); }

    public static void BuildWorld2() { Build(2); }

    /// <summary>
    /// Each world value other than 2 gets world 1's positions and borders; only world 1 builds
    /// water.
    /// </summary>
    private static void Build(int world)
    {
        PersistentHandlers();
        WorldDataHandler data = Obj("World Data Handler").AddComponent<WorldDataHandler>();
        data.currentWorld = world;

        // The orthographic size is 80 in both worlds. The camera starts at x -2 in world 1 and at
        // x -236 in world 2, at y 37.
        GameObject camera = MainCamera(80);
        camera.transform.position = new Vector3(world == 2 ? -236 : -2, 37, -10);
        Obj("Lightning Layer").tag = "Lightning Layer";

        // The logic components share one "Scripts" object. Its Lightning uses the lightning
        // segment prefab with a thickness of 0.3.
        GameObject scripts = Obj("Scripts");
        TimerLogic timer = scripts.AddComponent<TimerLogic>();
        ObjectCreationLogic creation = scripts.AddComponent<ObjectCreationLogic>();
        InGameMenuLogic menus = scripts.AddComponent<InGameMenuLogic>();
        PhotoModeLogic photo = scripts.AddComponent<PhotoModeLogic>();
        scripts.AddComponent<Share>();
        Lightning strike = scripts.AddComponent<Lightning>();
        strike.lightningSegment = Prefabs.LightningSegment;
        strike.thickness = 0.3f;

        // Eight AudioSources sit on one object, one per field, so each kind of sound plays on its
        // own source.
        SoundLogic sound = Obj("Sound Logic").AddComponent<SoundLogic>();
        sound.menuClickSource = sound.gameObject.AddComponent<AudioSource>();
        sound.blockCreationSource = sound.gameObject.AddComponent<AudioSource>();
        sound.blockDestructionSource = sound.gameObject.AddComponent<AudioSource>();
        sound.lightningSource = sound.gameObject.AddComponent<AudioSource>();
        sound.thunderSource = sound.gameObject.AddComponent<AudioSource>();
        sound.levelFailedSource = sound.gameObject.AddComponent<AudioSource>();
        sound.splashSource = sound.gameObject.AddComponent<AudioSource>();
        sound.blopSource = sound.gameObject.AddComponent<AudioSource>();
        sound.splashClip = new AudioClip { name = "Splash" };
        // Timer and creation logic share this one SoundLogic instance.
        timer.soundLogic = sound;
        creation.soundLogic = sound;

        GameObject sorcerer = Obj("Sorcerer");
        // In both worlds the sorcerer stands 16 units right of the camera's start: 14 against -2,
        // and -220 against -236. It has its own Lightning with the same settings as the scripts'
        // one.
        sorcerer.transform.position = new Vector3(world == 2 ? -220 : 14, 20, 0);
        sorcerer.AddComponent<Animator>();
        sorcerer.AddComponent<Sorcerer>();
        Lightning magic = sorcerer.AddComponent<Lightning>();
        magic.lightningSegment = Prefabs.LightningSegment;
        magic.thickness = 0.3f;

        // Camera, parallax and the world's scenery.
        TouchReadyCamera touch = camera.AddComponent<TouchReadyCamera>();
        // The camera can pan from -360 to 360 in world 1, which is 720 units, and from -600 to 130
        // in world 2, which is 730 units.
        touch.leftCameraBorder = world == 2 ? -600 : -360;
        touch.rightCameraBorder = world == 2 ? 130 : 360;
        // Parallax doubles the factor for the second layer. The background layers therefore move
        // at 0.2 and 0.4, and the foreground layers at 0.6 and 1.2.
        touch.parallaxBackground = Parallax("Parallax Background", 0.2f);
        touch.parallaxForeground = Parallax("Parallax Foreground", 0.6f);
        touch.finalBackgroundElements.Add(Obj("Final Background Stars"));
        // PhotoModeLogic gets four separate scenery groups: background, static foreground, and the
        // foreground used in photo mode and in normal play.
        photo.backgroundStuff = Scenery("Background Scenery");
        photo.staticForegroundStuff = Scenery("Foreground Scenery");
        photo.dynamicForegroundPhotoStuff = Scenery("Photo Foreground");
        photo.dynamicForegroundNormalStuff = Scenery("Game Foreground");
        timer.graphicsLevelHighContainer = Obj("High Graphics");
        timer.graphicsLevelLowContainer = Obj("Low Graphics");
        // The wind area is a child of the high-graphics container, so it lives inside the
        // high-graphics group.
        GameObject windArea = Obj("Wind Area", timer.graphicsLevelHighContainer);
        windArea.AddComponent<WindArea>();
        Obj("Wind Area Sprite", windArea).AddComponent<SpriteRenderer>().sprite = SizedArt("Wind", 20, 1100);
        // Setting position moves it in world space, so the 20 by 1100 trigger spans x -86 to -66
        // and y -50 to 1050. The sprite and the collider share that size.
        windArea.transform.position = new Vector3(-76, 500, 0); // the windy second chapter's corridor
        windArea.AddComponent<BoxCollider2D>().size = new Vector2(20, 1100);
        windArea.GetComponent<BoxCollider2D>().isTrigger = true;
        timer.windAreaList.Add(windArea);
        if (world == 1)
        {
            GameObject water = Obj("Water");
            water.transform.position = new Vector3(0, -6, 0);
            water.AddComponent<ReactiveWater>();
            // The detector is a 200 by 2 trigger on a child of the water, at the water's y of -6.
            GameObject detector = Obj("Water Detector", water);
            detector.AddComponent<WaterDetector>();
            detector.AddComponent<BoxCollider2D>().size = new Vector2(200, 2);
            detector.GetComponent<BoxCollider2D>().isTrigger = true;
        }
        GameObject ground = Obj("Ground");
        // The 60 by 4 ground art spans x -29 to 31 and y 6 to 10 around its centre at (1, 8).
        ground.transform.position = new Vector3(1, 8, 0);
        ground.AddComponent<SpriteRenderer>().sprite = SizedArt("Ground", 60, 4);

        // Heads-up display: countdown, info display, tutorial objects.
        timer.countdown = GuiText("Countdown", null, 0.5f, 0.9f, "");
        // The countdown text starts disabled.
        timer.countdown.GetComponent<GUIText>().enabled = false;
        timer.infoDisplay = Obj("Info Display");
        timer.infoDisplay.transform.position = new Vector3(0.5f, 0.95f, 0);
        timer.infoDisplay.AddComponent<GUIText>();
        // The points icon sits 0.05 left of the info display's viewport point, at z -0.1.
        Gui("Info Points Icon", timer.infoDisplay, -0.05f, 0, 0.03f, 0.05f, "Points");
        timer.runBasicTutorial = true;
        timer.deleteBlocksOverBorder = true;
        timer.topCameraBorderOffset = 200; // room above the first stages to zoom out into photo mode
        // All four tutorial arrows start inactive and share one "Tutorial Arrow" art. Only the
        // first gets a touch component and a 1 by 1 collider, and only the second gets a
        // RectTransform.
        timer.firstTutorialObject = Obj("First Tutorial Arrow", null, false);
        timer.firstTutorialObject.AddComponent<TutorialTouch>();
        timer.firstTutorialObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
        timer.secondTutorialObject = Obj("Second Tutorial Arrow", null, false);
        timer.secondTutorialObject.AddComponent<RectTransform>();
        timer.thirdTutorialObject = Obj("Third Tutorial Arrow", null, false);
        timer.fourthTutorialObject = Obj("Fourth Tutorial Arrow", null, false);
        foreach (GameObject arrow in new[] { timer.firstTutorialObject, timer.secondTutorialObject, timer.thirdTutorialObject, timer.fourthTutorialObject })
            arrow.AddComponent<SpriteRenderer>().sprite = Art("Tutorial Arrow");
        timer.tutorialText = Label("Tutorial Text", null, "", false).gameObject;
        timer.tutorialCounter = Obj("Tutorial Counter", null, false);
        Label("Tutorial Counter Text", timer.tutorialCounter, "");
        timer.limitedCreationArea = Obj("Limited Creation Area");
        // These textures, like all from Texture, are blank 1 by 1 images named for what they stand
        // for.
        timer.lockTexture = Texture("Lock");
        timer.presentTexture = Texture("Present");
        timer.decoTexture = Texture("Deco");

        // The height border and its line are 60 wide, the same as the ground, and both blink; the
        // border starts inactive.
        timer.minimalHeightBorder = Obj("Minimal Height Border", null, false);
        timer.minimalHeightBorder.AddComponent<SpriteRenderer>().sprite = SizedArt("Height Border", 60, 0.2f);
        timer.minimalHeightBorder.AddComponent<BlinkingObject>();
        GameObject heightLine = Obj("Minimal Height Line", timer.minimalHeightBorder);
        heightLine.AddComponent<SpriteRenderer>().sprite = SizedArt("Height Line", 60, 0.1f);
        heightLine.AddComponent<BlinkingObject>();
        timer.forbiddenZone = Obj("Forbidden Zone", null, false);
        timer.forbiddenZone.tag = "Forbidden Zone";
        timer.forbiddenZone.AddComponent<SpriteRenderer>().sprite = SizedArt("Forbidden Zone", 4, 40);

        // These reads need WorldPrefabs.Register to have run. If ShootingStar or the others were
        // still null, .transform would throw NullReferenceException.
        timer.stageBorderPrefab = WorldPrefabs.StageBorder;
        timer.bonusItemPrefabs.AddRange(WorldPrefabs.BonusItems);
        timer.ghostObjectPrefabs.AddRange(WorldPrefabs.GhostObjects);
        creation.shootingStarPrefab = WorldPrefabs.ShootingStar.transform;
        creation.acidDropPrefab = WorldPrefabs.AcidDrop.transform;
        creation.fallingRockPrefab = WorldPrefabs.FallingRock.transform;
        creation.fireflyPrefab = WorldPrefabs.Firefly.transform;
        creation.fireflyRay = Obj("Firefly Ray", null, false);
        // ReferenceBlock loads StandardBlock, and the active block starts as that same prefab.
        creation.referenceBlockPrefab = WorldPrefabs.ReferenceBlock.transform;
        creation.activeBlockPrefab = creation.referenceBlockPrefab;
        // The two colours are the same grey and differ only in alpha, 0.5 when inactive and 1 when
        // active.
        creation.inactiveColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        creation.activeColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        PhotoButton[] photoButtons = BuildButtons(timer, creation);
        InGameMenus.Build(menus, world, photoButtons);
    }

    /// <summary>The GUI buttons; returns the photo buttons, whose first picture's hint is in the screenshot menu.</summary>
    private static PhotoButton[] BuildButtons(TimerLogic timer, ObjectCreationLogic creation)
    {
        // Top-level Gui objects take viewport x and y, so the master menu button sits near the
        // top-left at (0.04, 0.92).
        GameObject masterMenu = Gui("Master Menu Button", null, 0.04f, 0.92f, 0.06f, 0.1f, "Master Menu");
        MasterMenuButton master = masterMenu.AddComponent<MasterMenuButton>();
        master.activeTexture = Texture("Master Menu Open");
        master.inactiveTexture = Texture("Master Menu");
        master.infoDisplay = timer.infoDisplay;
        master.firstTutorialObject = Obj("Master Menu Tutorial Arrow", null, false);
        timer.masterMenuButton = master;

        // The block menu and bonus menu buttons sit side by side at x 0.04 and 0.11, just below
        // the master menu button.
        MenuButton blockMenu = ChildMenu("Menu Button", 0.04f, 0.84f);
        MenuButton bonusMenu = ChildMenu("Bonus Menu Button", 0.11f, 0.84f);
        master.menuButtonGameObject = blockMenu.gameObject;
        master.bonusMenuButtonGameObject = bonusMenu.gameObject;

        // Play and Master Photo share viewport point (0.92, 0.1). Photo and Master Photo Load
        // share (0.92, 0.3).
        GameObject play = Gui("Play Button", null, 0.92f, 0.1f, 0.08f, 0.14f, "Play");
        play.AddComponent<PlayButton>().firstTutorialObject = Obj("Play Tutorial Arrow", null, false);
        Gui("Play Highlight", play, 0, 0, 0.08f, 0.14f, "Play Highlight").AddComponent<BlinkingObject>();
        GameObject photo = Gui("Photo Button", null, 0.92f, 0.3f, 0.06f, 0.1f, "Photo");
        PhotoButton photoButton = photo.AddComponent<PhotoButton>();
        photoButton.firstTutorialObject = Obj("Photo Tutorial Arrow", null, false);
        GameObject masterPhoto = Gui("Master Photo Button", null, 0.92f, 0.1f, 0.08f, 0.14f, "Camera");
        PhotoButton masterPhotoButton = masterPhoto.AddComponent<PhotoButton>();
        // Both photo buttons share one tutorial arrow object and one screenshot holder.
        masterPhotoButton.firstTutorialObject = photoButton.firstTutorialObject;
        GameObject holder = Obj("Screenshot Picture");
        holder.AddComponent<RawImage>();
        photoButton.screenshotHolder = holder;
        masterPhotoButton.screenshotHolder = holder;
        GameObject photoLoad = Gui("Master Photo Load Button", null, 0.92f, 0.3f, 0.06f, 0.1f, "Towers");
        MasterPhotoLoadButton load = photoLoad.AddComponent<MasterPhotoLoadButton>();
        load.activeTexture = Texture("Towers Open");
        load.inactiveTexture = Texture("Towers");
        load.highlightColor = new Color(0.7f, 1f, 0.7f, 0.5f);
        for (int chapter = 1; chapter <= 6; chapter++)
        {
            // Chapter buttons are offset -0.1 per chapter from the load button at x 0.92. Chapter
            // 1 sits at 0.82 and chapter 6 at 0.32, one z step in front of the load button.
            GameObject chapterButton = Gui("Chapter " + chapter + " Tower Button", photoLoad, -0.1f * chapter, 0, 0.05f, 0.08f, "Chapter " + chapter);
            SimplePhotoLoadButton simple = chapterButton.AddComponent<SimplePhotoLoadButton>();
            simple.masterPhotoLoadButton = load;
            simple.linkedChapter = chapter;
            simple.lockedColor = new Color(0.2f, 0.2f, 0.2f, 0.5f);
            simple.loadedColor = new Color(0.5f, 1f, 0.5f, 0.5f);
            simple.unloadedColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            GuiText("Chapter " + chapter + " Label", chapterButton, 0, 0, chapter.ToString());
        }

        Gui("Pause Button", null, 0.96f, 0.92f, 0.05f, 0.09f, "Pause").AddComponent<InGameMenuButton>();
        GameObject undo = Gui("Undo Button", null, 0.79f, 0.92f, 0.05f, 0.09f, "Undo");
        undo.AddComponent<UndoButton>().tutorialObject = Obj("Undo Tutorial Arrow", null, false);
        Gui("Undo Highlight", undo, 0, 0, 0.05f, 0.09f, "Undo Highlight").AddComponent<BlinkingObject>();
        GameObject counter = Gui("Creative Mode Counter Button", null, 0.72f, 0.92f, 0.05f, 0.09f, "Counter");
        counter.AddComponent<CreativeModeCounterButton>();
        Gui("Counter Highlight", counter, 0, 0, 0.05f, 0.09f, "Counter Highlight").AddComponent<BlinkingObject>();
        Gui("Counter Number", counter, 0, 0, 0.03f, 0.06f, "Counter Number");
        GameObject videoTips = Gui("Video Tips Button", null, 0.96f, 0.6f, 0.05f, 0.09f, "Video Tips");
        videoTips.AddComponent<ResizableGUIObject>().initialPosition = videoTips.transform.position;
        videoTips.AddComponent<VideoTipsButton>();
        GameObject danger = Gui("Danger Display", null, 0.6f, 0.92f, 0.05f, 0.09f, "Danger");
        DangerDisplay dangerDisplay = danger.AddComponent<DangerDisplay>();
        dangerDisplay.windTexture = Texture("Wind");
        dangerDisplay.shootingStarTexture = Texture("Shooting Star");
        dangerDisplay.acidDropTexture = Texture("Acid Drop");
        dangerDisplay.fallingRockTexture = Texture("Falling Rock");
        dangerDisplay.fireflyTexture = Texture("Firefly");

        GameObject menuLine = Gui("Button Menu Line", null, 0.5f, 0.05f, 0.3f, 0.02f, "Menu Line");
        menuLine.AddComponent<BlinkingObject>();
        Gui("Button Menu Line Glow", menuLine, 0, 0, 0.3f, 0.02f, "Menu Line Glow");
        // These five objects are the ones the master menu button is given in its list.
        master.masterMenuObjectList.AddRange(new[] { play, photo, undo, videoTips, menuLine });

        GameObject colorSpace = Gui("Color Space", null, 0.5f, 0.5f, 0.2f, 0.35f, "Color Space");
        // The colour field's art: red grows to the right, green upwards, blue to the left.
        Texture2D field = new Texture2D(16, 16) { name = "Color Space" };
        for (int x = 0; x < 16; x++)
            for (int y = 0; y < 16; y++) field.SetPixel(x, y, new Color(x / 15f, y / 15f, 1 - x / 15f, 1));
        colorSpace.GetComponent<GUITexture>().texture = field;
        GameObject colorSpaceBackground = Gui("Color Space Background", null, 0.5f, 0.5f, 0.22f, 0.38f, "Color Space Background");
        // The background starts at z 1 like other top-level Gui objects and is moved to z 0.
        colorSpaceBackground.transform.position += new Vector3(0, 0, -1);
        ColorSpace picker = colorSpace.AddComponent<ColorSpace>();
        picker.colorDisplay = Gui("Color Display", colorSpace, 0.15f, 0, 0.04f, 0.07f, "Color Display");

        int position = 0; // each button's place in the menus, in the order of this list
        foreach ((string name, string prefab, string tag) in blockButtons)
        {
            // Tags decide the menu. For example, "Lantern Block" has a "Bonus" tag, so it goes to
            // the bonus menu, starts locked and joins the bonus buttons list. "Small Roof" goes to
            // the block menu as a needed-block button.
            bool bonus = tag.Contains("Bonus");
            // Positions come from this counter: the 21 listed buttons take 0 to 20, the colour
            // picker takes 21, and the deco items take 22 upward.
            AdvancedBuildingBlockButton button = BlockButton(name, tag, bonus ? bonusMenu : blockMenu, WorldPrefabs.Block(prefab), position++);
            button.isNeededBlockButton = tag.Contains("Needed");
            // Building blocks and roofs are unlocked from the start: the stages' limits decide which show.
            button.unlocked = !bonus;
            // Only Standard and Half Block start marked as used after unlocking, and only Standard
            // is the standard button.
            button.usedAfterUnlock = name == "Standard" || name == "Half Block";
            button.standardButton = name == "Standard";
            if (bonus) timer.allBonusItemButtonsList.Add(button);
        }
        // The colour picker has no block prefab, so BlockButton sets its blockPrefab to null.
        AdvancedBuildingBlockButton colorButton = BlockButton("Color Picker", "Deco Item Button", bonusMenu, null, position++);
        colorButton.isColorPickerButton = true;
        // Its child 0 also shows the chosen colour; the count text it hides with it has a twin as child 2.
        colorButton.transform.GetChild(0).gameObject.AddComponent<GUITexture>().texture = Texture("Chosen Color");
        // This resizes child 0, the count text object that now also carries the chosen-colour
        // texture.
        colorButton.transform.GetChild(0).localScale = new Vector3(0.03f, 0.05f, 1);
        GuiText("Color Picker Text", colorButton.gameObject, 0, 0, "");
        colorButton.colorSpace = colorSpace;
        colorButton.colorSpaceBackground = colorSpaceBackground;
        timer.colorPickerButton = colorButton.gameObject;
        picker.colorPickerButtonPrefab = colorButton.gameObject;
        timer.allDecoItemButtonsList.Add(colorButton);
        foreach (string deco in WorldPrefabs.DecorationNames)
            timer.allDecoItemButtonsList.Add(BlockButton(deco, "Deco Item Button", bonusMenu, WorldPrefabs.Decoration(deco), position++));
        // The colour field and its background start hidden; Color Display was created as a child
        // while the field was still active.
        colorSpace.SetActive(false);
        colorSpaceBackground.SetActive(false);
        return new[] { photoButton, masterPhotoButton };
    }

    private static MenuButton ChildMenu(string name, float x, float y)
    {
        GameObject go = Gui(name, null, x, y, 0.06f, 0.08f, name);
        MenuButton menu = go.AddComponent<MenuButton>();
        // The menu background spans viewport y 0.1 to 0.8, centred at 0.45 and 0.7 tall, just
        // under the menu button at 0.84. Its z moves from 1 to -1.
        menu.menuOffsetY = 0.05f;
        menu.activeTexture = Texture(name + " Open");
        menu.inactiveTexture = Texture(name);
        menu.firstTutorialObject = Obj(name + " Tutorial Arrow", null, false);
        menu.secondTutorialObject = Obj(name + " Present Arrow", null, false);
        menu.menuBackground = Gui(name + " Background", null, x, 0.45f, 0.07f, 0.7f, "Menu Background");
        menu.menuBackground.transform.position += new Vector3(0, 0, -2);
        menu.menuBackground.GetComponent<GUITexture>().enabled = false;
        menu.pageButton = Gui(name + " Page Button", null, x, 0.1f, 0.06f, 0.1f, "Next Page");
        menu.pageButton.AddComponent<PageButton>().menuButton = go;
        menu.pageButton.AddComponent<BlinkingObject>();
        GuiText(name + " Page Label", menu.pageButton, 0, 0, "");
        Gui(name + " Page Highlight", menu.pageButton, 0, 0, 0.06f, 0.1f, "Page Highlight");
        // GetComponentsInChildren includes the page button's own GUITexture and its highlight's,
        // so the page button's textures and its label all start disabled.
        foreach (GUITexture g in menu.pageButton.GetComponentsInChildren<GUITexture>()) g.enabled = false;
        menu.pageButton.GetComponentInChildren<GUIText>().enabled = false;
        return menu;
    }

    /// <summary>A block button: GUITexture, BlinkingObject, child 0 its count (GUIText), child 1 its highlight (GUITexture).</summary>
    private static AdvancedBuildingBlockButton BlockButton(string name, string tag, MenuButton menu, GameObject prefab, int position)
    {
        // Each block button starts at the menu button's x and at viewport y -1, below the screen.
        GameObject go = Gui(name + " Button", null, menu.transform.position.x, -1, 0.06f, 0.08f, name);
        go.tag = tag;
        go.AddComponent<BlinkingObject>();
        GuiText(name + " Count", go, 0.02f, -0.03f, "");
        Gui(name + " Highlight", go, 0, 0, 0.06f, 0.1f, "Button Highlight");
        AdvancedBuildingBlockButton button = go.AddComponent<AdvancedBuildingBlockButton>();
        button.menuButtonGameObject = menu.gameObject;
        button.menuPosition = position;
        // The null check keeps the colour picker, which has no prefab, from throwing.
        button.blockPrefab = prefab == null ? null : prefab.transform;
        button.firstTutorialObject = Obj(name + " Tutorial Arrow", null, false);
        return button;
    }

    /// <summary>A GUITexture object placed in viewport units; children sit just behind their parent.</summary>
    public static GameObject Gui(string name, GameObject parent, float x, float y, float width, float height, string texture)
    {
        GameObject go = Obj(name, parent);
        // For example, Play sits at (0.92, 0.1, 1) and its highlight child at (0.92, 0.1, 0.9).
        go.transform.position = parent == null ? new Vector3(x, y, 1) : parent.transform.position + new Vector3(x, y, -0.1f);
        // The transform's scale carries the width and height, in viewport units.
        go.transform.localScale = new Vector3(width, height, 1);
        go.AddComponent<GUITexture>().texture = Texture(texture);
        return go;
    }

    public static GameObject GuiText(string name, GameObject parent, float x, float y, string text)
    {
        GameObject go = Obj(name, parent);
        // A text without a parent starts from the origin, so its z is 0, while top-level Gui
        // textures sit at z 1.
        go.transform.position = (parent == null ? Vector3.zero : parent.transform.position) + new Vector3(x, y, 0);
        go.AddComponent<GUIText>().text = text;
        return go;
    }

    public static Texture2D Texture(string name)
    {
        return new Texture2D(1, 1) { name = name };
    }

    private static GameObject Scenery(string name)
    {
        GameObject go = Obj(name);
        // Each scenery group's art sits on a child object rather than on the group itself.
        Obj(name + " Sprite", go).AddComponent<SpriteRenderer>().sprite = Art(name);
        return go;
    }
}
