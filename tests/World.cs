using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh world (engine, PlayerPrefs in a temp file, the game's statics), the
/// example's scenes, and the host's typed commands. Console output is kept in Log.
/// </summary>
public abstract class World : IDisposable
{
    static bool registered;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter stdout = Console.Out;
    readonly string prefs = Path.GetTempFileName();

    protected World()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Console.SetOut(log);
        Engine.Reset();
        PlayerPrefs.FilePath = prefs;
        PlayerPrefs.DeleteAll();
        GameData.Coin = GameData.Score = GameData.Rocket = GameData.PlayMode = GameData.BulletType = 0;
        GameData.TimePlay = 0;
        GameData.OnScoreChanged = null;
        SKGameManager.stateGame = SKEnumDefineGame.StateGame.Play;
        SKPlayerController.isDie = false;
        NewApp();
        // The store keeps the controller of the first UnityIap across scenes; each test starts unbought.
        foreach (var f in typeof(UnityIap).GetFields(BindingFlags.NonPublic | BindingFlags.Static)) f.SetValue(null, null);
        if (!registered) { Scenes.RegisterAll(); registered = true; }
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        File.Delete(prefs);
    }

    // GameData caches the ship flags in a static, as a running app would: a restart drops it.
    protected static void NewApp() => typeof(GameData).GetField("_infors", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

    /// <summary>What the game and the host printed so far.</summary>
    protected string Log => log.ToString();

    protected void Load(string scene)
    {
        SceneManager.LoadNow(scene);
        Engine.Frame();
    }

    /// <summary>Typed host commands, one a line, as the README lists them.</summary>
    protected void Do(params string[] lines)
    {
        foreach (var l in lines) Program.Run(l);
    }

    protected static void Wait(float seconds) => Engine.Run(seconds);

    /// <summary>Runs frames until the condition holds, at most the given seconds; true when it held.</summary>
    protected static bool WaitFor(Func<bool> done, float seconds)
    {
        for (int i = (int)(seconds * 60); i > 0; i--)
        {
            if (done()) return true;
            Engine.Frame();
        }
        return done();
    }

    /// <summary>
    /// Plays with the mouse held: every quarter second the ship is steered under the nearest enemy, and
    /// after a death the continue popup revives it, until done holds or the seconds run out; true when it held.
    /// </summary>
    protected bool Hunt(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds; t += 0.25f)
        {
            if (done()) return true;
            if (Obj("ButtonContinue") != null) Do("click ButtonContinue", "up", "down 0 -3");
            var ship = SKPlayerController.Instance.transform.position;
            var enemy = SKLoadMap.Instance.GetListEnemy().OrderBy(e => Mathf.Abs(e.transform.position.x - ship.x)).FirstOrDefault();
            if (enemy != null) Do(FormattableString.Invariant($"move {enemy.transform.position.x} -3"));
            Wait(0.25f);
        }
        return done();
    }

    protected static GameObject Obj(string name) => Object.FindObjectsOfType<GameObject>().FirstOrDefault(o => o.name == name);

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    protected static string Txt(string name) => Obj(name).GetComponent<UnityEngine.UI.Text>().text;

    protected static SKEnumDefineGame.StateGame State => SKGameManager.stateGame;
}
