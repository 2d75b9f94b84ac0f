/*
 * Starts the device camera in Awake when at least one exists, with a resolution request picked
 * from the screen width, and shows it on a RawImage and its material. Each frame Update pushes a
 * mirror vector to the material, counter-rotates the image, sets the aspect ratio and flips the UV
 * rect for vertically mirrored video. The static accessors read the instance set in Awake.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Rendering;

public class DeviceCameraController : MonoBehaviour
{
    public Material mat;
    public RawImage image;
    public RectTransform imageParent;
    public AspectRatioFitter imageFitter;
    Vector3 rotationVector = new Vector3(0f, 0f, 0f);
    Rect defaultRect = new Rect(0f, 0f, 1f, 1f);
    /// <summary>
    /// A negative height with y at 1 samples the texture upside down.
    /// </summary>
    Rect fixedRect = new Rect(0f, 1f, 1f, -1f);

    WebCamTexture activeCameraTexture;
    static DeviceCameraController instance;

    void Awake()
    {
        // set device camera controller
        if (WebCamTexture.devices.Length == 0)
        {
            Debug.Log("No devices cameras found");
            return;
        }
        // Set only when a camera exists; the static accessors depend on this assignment.
        instance = this;
        Init();
    }

    void Init()
    {
        // set camera texture object
        if (Screen.width < 1280)
        {
            activeCameraTexture = new WebCamTexture();
        }
        else if (Screen.width >= 2048)
        {
            activeCameraTexture = new WebCamTexture();
            activeCameraTexture.requestedWidth = 1920;
        }
        else
         {
            activeCameraTexture = new WebCamTexture(1280, 720);
        }

        image.texture = activeCameraTexture;
        image.material.mainTexture = activeCameraTexture;

        // Start the camera
        activeCameraTexture.Play();
    }

    public void PreDestroyCamera()
    {
        // After this the texture is null, so Update returns at its first check.
        activeCameraTexture.Stop();
        DestroyImmediate(activeCameraTexture);
        activeCameraTexture = null;
    }
    public static Material Material()
    {
        return instance.mat;
    }
    public static WebCamTexture Texture()
    {
        return instance.activeCameraTexture;
    }
    public static int ToInt32()
    {
        return instance.activeCameraTexture.GetNativeTexturePtr().ToInt32();
    }
    void Update()
    {
        if (activeCameraTexture == null)
        {
            return;
        }
        // Until real frames arrive the texture reports a tiny placeholder size, so layout waits
        // for a plausible width.
        if (activeCameraTexture.width < 100)
        {
            return;
        }
        // x is always set to -1 for a horizontal flip; z and w become -1 and 1 only for vertically
        // mirrored video, otherwise they stay 1 and 0.
        Vector4 texMirrors = new Vector4(1, 0, 1, 0);
        if (activeCameraTexture.videoVerticallyMirrored)
        {
            texMirrors.z = -1;
            texMirrors.w = 1f;
        }
        texMirrors.x = -1;
        texMirrors.y = 1;
        mat.SetVector("_Mirrors", texMirrors);
        // The reported rotation angle is negated to undo it, for example 90 becomes a z rotation
        // of -90.
        rotationVector.z = -activeCameraTexture.videoRotationAngle;
        image.rectTransform.localEulerAngles = rotationVector;
        // Fix preview aspect ratio
        float ratio = (float)activeCameraTexture.width / (float)activeCameraTexture.height;
        imageFitter.aspectRatio = ratio;
        image.uvRect = activeCameraTexture.videoVerticallyMirrored ? fixedRect : defaultRect;
    }
}
