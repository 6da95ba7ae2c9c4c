// Plays the host's part that Unity would: starts on the title scene, runs frames, takes a player's
// clicks as typed commands (one a line from standard input) and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Static host driver whose Run method is called once per command line, both by Main and directly
/// with any TextWriter, so shown output can be captured apart from standard error.
/// </summary>
public static class Program
{
    /// <summary>
    /// Every simulated frame lasts exactly this long, 30 frames per simulated second, whatever the
    /// real time taken.
    /// </summary>
    public const float Frame = 1f / 30f;

    public static void Main(string[] args)
    {
        // Only the exact form "--prefs path" changes the file; any other arguments fall back to
        // playerprefs.txt in the working directory.
        string prefs = args.Length == 2 && args[0] == "--prefs" ? args[1] : "playerprefs.txt";
        Start(prefs);
        // Commands run until standard input ends (ReadLine gives null); PlayerPrefs are written
        // back only after that, so a run that stops early saves nothing.
        for (string line; (line = Console.ReadLine()) != null;) Run(line, Console.Out);
        Host.SavePrefs(prefs);
    }

    /// <summary>Reads the saved PlayerPrefs (none when file is null) and opens the title scene.</summary>
    public static void Start(string prefs)
    {
        Host.LoadPrefs(prefs);
        // Register must precede LoadScene, which looks up builder 0 and throws without it.
        Scenes.Register();
        Host.LoadScene(0);
        // LoadScene itself sends only Awake and OnEnable; this one frame lets the title objects'
        // Start and first Update run before any command.
        Host.Step(Frame);
    }

    public static void Wait(float seconds)
    {
        // The frame count is rounded: wait 1 gives 30 frames, while wait 0.01 gives 0.3, which
        // rounds to 0, so no frame runs.
        for (int i = 0; i < Math.Round(seconds / Frame); i++) Host.Step(Frame);
    }

    /// <summary>
    /// Runs one command: Object.Method [args], wait S, drop Item Container, key K or show.
    /// </summary>
    public static void Run(string line, TextWriter output)
    {
        // Runs of spaces are dropped, so no argument can contain a space.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // A blank line does nothing; a command missing its second word throws an index
            // exception and is reported by the general catch below.
            if (words.Length == 0) return;
            else if (words[0] == "wait") Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
            else if (words[0] == "key") Host.Press(Enum.Parse<KeyCode>(words[1]));
            else if (words[0] == "drop") Find(words[1]).GetComponent<UIDragDropItem>().OnDragDropRelease(Find(words[2]));
            else if (words[0] == "show") Show(output);
            else Click(words);
        }
        catch (TargetInvocationException e)
        {
            // Only an exception thrown inside the game's method reached through method.Invoke in
            // Click lands here: it is counted like a failing frame callback and printed to
            // standard error, not to output. Failures in frame callbacks during wait are already
            // caught by Host and never reach Run, and drop calls its method directly, so its
            // exceptions go to the next catch.
            Host.Exceptions++;
            Console.Error.WriteLine(e.InnerException);
        }
        catch (Exception e)
        {
            // Parse errors, unknown objects or methods and argument conversions end up here as one
            // line on output, leaving the game state as it was before the command.
            output.WriteLine("error: " + e.Message);
        }
    }

    // Runs the public method of a component on the named object, as an NGUI button's onClick.
    static void Click(string[] words)
    {
        // The last dot splits object from method, so "A.B.Close" finds object "A.B" and method
        // "Close".
        int dot = words[0].LastIndexOf('.');
        if (dot < 0) throw new ArgumentException("unknown command " + words[0]);
        GameObject target = Find(words[0].Substring(0, dot));
        string name = words[0].Substring(dot + 1);
        foreach (MonoBehaviour component in target.GetComponents<MonoBehaviour>())
            foreach (MethodInfo method in component.GetType().GetMethods().Where(m => m.Name == name && !m.IsGenericMethod))
            {
                ParameterInfo[] parameters = method.GetParameters();
                // Skips an overload that gets more words than it has parameters or that leaves a
                // required parameter unfilled. For "Shop.Buy 5" against Buy(int price, bool free =
                // false): one word, two parameters, the second optional, so it is called as Buy(5,
                // false).
                if (words.Length - 1 > parameters.Length || parameters.Skip(words.Length - 1).Any(p => !p.IsOptional)) continue;
                // The first component and first fitting public overload in reflection order win;
                // later matches are never tried.
                method.Invoke(component, parameters.Select((p, i) => i + 1 < words.Length ? Argument(words[i + 1], p.ParameterType) : p.DefaultValue).ToArray());
                return;
            }
        throw new ArgumentException("no method " + name + " with " + (words.Length - 1) + " arguments on " + target.name);
    }

    /// <summary>
    /// Tried in order: string, enum name, bool, other primitives in invariant culture, a named
    /// placeholder asset of a fitting type, then an object by name, given as the GameObject itself
    /// or its first component of the wanted type.
    /// </summary>
    static object Argument(string word, Type type)
    {
        if (type == typeof(string)) return word;
        if (type.IsEnum) return Enum.Parse(type, word);
        if (type == typeof(bool)) return bool.Parse(word);
        if (type.IsPrimitive) return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
        if (Scenes.Assets.TryGetValue(word, out UnityEngine.Object asset) && type.IsInstanceOfType(asset)) return asset;
        GameObject go = Find(word);
        return type == typeof(GameObject) ? go : go.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType)
            ?? throw new ArgumentException(word + " has no " + type.Name);
    }

    /// <summary>
    /// Depth first, each object before its children.
    /// </summary>
    static IEnumerable<GameObject> All(GameObject go) =>
        new[] { go }.Concat(Enumerable.Range(0, go.transform.childCount).SelectMany(i => All(go.transform.GetChild(i).gameObject)));

    /// <summary>
    /// Inactive objects are searched too; with duplicate names the first in that depth-first order
    /// wins.
    /// </summary>
    public static GameObject Find(string name) =>
        SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(All).FirstOrDefault(go => go.name == name)
            ?? throw new ArgumentException("unknown object " + name);

    static void Show(TextWriter output)
    {
        // Collects the one-shot clip names of all sources in this call; as each source's list is
        // cleared below, each sound is reported once, by the first show after it was played.
        var heard = new List<string>();
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) Show(root, "", output, heard);
        output.WriteLine("heard: " + (heard.Count == 0 ? "nothing" : string.Join(", ", heard)));
    }

    static void Show(GameObject go, string indent, TextWriter output, List<string> heard)
    {
        // An inactive object hides its whole subtree.
        if (!go.activeInHierarchy) return;
        var seen = new List<string>();
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is UILabel label) seen.Add("\"" + label.text + "\"");
            if (c is UI2DSprite sprite) seen.Add("sprite " + sprite.sprite2D?.name + " fill " + sprite.fillAmount.ToString("0.00"));
            if (c is UIButton button) seen.Add("button " + button.normalSprite2D?.name);
            if (c is TweenAlpha alpha) seen.Add("alpha " + alpha.value.ToString("0.00"));
            if (c is TweenScale scale) seen.Add("scale " + scale.value);
            if (c is TweenColor color) seen.Add("color " + color.value);
            if (c is ParticleSystem particles) seen.Add(particles.isPlaying ? "particles playing" : "particles stopped");
            if (c is SkinnedMeshRenderer mesh)
                seen.Add("blend shapes " + string.Join(" ", Enumerable.Range(0, 3).Select(i => mesh.GetBlendShapeWeight(i).ToString("0"))));
            if (c is Animator animator)
                seen.Add("animation " + animator.state + " State " + animator.GetInteger("State") + " Action " + animator.GetBool("Action")
                    + " at " + go.transform.position + " facing " + (2 * Math.Atan2(go.transform.rotation.y, go.transform.rotation.w) * 180 / Math.PI).ToString("0"));
            if (c is AudioSource source)
            {
                seen.Add("audio " + (source.clip?.name ?? "none") + (source.mute ? " muted" : source.isPlaying ? " playing" : " stopped"));
                // Clips played on a muted source are dropped, yet the next line still clears them.
                if (!source.mute) heard.AddRange(source.oneShots.Select(clip => clip.name));
                source.oneShots.Clear();
            }
        }
        output.WriteLine(indent + go.name + (seen.Count > 0 ? ": " + string.Join(", ", seen) : ""));
        for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, indent + "  ", output, heard);
    }
}
