// The host does Unity's part: it starts the program afresh, builds and loads the scene, runs
// frames and carries out typed commands in place of clicks (see README.md for the commands).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using SimpleFileBrowser;
using UIWidgets;
using Calendar = UIWidgets.Calendar;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each Host resets the recorded statics, builds the scene, loads it and runs one frame; after
/// that, Run takes one command per call until Ended is set.
/// </summary>
public class Host
{
    /// <summary>
    /// Set once a quit is requested, after Engine.Quit has run. From then on Run returns "" for any
    /// line, and Program stops reading input.
    /// </summary>
    public bool Ended;

    /// <summary>
    /// Holds the static fields of every type in the assembly, except Host and types that are open
    /// generic or named with a leading '&lt;', mapped to the values the first construction found.
    /// Host is left out so that this dictionary is itself never reset.
    /// </summary>
    static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>Statics start as in a new process, then the scene loads and runs a frame.</summary>
    public Host()
    {
        // The values are recorded only on the first construction, before any scene exists, so they
        // are the values a new process starts with.
        if (initialStatics == null)
        {
            initialStatics = typeof(Host).Assembly.GetTypes()
                .Where(t => t != typeof(Host) && !t.ContainsGenericParameters && !t.Name.StartsWith("<"))
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly)
                .ToDictionary(f => f, f => Copy(f.GetValue(null)));
        }
        // Every construction writes a fresh copy of each recorded value back. A second Host
        // therefore starts, for example, with PetManager.instance as first recorded, and with new
        // collection objects in place of those an earlier run filled.
        foreach (KeyValuePair<FieldInfo, object> field in initialStatics)
            field.Key.SetValue(null, Copy(field.Value));
        Scene.Build();
        Engine.Load();
        Engine.Frame();
    }

    /// <summary>Collections are copied, so that no run changes the first values.</summary>
    static object Copy(object value) => value is System.Collections.ICollection ? Activator.CreateInstance(value.GetType(), value) : value;

    /// <summary>Carries out one command, then runs a frame; returns what the command prints.</summary>
    public string Run(string line)
    {
        // Runs of spaces are dropped, so "  show   Canvas" gives ["show", "Canvas"]. A blank line,
        // or any line after Ended, returns "" without running a frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || Ended) return "";
        string output = "";
        try
        {
            switch (words[0])
            {
                case "show": output = Show(words.Length > 1 ? Find(words[1]) : null); break;
                // Missing words throw an index exception, which the first catch turns into "error:
                // ...".
                case "call": output = Call(Find(words[1]), words[2], words.Skip(3).ToArray()); break;
                // The value is the rest of the original line after the path, so inner spaces
                // survive: "set X/TaskName Read two books" gives "Read two books".
                case "set": Set(Find(words[1]), line.Substring(line.IndexOf(words[1]) + words[1].Length).Trim()); break;
                // The key name is parsed without regard to case and is in Input.keysDown for the
                // frame that follows the command.
                case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(words[1], true)); break;
                case "wait":
                    // If each frame advances Time.time by deltaTime, then from time 10, with "wait
                    // 1" and a deltaTime of 0.25, the loop stops at 10.75. The frame that follows
                    // every command then brings the time to 11.
                    float end = Time.time + float.Parse(words[1], CultureInfo.InvariantCulture);
                    while (Time.time + Time.deltaTime < end && !Application.quitRequested) Engine.Frame();
                    break;
                case "pick":
                    // The file dialog takes all remaining words. A picker takes only the first of
                    // them.
                    if (FileBrowser.IsOpen) output = FileBrowser.Pick(words.Skip(1).ToArray()) ? "" : "no file that the dialog shows";
                    else if (Picker.Opened != null) Picker.Opened.Pick(words[1]);
                    else output = "no dialog is open";
                    break;
                case "cancel":
                    if (FileBrowser.IsOpen) FileBrowser.Cancel();
                    else if (Picker.Opened != null) Picker.Opened.Cancel();
                    else output = "no dialog is open";
                    break;
                // Quit is only requested here. The frame is skipped, and Engine.Quit runs below.
                case "quit": Application.Quit(); break;
                default: output = "unknown command: " + words[0]; break;
            }
        }
        catch (Exception e) when (e is not TargetInvocationException)
        {
            output = "error: " + e.Message;
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
        // A frame follows every command except quit, including a command that failed.
        if (words[0] != "quit") Engine.Frame();
        // This is checked after the frame, so a quit requested by a script during that frame or
        // during a wait also ends the host.
        if (Application.quitRequested)
        {
            Engine.Quit();
            Ended = true;
        }
        return output;
    }

    /// <summary>
    /// A null parent stands for the scene roots: the objects in Engine.objects that have no parent,
    /// in that list's order.
    /// </summary>
    static IEnumerable<Transform> Children(Transform parent) =>
        parent == null ? Engine.objects.Where(g => g.transform.parent == null).Select(g => g.transform) : parent.children;

    /// <summary>The object at a path as show prints it: names, with [i] among siblings of one name.</summary>
    public static GameObject Find(string path)
    {
        Transform current = null;
        foreach (string part in path.Split('/'))
        {
            // For "Row[2]": bracket is 3, the name is "Row", and Substring(4, 1) gives index 2. A
            // part with no trailing ']' or starting with '[' is taken whole as the name, with
            // index 0.
            int bracket = part.LastIndexOf('[');
            string name = bracket > 0 && part.EndsWith("]") ? part.Substring(0, bracket) : part;
            int index = bracket > 0 && part.EndsWith("]") ? int.Parse(part.Substring(bracket + 1, part.Length - bracket - 2)) : 0;
            // When there are fewer siblings of that name than the index needs, the exception names
            // the whole path, and Run prints it as an error.
            current = Children(current).Where(t => t.name == name).ElementAtOrDefault(index)
                ?? throw new ArgumentException("no object at " + path);
        }
        return current.gameObject;
    }

    /// <summary>
    /// This is the inverse of Find. The [i] is added only when more than one sibling shares the
    /// name, and Find reads a bare name as [0].
    /// </summary>
    public static string PathOf(GameObject go)
    {
        Transform t = go.transform;
        List<Transform> same = Children(t.parent).Where(s => s.name == go.name).ToList();
        string part = same.Count > 1 ? $"{go.name}[{same.IndexOf(t)}]" : go.name;
        return t.parent == null ? part : PathOf(t.parent.gameObject) + "/" + part;
    }

    /// <summary>Every active object below root (or in the scene) with what it shows.</summary>
    static string Show(GameObject root)
    {
        StringBuilder text = new StringBuilder();
        IEnumerable<GameObject> objects = root == null ? Children(null).SelectMany(t => t.gameObject.Tree()) : root.Tree();
        // Inactive objects, such as templates, are left out, together with everything under them.
        foreach (GameObject go in objects.Where(g => g.activeInHierarchy))
        {
            List<string> shown = go.components.Select(Describe).Where(d => d != null).ToList();
            text.AppendLine(PathOf(go) + (shown.Count > 0 ? "  " + string.Join("  ", shown) : ""));
        }
        return text.ToString().TrimEnd();
    }

    /// <summary>
    /// Null means the component adds nothing to the line. RectTransform comes before Transform
    /// because it is also a Transform. A Transform is shown only when its position or scale differs
    /// from the default text. A Dropdown whose value is past its options prints empty option text,
    /// e.g. "selected=0 () of 0".
    /// </summary>
    static string Describe(Component c) => c switch
    {
        RectTransform => null,
        Transform t => t.position.ToString() == "(0, 0, 0)" && t.localScale.ToString() == "(1, 1, 1)" ? null : $"position={t.position} scale={t.localScale}",
        Text t => $"text=\"{t.text}\" color={t.color}",
        Image i => $"sprite={i.sprite?.name ?? "none"} color={i.color} size={i.rectTransform.sizeDelta}",
        RawImage r => r.texture == null ? "texture=none" : $"texture={r.texture.width}x{r.texture.height} size={r.rectTransform.sizeDelta}",
        SpriteRenderer s => $"sprite={s.sprite?.name ?? "none"} color={s.color}",
        CanvasGroup g => $"alpha={g.alpha:0.##}",
        Toggle t => t.isOn ? "on" : "off",
        Slider s => $"value={s.value:0.##}",
        Dropdown d => $"selected={d.value} ({(d.value < d.options.Count ? d.options[d.value].text : "")}) of {d.options.Count}",
        InputField f => $"input=\"{f.text}\"",
        Calendar cal => $"date={cal.Date:yyyy-MM-dd}",
        ColorPicker p => $"color={p.Color}",
        AudioSource a => a.isPlaying ? $"playing={a.clip.name} volume={a.volume:0.##}" : $"stopped volume={a.volume:0.##}",
        _ => null,
    };

    /// <summary>The public method of that name on one of the object's scripts, else on one of its
    /// other components or the object itself.</summary>
    static string Call(GameObject go, string methodName, string[] args)
    {
        // MonoBehaviours come first, keeping their component order, then the other components,
        // then the GameObject itself. The first public instance method whose name and parameter
        // count match is used.
        foreach (object target in go.components.OrderBy(c => c is MonoBehaviour ? 0 : 1).Append<object>(go))
        {
            MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null) continue;
            object[] values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            object result = method.Invoke(target, values);
            // A void method gives "", and a null result gives "null".
            return method.ReturnType == typeof(void) ? "" : result?.ToString() ?? "null";
        }
        return $"no public method {methodName} with {args.Length} arguments on {PathOf(go)}";
    }

    static object Convert(string value, Type type)
    {
        // For example, "2024-03-05" becomes a DateTime. Enum names are parsed without regard to
        // case, and "0.5" becomes a float under the invariant culture.
        if (type == typeof(DateTime)) return DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        if (type.IsEnum) return Enum.Parse(type, value, true);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The user changes a control: its change event fires.</summary>
    static void Set(GameObject go, string value)
    {
        // The first control among the object's components is changed. An object with none gives an
        // error.
        Component control = go.components.FirstOrDefault(c => c is Toggle || c is Slider || c is Dropdown || c is InputField || c is Calendar || c is ColorPicker)
            ?? throw new ArgumentException("no control at " + PathOf(go));
        switch (control)
        {
            // Values go through the properties rather than the WithoutNotify setters, so listeners
            // run. bool.Parse accepts "true" in any case.
            case Toggle t: t.isOn = bool.Parse(value); break;
            case Slider s: s.value = float.Parse(value, CultureInfo.InvariantCulture); break;
            case Dropdown d: d.value = int.Parse(value); break;
            case InputField f: f.text = value; break;
            case Calendar cal: cal.Date = (DateTime)Convert(value, typeof(DateTime)); break;
            case ColorPicker p:
                // "#FF8000" gives 0xFF8000. The byte casts keep the low eight bits of each shift,
                // giving r=255, g=128, b=0, with alpha fixed at 255.
                int rgb = int.Parse(value.TrimStart('#'), NumberStyles.HexNumber);
                p.Color = new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
                break;
        }
    }
}
