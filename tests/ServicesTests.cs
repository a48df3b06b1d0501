/*
 * Tests the long-lived services outside any scene: the settings handler's save and reload, its
 * single-instance rule, the in-app purchase handler with the test store, and achievement reporting
 * to Play Games after sign-in. GameTest gives each test a fresh host process and save folder, and
 * Make creates each component inside Engine.Build.
 */
using Soomla.Store;
using UnityEngine;
using Xunit;

public class ServicesTests : GameTest
{
    /// <summary>
    /// Creates a GameObject named after T and adds T inside Engine.Build, then returns the
    /// component so a test can set its fields directly.
    /// </summary>
    private static T Make<T>() where T : Component
    {
        T made = null;
        Engine.Build(() => made = new GameObject(typeof(T).Name).AddComponent<T>());
        return made;
    }

    [Fact]
    public void SavedSettingsAreReadBackByTheNextLaunch()
    {
        ConsistentDataHandler first = Make<ConsistentDataHandler>();
        first.soundActive = false;
        first.musicActive = false;
        first.graphicsLevel = 1;
        first.worldsUnlocked[0] = 1;
        first.SaveData();

        // Clearing the static instance lets the next handler behave as a new launch instead of
        // being destroyed as a duplicate.
        ConsistentDataHandler.consistentDataHandler = null;
        ConsistentDataHandler next = Make<ConsistentDataHandler>();

        Assert.NotSame(first, next);
        Assert.False(next.soundActive);
        Assert.False(next.musicActive);
        Assert.Equal(1, next.graphicsLevel);
        Assert.Equal(1, next.worldsUnlocked[0]);
    }

    [Fact]
    public void ASecondHandlerInTheSameRunDestroysItself()
    {
        ConsistentDataHandler kept = Make<ConsistentDataHandler>();
        ConsistentDataHandler copy = Make<ConsistentDataHandler>();
        // One frame lets the duplicate run its start-up and destroy itself, after which Unity's ==
        // reports it as null.
        Engine.Frame();

        Assert.Same(kept, ConsistentDataHandler.consistentDataHandler);
        Assert.True(copy == null);
    }

    [Fact]
    public void ABuyEndsUnpaidAndNothingIsOwned()
    {
        IAPHandler iap = Make<IAPHandler>();
        Engine.Frame();

        // Items 1 to 6 are each bought and each must stay unpurchased; features 1 to 3 must stay
        // locked.
        for (int item = 1; item <= 6; item++)
        {
            iap.performIAP(item);
            Assert.False(iap.CheckIfPurchased(item));
        }
        for (int feature = 1; feature <= 3; feature++) Assert.False(iap.IsIAPUnlocked(feature));
    }

    [Fact]
    public void ABundleUnlocksTheFeaturesItHolds()
    {
        IAPHandler iap = Make<IAPHandler>();
        Engine.Frame();

        // Putting the ADS_AND_WORLDS bundle straight into the store inventory must mark item 5 as
        // bought and unlock features 1 and 3 but not 2.
        StoreInventory.Give(IAPAssets.ADS_AND_WORLDS_ITEM_ID);

        Assert.True(iap.CheckIfPurchased(5));
        Assert.True(iap.IsIAPUnlocked(1));
        Assert.False(iap.IsIAPUnlocked(2));
        Assert.True(iap.IsIAPUnlocked(3));
    }

    [Fact]
    public void AnAchievementUnlockedSignedOutIsReportedAtSignIn()
    {
        ConsistentDataHandler data = Make<ConsistentDataHandler>();
        // The achievement is unlocked with false as the second argument while the user is signed
        // out, so Play Games holds nothing yet; after sign-in, UpdateGameServicesStates must
        // report it at 100.
        data.UnlockAchievement(5, false);
        GooglePlayGames.PlayGamesPlatform platform = GooglePlayGames.PlayGamesPlatform.Activate();
        Assert.Empty(platform.achievements);

        Social.localUser.Authenticate(success => data.userSignedInToGameServices = success);
        data.UpdateGameServicesStates();

        Assert.Equal(100.0, platform.achievements["achievement_5"]);
    }
}
