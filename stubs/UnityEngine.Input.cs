// Stand-in for Unity's input and camera (UnityEngine: Input, Touch, KeyCode, Camera). Input gives
// back what the host or a test sets through Engine; Camera converts between screen and world.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public Touch(int fingerId, Vector2 position, TouchPhase phase) : this()
        {
            this.fingerId = fingerId; this.position = position; this.phase = phase; tapCount = 1;
        }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323, Mouse1 = 324 }

    public static class Input
    {
        internal static Touch[] touchList = new Touch[0];
        internal static Vector3 accelerationValue = new Vector3(0, 0, -1);
        static Vector3 mouse;
        static bool mouseButton, mouseWasDown, mouseDownThisFrame, mouseUpThisFrame;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();

        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        /// <summary>
        /// Always true here, whatever the host does; in Unity this reports whether the device
        /// supports touch.
        /// </summary>
        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 acceleration { get { return accelerationValue; } }
        public static Vector3 mousePosition { get { return mouse; } }

        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false here, while Unity reports
        /// each mouse button.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseButton; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDownThisFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUpThisFrame; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// Down and up compare against the set copied in EndFrame, so they are right only while the
        /// host calls EndFrame between frames; Unity advances this itself.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysBefore.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && keysBefore.Contains(key); }

        internal static void SetMouse(Vector3 position, bool button) { mouse = position; mouseButton = button; }
        internal static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }

        internal static void BeginFrame()
        {
            mouseDownThisFrame = mouseButton && !mouseWasDown;
            mouseUpThisFrame = !mouseButton && mouseWasDown;
        }
        internal static void EndFrame()
        {
            mouseWasDown = mouseButton;
            keysBefore.Clear();
            keysBefore.UnionWith(keys);
        }
        internal static void Reset()
        {
            touchList = new Touch[0];
            accelerationValue = new Vector3(0, 0, -1);
            mouse = Vector3.zero;
            mouseButton = mouseWasDown = mouseDownThisFrame = mouseUpThisFrame = false;
            keys.Clear(); keysBefore.Clear();
        }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>A pinhole or orthographic camera looking down its forward axis; it draws nothing.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;

        static Camera mainOverride;
        public static Camera main
        {
            get
            {
                if (mainOverride) return mainOverride;
                return Engine.AllObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
        internal static void ResetMain() { mainOverride = null; }

        public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
        public Rect pixelRect { get { return new Rect(Screen.width * rect.x, Screen.height * rect.y, pixelWidth, pixelHeight); } }
        float? aspectSet;
        /// <summary>The view's width over its height; once set it keeps the value set.</summary>
        public float aspect { get { return aspectSet ?? (pixelHeight == 0 ? 1 : (float)pixelWidth / pixelHeight); } set { aspectSet = value; } }

        /// <summary>Half extents of the view at distance 1 (perspective) or at any distance (orthographic).</summary>
        Vector2 HalfView(float distance)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            var half = HalfView(l.z);
            var pr = pixelRect;
            float nx = half.x == 0 ? 0 : l.x / half.x, ny = half.y == 0 ? 0 : l.y / half.y;
            return new Vector3(pr.x + (nx + 1) * 0.5f * pr.width, pr.y + (ny + 1) * 0.5f * pr.height, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var pr = pixelRect;
            var half = HalfView(s.z);
            float nx = (s.x - pr.x) / pr.width * 2 - 1, ny = (s.y - pr.y) / pr.height * 2 - 1;
            return transform.position + transform.rotation * new Vector3(nx * half.x, ny * half.y, s.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var s = WorldToScreenPoint(p);
            var pr = pixelRect;
            return new Vector3((s.x - pr.x) / pr.width, (s.y - pr.y) / pr.height, s.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var pr = pixelRect;
            return ScreenToWorldPoint(new Vector3(pr.x + v.x * pr.width, pr.y + v.y * pr.height, v.z));
        }
        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            var pr = pixelRect;
            return new Vector3((s.x - pr.x) / pr.width, (s.y - pr.y) / pr.height, s.z);
        }
        public Ray ScreenPointToRay(Vector3 s)
        {
            if (orthographic)
                return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
            var near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            var far = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane + 1));
            return new Ray(near, far - near);
        }
        public Ray ViewportPointToRay(Vector3 v)
        {
            var pr = pixelRect;
            return ScreenPointToRay(new Vector3(pr.x + v.x * pr.width, pr.y + v.y * pr.height, 0));
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored here; Unity keeps it as the texture's depth-buffer bit
        /// count.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }
}
