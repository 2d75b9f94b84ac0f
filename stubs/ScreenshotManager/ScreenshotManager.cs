// Stand-in for the gallery plug-in's ScreenshotManager: SaveImage writes the texture's pixels as an
// image file into the named album under the game's gallery folder (Gallery under
// persistentDataPath), then answers the game's JarCallback (OnMediaDone on the object of that name,
// with the file's path inside the gallery folder), which has the media scanner index it. Only PNG
// is encoded here, so the file is a .png whatever the type asked.
using System.IO;
using UnityEngine;

public class ScreenshotManager
{
    public const string GALLERY = "Gallery";

    public static void SaveImage(Texture2D texture, string fileName, string album, string type)
    {
        string name = Path.Combine(album, fileName + ".png");
        string file = Path.Combine(Application.persistentDataPath, GALLERY, name);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, texture.EncodeToPNG());
        Debug.Log("image saved: " + file);
        com.unity3d.player.UnityPlayer.UnitySendMessage("JarCallback", "OnMediaDone", name);
    }
}
