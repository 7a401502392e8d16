// Stand-in for the engine's player and the phone's touch screen: sets up the application, the
// build list of scenes, loads scene 0 and runs the frame loop; typed commands press buttons
// (call, or touch one the screen shows), type into fields or pick a dropdown's option (type),
// scratch the open scratch card (scratch), let time pass (wait), read the screen and what the phone
// was handed (show), send the game to the background and back (pause, resume), and place a script
// in the scene (add).
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using StackTrace = System.Diagnostics.StackTrace;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameHost
{
    public const float FrameTime = 1f / 60f;
    readonly TextWriter output;
    readonly List<string> toasts = new List<string>();
    readonly Stopwatch clock = new Stopwatch();
    // How many of the links opened and intents started `show` has listed already.
    int urlsShown, intentsShown;
    public bool Quit { get; private set; }

    public GameHost(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>Starts the game at build index 0, with its data under LUDO_DATA (a folder of the user's by default).</summary>
    public void Start(string dataPath = null)
    {
        Engine.Init();
        Engine.OnLog -= OnLog;
        Engine.OnLog += OnLog;
        Application.persistentDataPath = dataPath ?? Environment.GetEnvironmentVariable("LUDO_DATA")
            ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ludo");
        Application.version = Environment.GetEnvironmentVariable("LUDO_APP_VERSION") ?? "1.0";
        PlayerPrefs.Reload();
        Scenes.Register();
        SceneManager.Load(0);
        (urlsShown, intentsShown) = (Application.openedUrls.Count, AndroidJavaObject.Started.Count);
        clock.Restart();
    }

    void OnLog(string line)
    {
        if (new StackTrace().GetFrames().Any(f => f.GetMethod()?.DeclaringType?.Name == "Toast")) toasts.Add(line);
        if (Environment.GetEnvironmentVariable("LUDO_LOG") == "1") output.WriteLine("log: " + line);
    }

    /// <summary>Runs frames at real-time pace for the given seconds of real time.</summary>
    public void RunFrames(float seconds)
    {
        var until = clock.Elapsed.TotalSeconds + seconds;
        do
        {
            var before = clock.Elapsed.TotalSeconds;
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(FrameTime));
            Engine.Frame((float)(clock.Elapsed.TotalSeconds - before));
        } while (clock.Elapsed.TotalSeconds < until && !Quit);
        if (Application.quitRequested) Quit = true;
    }

    /// <summary>Runs one typed command; what it prints goes to the output. Touches reach the game on its thread, as in a frame.</summary>
    public void Execute(string line) => Engine.Run(() => ExecuteLine(line));

    void ExecuteLine(string line)
    {
        var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return;
        try
        {
            switch (parts[0])
            {
                case "call": Call(parts[1], parts.Length > 2 ? parts[2] : null); break;
                case "touch": Touch(parts[1], parts.Length > 2 ? int.Parse(parts[2]) : 1); break;
                case "scratch": Scratch(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                case "type": Type(parts[1], parts.Length > 2 ? parts[2] : ""); break;
                case "wait": RunFrames(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                case "show": output.Write(Show()); break;
                case "scene": output.WriteLine(SceneManager.GetActiveScene().name); break;
                case "pause": Engine.Broadcast("OnApplicationPause", true); Engine.Broadcast("OnApplicationFocus", false); break;
                case "resume": Engine.Broadcast("OnApplicationPause", false); Engine.Broadcast("OnApplicationFocus", true); break;
                case "add": Engine.Place(ScriptType(parts[1])); break;
                case "quit": Quit = true; break;
                default: output.WriteLine("unknown command: " + parts[0]); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException || e is FormatException || e is InvalidOperationException)
        {
            output.WriteLine("error: " + e.Message);
        }
    }

    static System.Type ScriptType(string name) =>
        typeof(LoginScript).Assembly.GetType(name) ?? typeof(Engine).Assembly.GetTypes().FirstOrDefault(t => t.Name == name)
        ?? throw new ArgumentException("no script " + name);

    /// <summary>The live instance of a script: an active one first, as only those can be touched.</summary>
    static Component Find(string script)
    {
        var type = ScriptType(script);
        var all = UnityEngine.Object.FindObjectsOfType<Component>().Where(type.IsInstanceOfType).ToList();
        return all.FirstOrDefault() ?? Engine.FindObjectsOfType(type, true).Cast<Component>().FirstOrDefault()
            ?? throw new InvalidOperationException("no " + script + " in scene " + SceneManager.GetActiveScene().name);
    }

    /// <summary>What a button's onClick does: calls Script.Method, with one argument where it takes one.</summary>
    void Call(string target, string arg)
    {
        var (script, member) = Split(target);
        var component = Find(script);
        var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(m => m.Name == member && m.GetParameters().Length == (arg == null ? 0 : 1)).FirstOrDefault()
            ?? throw new ArgumentException("no method " + target + (arg == null ? "()" : "(arg)"));
        object[] args = null;
        if (arg != null)
        {
            var pt = method.GetParameters()[0].ParameterType;
            args = new[] { pt.IsEnum ? Enum.Parse(pt, arg) : Convert.ChangeType(arg, pt, System.Globalization.CultureInfo.InvariantCulture) };
        }
        UnityEngine.EventSystems.EventSystem.Select(component.gameObject);
        try
        {
            var result = method.Invoke(method.IsStatic ? null : component, args);
            if (result is System.Collections.IEnumerator routine && component is MonoBehaviour mb) mb.StartCoroutine(routine);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
        RunFrames(FrameTime);
    }

    /// <summary>
    /// A finger on a button the screen shows, by its path in `show` (the nth of those sharing it, from
    /// 1): its onClick, unless the button is disabled.
    /// </summary>
    void Touch(string path, int nth)
    {
        var button = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => PathOf(b.transform) == path).ElementAtOrDefault(nth - 1)
            ?? throw new ArgumentException("no button " + path + " on the screen");
        UnityEngine.EventSystems.EventSystem.Select(button.gameObject);
        try
        {
            if (button.interactable) button.onClick.Invoke();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        RunFrames(FrameTime);
    }

    /// <summary>A finger drawn over the open scratch card: that part of its cover (0 to 1) is scratched off.</summary>
    void Scratch(float part)
    {
        var card = UnityEngine.Object.FindObjectsOfType<ScratchCardAsset.ScratchCardManager>().FirstOrDefault()
            ?? throw new InvalidOperationException("no scratch card on the screen");
        card.scratched = part;
        RunFrames(FrameTime);
    }

    /// <summary>Typing into an InputField: the text changes, then editing ends. On a Dropdown: picking the option with that text.</summary>
    void Type(string target, string text)
    {
        var (script, member) = Split(target);
        var component = Find(script);
        var field = component.GetType().GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?? throw new ArgumentException("no field " + target);
        switch (field.GetValue(component))
        {
            case InputField input:
                input.text = text;
                input.onEndEdit.Invoke(input.text);
                break;
            case Dropdown dropdown:
                int index = dropdown.options.FindIndex(o => o.text == text);
                if (index < 0) throw new ArgumentException("no option " + text + " in " + target);
                dropdown.value = index;
                break;
            default:
                throw new ArgumentException(target + " is not an input field");
        }
        RunFrames(FrameTime);
    }

    static (string, string) Split(string target)
    {
        int dot = target.LastIndexOf('.');
        if (dot < 0) throw new ArgumentException("use Script.member");
        return (target.Substring(0, dot), target.Substring(dot + 1));
    }

    /// <summary>
    /// The screen as text: each active Text, InputField and Button, then the toasts, the links opened
    /// and the intents started (what the phone was handed) since the last look.
    /// </summary>
    public string Show()
    {
        var lines = new List<string> { "[" + SceneManager.GetActiveScene().name + "]" };
        foreach (var c in UnityEngine.Object.FindObjectsOfType<Component>())
        {
            var path = PathOf(c.transform);
            switch (c)
            {
                case InputField input: lines.Add(path + " [InputField] " + input.text); break;
                case Button button: lines.Add(path + " [Button]" + (button.interactable ? "" : " (disabled)")); break;
                case Text text when !string.IsNullOrEmpty(text.text) && !(c.transform.parent?.GetComponent<InputField>() != null): lines.Add(path + " " + text.text.Replace("\n", " / ")); break;
            }
        }
        lines.AddRange(toasts.Select(t => "Toast: " + t));
        toasts.Clear();
        lines.AddRange(Application.openedUrls.Skip(urlsShown).Select(url => "Opened: " + url));
        lines.AddRange(AndroidJavaObject.Started.Skip(intentsShown).Select(intent => "Started: " + System.Text.RegularExpressions.Regex.Replace(intent.ToString(), "\r\n?|\n", " / ")));
        (urlsShown, intentsShown) = (Application.openedUrls.Count, AndroidJavaObject.Started.Count);
        return string.Join(Environment.NewLine, lines) + Environment.NewLine;
    }

    static string PathOf(Transform t) => t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
}
