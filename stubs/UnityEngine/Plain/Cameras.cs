// Stand-in for Unity's Camera, Canvas and CanvasGroup: plain state and the projection math callers read back; nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;

        // Orthographic projection around the camera's position (rotation is not modelled).
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * aspect;
            Vector3 origin = transform.position;
            float x = origin.x + (position.x / Mathf.Max(1, pixelWidth) * 2f - 1f) * halfWidth;
            float y = origin.y + (position.y / Mathf.Max(1, pixelHeight) * 2f - 1f) * halfHeight;
            return new Vector3(x, y, origin.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * aspect;
            Vector3 origin = transform.position;
            float x = ((position.x - origin.x) / halfWidth + 1f) * 0.5f * pixelWidth;
            float y = ((position.y - origin.y) / halfHeight + 1f) * 0.5f * pixelHeight;
            return new Vector3(x, y, position.z - origin.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        private float _scaleFactor = 1f;

        public Camera worldCamera { get; set; }

        // With a CanvasScaler on the object, the scaler decides the factor, as it does each frame in Unity.
        public float scaleFactor
        {
            get
            {
                var scaler = GetComponent<UI.CanvasScaler>();
                return scaler != null ? scaler.ComputeScaleFactor() : _scaleFactor;
            }
            set => _scaleFactor = value;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
