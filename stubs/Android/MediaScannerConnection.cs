// Stands in for Android's media scanner (Java android.media.MediaScannerConnection): scanFile
// adds the files named to the device's media index, where the gallery finds them (the game passes
// no listener: none is told).
using System.Collections.Generic;
using System.IO;
using android.content;
using UnityEngine;

namespace android.media
{
    public class MediaScannerConnection
    {
        // The device's media index: the files scanned so far.
        public static readonly List<string> indexed = new List<string>();

        static MediaScannerConnection()
        {
            EngineHost.reset += indexed.Clear;
        }

        public static void scanFile(Context context, string[] paths, string[] mimeTypes, object callback)
        {
            foreach (string path in paths)
            {
                bool found = File.Exists(path);
                if (found && !indexed.Contains(path))
                    indexed.Add(path);
                EngineHost.Print("media scanner: " + (found ? "indexed " : "no file ") + path);
            }
        }
    }
}
