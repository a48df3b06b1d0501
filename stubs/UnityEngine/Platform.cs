// Stand-in for Unity's player services: Screen, Camera, Input, Application, Resources, Debug,
// GeometryUtility, ScreenCapture, WWW, TextAsset and the Android Java bridge. The host sets the
// screen, the input of each frame and the folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        private static Rect? safe;
        public static Rect safeArea { get { return safe ?? new Rect(0, 0, width, height); } set { safe = value; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public bool orthographic = true;
        public float depth;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return Engine.LiveComponents<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
    }

    public struct Plane
    {
        public Vector3 normal;
        public float distance;
        public Plane(Vector3 normal, float distance) { this.normal = normal; this.distance = distance; }
    }

    public static class GeometryUtility
    {
        /// <summary>The four side planes of an orthographic camera, normals pointing inwards.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Vector3 c = camera.transform.position;
            float h = camera.orthographicSize, w = h * camera.aspect;
            return new[]
            {
                new Plane(new Vector3(1, 0, 0), -(c.x - w)), new Plane(new Vector3(-1, 0, 0), c.x + w),
                new Plane(new Vector3(0, 1, 0), -(c.y - h)), new Plane(new Vector3(0, -1, 0), c.y + h),
            };
        }

        /// <summary>
        /// Only x and y are tested here, while Unity tests the full 3D box.
        /// </summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane p in planes)
            {
                Vector3 far = new Vector3(p.normal.x >= 0 ? bounds.max.x : bounds.min.x, p.normal.y >= 0 ? bounds.max.y : bounds.min.y, 0);
                if (p.normal.x * far.x + p.normal.y * far.y + p.distance < 0) return false;
            }
            return true;
        }
    }

    public enum KeyCode { None = 0, Escape = 27, Menu = 319 }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        private static bool held, wasHeld, buttonDown, buttonUp;
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static Touch[] touches = new Touch[0];
        private static float scroll;
        private static GameObject pressed;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// This stub only ever reports the left button (0), so any other button reads false, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && buttonDown; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && buttonUp; }
        /// <summary>
        /// Any other axis name reads 0 in this stub. Unity reads the configured axis, or throws for
        /// a name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? scroll : 0; }

        // ---- host hooks: the state of the next frame ----

        /// <summary>Moves the pointer and sets the left button; a change of the button is a press or release.</summary>
        public static void SetMouse(Vector3 position, bool buttonHeld)
        {
            mousePosition = position;
            buttonDown |= buttonHeld && !wasHeld;
            buttonUp |= !buttonHeld && wasHeld;
            held = wasHeld = buttonHeld;
        }

        public static void SetTouches(params Touch[] current) { touches = current; }
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static void Scroll(float amount) { scroll = amount; }

        internal static void Clear()
        {
            held = wasHeld = buttonDown = buttonUp = false;
            keysDown.Clear();
            touches = new Touch[0];
            scroll = 0;
            pressed = null;
        }

        internal static void EndFrame()
        {
            buttonDown = buttonUp = false;
            keysDown.Clear();
            scroll = 0;
        }

        /// <summary>The object under a screen point: a GUITexture holding it, else the front collider.</summary>
        public static GameObject ObjectAt(Vector3 screenPoint)
        {
            GUITexture gui = Engine.LiveComponents<GUITexture>().Where(g => g.enabled && g.HitTest(screenPoint))
                .OrderBy(g => g.transform.position.z).LastOrDefault();
            if (gui != null) return gui.gameObject;
            Camera camera = Camera.main;
            if (camera == null) return null;
            Vector3 world = camera.ScreenToWorldPoint(screenPoint);
            Collider2D hit = Engine.LiveComponents<Collider2D>().Where(c => c.enabled && c.bounds.Contains(world))
                .OrderByDescending(c => c.transform.position.z).LastOrDefault();
            return hit == null ? null : hit.gameObject;
        }

        internal static void DispatchMouse()
        {
            if (!buttonDown && !held && !buttonUp) return;
            GameObject under = ObjectAt(mousePosition);
            if (buttonDown)
            {
                pressed = under;
                SendMouse(pressed, "OnMouseDown");
            }
            if (held) SendMouse(under, "OnMouseOver");
            if (buttonUp)
            {
                SendMouse(pressed, "OnMouseUp");
                if (pressed != null && pressed == under) SendMouse(pressed, "OnMouseUpAsButton");
                pressed = null;
            }
        }

        private static void SendMouse(GameObject target, string message)
        {
            if (target == null) return;
            foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
                if (script.isActiveAndEnabled) Engine.Send(script, message);
        }
    }

    public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-persistent");
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static int targetFrameRate = -1;
        /// <summary>
        /// These are fixed values in this stub: the platform always reads Android and the editor
        /// always reads false.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }

        /// <summary>There is no browser: the address is written to the output.</summary>
        public static void OpenURL(string url) { Engine.Out.WriteLine("OpenURL " + url); }

        public static void Quit() { Engine.QuitRequested = true; }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public TextAsset(byte[] bytes) { this.bytes = bytes; }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// This always reads true here. In Unity, isDone stays false until the operation finishes.
        /// </summary>
        public bool isDone { get { return true; } }
    }

    public static class Resources
    {
        /// <summary>The folder of resource files (src/Resources); the host sets it.</summary>
        public static string folder = "Resources";

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            Object found = Engine.assets.FirstOrDefault(a => string.Equals(a.Key, path, StringComparison.OrdinalIgnoreCase)).Value;
            if (found == null) found = LoadFile(path);
            return found != null && type.IsInstanceOfType(found) ? found : null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string prefix = path.TrimEnd('/') + "/";
            List<Object> all = Engine.assets.Where(a => a.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).Select(a => a.Value).ToList();
            string dir = Path.Combine(folder, path.TrimEnd('/'));
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                    all.Add(LoadFile(Path.Combine(path.TrimEnd('/'), Path.GetFileNameWithoutExtension(file))));
            return all.OfType<T>().ToArray();
        }

        private static Object LoadFile(string path)
        {
            string dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            if (file == null) return null;
            Object asset;
            if (file.EndsWith(".png"))
            {
                byte[] png = File.ReadAllBytes(file);
                int Word(int at) { return png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3]; }
                asset = new Texture2D(Word(16), Word(20));
            }
            else asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        /// <summary>
        /// This stub's body is empty, so nothing is unloaded, unlike Unity, which releases the
        /// asset's memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Out.WriteLine(message); }
        /// <summary>
        /// The context argument is ignored in this stub. Unity uses it to point at that object in
        /// the editor.
        /// </summary>
        public static void LogError(object message, Object context = null) { Engine.Out.WriteLine("Error: " + message); }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank PNG of the screen's size.</summary>
        public static void CaptureScreenshot(string filename, int superSize = 1)
        {
            // The file is written at once in this stub, where Unity writes the screenshot only at
            // the end of the frame.
            File.WriteAllBytes(filename, new Texture2D(Screen.width * superSize, Screen.height * superSize).EncodeToPNG());
        }
    }

    /// <summary>Reads file:// addresses at once; there is no network.</summary>
    public class WWW : YieldInstruction
    {
        public byte[] bytes { get; }

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
        }

        public Texture2D texture
        {
            get
            {
                if (bytes == null || bytes.Length < 24) return null;
                return new Texture2D(bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19], bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23]);
            }
        }
    }

    /// <summary>Java objects of the Android bridge: they record the calls made on them.</summary>
    public class AndroidJavaObject
    {
        public string className { get; }
        public readonly List<string> calls = new List<string>();

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T Call<T>(string method, params object[] args)
        {
            calls.Add(method + "(" + string.Join(", ", args) + ")");
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)this : default(T);
        }

        /// <summary>There is no phone: startActivity prints the intent it was given.</summary>
        public void Call(string method, params object[] args)
        {
            calls.Add(method + "(" + string.Join(", ", args) + ")");
            if (method != "startActivity") return;
            foreach (AndroidJavaObject intent in args.OfType<AndroidJavaObject>())
                Engine.Out.WriteLine("startActivity " + intent.className + ": " + string.Join("; ", intent.calls));
        }

        public T GetStatic<T>(string field)
        {
            if (typeof(T) == typeof(string)) return (T)(object)(className + "." + field);
            return (T)(object)new AndroidJavaObject(className + "." + field);
        }

        public T CallStatic<T>(string method, params object[] args)
        {
            AndroidJavaObject result = new AndroidJavaObject(className + "." + method);
            result.calls.Add(method + "(" + string.Join(", ", args) + ")");
            return (T)(object)result;
        }

        public override string ToString() { return className + (calls.Count > 0 ? " " + string.Join(" ", calls) : ""); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine
{
    /// <summary>The GUI event of the current OnGUI call: the pointer, with its origin at the top left.</summary>
    public class Event
    {
        public Vector2 mousePosition;

        public static Event current
        {
            get { return new Event { mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y) }; }
        }
    }
}
