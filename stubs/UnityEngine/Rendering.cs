// Stand-in for Unity's rendering, audio and animation components. No pixels are drawn: each keeps the
// state the scripts set and read (sprites, colours, textures, texts, bounds, playing flags).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public TextureWrapMode wrapMode;
        public virtual int width { get; protected set; } = 1;
        public virtual int height { get; protected set; } = 1;
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        /// <summary>
        /// The format and mipChain arguments are ignored here: every texture stores Color values
        /// and has no mip levels, while Unity honours both.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped here, whatever wrapMode holds, whereas
            // Unity repeats them when the mode is Repeat.
            x = Math.Clamp(x, 0, width - 1);
            y = Math.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }

        /// <summary>Reads the screen, which this engine leaves blank (black).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                    pixels[(destY + y) * width + destX + x] = Color.black;
        }

        /// <summary>
        /// Apply does nothing here because the pixel array is already the texture's state; in Unity
        /// it uploads changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>A real RGBA PNG of the texture's pixels.</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    foreach (float channel in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Mathf.Clamp(channel * 255f, 0, 255));
                }
            }
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Fastest, true)) raw.WriteTo(z);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            for (int i = 0; i < 4; i++) buffer[offset + i] = (byte)(value >> (24 - 8 * i));
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] word = new byte[4];
            WriteBigEndian(word, 0, (uint)data.Length);
            png.Write(word);
            byte[] body = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            png.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteBigEndian(word, 0, ~crc);
            png.Write(word);
        }
    }

    public class Sprite : Object
    {
        /// <summary>Size in world units; blank placeholder sprites are one unit square.</summary>
        public Vector2 size = new Vector2(1, 1);
        public Texture2D texture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, new Vector3(1, 1, 0))); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                Vector2 size = sprite == null ? Vector2.zero : sprite.size;
                return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, new Vector3(size.x, size.y, 0)));
            }
        }
    }

    /// <summary>Legacy GUI texture: placed in viewport units by its transform (centred), sized by its scale.</summary>
    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;

        public Rect GetScreenRect()
        {
            Vector3 p = transform.position, s = transform.localScale;
            float w = s.x * Screen.width + pixelInset.width, h = s.y * Screen.height + pixelInset.height;
            return new Rect(p.x * Screen.width - s.x * Screen.width / 2 + pixelInset.x, p.y * Screen.height - s.y * Screen.height / 2 + pixelInset.y, w, h);
        }

        public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
    }

    /// <summary>Legacy GUI text, placed in viewport units by its transform.</summary>
    public class GUIText : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// A plain field that starts at one second; in Unity length is read-only and comes from the
        /// clip's audio data.
        /// </summary>
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public float panStereo;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        /// <summary>
        /// PlayOneShot plays nothing here, while Unity plays the clip once at its volume scaled by
        /// volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        /// <summary>Triggers set and not yet consumed, in order; this engine plays no animation.</summary>
        public readonly List<string> triggers = new List<string>();
        public float speed = 1;

        public void SetTrigger(string name) { triggers.Add(name); }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) { triggers.Add(stateName); }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
