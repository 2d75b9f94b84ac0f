using UnityEngine;

public class JarCallback : MonoBehaviour
{

    public string lastFileName;
    public string GalleryPath;
 
    /// <summary>
    /// Asks Android's media scanner to index the saved file so it appears in the gallery; message
    /// is the file's path inside the gallery folder.
    /// </summary>
    void OnMediaDone(string message)
    {
        lastFileName = message;
        AndroidJavaClass androidPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = androidPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
 
        AndroidJavaClass scanner = new AndroidJavaClass("android.media.MediaScannerConnection");
        // The name is appended directly, so GalleryPath must end with a path separator.
        string file = GalleryPath + lastFileName;
        scanner.CallStatic("scanFile", context, new string[] { file }, null, null);
    }
}
