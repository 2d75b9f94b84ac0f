/*
 * Captures the screen into croppedCapture and hands it to a callback, or saves a render texture as
 * a JPG through ScreenshotManager. TakeScreenshot only sets a flag and allocates a screen-sized
 * texture. The capture itself happens in OnPostRender of the camera on this object. With GUI, it
 * is delayed until the end of the frame so overlay UI is included. Each flag is cleared when its
 * capture runs, so one call produces one callback.
 */
using System;
using UnityEngine;
using System.Collections;

public class TakeCameraScreenshot : MonoBehaviour
{
    public Texture2D croppedCapture;

    private Camera cameraReference;
    private bool takeScreenshot; //screenshot at the returning of the render
    private bool takeScreenshotWithGUI; //screenshot at the returning of the render

    private ScreenshotCallback callback;

    void Awake()
    {
        
        cameraReference = gameObject.GetComponent(typeof (Camera)) as Camera;
    }

    void OnPostRender()
    {
        if (takeScreenshot)
        {
            float x = 0f;
            float y = 0f;
            croppedCapture.ReadPixels(new Rect(x, y, croppedCapture.width-1, croppedCapture.height-1), 0, 0);
            croppedCapture.Apply();
            takeScreenshot = false;
            callback(croppedCapture);
        }
        else if (takeScreenshotWithGUI)
        {
            
            // The GUI flag stays set until SaveWithGUI has read the pixels.
            StartCoroutine(SaveWithGUI());   
        }
        
    }

    IEnumerator SaveWithGUI()
    {
        yield return new WaitForEndOfFrame();
        float x = 0f, y = 0f;
        croppedCapture.ReadPixels(new Rect(x, y, croppedCapture.width-1, croppedCapture.height-1), 0, 0);
        croppedCapture.Apply();
        takeScreenshotWithGUI = false;
        callback(croppedCapture);
    }

    /// <summary>
    /// Call this function to take a screen capture
    /// </summary>
    public void TakeScreenshot(ScreenshotCallback Callback, bool withGUI = false)
    {
        callback = Callback;

        if (!withGUI)
        {
            takeScreenshot = true;
        }
        else
        {
            takeScreenshotWithGUI = true;
        }

        // Allocated after the flag is set but within the same call, so the texture exists before
        // the next OnPostRender.
        croppedCapture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
    }

    public void SaveImage(RenderTexture myRenderTexture)
    {
        // These offsets centre the screen-sized crop in the render texture. For example, a
        // 1200×800 texture on a 1000×700 screen is read from (100,50).
        int i = (myRenderTexture.width - Screen.width) / 2;
        int j = (myRenderTexture.height - Screen.height) / 2;

        if (croppedCapture == null)
        {
            croppedCapture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
        }

        // ReadPixels reads from the active render texture, so it is set before reading and cleared
        // afterwards.
        RenderTexture.active = myRenderTexture;
		croppedCapture.ReadPixels(new Rect(i, j, Screen.width, Screen.height), 0, 0);
		croppedCapture.Apply();
        RenderTexture.active = null;
		
        // Save screnshot as JPG file in images folder in project
		ScreenshotManager.SaveImage(croppedCapture, "Robomaker_"+ DateTime.Now.ToString("yyyyMMdd_HHmmss"), "MyImages", "jpg"); 
    }

	/// <summary>
	/// Saves whatever croppedCapture currently holds, which is null until a capture or
	/// SaveImage(RenderTexture) has allocated it.
	/// </summary>
	public void SaveImage( ) {
		ScreenshotManager.SaveImage( croppedCapture, "Robomaker_"+ DateTime.Now.ToString("yyyyMMdd_HHmmss"), "MyImages", "jpg"); 
	}


    public delegate void ScreenshotCallback(Texture2D capture);
}
