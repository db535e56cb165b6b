// Stand-in for Unity's Camera (orthographic/perspective projection over the screen or target texture, no drawing), CameraClearFlags, Plane, GeometryUtility.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has Nothing (4), which is not defined here.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }

    public class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] float m_FarClipPlane = 1000f;
        [SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] float m_Depth;
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] RenderTexture m_TargetTexture;

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
        // The normalized viewport rectangle (m_Rect) in pixels of the screen, or of the target texture.
        Rect PixelRect
        {
            get
            {
                float w = m_TargetTexture != null ? m_TargetTexture.width : Screen.width, h = m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
                return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
            }
        }
        /// <summary>
        /// This is read-only here and computed from the pixel rectangle, giving 1 when its height
        /// is 0, whereas Unity also lets aspect be set.
        /// </summary>
        public float aspect { get { Rect r = PixelRect; return r.height > 0f ? r.width / r.height : 1f; } }

        Matrix4x4 Projection
        {
            get
            {
                if (!m_Orthographic) return Matrix4x4.Perspective(m_FieldOfView, aspect, m_NearClipPlane, m_FarClipPlane);
                float h = m_OrthographicSize, w = h * aspect;
                return Matrix4x4.Ortho(-w, w, -h, h, m_NearClipPlane, m_FarClipPlane);
            }
        }

        // View space looks down -z, as in Unity; the transform's scale is not used.
        Matrix4x4 WorldToView
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
                m.m20 = -m.m20; m.m21 = -m.m21; m.m22 = -m.m22; m.m23 = -m.m23;
                return m;
            }
        }

        // Viewport x, y in 0..1 from the bottom left; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = WorldToView.MultiplyPoint3x4(position);
            Vector4 c = Projection * new Vector4(v.x, v.y, v.z, 1f);
            float w = c.w == 0f ? 1e-6f : c.w;
            return new Vector3(c.x / w * 0.5f + 0.5f, c.y / w * 0.5f + 0.5f, -v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Matrix4x4 inv = Projection.inverse;
            float x = position.x * 2f - 1f, y = position.y * 2f - 1f;
            Vector3 a = inv.MultiplyPoint(new Vector3(x, y, -1f)), b = inv.MultiplyPoint(new Vector3(x, y, 1f));
            float t = Math.Abs(b.z - a.z) < 1e-12f ? 0f : (-position.z - a.z) / (b.z - a.z);
            return WorldToView.inverse.MultiplyPoint3x4(a + (b - a) * t);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = PixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = PixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        static List<Camera> Enabled()
        {
            var list = new List<Camera>();
            foreach (var c in Object.FindObjectsOfType<Camera>()) if (c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
            return list;
        }

        public static Camera[] allCameras { get { return Enabled().ToArray(); } }

        // The first enabled camera tagged "MainCamera", as in Unity.
        public static Camera main
        {
            get
            {
                foreach (var c in Enabled()) if (c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        // The frame loop's draw step (after LateUpdate): each enabled camera, lowest depth first, sends the
        // render messages its behaviours listen for. Nothing is drawn.
        internal static void Render()
        {
            var cameras = Enabled();
            cameras.Sort((a, b) => a.depth.CompareTo(b.depth));
            foreach (var c in cameras)
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                // Only these two messages are sent here. Unity also sends OnPreRender between them
                // and OnRenderImage after them, and calls OnWillRenderObject, OnBecameVisible and
                // OnBecameInvisible on the renderers in view.
                c.gameObject.SendMessage("OnPreCull", SendMessageOptions.DontRequireReceiver);
                c.gameObject.SendMessage("OnPostRender", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public struct Plane
    {
        public Vector3 normal;
        public float distance;
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
        public Plane(Vector3 a, Vector3 b, Vector3 c) : this(Vector3.Cross(b - a, c - a), a) { }
        public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(normal, point) + distance; }
    }

    public static class GeometryUtility
    {
        // Left, right, bottom, top, near, far; normals point into the frustum.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var p = new Vector3[8];
            for (int i = 0; i < 8; i++)
                p[i] = camera.ViewportToWorldPoint(new Vector3(i & 1, (i >> 1) & 1, (i & 4) != 0 ? camera.farClipPlane : camera.nearClipPlane));
            Vector3 centre = Vector3.zero;
            foreach (var v in p) centre += v / 8f;
            int[][] faces = { new[] { 0, 2, 4 }, new[] { 1, 3, 5 }, new[] { 0, 1, 4 }, new[] { 2, 3, 6 }, new[] { 0, 1, 2 }, new[] { 4, 5, 6 } };
            var planes = new Plane[6];
            for (int i = 0; i < 6; i++)
            {
                var plane = new Plane(p[faces[i][0]], p[faces[i][1]], p[faces[i][2]]);
                if (plane.GetDistanceToPoint(centre) < 0f) plane = new Plane(-plane.normal, p[faces[i][0]]);
                planes[i] = plane;
            }
            return planes;
        }

        // False when the box lies wholly behind any plane.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 lo = bounds.min, hi = bounds.max;
            foreach (var pl in planes)
            {
                Vector3 n = pl.normal;
                var far = new Vector3(n.x >= 0f ? hi.x : lo.x, n.y >= 0f ? hi.y : lo.y, n.z >= 0f ? hi.z : lo.z);
                if (pl.GetDistanceToPoint(far) < 0f) return false;
            }
            return true;
        }
    }
}
