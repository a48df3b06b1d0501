/*
 * Launches the game's main menu through a Host and checks the menu screens by clicking their
 * buttons. The checks cover music and settings kept across launches, world page wrapping and
 * locks, and starting the intro or an unlocked world. They also cover the shop, sign-in and the
 * services lists, tips, links and the quit screen. Each Launch starts again from the saved data,
 * so a test can change a setting, relaunch and see whether it stuck.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
    [Fact]
    public void OpeningTheGameShowsTheMenuWithMusicAsSaved()
    {
        Launch();
        Assert.True(OnScreen("button Play Button"));
        Assert.True(OnScreen("music Main Camera playing"));

        // The flag is changed and saved directly, and the next launch reads it and leaves the
        // music off.
        ConsistentDataHandler.consistentDataHandler.musicActive = false;
        ConsistentDataHandler.consistentDataHandler.SaveData();
        Launch();

        Assert.True(OnScreen("button Settings Button"));
        Assert.False(OnScreen("music Main Camera playing"));
    }

    [Fact]
    public void SettingsAreToggledSavedOnCloseAndShownAtTheNextStart()
    {
        Host host = Launch();
        // The toggles act at once, as the label, the music sprite and the stopped music show, but
        // only the Close click saves them.
        Play(host, "click Settings Button", "click Sound Button", "click Music Button", "click Graphics Button");
        Assert.True(OnScreen("text Sound Button Label: Sound: OFF"));
        Assert.True(OnScreen("button Music Button [Music Off]"));
        Assert.False(OnScreen("music Main Camera playing"));
        Play(host, "click Settings Close Button");

        host = Launch();
        Play(host, "click Settings Button");

        Assert.True(OnScreen("text Sound Button Label: Sound: OFF"));
        Assert.True(OnScreen("text Music Button Label: Music: OFF"));
        Assert.True(OnScreen("text Graphics Button Label: Graphics: LOW"));
    }

    [Fact]
    public void SettingsLeftWithoutClosingAreNotSaved()
    {
        // Without the Close click, the Sound change is lost at the relaunch.
        Host host = Launch();
        Play(host, "click Settings Button", "click Sound Button");

        host = Launch();
        Play(host, "click Settings Button");

        Assert.True(OnScreen("text Sound Button Label: Sound: ON"));
    }

    [Fact]
    public void WorldPagesWrapAndALockedWorldDoesNotStart()
    {
        Host host = Launch();
        // Back from the first page wraps to the page with World 2, and two Forward clicks from
        // there wrap on to World 1's page, which a single Forward reaches from the first page in a
        // later test.
        Play(host, "click Play Button", "click Back Button");
        Assert.True(OnScreen("button World 2 Picture"));
        Play(host, "click Forward Button", "click Forward Button");
        Assert.True(OnScreen("image World 1 Lock [Lock]"));

        // World 1 is still locked, so its picture opens no mode menu and scene 0 stays active.
        Play(host, "click World 1 Picture");

        Assert.False(OnScreen("button Story Mode Button"));
        Assert.Equal(0, Engine.ActiveScene);
    }

    [Fact]
    public void TheIntroWorldStartsSceneOne()
    {
        Host host = Launch();
        Play(host, "click Play Button", "click Intro Picture");

        Assert.Equal(1, Engine.ActiveScene);
    }

    [Fact]
    public void AnUnlockedWorldAsksForTheModeAndStartsItsScene()
    {
        Host host = Launch();
        // The unlock is set in memory only, before the world pages are opened.
        ConsistentDataHandler.consistentDataHandler.worldsUnlocked[0] = 1;
        Play(host, "click Play Button", "click Forward Button");
        Assert.False(OnScreen("image World 1 Lock [Lock]"));

        Play(host, "click World 1 Picture", "click Creative Mode Button");

        Assert.Equal(2, Engine.ActiveScene);
        // Creative mode stores game mode 2; the intro's story mode stores 1.
        Assert.Equal(2, ConsistentDataHandler.consistentDataHandler.gameMode);
    }

    [Fact]
    public void BuyingEndsUnpaidAndTheMotivationTextShowsOnTheFirstVisitOnly()
    {
        Host host = Launch();
        Play(host, "click Shop Button");
        Assert.True(OnScreen("text Motivation Text: Your support keeps new worlds coming."));
        Play(host, "click Buy All In One", "click Buy Unlock Worlds");

        // Purchases end unpaid: the host prints that, the All In One button is tinted grey and IAP
        // 3 stays locked.
        Assert.Contains("ended unpaid", Output.ToString());
        Assert.True(OnScreen("button Buy All In One tinted " + new Color(0.4844f, 0.4844f, 0.4844f, 1f)));
        Assert.False(IAPHandler.iapHandler.IsIAPUnlocked(3));

        Play(host, "click Shop Close Button", "click Shop Close Button", "click Shop Button");
        Assert.False(OnScreen("text Motivation Text: Your support keeps new worlds coming."));
    }

    [Fact]
    public void SigningInAndOutSwitchesTheSpriteAndTheListsShowWhatWasReported()
    {
        Host host = Launch();
        Play(host, "click Game Services Button");
        Assert.True(OnScreen("button Game Services Button [Game Services Signed In]"));
        // The first Game Services click signed in, so this achievement reaches the list; nothing
        // has been scored yet, and the third click signs out.
        ConsistentDataHandler.consistentDataHandler.UnlockAchievement(3, false);

        Play(host, "click Achievements Button", "click Leaderboards Button", "click Game Services Button");

        Assert.Contains("Achievements: achievement_3 100%", Output.ToString());
        Assert.Contains("Leaderboards: none", Output.ToString());
        Assert.True(OnScreen("button Game Services Button [Game Services Signed Out]"));
    }

    [Fact]
    public void TipsPageThroughTheTipTexturesWithTheirCaptions()
    {
        Host host = Launch();
        Play(host, "click Tips Button");
        // Tips wrap: Previous from Tip01 gives Tip13, and two Next clicks go from 13 to 01 to 02.
        Assert.True(OnScreen("image Tip Image [Tip01]"));
        Assert.True(OnScreen("text Tip Text: Try building / stable towers."));

        Play(host, "click Previous Tip Button");
        Assert.True(OnScreen("image Tip Image [Tip13]"));
        Assert.True(OnScreen("text Tip Text: Let others know about / your awesomeness."));

        Play(host, "click Next Tip Button", "click Next Tip Button");
        Assert.True(OnScreen("image Tip Image [Tip02]"));
    }

    [Fact]
    public void LinksPrintTheirAddressAndBackClosesScreensOrOpensTheQuitScreen()
    {
        Host host = Launch();
        Play(host, "click Privacy Policy Button");
        // Links print their address to Output rather than opening anything.
        Assert.Contains("OpenURL http://www.studio.example/privacy-policy/", Output.ToString());

        Play(host, "click Info Button");
        Assert.True(OnScreen("text Info Text: Build the tower stage by stage."));
        // Escape closes the info screen back to the menu; on the menu itself the menu key opens
        // the quit screen, whose Yes ends the host.
        Play(host, "key escape");
        Assert.True(OnScreen("button Play Button"));

        Play(host, "key menu");
        Assert.True(OnScreen("text Quit Text: Quit the game?"));
        Play(host, "click Quit Yes Button");
        Assert.True(host.Ended);
    }
}
