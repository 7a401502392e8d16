// Stand-in for Unity's assets and renderers. Textures keep their bytes and size (read from the
// PNG or JPEG header); nothing is drawn. Audio, particles, video and the camera feed are plain
// stand-ins that do nothing.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        internal byte[] data;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        /// <summary>A texture the scene sets and this project lacks: a blank 1×1 placeholder.</summary>
        Texture2D() : this(1, 1) { }

        public bool LoadImage(byte[] bytes)
        {
            if (!ImageSize(bytes, out var w, out var h)) return false;
            // The bytes are kept and every pixel is left at the default Color, unlike Unity, which
            // decodes the image so that GetPixels returns its colors.
            data = bytes; width = w; height = h;
            pixels = new Color[w * h];
            return true;
        }

        /// <summary>Reads width and height from a PNG or JPEG header.</summary>
        static bool ImageSize(byte[] b, out int w, out int h)
        {
            w = h = 0;
            if (b == null || b.Length < 24) return false;
            if (b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
                return true;
            }
            if (b[0] != 0xFF || b[1] != 0xD8) return false;
            for (int i = 2; i + 9 < b.Length;)
            {
                if (b[i] != 0xFF) return false;
                int marker = b[i + 1], len = b[i + 2] << 8 | b[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = b[i + 5] << 8 | b[i + 6];
                    w = b[i + 7] << 8 | b[i + 8];
                    return true;
                }
                i += 2 + len;
            }
            return false;
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            return block;
        }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public void Apply() { }
        /// <summary>
        /// Returns the bytes last given to LoadImage, a JPEG's as well, or an empty array, and
        /// ignores SetPixels; Unity encodes the current pixels as PNG.
        /// </summary>
        public byte[] EncodeToPNG() => data ?? new byte[0];
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name };
    }

    public class TextAsset : Object { public string text = ""; }
    public class AudioClip : Object { public float length; }
    public class Material : Object { public Color color; public Texture mainTexture; public Material(Shader shader) { } }
    /// <summary>
    /// Any name gives a new Shader here, unlike Unity, which returns null when no shader has that
    /// name.
    /// </summary>
    public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }

    /// <summary>Sound: a plain stand-in; it remembers its clip and does not play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public void Play() { }
        public void Stop() { }
        public void Pause() { }
    }

    /// <summary>Particles: a plain stand-in that does nothing.</summary>
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public class Renderer : Component
    {
        public Material material, sharedMaterial;
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public bool useWorldSpace = true;
        public Color startColor, endColor;
        public float startWidth, endWidth;
        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public void SetPositions(Vector3[] values) { positions = (Vector3[])values.Clone(); }
        public int GetPositions(Vector3[] values) { Array.Copy(positions, values, Math.Min(values.Length, positions.Length)); return positions.Length; }
    }

    /// <summary>The camera feed: a plain stand-in that shows nothing.</summary>
    public class WebCamTexture : Texture
    {
        public void Play() { }
        public void Stop() { }
        public bool isPlaying => false;
        public Color[] GetPixels() => new Color[width * height];
    }

    /// <summary>Screenshots: nothing is drawn here, so none is written.</summary>
    public static class ScreenCapture { public static void CaptureScreenshot(string filename) { } }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Takes whatever FindObjectOfType gives and does not check the MainCamera tag, which
        /// Unity's Camera.main requires.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
        /// <summary>An orthographic camera at the origin, as the game scenes have it.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = orthographicSize * 2 / Screen.height;
            return new Vector3((p.x - Screen.width / 2f) * unitsPerPixel, (p.y - Screen.height / 2f) * unitsPerPixel, p.z) + transform.position;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float pixelsPerUnit = Screen.height / (orthographicSize * 2);
            var d = p - transform.position;
            return new Vector3(d.x * pixelsPerUnit + Screen.width / 2f, d.y * pixelsPerUnit + Screen.height / 2f, p.z);
        }
    }
}
