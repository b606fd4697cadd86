using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the example's scenes through the stand-in engine, as the example host does.
public abstract class Play
{
    public const string A = "joystick 1 button 0", B = "joystick 1 button 1", X = "joystick 1 button 2", Y = "joystick 1 button 3";

    // The preferences that the scenes save go to a folder of the tests', not the player's own (PlayerPrefs)
    static Play()
    {
        // Set before any scene runs, and inherited by the processes RunTheGame starts unless
        // dataFolder overrides it.
        System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "DogVsBoss tests"));
        Scenes.Register();
    }

    /// <summary>
    /// Every test starts from a fresh title scene.
    /// </summary>
    protected Play() => Engine.Start("Title");

    // n frames holding these keys ("NAME=value" for an axis)
    protected static void Frames(int n, params string[] keys)
    {
        Engine.SetInput(keys.Where(k => !k.Contains('=')), keys.Where(k => k.Contains('=')).ToDictionary(k => k.Split('=')[0], k => float.Parse(k.Split('=')[1])));
        for (int i = 0; i < n; i++) Engine.Frame(Program.FrameTime);
    }

    protected static void Press(string key)
    {
        // Held for one frame, then released, so the press is seen once and not carried into the
        // next step.
        Frames(1, key);
        Frames(1);
    }

    // One run of the example host (the start) in a process of its own, typed this input, with its local
    // application data in dataFolder (the tests' own where none is named); what it prints
    protected static string RunTheGame(string input, string dataFolder = null)
    {
        var start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
        if (dataFolder != null) start.Environment["XDG_DATA_HOME"] = dataFolder;
        using Process game = Process.Start(start);
        game.StandardInput.Write(input);
        // Closing the input lets the host see its end.
        game.StandardInput.Close();
        // All output is read before WaitForExit, so a full pipe cannot stall the child.
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        return output;
    }

    protected static T Get<T>(string path) where T : class => Engine.Lookup(path)?.GetComponent<T>();

    protected static int Count(string name) => Engine.Objects().Count(g => g.name == name);

    protected static SceneController Controller => Get<SceneController>("SceneController");

    // From the title: B opens the menu, A moves to the course, X starts it
    protected static void Course(int course)
    {
        Press(B);
        // The menu starts on course 1 (selectStageNum), so course n needs n - 1 moves.
        for (int i = 1; i < course; i++) Press(A);
        Press(X);
        // Two frames for the course to load.
        Frames(2);
    }

    protected static void BattleStage(int stage)
    {
        Press(B);
        Press(B);
        for (int i = 1; i < stage; i++) Press(A);
        Press(X);
        Frames(2);
    }

    protected static GameObject Spawn(GameObject prefab, float x, float z, float yaw = 0) =>
        Object.Instantiate(prefab, new Vector3(x, 0, z), Quaternion.Euler(0, yaw, 0));

    protected static void ClearFruit()
    {
        foreach (GameObject fruit in Engine.Objects().Where(g => g.name == "Fruit(Clone)")) Object.Destroy(fruit);
    }

    protected static Player Dog => Get<Player>("Player");
    protected static Enemy Boss => Get<Enemy>("Enemy");
    /// <summary>
    /// The prefab of the boss's small dog, an owner 2 animal.
    /// </summary>
    protected static GameObject EnemyDog => Boss.animalAgents[0];
}
