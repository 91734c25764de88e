// Stand-in for Unity's textures, sprites, materials, shaders, fonts and Graphics.Blit: plain state, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> _free = new List<RenderTexture>();

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Nothing is allocated, so Create always reports success and Release does nothing, unlike
        /// Unity, which creates and frees the GPU texture.
        /// </summary>
        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }

        // A temporary texture of the same size is taken back from the free list, like Unity's pool.
        public static RenderTexture GetTemporary(int width, int height)
        {
            RenderTexture texture = _free.Find(t => t.width == width && t.height == height);
            if (texture == null)
            {
                texture = new RenderTexture(width, height, 0);
            }
            else
            {
                _free.Remove(texture);
            }
            texture.Create();
            return texture;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !_free.Contains(temp))
            {
                _free.Add(temp);
            }
        }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // Size in world units, centred on the pivot.
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3(size.x * (0.5f - pivot.x / rect.width), size.y * (0.5f - pivot.y / rect.height), 0f);
                return new Bounds(center, size);
            }
        }

        /// <summary>
        /// The texture argument is not kept, so this sprite has no link back to its texture as a
        /// Unity sprite does.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // Unity's pivot argument is normalized; the sprite keeps it in pixels.
            return new Sprite
            {
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit
            };
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            // Ids here are 1, 2, 3 in the order names are first asked for: "a", "b", "a" gives 1,
            // 2, 1. Unity hands out other numbers, and only the same-name-same-id rule holds in
            // both.
            if (!_ids.TryGetValue(name, out int id))
            {
                id = _ids.Count + 1;
                _ids[name] = id;
            }
            return id;
        }
    }

    public class Material : Object
    {
        /// <summary>
        /// The shader is not kept and SetTexture stores nothing, unlike Unity's Material, which
        /// keeps both.
        /// </summary>
        public Material(Shader shader)
        {
        }

        public void SetTexture(int nameID, Texture value)
        {
        }
    }

    public sealed class Font : Object
    {
        public Material material { get; set; }

        public Font()
        {
        }
    }

    public static class Graphics
    {
        // Nothing is drawn: the destination keeps its own (blank) content.
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }
}
