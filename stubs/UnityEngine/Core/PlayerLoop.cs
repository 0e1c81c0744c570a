// Stand-in for Unity's player loop (UnityEngine, internal): the live objects, message calls, frames, destroys, scenes, coroutines.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        private sealed class Message
        {
            public MethodInfo Method;
            public bool HasArgument;
        }

        private sealed class PendingDestroy
        {
            public Object Target;
            public double Time;
        }

        private sealed class SceneEntry
        {
            public string Name;
            public Action Build;
        }

        private const double TimeTolerance = 1e-4;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Component> components = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        private static readonly ConcurrentQueue<Action> posts = new ConcurrentQueue<Action>();
        private static readonly Dictionary<Type, Dictionary<string, Message>> messages = new Dictionary<Type, Dictionary<string, Message>>();
        private static readonly Dictionary<int, SceneEntry> scenes = new Dictionary<int, SceneEntry>();
        private static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();

        private static int loading;
        private static bool inFrame;
        private static int frameCount;
        private static int pendingScene = -1;
        private static int sceneHandle;
        private static bool quitRequested;
        private static bool quitSent;

        internal static Scene ActiveScene = new Scene(++sceneHandle, "", -1);

        internal static bool QuitRequested
        {
            get { return quitRequested; }
        }

        // ---- live objects ----

        internal static void AddObject(GameObject go)
        {
            objects.Add(go);
        }

        internal static void AddComponent(Component c)
        {
            components.Add(c);
        }

        internal static void ReplaceComponent(Component old, Component now)
        {
            int i = components.IndexOf(old);
            if (i >= 0)
            {
                components[i] = now;
            }
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.isAsset)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Component> SceneComponents()
        {
            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed && !c.attachedTo.isAsset)
                {
                    yield return c;
                }
            }
        }

        // ---- messages ----

        private static Message FindMessage(Type type, string name)
        {
            Dictionary<string, Message> table;
            if (!messages.TryGetValue(type, out table))
            {
                table = new Dictionary<string, Message>();
                messages[type] = table;
            }
            Message message;
            if (!table.TryGetValue(name, out message))
            {
                for (Type t = type; t != null && message == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                        {
                            message = new Message { Method = m, HasArgument = m.GetParameters().Length == 1 };
                            break;
                        }
                    }
                }
                table[name] = message;
            }
            return message;
        }

        // Calls the message method `name` if the component's class has one; an exception is logged, as Unity does.
        internal static object Send(Component c, string name, object argument = null)
        {
            Message message = FindMessage(c.GetType(), name);
            if (message == null)
            {
                return null;
            }
            try
            {
                return message.Method.Invoke(c, message.HasArgument ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // Sends to every component of the GameObject that has come alive.
        internal static void SendToObject(GameObject go, string name, object argument)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken && !c.destroyed)
                {
                    Send(c, name, argument);
                }
            }
        }

        // ---- coming alive, enabling, disabling ----

        internal static void ComponentAdded(Component c)
        {
            if (loading == 0 && !c.attachedTo.isAsset && c.attachedTo.activeInHierarchy)
            {
                Awaken(c);
            }
        }

        private static void Awaken(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (!c.destroyed && !c.enabledState && c.EnabledFlag && c.attachedTo.activeInHierarchy)
            {
                c.enabledState = true;
                Send(c, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || go.destroyed)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                Activate(go);
            }
            else if (!now && wasActive)
            {
                Deactivate(go);
            }
        }

        // Awake and OnEnable for everything active under `go` that is not alive yet.
        internal static void Activate(GameObject go)
        {
            if (loading > 0 || go.isAsset || go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                Awaken(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, null);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.attachedTo == null || b.attachedTo.isAsset || b.destroyed)
            {
                return;
            }
            if (b.enabled)
            {
                if (loading == 0 && b.attachedTo.activeInHierarchy)
                {
                    Awaken(b);
                }
            }
            else
            {
                Disable(b);
            }
        }

        private static void Disable(Component c)
        {
            if (c.enabledState)
            {
                c.enabledState = false;
                Send(c, "OnDisable");
            }
        }

        // ---- destroying ----

        internal static void QueueDestroy(Object target, float delay)
        {
            destroys.Add(new PendingDestroy { Target = target, Time = Time.now + Math.Max(0f, delay) });
        }

        private static void ProcessDestroys()
        {
            for (int i = 0; i < destroys.Count;)
            {
                if (destroys[i].Time <= Time.now + TimeTolerance)
                {
                    Object target = destroys[i].Target;
                    destroys.RemoveAt(i);
                    DestroyNow(target);
                }
                else
                {
                    i++;
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target == null)
            {
                return;
            }
            if (target is GameObject go)
            {
                DestroyObject(go);
            }
            else if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (target is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                target.destroyed = true;
            }
        }

        private static void DestroyObject(GameObject go)
        {
            if (go.destroying || go.destroyed)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                g.destroying = true;
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    Disable(c);
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c.awoken && !c.destroyed)
                    {
                        Send(c, "OnDestroy");
                    }
                }
            }
            Transform parent = go.transform.parentTransform;
            if (parent != null)
            {
                parent.children.Remove(go.transform);
                go.transform.parentTransform = null;
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                {
                    Forget(c);
                }
                g.destroyed = true;
            }
            components.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children)
            {
                CollectTree(child.gameObject, tree);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            Disable(c);
            if (c.awoken)
            {
                Send(c, "OnDestroy");
            }
            c.attachedTo.components.Remove(c);
            Forget(c);
            components.Remove(c);
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            c.enabledState = false;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (owner.attachedTo == null || owner.attachedTo.isAsset || !owner.attachedTo.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == owner && (routine == null || co.routine == routine))
                {
                    co.done = true;
                }
            }
        }

        private static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            co.yieldFrame = frameCount;
            co.resumeTime = double.NegativeInfinity;
            co.waitFor = null;
            co.waitOperation = null;
            object yielded = co.routine.Current;
            if (yielded is WaitForSeconds wait)
            {
                co.resumeTime = Time.now + wait.seconds;
            }
            else if (yielded is Coroutine other)
            {
                co.waitFor = other;
            }
            else if (yielded is IEnumerator nested)
            {
                co.waitFor = StartCoroutine(co.owner, nested);
            }
            else if (yielded is AsyncOperation operation)
            {
                co.waitOperation = operation;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.attachedTo.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if (co.yieldFrame >= frameCount
                    || (co.waitFor != null && !co.waitFor.done)
                    || (co.waitOperation != null && !co.waitOperation.isDone)
                    || Time.now + TimeTolerance < co.resumeTime)
                {
                    continue;
                }
                Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        // ---- frames ----

        internal static void Post(Action action)
        {
            posts.Enqueue(action);
        }

        internal static void Frame()
        {
            if (inFrame)
            {
                throw new InvalidOperationException("Host.Frame called from inside a frame");
            }
            inFrame = true;
            try
            {
                for (int n = posts.Count; n > 0; n--)
                {
                    Action action;
                    if (posts.TryDequeue(out action))
                    {
                        try
                        {
                            action();
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
                frameCount++;
                Time.Advance();
                Input.BeginFrame();
                StartPass();
                UpdatePass("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                StartPass();
                UpdatePass("Update");
                RunCoroutines();
                UpdatePass("LateUpdate");
                ProcessDestroys();
                if (quitRequested && !quitSent)
                {
                    SendQuit();
                }
                if (pendingScene >= 0)
                {
                    int index = pendingScene;
                    pendingScene = -1;
                    LoadSceneNow(index);
                }
            }
            finally
            {
                inFrame = false;
            }
        }

        private static void StartPass()
        {
            foreach (Component c in components.ToArray())
            {
                if (!c.started && c.enabledState && !c.destroyed && !c.attachedTo.isAsset)
                {
                    c.started = true;
                    if (Send(c, "Start") is IEnumerator routine && c is MonoBehaviour mb)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
            }
        }

        private static void UpdatePass(string name)
        {
            foreach (Component c in components.ToArray())
            {
                if (c.started && c.enabledState && !c.destroyed && !c.attachedTo.isAsset)
                {
                    Send(c, name);
                }
            }
        }

        internal static void RequestQuit()
        {
            quitRequested = true;
            if (!inFrame && !quitSent)
            {
                SendQuit();
            }
        }

        private static void SendQuit()
        {
            quitSent = true;
            foreach (Component c in SceneComponents())
            {
                if (c.awoken)
                {
                    Send(c, "OnApplicationQuit");
                }
            }
        }

        // ---- scenes and resources ----

        internal static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = new SceneEntry { Name = name, Build = build };
        }

        internal static string SceneName(int buildIndex)
        {
            SceneEntry entry;
            return scenes.TryGetValue(buildIndex, out entry) ? entry.Name : null;
        }

        internal static int SceneIndex(string name)
        {
            foreach (KeyValuePair<int, SceneEntry> pair in scenes)
            {
                if (pair.Value.Name == name)
                {
                    return pair.Key;
                }
            }
            return -1;
        }

        // Inside a frame the scene changes at the end of the frame, as in Unity; outside a frame at once.
        internal static void LoadScene(int buildIndex)
        {
            if (!scenes.ContainsKey(buildIndex))
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been registered.");
                return;
            }
            if (inFrame)
            {
                pendingScene = buildIndex;
            }
            else
            {
                LoadSceneNow(buildIndex);
            }
        }

        private static void LoadSceneNow(int buildIndex)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.isAsset && go.transform.parentTransform == null && !go.dontDestroyOnLoad)
                {
                    DestroyObject(go);
                }
            }
            SceneEntry entry = scenes[buildIndex];
            ActiveScene = new Scene(++sceneHandle, entry.Name, buildIndex);
            loading++;
            try
            {
                entry.Build?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                loading--;
            }
            // The scene's objects all exist before the first Awake, as when Unity loads a scene.
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parentTransform == null)
                {
                    Activate(go);
                }
            }
        }

        internal static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
            if (asset is GameObject go)
            {
                MakeAsset(go);
            }
        }

        private static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (Component c in go.components)
            {
                c.enabledState = false;
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, null);
                }
            }
            foreach (Transform child in go.transform.children)
            {
                MakeAsset(child.gameObject);
            }
        }

        internal static Object LoadResource(string path)
        {
            Object asset;
            return resources.TryGetValue(path, out asset) ? asset : null;
        }

        // ---- reset (tests) ----

        internal static void Reset()
        {
            pendingScene = -1;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.isAsset && go.transform.parentTransform == null)
                {
                    DestroyObject(go);
                }
            }
            destroys.Clear();
            coroutines.Clear();
            Action ignored;
            while (posts.TryDequeue(out ignored))
            {
            }
            loading = 0;
            frameCount = 0;
            quitRequested = false;
            quitSent = false;
            ActiveScene = new Scene(++sceneHandle, "", -1);
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
        }
    }
}
