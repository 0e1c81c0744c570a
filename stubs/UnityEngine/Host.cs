// Stand-in for the part of Unity that drives a game (UnityEngine): the host-facing calls that register scenes and
// resources, run frames and feed input. A GameObject registered as a resource is an asset (prefab): out of the
// scene, never sent messages, kept across scene loads; Instantiate makes live copies of it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        // LoadScene(buildIndex) destroys all but DontDestroyOnLoad objects, sets the active scene (name, buildIndex)
        // and calls build; Awake/OnEnable of the scene's objects run after build returns, as in a loaded scene.
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            PlayerLoop.RegisterScene(buildIndex, name, build);
        }

        // Resources.Load(path) returns it.
        public static void RegisterResource(string path, Object asset)
        {
            PlayerLoop.RegisterResource(path, asset);
        }

        // Thread-safe; runs at the start of the next frame.
        public static void Post(Action action)
        {
            PlayerLoop.Post(action);
        }

        // One frame: posted actions, time advance, Start, FixedUpdate, physics, Start, Update, coroutines, LateUpdate,
        // destroys, OnApplicationQuit after Application.Quit, a scene load asked for during the frame.
        public static void Frame()
        {
            PlayerLoop.Frame();
        }

        // Frames for `seconds` of game time (stops early once quit is requested); realTime paces them by the clock.
        public static void Run(float seconds, bool realTime = false)
        {
            double end = Time.now + seconds - 1e-4;
            double start = Time.now;
            Stopwatch clock = Stopwatch.StartNew();
            while (Time.now < end && !QuitRequested)
            {
                Frame();
                if (realTime)
                {
                    double ahead = (Time.now - start) - clock.Elapsed.TotalSeconds;
                    if (ahead > 0)
                    {
                        Thread.Sleep(TimeSpan.FromSeconds(ahead));
                    }
                }
            }
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
        }

        public static void SetMouseButton(int button, bool down)
        {
            Input.SetKey(KeyCode.Mouse0 + button, down);
        }

        public static void SetMousePosition(Vector3 position)
        {
            Input.SetMousePosition(position);
        }

        // Kept until set again (e.g. "Mouse ScrollWheel" back to 0).
        public static void SetAxis(string axis, float value)
        {
            Input.SetAxis(axis, value);
        }

        public static bool QuitRequested
        {
            get { return PlayerLoop.QuitRequested; }
        }

        // Destroys every scene object now (DontDestroyOnLoad too, with OnDisable/OnDestroy), drops posts, destroys
        // and coroutines, time back to 0 (fixedDeltaTime 0.02), input released, quit cleared. Registered scenes and
        // resources stay.
        public static void Reset()
        {
            PlayerLoop.Reset();
        }

        // Every live GameObject of the scene (assets excluded), in creation order.
        public static IEnumerable<GameObject> AllObjects
        {
            get { return PlayerLoop.SceneObjects(); }
        }
    }
}
