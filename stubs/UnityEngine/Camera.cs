// Stand-in for the Unity engine (UnityEngine): Camera (main camera, field of view), GUITexture (pixelInset, HitTest).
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

    /// The element's screen area is its pixelInset (the texture itself is missing art).
    public class GUITexture : Behaviour
    {
        public Rect pixelInset;
        /// Whether the screen position lies inside the element.
        public bool HitTest(Vector3 screenPosition) => pixelInset.Contains(screenPosition);
    }
}
