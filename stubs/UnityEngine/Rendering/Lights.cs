// Stand-in for Unity's Light, Camera and Gizmos. A light keeps its intensity and range; a camera
// keeps its projection and maps screen points to the world with plain math over Screen.width and
// Screen.height; Gizmos draw nothing but keep their colour.
using System.Linq;

namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        [SerializeField] float m_Intensity = 1f;
        [SerializeField] float m_Range = 10f;
        public float intensity { get => m_Intensity; set => m_Intensity = value; }
        public float range { get => m_Range; set => m_Range = value; }
    }

    public sealed class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }

        /// <summary>The first enabled camera, on an active GameObject, tagged "MainCamera".</summary>
        public static Camera main =>
            FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));

        /// <summary>x and y in pixels from the bottom left; z the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            int w = Mathf.Max(1, Screen.width), h = Mathf.Max(1, Screen.height);
            float aspect = (float)w / h;
            float halfHeight = m_Orthographic ? m_OrthographicSize : Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
            float nx = position.x / w * 2f - 1f, ny = position.y / h * 2f - 1f;
            var t = transform;
            return t.position + t.right * (nx * halfHeight * aspect) + t.up * (ny * halfHeight) + t.forward * position.z;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
