using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each test starts from a reset engine, a fresh data folder and the game's statics as a new process has
/// them, with the build list and prefabs the example registers.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly List<KeyValuePair<FieldInfo, object>> s_statics = Snapshot();
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

    protected GameTest() { Engine.EchoLog = false; Restart(); }

    static List<KeyValuePair<FieldInfo, object>> Snapshot()
    {
        return typeof(LevelController).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .Select(f => new KeyValuePair<FieldInfo, object>(f, Fresh(f.GetValue(null)))).ToList();
    }

    static object Fresh(object v)
    {
        if (v is System.Collections.IList || v is System.Collections.IDictionary)
            return v.GetType().IsArray ? ((Array)v).Clone() : Activator.CreateInstance(v.GetType(), v);
        return v;
    }

    /// <summary>As the app starting again: engine and statics reset, the same saved profile.</summary>
    protected void Restart()
    {
        foreach (var p in s_statics) p.Key.SetValue(null, Fresh(p.Value));
        Game.Setup(DataPath);
    }

    /// <summary>Boots index 0 and runs until the world screen is up.</summary>
    protected void BootToWorld(int frames = 10)
    {
        Engine.Boot(0);
        Engine.Frame(frames);
    }

    /// <summary>Loads a scene by name as the game would, and runs frames.</summary>
    protected void Load(string scene, int frames = 60)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Engine.Frame(frames);
    }

    protected static GameObject Find(string name) { return GameObject.Find(name); }
    protected static string TextOf(string name) { return Find(name).GetComponent<UnityEngine.UI.Text>().text; }

    protected static void Tap(bool right, int holdFrames = 1)
    {
        int finger = right ? 2 : 1;
        Engine.Press(finger, new Vector2(right ? Screen.width * 0.9f : Screen.width * 0.1f, Screen.height * 0.1f));
        Engine.Frame(holdFrames);
        Engine.Release(finger);
        Engine.Frame();
    }

    public void Dispose()
    {
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
