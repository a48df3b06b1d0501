// Stand-in for Unity's UI package (UnityEngine.UI), scene manager (UnityEngine.SceneManagement) and
// video player (UnityEngine.Video): state only, with Button.onClick for the host to press.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Holds the UI anchor position; a plain component here, beside the object's Transform.</summary>
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (Action call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public readonly Events.UnityEvent onClick = new Events.UnityEvent();
        public bool IsInteractable() { return interactable && enabled; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame, as Unity does.</summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.ActiveScene }; }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public float playbackSpeed = 1;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
