// Stand-in for the Unity engine (not Unity's code): one scene is loaded at a time, built by the host
// from the builder that it registered under the scene's name (Engine.RegisterScene).
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object other) => other is Scene s && this == s;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => Engine.activeScene;
        public static Scene GetSceneAt(int index) => Engine.activeScene;
        public static Scene GetSceneByName(string name) => Engine.activeScene.name == name ? Engine.activeScene : default;
        public static void MoveGameObjectToScene(GameObject go, Scene scene) => Engine.Unkeep(go);
    }
}
