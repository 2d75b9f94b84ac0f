// Stand-in for the gallery plug-in's ScreenshotManager: SaveImage writes the texture's pixels as an
// image file into the named album under the game's gallery folder, then tells the game's
// JarCallback (OnMediaDone, on the object of that name) so that it asks the media scanner to index
// it. The pixels are PNG-encoded whatever the type asked.
using System.IO;
using UnityEngine;

public class ScreenshotManager
{
    public static void SaveImage(Texture2D texture, string fileName, string album, string type)
    {
        string folder = Path.Combine(Application.persistentDataPath, "Gallery", album);
        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, fileName + "." + type);
        File.WriteAllBytes(file, texture.EncodeToPNG());
        Debug.Log("image saved: " + file);
        com.unity3d.player.UnityPlayer.UnitySendMessage("JarCallback", "OnMediaDone", file);
    }
}
