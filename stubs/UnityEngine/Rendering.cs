// Stand-in for the Unity engine (not Unity's code): renderers, the camera, textures, animation and
// file loading, written from what the map editor's scripts call. Art is blank: a renderer is a flag.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class Camera : MonoBehaviour
    {
        public float orthographicSize = 5;
        public RenderTexture targetTexture;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault();

        /// <summary>
        /// Unity's ScreenPointToRay reads pos as pixel coordinates and casts through the camera's
        /// projection. This stub adds pos.x and pos.y straight to the camera position and always
        /// points along +z, ignoring orthographicSize and rotation.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(transform.position + new Vector3(pos.x, pos.y, 0), new Vector3(0, 0, 1));

        // Draws the map seen from above into the target texture: per cell, the highest shown object, lighter the higher.
        public void Render()
        {
            var heights = new Dictionary<(int x, int z), float>();
            foreach (GameObject obj in Engine.Active())
            {
                MeshRenderer renderer = obj.GetComponent<MeshRenderer>();
                Vector3 pos = obj.transform.position;
                var cell = (x: Mathf.RoundToInt(pos.x), z: Mathf.RoundToInt(pos.z));
                if (renderer != null && renderer.enabled && cell.x >= 0 && cell.x < 50 && cell.z >= 0 && cell.z < 50
                    && (!heights.TryGetValue(cell, out float height) || height < pos.y))
                {
                    heights[cell] = pos.y;
                }
            }
            RenderTexture texture = targetTexture;
            int side = Math.Min(texture.width, texture.height) / 50;
            int left = (texture.width - 50 * side) / 2, top = (texture.height - 50 * side) / 2;
            Array.Clear(texture.pixels);
            foreach (var ((x, z), height) in heights)
            {
                byte light = (byte)Math.Clamp(128 + 200 * height, 0, 255);
                for (int row = top + (49 - z) * side; row < top + (50 - z) * side; row++)
                {
                    for (int i = (row * texture.width + left + x * side) * 4; i < (row * texture.width + left + (x + 1) * side) * 4; i++)
                    {
                        texture.pixels[i] = i % 4 == 3 ? (byte)255 : light;
                    }
                }
            }
        }
    }

    public enum TextureFormat
    {
        ARGB32
    }

    public enum RenderTextureFormat
    {
        ARGB32
    }

    // Pixels are RGBA bytes, the top row first.
    public class Texture : Object
    {
        public int width;
        public int height;
        internal byte[] pixels;

        internal Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int antiAliasing;

        /// <summary>
        /// The depth and format arguments are ignored here; the texture is always four RGBA bytes
        /// per pixel.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : base(width, height)
        {
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat = TextureFormat.ARGB32, bool mipChain = false, bool linear = false) : base(width, height)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            for (int row = 0; row < (int)source.height; row++)
            {
                Array.Copy(from.pixels, (((int)source.y + row) * from.width + (int)source.x) * 4,
                    pixels, ((destY + row) * width + destX) * 4, (int)source.width * 4);
            }
        }

        /// <summary>
        /// In Unity, Apply uploads pixel changes to the GPU. This body is empty because ReadPixels
        /// and LoadImage already write the byte array that EncodeToPNG reads.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        // Decodes PNG data into this texture; false where it can't be read.
        public bool LoadImage(byte[] data)
        {
            try
            {
                ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                (width, height, pixels) = (image.Width, image.Height, image.Data);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // The PNG file at that path; null where it can't be read.
        internal static Texture2D Read(string path)
        {
            Texture2D texture = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(path) };
            return File.Exists(path) && texture.LoadImage(File.ReadAllBytes(path)) ? texture : null;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        /// <summary>
        /// The rect and pivot are ignored here, unlike Unity, where they choose the part of the
        /// texture shown and its anchor.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    // Reads a file:/// address at once.
    public class WWW
    {
        public WWW(string url)
        {
            texture = Texture2D.Read(url.Substring("file:///".Length));
        }

        public bool isDone => true;

        public Texture2D texture { get; }
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    // No clips: the art is blank. Keeps each state's speed.
    public class Animation : Component
    {
        Dictionary<string, AnimationState> states;

        public void Play(string animation)
        {
        }

        public AnimationState this[string name]
        {
            get
            {
                states = states ?? new Dictionary<string, AnimationState>();
                if (!states.TryGetValue(name, out AnimationState state))
                {
                    states[name] = state = new AnimationState();
                }
                return state;
            }
        }
    }

    public class Animator : Component
    {
        public string lastTrigger;

        public void SetTrigger(string name) => lastTrigger = name;
    }
}
