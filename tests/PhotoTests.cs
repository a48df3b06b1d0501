/*
 * Checks photo mode in world 2. Zooming out far enough replaces the build menu with a photo button
 * and freezes time. The photo button writes a PNG into the save folder and shows it, and the
 * screenshot menu can save the picture to a gallery folder, share it through an Android send
 * intent recorded in the host output, and open the gallery page.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PhotoTests : WorldTest
{
    /// <summary>World 2 with a block built, zoomed out past the photo threshold.</summary>
    private Host StartPhotoMode()
    {
        Host host = StartBuilding();
        // Three outward pinches push the orthographic size past TimerLogic's photoEndFadeSize,
        // which turns photo mode on.
        Play(host, "click Standard Button", "tap 1100 700", "wait 1", "pinch 1800 100", "pinch 1800 100", "pinch 1800 100");
        return host;
    }

    [Fact]
    public void ZoomingOutStartsPhotoModeAndZoomingInRestoresTheGame()
    {
        Host host = StartPhotoMode();
        Assert.True(OnScreen("guitexture Master Photo Button [Camera]"));
        Assert.False(OnScreen("guitexture Master Menu Button [Master Menu]"));
        Assert.Equal(0, Time.timeScale);

        // The reversed pinches zoom back in, which ends photo mode and sets timeScale back to 1.
        Play(host, "pinch 100 1800", "pinch 100 1800", "pinch 100 1800");

        Assert.False(OnScreen("guitexture Master Photo Button [Camera]"));
        Assert.False(GameObject.Find("Scripts").GetComponent<ObjectCreationLogic>().photoModeActive);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ThePhotoButtonWritesTheScreenshotShowsItAndCountsIt()
    {
        Host host = StartPhotoMode();
        // The first-screenshot hint appears only once a screenshot exists.
        Assert.False(OnScreen("text First Screenshot Hint: Save or share your picture."));
        Play(host, "click Master Photo Button", "wait 1");

        byte[] png = File.ReadAllBytes(Path.Combine(saveFolder, "latestScreenshot.png"));
        // The file must begin with the PNG signature bytes 0x89, 'P', 'N' and 'G'.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        Assert.True(OnScreen("text Screenshot Menu Title: Your picture"));
        Assert.Contains(Host.Screenshot(), line => line.StartsWith("image Screenshot Picture"));
        Assert.True(OnScreen("text Storage Path Text: Screenshot stored at: / " + saveFolder));
        // globalMultiPurposeStorage[0] counts the screenshots taken, so one click makes it 1.
        Assert.Equal(1, ConsistentDataHandler.consistentDataHandler.globalMultiPurposeStorage[0]);
        Assert.True(OnScreen("text First Screenshot Hint: Save or share your picture."));
    }

    [Fact]
    public void TheScreenshotIsSavedToTheGallerySharedByIntentAndTheGalleryPageOpened()
    {
        Host host = StartPhotoMode();
        Play(host, "click Master Photo Button", "wait 1", "click Screenshot Save Button");
        // Saving copies the picture into gallery/Screenshots under the save folder, which must
        // then hold exactly one file; the hint is hidden afterwards.
        Assert.Single(Directory.GetFiles(Path.Combine(saveFolder, "gallery", "Screenshots")));
        Assert.True(OnScreen("text Screenshot Saved Text: Saved to the gallery."));
        Assert.False(OnScreen("text First Screenshot Hint: Save or share your picture."));

        Play(host, "click Screenshot Share Button", "click Gallery Button");

        // Single requires exactly one startActivity line, so sharing must launch one intent, an
        // ACTION_SEND carrying the PNG as EXTRA_STREAM.
        string shared = Output.ToString().Split('\n').Single(line => line.StartsWith("startActivity"));
        Assert.Contains("setAction(android.content.Intent.ACTION_SEND)", shared);
        Assert.Contains("putExtra(android.content.Intent.EXTRA_STREAM, android.net.Uri.parse parse(file://" + saveFolder + "/latestScreenshot.png))", shared);
        Assert.Contains(Output.ToString().Split('\n'), line => line.StartsWith("OpenURL "));
    }
}
