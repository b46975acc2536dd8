using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the jobs through the example's scene, as the typed commands do.</summary>
static class Game
{
    /// <summary>Starts the scene with saved prefs ("key=value" words) in the given culture.</summary>
    public static void Start(string prefs = "", string culture = "en-US")
    {
        CultureInfo.CurrentCulture = new CultureInfo(culture);
        Engine.PrefsFile = Path.GetTempFileName();
        File.WriteAllText(Engine.PrefsFile, prefs.Replace(' ', '\n'));
        Host.Start();
    }

    public static string Run(params string[] commands) => string.Concat(commands.Select(Host.Run));

    /// <summary>Play, a press and a release, and the push half a second later.</summary>
    public static void Launch() => Run("click Play", "down 540 900", "up", "wait 0.6");

    public static UIManager UI => Object.FindObjectOfType<UIManager>();
    public static Player Climber => Object.FindObjectOfType<Player>();
    public static LevelManager Level => LevelManager.Instance;
    public static AudioManager Audio => AudioManager.Instance;

    public static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    public static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);

    /// <summary>A clone of the scene's prefab by name, where the player will be at the next step, moved by dx.</summary>
    public static GameObject Meet(string prefab, float dx = 0)
    {
        Vector3 next = Climber.transform.position + (Vector3)(Climber.Rb.velocity * Engine.FrameTime);
        return Place(prefab, next + new Vector3(dx, 0, 0));
    }

    public static GameObject Place(string prefab, Vector3 position)
    {
        GameObject original = new[] { "coin", "platform", "platformDestroyable" }.Select(f => Get<GameObject>(Level, f))
            .Concat(Get<GameObject[]>(Level, "objectsPrefabs")).Concat(Get<GameObject[]>(Level, "obstacles"))
            .Concat(Level.powerUps.PowerUpsPrefabs).Concat(Level.powerUps.DebuffPrefabs).First(p => p.name == prefab);
        return Object.Instantiate(original, position, Quaternion.identity);
    }

    public static void Still() => Climber.Rb.velocity = new Vector2(0, 0);

    /// <summary>A text under the canvas by object name, shown or not.</summary>
    public static string Text(string name) => Find(UI.transform, name).GetComponent<TMP_Text>().text;

    public static GameObject Screen(string name) => Find(UI.transform, name).gameObject;

    static Transform Find(Transform t, string name)
    {
        if (t.name == name) return t;
        return Enumerable.Range(0, t.childCount).Select(i => Find(t.GetChild(i), name)).FirstOrDefault(f => f != null);
    }
}
