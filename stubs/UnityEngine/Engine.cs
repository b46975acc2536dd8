// Stands in for the Unity engine: the player loop that the host drives, coroutines, time and input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: it loads a scene that the host builds, runs frames, and
    /// hands on touches, the back key and app pauses.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        public static readonly string[] LayerNames = new string[32];
        /// <summary>The PlayerPrefs file, key=value lines.</summary>
        public static string PrefsFile = "playerprefs.txt";
        /// <summary>Builds a scene by name; Awake runs once it is built, as after a scene load.</summary>
        public static Action<string> SceneBuilder;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading;
        internal static int frame;
        internal static double now;
        internal static string sceneToLoad;

        /// <summary>Destroys every object and builds the scene again.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in objects.ToList()) Object.Destroy(go);
            coroutines.Clear();
            loading = true;
            SceneBuilder(sceneName);
            loading = false;
            foreach (GameObject go in objects.ToList())
                if (go.activeInHierarchy) go.Activated();
        }

        public static void Frame()
        {
            frame++;
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    b.Call("Start");
                }
            Time.deltaTime = FrameTime * Time.timeScale;
            if (Time.timeScale > 0)
            {
                Each("FixedUpdate");
                foreach (Rigidbody2D body in Live<Rigidbody2D>()) body.Step(Time.deltaTime);
                foreach (Collider2D c in Live<Collider2D>()) c.Activated();
            }
            now += Time.deltaTime;
            Each("Update");
            foreach (Coroutine c in coroutines.ToList())
                if (c.frame < frame && coroutines.Contains(c) && c.Ready()) c.Step();
            Each("LateUpdate");
            foreach (SpriteRenderer r in Live<SpriteRenderer>())
            {
                bool wasVisible = r.isVisible;
                r.isVisible = r.Visible();
                if (wasVisible && !r.isVisible) r.gameObject.SendMessage("OnBecameInvisible");
            }
            Input.down = Input.up = Input.back = false;
            if (sceneToLoad != null)
            {
                string sceneName = sceneToLoad;
                sceneToLoad = null;
                LoadScene(sceneName);
            }
        }

        /// <summary>A finger touches or moves on the screen at pixel x, y.</summary>
        public static void Touch(float x, float y)
        {
            Input.down = !Input.held;
            Input.held = true;
            Input.mousePosition = new Vector3(x, y, 0);
        }

        public static void Release()
        {
            Input.held = false;
            Input.up = true;
        }

        /// <summary>The Android back key, held for the next frame.</summary>
        public static void Back() => Input.back = true;

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
                if (b.started) b.Call("OnApplicationPause", paused);
        }

        static T[] Live<T>() where T : Component =>
            components.OfType<T>().Where(c => c.gameObject.activeInHierarchy).ToArray();

        static void Each(string methodName)
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
                if (b.started && b.isActiveAndEnabled) b.Call(methodName);
        }

        internal static void StopCoroutines() => coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        object wait;
        double until;
        internal int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            frame = Engine.frame;
            if (!routine.MoveNext())
            {
                Engine.coroutines.Remove(this);
                return;
            }
            wait = routine.Current;
            if (wait is WaitForSeconds w) until = Engine.now + w.seconds - 1e-6;
        }

        internal bool Ready()
        {
            if (wait is WaitForSeconds) return Engine.now >= until;
            if (wait is WaitWhile w) return !w.predicate();
            return true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitWhile
    {
        internal readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static bool held, down, up, back;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetKey(KeyCode key) => key == KeyCode.Escape && back;
    }

    /// <summary>A portrait phone.</summary>
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame the scene's objects go and the host builds it again.</summary>
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}
