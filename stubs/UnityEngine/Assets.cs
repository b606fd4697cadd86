// Stand-in for the Unity engine (not Unity's code): input, time, text, materials, sound and saved
// preferences, as the game's scripts call them. Nothing is drawn and no sound is played.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { A, V, X, Y }

    // The keys and axes held in this frame are set by the host (Engine.SetInput).
    public static class Input
    {
        public static bool GetKey(string name) => Engine.held.Contains(name);
        public static bool GetKeyDown(string name) => Engine.held.Contains(name) && !Engine.heldBefore.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLowerInvariant());
        public static bool GetKeyUp(string name) => !Engine.held.Contains(name) && Engine.heldBefore.Contains(name);
        public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out float value) ? value : 0;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0;
        public void SetFloat(string name, float value) => floats[name] = value;

        internal Material Copy()
        {
            Material copy = new Material { name = name, color = color };
            foreach (var pair in floats) copy.floats[pair.Key] = pair.Value;
            return copy;
        }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Projector : Component
    {
        public Material material;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
    }

    // Kept in memory; Save writes them to a file in the user's local application data folder, which the
    // first call of the next run reads back.
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "DogVsBoss", "PlayerPrefs.txt");
        static Dictionary<string, float> values;

        static Dictionary<string, float> Values => values ??= Load();

        static Dictionary<string, float> Load()
        {
            var loaded = new Dictionary<string, float>();
            if (File.Exists(FilePath))
                foreach (string[] pair in File.ReadAllLines(FilePath).Select(line => line.Split('\t')))
                    loaded[pair[0]] = float.Parse(pair[1], CultureInfo.InvariantCulture);
            return loaded;
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static float GetFloat(string key) => Values.TryGetValue(key, out float value) ? value : 0;
        public static void SetFloat(string key, float value) => Values[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, Values.Select(pair => pair.Key + "\t" + pair.Value.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
