// The start: does the host's part that the Unity player does for these scripts. It builds the scenes,
// loads "Title" and runs frames from typed input, a line a frame (see README):
//   KEYS       one frame with these held, separated by ',' (axes as NAME=value); an empty line is idle
//   N KEYS     N frames holding the same
//   show PATH  an object's position, rotation, scale, state, text and material
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public const float FrameTime = 1f / 60;

    public static void Main()
    {
        Scenes.Register();
        Engine.Start("Title");
        Scene scene = SceneManager.GetActiveScene();
        Console.WriteLine("scene: " + scene.name);
        var texts = new Dictionary<TextMesh, string>();
        PrintTexts(texts);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.StartsWith("show "))
            {
                Show(line.Substring(5).Trim());
                continue;
            }
            Match run = Regex.Match(line, @"^(\d+)(\s+(.*))?$");
            int frames = run.Success ? int.Parse(run.Groups[1].Value) : 1;
            if (run.Success) line = run.Groups[3].Value;

            var keys = new List<string>();
            var axes = new Dictionary<string, float>();
            foreach (string part in line.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                string[] axis = part.Split('=');
                if (axis.Length == 2) axes[axis[0].Trim()] = float.Parse(axis[1], CultureInfo.InvariantCulture);
                else keys.Add(part);
            }
            Engine.SetInput(keys, axes);
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame(FrameTime);
                if (SceneManager.GetActiveScene() != scene)
                {
                    scene = SceneManager.GetActiveScene();
                    Console.WriteLine("scene: " + scene.name);
                }
            }
            PrintTexts(texts);
        }
    }

    public static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

    static string Quote(string text) => "\"" + text.Replace("\n", "\\n") + "\"";

    // Every TextMesh whose text changed since the last call
    static void PrintTexts(Dictionary<TextMesh, string> texts)
    {
        foreach (TextMesh t in Engine.Objects().Select(g => g.GetComponent<TextMesh>()).Where(t => t != null))
        {
            if (texts.TryGetValue(t, out string before) ? before != t.text : t.text != "")
                Console.WriteLine(PathOf(t.gameObject) + ": " + Quote(t.text));
            texts[t] = t.text;
        }
    }

    static void Show(string path)
    {
        GameObject g = Engine.Lookup(path);
        if (g == null)
        {
            Console.WriteLine(path + ": not found");
            return;
        }
        Vector3 euler = g.transform.eulerAngles;
        Console.WriteLine(PathOf(g) + ": position " + g.transform.position + FormattableString.Invariant($" rotation ({euler.x:0.0}, {euler.y:0.0}, {euler.z:0.0})")
            + " scale " + g.transform.localScale + (g.activeSelf ? " active" : " inactive"));
        TextMesh text = g.GetComponent<TextMesh>();
        if (text != null) Console.WriteLine("  text " + Quote(text.text) + " color " + text.color);
        Material material = g.GetComponent<Renderer>()?.material ?? g.GetComponent<Projector>()?.material;
        if (material != null)
            Console.WriteLine("  material " + material.name + " color " + material.color + string.Concat(material.floats.Select(f => FormattableString.Invariant($" {f.Key}={f.Value:0.00}"))));
    }
}
