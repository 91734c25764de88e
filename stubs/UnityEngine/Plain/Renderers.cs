// Stand-in for Unity's renderer components (Renderer, SpriteRenderer, MeshRenderer, TextMesh, ParticleSystem): plain state, nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get; set; }

        /// <summary>
        /// Without a sprite, a renderer here has zero-size bounds at its transform's position,
        /// while Unity's bounds come from the geometry it actually draws.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        // The sprite's bounds scaled and moved by the transform.
        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return base.bounds;
                }
                // Rotation is not applied, while Unity's bounds are the axis-aligned box around
                // the rotated sprite, so the two differ for any rotated transform.
                Bounds local = sprite.bounds;
                Vector3 scale = transform.lossyScale;
                var size = new Vector3(Mathf.Abs(local.size.x * scale.x), Mathf.Abs(local.size.y * scale.y), Mathf.Abs(local.size.z * scale.z));
                var center = transform.position + Vector3.Scale(local.center, scale);
                return new Bounds(center, size);
            }
        }
    }

    public enum TextAnchor
    {
        MiddleCenter
    }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor anchor { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystem : Component
    {
        private Color _startColor = Color.white;

        public MainModule main => new MainModule(this);

        /// <summary>
        /// Play, Stop and Clear do nothing here because no particles exist, unlike Unity, which
        /// starts, stops or clears emission.
        /// </summary>
        public void Play(bool withChildren = true)
        {
        }

        public void Stop(bool withChildren = true)
        {
        }

        public void Clear(bool withChildren = true)
        {
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxGradient startColor
            {
                get => new MinMaxGradient(_system._startColor);
                set => _system._startColor = value.color;
            }
        }
    }
}
