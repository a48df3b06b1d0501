// Stand-in for the ScreenshotManager plug-in that saves pictures to the phone's gallery: the bytes go
// to a "gallery" folder beside the saves.
using System.Collections;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
    public static IEnumerator SaveExisting(byte[] bytes, string fileName, string albumName, bool callback)
    {
        string folder = Path.Combine(Application.persistentDataPath, "gallery", albumName);
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, fileName + ".png"), bytes);
        Engine.Out.WriteLine("Gallery: saved " + fileName);
        yield return null;
    }
}
