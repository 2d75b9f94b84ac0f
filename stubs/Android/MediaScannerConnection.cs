// Stands in for Android's media scanner (Java android.media.MediaScannerConnection): scanFile
// indexes the files named for the gallery, here it prints them (the game passes no listener:
// none is told).
using System.IO;
using android.content;
using UnityEngine;

namespace android.media
{
    public class MediaScannerConnection
    {
        public static void scanFile(Context context, string[] paths, string[] mimeTypes, object callback)
        {
            foreach (string path in paths)
            {
                bool found = File.Exists(path);
                EngineHost.Print("media scanner: " + (found ? "indexed " : "no file ") + path);
            }
        }
    }
}
