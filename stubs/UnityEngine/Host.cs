// Plain stand-in for the Unity engine, written for this project from the scripts' calls; not the engine.
// Host is not engine API: it is the one entry through which the host program and the tests play the
// engine's part (build list, loading the first scene, running frames, input, reset between tests).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal interface ITickable { void Tick(); }

    public static class Host
    {
        /// <summary>The time one frame takes (1/60 s); a test may run the game at another frame rate.</summary>
        public static float FrameStep = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(string name, Action build)> buildList = new List<(string, Action)>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static int buildDepth;
        static int pendingScene = -1;
        static AsyncOperation pendingAsync;
        static float fixedAccumulator;

        internal static Scene activeScene = new Scene(-1, "");
        internal static int frameCount;

        /// <summary>Exceptions that the scripts threw; the engine logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Called with each scene as it is loaded.</summary>
        public static event Action<Scene> SceneLoaded;
        public static bool QuitRequested { get; private set; }
        public static bool Verbose;

        internal static void ReportError(Exception ex)
        {
            Errors.Add(ex);
            if (Verbose) Console.Error.WriteLine(ex);
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.destroyed).ToList(); }

        /// <summary>Empties the world (its scripts get OnDisable and OnDestroy, as at a quit), the build list, time and input; points persistent data at a folder.</summary>
        public static void Reset(string persistentDataPath = null)
        {
            foreach (var go in LiveObjects().Where(g => g.transform.parent == null)) DestroyNow(go);
            foreach (var o in objects) o.destroyed = true;
            objects.Clear();
            buildList.Clear();
            destroyQueue.Clear();
            Errors.Clear();
            SceneLoaded = null;
            buildDepth = 0;
            pendingScene = -1;
            pendingAsync = null;
            fixedAccumulator = 0;
            FrameStep = 1f / 60f;
            frameCount = 0;
            QuitRequested = false;
            activeScene = new Scene(-1, "");
            Time.Reset();
            Input.Reset();
            if (persistentDataPath != null) Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Reload();
            Physics2D.Reset();
            Social.Reset();
            WebCamTexture.devices = new WebCamDevice[0];
        }

        /// <summary>Adds a scene to the build list; its index is its place in the list.</summary>
        public static void AddScene(string name, Action build) { buildList.Add((name, build)); }

        public static void LoadFirstScene() { SwitchScene(0); }

        /// <summary>Creates objects as a scene load does: Awake and OnEnable follow once the whole block is built.</summary>
        public static void Build(Action build)
        {
            using (Building()) build();
        }

        internal static IDisposable Building() { buildDepth++; return new BuildScope(); }

        sealed class BuildScope : IDisposable
        {
            public void Dispose()
            {
                if (--buildDepth > 0) return;
                foreach (var go in LiveObjects().Where(g => g.transform.parent == null)) Refresh(go);
            }
        }

        internal static int SceneIndex(string name)
        {
            int i = buildList.FindIndex(s => s.name == name);
            if (i < 0) throw new ArgumentException("Scene '" + name + "' is not in the build list");
            return i;
        }

        internal static void RequestScene(int index) { pendingScene = index; }

        internal static AsyncOperation RequestSceneAsync(int index)
        {
            pendingAsync = new AsyncOperation(index);
            return pendingAsync;
        }

        static void SwitchScene(int index)
        {
            if (index < 0 || index >= buildList.Count) throw new ArgumentException("Scene index " + index + " is not in the build list");
            foreach (var go in LiveObjects().Where(g => g.transform.parent == null)) DestroyNow(go);
            objects.RemoveAll(o => o.destroyed);
            destroyQueue.Clear();
            activeScene = new Scene(index, buildList[index].name);
            Build(buildList[index].build);
            SceneLoaded?.Invoke(activeScene);
        }

        /// <summary>Runs one frame of the engine's loop.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.Advance(FrameStep);
            Input.NextFrame();
            CallStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.deltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (var mb in Behaviours()) if (mb.isActiveAndEnabled) mb.Send("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            foreach (var mb in Behaviours()) if (mb.isActiveAndEnabled && mb.started) mb.Send("Update");
            RunCoroutines(false);
            foreach (var t in LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<ITickable>().ToList())
                if (!(t is Behaviour b) || b.isActiveAndEnabled) t.Tick();
            foreach (var mb in Behaviours()) if (mb.isActiveAndEnabled && mb.started) mb.Send("LateUpdate");
            RunCoroutines(true);
            ProcessDestroys();
            if (pendingAsync != null)
            {
                var op = pendingAsync;
                if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
                else if (op.allowSceneActivation)
                {
                    pendingAsync = null;
                    SwitchScene(op.sceneIndex);
                    op.Finish();
                }
            }
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                pendingAsync = null;
                SwitchScene(index);
            }
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(); }

        /// <summary>Runs frames for the given seconds of real (unscaled) time.</summary>
        public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds / FrameStep - 1e-4)); }

        /// <summary>Runs frames until the condition holds; false if it did not within the seconds given.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (int i = 0; i < maxSeconds / FrameStep; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        public static void Quit() { QuitRequested = true; }

        /// <summary>Sends a message to the object's scripts, as the engine does for messages it raises itself (OnParticleCollision).</summary>
        public static void SendMessage(GameObject go, string message, object arg)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) mb.Send(message, arg);
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        }

        static void CallStarts()
        {
            foreach (var mb in Behaviours())
            {
                if (mb.started || !mb.awoken || !mb.isActiveAndEnabled || mb.destroyed) continue;
                mb.started = true;
                mb.Send("Start");
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var mb in objects.Where(o => !o.destroyed).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
            {
                foreach (var c in mb.coroutines.ToList()) if (c.Ready(endOfFrame)) c.Step();
                mb.coroutines.RemoveAll(c => c.done);
            }
        }

        /// <summary>Brings Awake, OnEnable and OnDisable up to date with the active and enabled state.</summary>
        internal static void Refresh(GameObject go, bool recursive = true)
        {
            if (buildDepth > 0 || go.destroyed) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                bool active = go.activeInHierarchy;
                if (active && !mb.awoken && !mb.destroyed)
                {
                    mb.awoken = true;
                    mb.Send("Awake");
                }
                bool should = go.activeInHierarchy && mb.enabled && !mb.destroyed;
                if (should && !mb.onEnabled) { mb.onEnabled = true; mb.Send("OnEnable"); }
                else if (!should && mb.onEnabled) { mb.onEnabled = false; mb.Send("OnDisable"); }
                if (!go.activeInHierarchy) mb.StopAllCoroutines();
            }
            if (!recursive) return;
            foreach (Transform child in go.transform) Refresh(child.gameObject);
        }

        internal static void QueueDestroy(Object obj, float time) { destroyQueue.Add((obj, time)); }

        static void ProcessDestroys()
        {
            var due = destroyQueue.Where(d => d.time <= Time.time + 1e-5f).ToList();
            destroyQueue.RemoveAll(d => due.Contains(d));
            foreach (var d in due) DestroyNow(d.obj);
            objects.RemoveAll(o => o.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                // The scripts' OnDisable and OnDestroy run while the object's other components are still there.
                foreach (var c in go.components.OrderBy(c => c is MonoBehaviour ? 0 : 1).ToList()) DestroyComponent(c);
                go.transform.SetParentLocal(null);
                go.destroyed = true;
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnabled) { mb.onEnabled = false; mb.Send("OnDisable"); }
                if (mb.awoken) mb.Send("OnDestroy");
                mb.StopAllCoroutines();
            }
            c.destroyed = true;
        }
    }
}
