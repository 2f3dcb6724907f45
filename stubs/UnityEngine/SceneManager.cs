// Stand-in for the Unity engine (scene loading): written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // Scenes are builders registered by the host; a builder creates the scene's objects in code.
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string active = "";

        public static void Register(string name, Action build) => builders[name] = build;
        public static Scene GetActiveScene() => new Scene { name = active };

        /// <summary>Loads at the end of the current frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (builders.ContainsKey(sceneName)) Engine.pendingScene = sceneName;
            else Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
        }

        /// <summary>Host: loads at once (the first scene, or between frames).</summary>
        public static void LoadNow(string sceneName)
        {
            if (builders.ContainsKey(sceneName)) Load(sceneName);
            else Debug.LogError($"Scene '{sceneName}' is not registered.");
        }

        // Destroys every root not kept by DontDestroyOnLoad, then builds; Awake/OnEnable of what the
        // builder adds run after it returns, in the order added.
        internal static void Load(string name)
        {
            Engine.UnloadScene();
            active = name;
            Engine.building = true;
            try { Engine.Guard(builders[name]); }
            finally { Engine.building = false; }
            Engine.RunPending();
        }
    }
}
