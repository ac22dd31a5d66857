// Stand-in for the Unity engine (UnityEngine): Camera (main camera, field of view), GUIElement and GUITexture (pixelInset, HitTest).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// Unity 3 name of fieldOfView.
        public float fov { get => fieldOfView; set => fieldOfView = value; }

        /// The first enabled camera on an active scene object tagged "MainCamera".
        public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault(c =>
            !c.destroyed && c.enabled && c.gameObject.tag == "MainCamera" && c.gameObject.activeInHierarchy && c.gameObject.inScene);
        public static Camera mainCamera => main;
    }

    public class GUIElement : Behaviour
    {
        internal virtual Rect ScreenRect => new Rect();
        /// Whether the screen position lies inside the element.
        public bool HitTest(Vector3 screenPosition) => ScreenRect.Contains(screenPosition);
        public bool HitTest(Vector3 screenPosition, Camera camera) => HitTest(screenPosition);
    }

    /// The element's screen area is its pixelInset (the texture itself is missing art).
    public class GUITexture : GUIElement
    {
        public Rect pixelInset;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        internal override Rect ScreenRect => pixelInset;
    }
}
