// Stand-in for the video capture plug-in's Capture component: it records while running and, when
// it stops, writes one video file into the game's gallery folder (Gallery under
// persistentDataPath). Nothing is rendered here, so the file holds no frames: only the
// recording's length.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public class Capture : MonoBehaviour
{
    private float startTime;

    public bool isRunning { get; private set; }

    public void StartCapturing()
    {
        isRunning = true;
        startTime = Time.time;
        Debug.Log("video recording");
    }

    public void StopCapturing()
    {
        if (!isRunning)
            return;
        isRunning = false;
        string folder = Path.Combine(Application.persistentDataPath, ScreenshotManager.GALLERY);
        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, "Video_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".mp4");
        File.WriteAllText(file, "length " + (Time.time - startTime).ToString("0.00", CultureInfo.InvariantCulture) + "s\n");
        Debug.Log("video saved: " + file);
    }
}
