// Stand-in for Unity's rendering types. Nothing is drawn here: shaders and materials take their
// values and keep none, textures are blank pixel buffers, a camera only calls OnPostRender on its object's
// scripts (Engine does it each frame), the web camera lists one device that plays blank frames.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Every name gives a new shader here, a fresh object on each call; Unity returns null
            // for a shader it cannot find.
            return new Shader { name = name };
        }

        public static void SetGlobalFloat(string name, float value)
        {
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
        }

        public Texture mainTexture { get; set; }

        public void SetFloat(string name, float value)
        {
        }

        public void SetColor(string name, Color value)
        {
        }

        public void SetVector(string name, Vector4 value)
        {
        }

        public void EnableKeyword(string keyword)
        {
        }

        public void DisableKeyword(string keyword)
        {
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }

        public Vector2 texelSize
        {
            get { return new Vector2(width > 0 ? 1f / width : 0f, height > 0 ? 1f / height : 0f); }
        }

        public IntPtr GetNativeTexturePtr()
        {
            // Only a number taken from the hash code, not a handle to any graphics resource as
            // Unity's is.
            return new IntPtr(GetHashCode());
        }
    }

    public class Texture2D : Texture
    {
        internal Color32[] m_Pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color32[Math.Max(0, width * height)];
        }

        /// <summary>
        /// The format and mip chain flag are ignored: the pixels stay Color32 whatever format is
        /// asked for, unlike Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        // Reads from the screen or the active render texture: nothing is rendered, so the pixels
        // read are blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        // The pixels as a PNG file (8-bit RGBA, no filtering).
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = m_Pixels[y * width + x];
                    raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true))
                raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            WriteInt(ihdr, 0, width);
            WriteInt(ihdr, 4, height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteInt(head, 0, data.Length);
            for (int i = 0; i < 4; i++)
                head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] tail = new byte[4];
            WriteInt(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        // A sprite from a placeholder .png: only its size is read.
        internal static Sprite FromPng(byte[] png, string name)
        {
            int w = png.Length >= 24 ? (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19] : 1;
            int h = png.Length >= 24 ? (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23] : 1;
            return new Sprite { name = name, rect = new Rect(0, 0, w, h) };
        }
    }

    public class Camera : Behaviour
    {
    }

    public class Light : Behaviour
    {
    }

    public class AudioListener : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
        [SerializeField]
        private float m_ScaleFactor = 1f;

        // An overlay canvas is scaled by its scale factor.
        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set
            {
                m_ScaleFactor = value;
                transform.localScale = new Vector3(value, value, value);
            }
        }

        /// <summary>
        /// Does nothing here; Unity updates the content of all canvases at once.
        /// </summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        private bool m_Playing;

        public WebCamTexture()
        {
        }

        public WebCamTexture(int requestedWidth, int requestedHeight)
        {
            // requestedHeight is ignored: once playing, the height comes from requestedWidth × 9 /
            // 16, so 640 gives 360 and 1280 gives 720; Unity picks the device's supported size
            // nearest to both requested values.
            this.requestedWidth = requestedWidth;
        }

        public static WebCamDevice[] devices
        {
            get { return new[] { new WebCamDevice { name = "Camera 0" } }; }
        }

        public int requestedWidth { get; set; } = 640;
        public int videoRotationAngle { get; private set; }
        public bool videoVerticallyMirrored { get; private set; }

        // Until it plays, a web camera reports a small placeholder size, as Unity's does.
        public override int width
        {
            get { return m_Playing ? requestedWidth : 16; }
        }

        public override int height
        {
            get { return m_Playing ? requestedWidth * 9 / 16 : 16; }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }

    public class Collider : Component
    {
        public Vector3 size = Vector3.one;

        // A plain box test in world space: the box is at the object's position, its size
        // scaled by the object's scale. As in Unity, a ray starting inside the box does not hit it.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position;
            // The box stays aligned to the world axes whatever the object's rotation, and it has
            // no centre offset; Unity's BoxCollider turns with the object. Only hitInfo.point is
            // filled in.
            Vector3 half = new Vector3(size.x * s.x, size.y * s.y, size.z * s.z) * 0.5f;
            float tMin = float.NegativeInfinity, tMax = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                float lo = c[i] - Math.Abs(half[i]), hi = c[i] + Math.Abs(half[i]);
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                    return false;
            }
            if (tMin < 0f)
                return false;
            hitInfo.point = ray.origin + ray.direction * tMin;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
    }

    // Immediate-mode GUI: it keeps its colour and matrix; DrawTexture draws nothing but records
    // the last call.
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static Matrix4x4 lastDrawnMatrix { get; private set; }

        public static void DrawTexture(Rect position, Texture image)
        {
            lastDrawnMatrix = matrix;
        }
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            Vector3 p = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
            GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0f, 0f, angle), Vector3.one)
                * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
        }

        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            Vector3 p = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
            GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, new Vector3(scale.x, scale.y, 1f))
                * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
        }
    }
}
