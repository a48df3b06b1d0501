// Scene 1, the intro, as its scene file would hold it: the objects IntroLogic, IntroPlayButton,
// IntroDataHandler and IntroCamera use, wired together. Art is blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds scene 1 by creating objects and assigning them to the fields of IntroLogic,
/// IntroDataHandler, IntroCamera and IntroPlayButton, so the logic finds everything through
/// references instead of searching.
/// </summary>
public static class IntroScene
{
    /// <summary>
    /// Twelve lines. Each becomes a hidden label "Intro Text N" in array order, where N is the
    /// index plus one.
    /// </summary>
    private static readonly string[] introTexts =
    {
        "Long ago a tower rose high above the land.", "Then a sorcerer came.", "His lightning froze the tower to stone.",
        "Press Play to look up.", "Blocks fall into place.", "Press Play: the blocks must stand until the countdown ends.",
        "Frozen blocks stay. Press Play to clear some of them.", "Cleared. Press Play to build on.",
        "The roofs keep their colour.", "The tower grows...", "...higher and higher.", "Now it is your turn.",
    };

    public static void Build()
    {
        PersistentHandlers();
        GameObject camera = MainCamera(80);
        // The main camera starts at (-2, 37), inside the borders IntroCamera gets at the end.
        camera.transform.position = new Vector3(-2, 37, -10);
        GameObject foregroundCamera = Obj("Foreground Camera");
        foregroundCamera.AddComponent<Camera>();

        GameObject scripts = Obj("Intro Scripts");
        // The intro logic, its data handler and one lightning effect share one object.
        IntroLogic intro = scripts.AddComponent<IntroLogic>();
        IntroDataHandler data = scripts.AddComponent<IntroDataHandler>();
        // This lightning is thicker than the sorcerer's (0.5 against 0.3), and no start or end
        // point is set on it here.
        Lightning strike = scripts.AddComponent<Lightning>();
        strike.lightningSegment = Prefabs.LightningSegment;
        strike.thickness = 0.5f;
        intro.foregroundCamera = foregroundCamera;

        // Four separate audio sources on one object, each assigned to its own field.
        SoundLogic sound = Obj("Sound Logic").AddComponent<SoundLogic>();
        sound.menuClickSource = sound.gameObject.AddComponent<AudioSource>();
        sound.lightningSource = sound.gameObject.AddComponent<AudioSource>();
        sound.thunderSource = sound.gameObject.AddComponent<AudioSource>();
        sound.blopSource = sound.gameObject.AddComponent<AudioSource>();
        intro.soundLogic = sound;

        GameObject sorcerer = Obj("Sorcerer");
        sorcerer.transform.position = new Vector3(40, 20, 0);
        sorcerer.AddComponent<Animator>();
        sorcerer.AddComponent<Sorcerer>();
        Lightning magic = sorcerer.AddComponent<Lightning>();
        magic.lightningSegment = Prefabs.LightningSegment;
        magic.thickness = 0.3f;
        // The bolt starts 4 units above the sorcerer at (40, 20) and ends at (0, 50).
        magic.startPoint = new Vector3(40, 24, 0);
        magic.endPoint = new Vector3(0, 50, 0);

        GameObject countdown = Obj("Countdown");
        countdown.transform.position = new Vector3(0.5f, 0.9f, 0);
        // The countdown text starts disabled, so Screenshot lists it only once it is enabled.
        countdown.AddComponent<GUIText>().enabled = false;
        intro.countdown = countdown;

        intro.menuElements = Obj("Intro Menu Elements");
        intro.quitMenu = Obj("Quit Menu", null, false);
        Label("Quit Text", intro.quitMenu, "Leave the intro?");
        // Resume passes 1 to CloseButtonClicked, and the main-menu button calls QuitButtonClicked.
        UIButton("Resume Button", intro.quitMenu, () => intro.CloseButtonClicked(1));
        UIButton("Main Menu Button", intro.quitMenu, intro.QuitButtonClicked);

        intro.storyBubble = Obj("Story Bubble");
        Obj("Story Picture", intro.storyBubble, false).AddComponent<SpriteRenderer>();
        for (int i = 1; i <= 5; i++) intro.storyTexturesList.Add(Art("Story " + i));
        intro.foregroundMask = Obj("Foreground Mask");
        intro.foregroundMaskTexturesList.Add(Art("Story Mask"));
        intro.foregroundMaskTexturesList.Add(Art("Play Mask"));
        // The mask starts on the first texture, "Story Mask"; index 1 of the list is "Play Mask".
        intro.foregroundMask.AddComponent<SpriteRenderer>().sprite = intro.foregroundMaskTexturesList[0];
        for (int i = 1; i <= 3; i++)
        {
            GameObject bubble = Obj("Bubble " + i, intro.storyBubble, false);
            bubble.AddComponent<SpriteRenderer>().sprite = Art("Bubble");
            intro.bubbleList.Add(bubble);
        }
        // Created wired to IterateBubbleStory, then hidden.
        intro.iterateStoryButton = UIButton("Story Button", null, intro.IterateBubbleStory);
        intro.iterateStoryButton.SetActive(false);

        intro.tutorialContainer = Obj("Tutorial");
        Label("Tutorial Hint 1", intro.tutorialContainer, "Watch the blocks fall into place.", false);
        Label("Tutorial Hint 2", intro.tutorialContainer, "Tap Play to start the countdown.", false);
        Label("Tutorial Hint 3", intro.tutorialContainer, "Tap Play to remove blocks.", false);
        intro.introTextContainer = Obj("Intro Texts");
        for (int i = 0; i < introTexts.Length; i++) Label("Intro Text " + (i + 1), intro.introTextContainer, introTexts[i], false);

        GameObject playButton = Obj("Play Button");
        playButton.transform.position = new Vector3(0.9f, 0.12f, 1);
        playButton.transform.localScale = new Vector3(0.1f, 0.16f, 1);
        // Play button and play signal share x and y. The signal is a little larger (0.12 by 0.19
        // against 0.1 by 0.16) and has z 0 against the button's 1.
        playButton.AddComponent<GUITexture>().texture = new Texture2D(1, 1) { name = "Play" };
        IntroPlayButton play = playButton.AddComponent<IntroPlayButton>();
        play.introLogic = intro;
        // This differs from Host's untouched GUI colour, so once the button takes it, Screenshot
        // prints the colour.
        play.activeColor = new Color(0.7f, 0.7f, 0.7f, 0.5f);
        intro.playButton = playButton;
        // IntroLogic and IntroDataHandler hold the same play button object.
        data.introPlayButton = playButton;

        GameObject signal = Obj("Play Signal");
        signal.transform.position = new Vector3(0.9f, 0.12f, 0);
        signal.transform.localScale = new Vector3(0.12f, 0.19f, 1);
        signal.AddComponent<GUITexture>().texture = new Texture2D(1, 1) { name = "Play Signal" };
        signal.AddComponent<BlinkingObject>();
        intro.playSignalObject = signal;

        IntroCamera introCamera = camera.AddComponent<IntroCamera>();
        introCamera.introLogic = intro;
        introCamera.movementAllowed = true;
        introCamera.zoomingAllowed = true;
        // Camera limits are x -150 to 150 and y -45 to 160. The background layer gets factor 0.2
        // and the foreground 0.6.
        introCamera.leftCameraBorder = -150;
        introCamera.rightCameraBorder = 150;
        introCamera.bottomCameraBorder = -45;
        introCamera.topCameraBorder = 160;
        introCamera.parallaxBackground = Parallax("Parallax Background", 0.2f);
        introCamera.parallaxForeground = Parallax("Parallax Foreground", 0.6f);
    }
}
