// Stand-in for the Unity engine's player loop: scenes, Awake, Update and OnDestroy messages, coroutines,
// simulated time, key presses and delayed destruction. The example drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<string> loadedScenes = new List<string>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(double at, Object obj)> pendingDestroys = new List<(double, Object)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static string buildingScene;

        internal static readonly HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>();
        internal static double time;
        internal static int frameCount;
        /// <summary>Runs each frame before Update (the network's delivery hooks in here).</summary>
        internal static event Action PreUpdate;
        /// <summary>Runs each frame after Update and coroutines (tweens hook in here).</summary>
        internal static event Action LateTick;

        public static IReadOnlyList<string> LoadedScenes => loadedScenes;

        /// <summary>Registers the function that builds a scene; the scene is awoken after it returns.</summary>
        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        /// <summary>Marks an object and its children as a prefab asset: never awoken, updated or found.</summary>
        public static void MakePrefab(GameObject root)
        {
            root.isPrefab = true;
            foreach (Transform child in root.transform.children) MakePrefab(child.gameObject);
        }

        public static void PressKey(KeyCode key) => pressedKeys.Add(key);

        internal static void Register(GameObject go)
        {
            go.scene = buildingScene ?? (loadedScenes.Count > 0 ? loadedScenes[0] : null);
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                if (!go.destroyed && !go.isPrefab) yield return go;
            }
        }

        internal static void LoadScene(string name)
        {
            if (!sceneBuilders.TryGetValue(name, out Action build)) throw new ArgumentException("Scene '" + name + "' is not registered");
            int first = objects.Count;
            string outer = buildingScene;
            buildingScene = name;
            try { build(); }
            finally { buildingScene = outer; }
            loadedScenes.Add(name);
            var built = objects.GetRange(first, objects.Count - first);
            foreach (GameObject go in built)
                if (!go.destroyed && !go.isPrefab && go.scene == name) AwakeObject(go);
        }

        internal static List<GameObject> SceneObjects(string name) => objects.FindAll(go => !go.destroyed && !go.isPrefab && go.scene == name);

        internal static void UnloadScene(string name)
        {
            loadedScenes.Remove(name);
            foreach (GameObject go in SceneObjects(name)) DestroyNow(go);
        }

        internal static void AwakeTree(GameObject root)
        {
            if (buildingScene != null || root.isPrefab || !root.activeInHierarchy) return;
            AwakeObject(root);
            foreach (Transform child in new List<Transform>(root.transform.children))
                if (child.gameObject.activeSelf) AwakeTree(child.gameObject);
        }

        static void AwakeObject(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in new List<Component>(go.components))
            {
                if (c.awoken || c.destroyed) continue;
                c.awoken = true;
                Send(c, "Awake");
            }
        }

        static void Send(Component c, string message)
        {
            MethodInfo m = FindMessage(c.GetType(), message);
            if (m == null) return;
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static MethodInfo FindMessage(Type type, string message)
        {
            if (messages.TryGetValue((type, message), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            return messages[(type, message)] = found;
        }

        public static void Frame()
        {
            // Simulated time moves by exactly FrameTime each frame, whatever the real frame took,
            // whereas Unity's clock follows real frame durations.
            time += FrameTime;
            frameCount++;
            // Each Rigidbody advances once per frame by FrameTime, before Update. Unity steps
            // physics on its fixed timestep instead, which can run zero or several times in one
            // frame.
            foreach (GameObject go in LiveObjects())
                if (go.GetComponent<Rigidbody>() is Rigidbody rb) rb.Step(FrameTime);
            PreUpdate?.Invoke();
            // Only Awake, Update and OnDestroy are ever sent. There is no Start, OnEnable,
            // OnDisable, FixedUpdate or LateUpdate, all of which Unity calls.
            foreach (GameObject go in new List<GameObject>(LiveObjects()))
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in new List<Component>(go.components))
                    if (c is Behaviour b && b.enabled && b.awoken && !b.destroyed && !go.destroyed && go.activeInHierarchy) Send(c, "Update");
            }
            foreach (Coroutine co in new List<Coroutine>(coroutines))
                if (co.lastFrame < frameCount && time >= co.resumeAt) Step(co);
            LateTick?.Invoke();
            foreach (var pending in pendingDestroys.FindAll(p => p.at <= time))
            {
                pendingDestroys.Remove(pending);
                DestroyNow(pending.obj);
            }
            pressedKeys.Clear();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); return; }
            co.lastFrame = frameCount;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { coroutines.Remove(co); return; }
            // Only WaitForSeconds delays a coroutine here, and any other yielded value resumes it
            // on the next frame. That includes a nested IEnumerator or Coroutine, which Unity
            // would wait on until it finishes.
            co.resumeAt = co.routine.Current is WaitForSeconds w ? time + w.seconds - 1e-6 : 0;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (delay > 0) pendingDestroys.Add((time + delay, obj));
            else DestroyNow(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is Component c && !(c is Transform))
            {
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
                return;
            }
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            foreach (Transform child in new List<Transform>(go.transform.children)) DestroyNow(child.gameObject);
            go.transform.parent = null;
            go.destroyed = true;
            foreach (Component comp in go.components)
            {
                if (comp.awoken) Send(comp, "OnDestroy");
                comp.destroyed = true;
            }
            objects.Remove(go);
        }
    }
}
