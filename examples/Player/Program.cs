// The start: what the Unity player does for the game's scripts, and no more. It registers the scenes and the
// components that the game's scene and prefabs carry, runs the frame loop, and takes the player's input as typed lines.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    const string Help = "commands: click PATH [Component.method [args...]] | hold PATH SECONDS [SHOWPATH] | type PATH TEXT | wait SECONDS | show PATH | quit";

    public static int Main(string[] args)
    {
        Scenes.Register();
        Engine.LoadSceneNow("loading");
        Engine.Step(2f);
        Console.WriteLine(Help);
        string line;
        while (!Application.quitting && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (!Run(line)) break;
        }
        return 0;
    }

    /// <summary>One typed line; false to quit.</summary>
    public static bool Run(string line)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string cmd = parts[0];
        try
        {
            switch (cmd)
            {
                case "quit":
                    return false;
                case "wait":
                    Engine.Step(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
                    return true;
                case "show":
                    Console.Write(Texts(parts[1]));
                    return true;
                case "type":
                    Held<InputField>(Find(parts[1]), parts[1]).text = parts.Length > 2 ? parts[2] : "";
                    break;
                case "hold":
                    string[] held = parts[2].Split(' ');
                    Hold(parts[1], float.Parse(held[0], System.Globalization.CultureInfo.InvariantCulture), held.Length > 1 ? held[1] : null);
                    break;
                case "click":
                    Click(parts[1], parts.Length > 2 ? parts[2] : null);
                    break;
                default:
                    Console.WriteLine(Help);
                    return true;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("cannot " + cmd + ": " + (e is TargetInvocationException ? e.InnerException : e).Message);
        }
        Engine.Step(0.2f);
        return true;
    }

    /// <summary>The object at a scene path such as Window/dialog/getMsg; NAME#N is the N-th of the siblings so named (nothing is made).</summary>
    static GameObject Find(string path)
    {
        Transform t = null;
        foreach (string part in path.Split('/'))
        {
            int hash = part.LastIndexOf('#'), n;
            string name = part;
            if (hash > 0 && int.TryParse(part.Substring(hash + 1), out n)) name = part.Substring(0, hash);
            else n = 1;
            System.Collections.Generic.IEnumerable<Transform> under = t == null ? Engine.Roots.Select(r => r.transform) : t.Cast<Transform>();
            t = under.Where(c => c.gameObject.name == name && c.gameObject != null).Skip(n - 1).FirstOrDefault();
            if (t == null) throw new ArgumentException("no object " + path);
        }
        return t.gameObject;
    }

    /// <summary>The component of that type that the object holds (nothing is added).</summary>
    static Component Held(GameObject go, string path, Type type)
    {
        Component c = go.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
        if (c == null) throw new ArgumentException("no " + type.Name + " at " + path);
        return c;
    }
    static T Held<T>(GameObject go, string path) where T : Component { return (T)Held(go, path, typeof(T)); }

    /// <summary>An object that the player can press: there and shown.</summary>
    static GameObject Shown(string path)
    {
        GameObject go = Find(path);
        if (!go.activeInHierarchy) throw new ArgumentException(path + " not shown");
        return go;
    }

    static void Click(string path, string call)
    {
        GameObject go = Shown(path);
        if (call == null)
        {
            Held<Button>(go, path).onClick.Invoke();
            return;
        }
        string[] words = call.Split(new[] { ' ' }, 2);
        int dot = words[0].LastIndexOf('.');
        string typeName = words[0].Substring(0, dot), method = words[0].Substring(dot + 1);
        Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
        Component c = Held(go, path, type);
        string[] args = words.Length > 1 ? words[1].Split(' ') : new string[0];
        MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public).First(x => x.Name == method && x.GetParameters().Length == args.Length);
        object[] values = m.GetParameters().Select((p, i) => Arg(args[i], p.ParameterType)).ToArray();
        m.Invoke(c, values);
    }

    /// <summary>A press held for a span of time: pointer down on what the object holds, the game runs, what is shown under SHOWPATH is printed, pointer up.</summary>
    static void Hold(string path, float seconds, string show)
    {
        GameObject go = Shown(path);
        UnityEngine.EventSystems.PointerEventData press = new UnityEngine.EventSystems.PointerEventData(null) { pointerPress = go };
        foreach (UnityEngine.EventSystems.IPointerDownHandler h in go.GetComponents<UnityEngine.EventSystems.IPointerDownHandler>()) h.OnPointerDown(press);
        Engine.Step(seconds);
        if (show != null) Console.Write(Texts(show));
        foreach (UnityEngine.EventSystems.IPointerUpHandler h in go.GetComponents<UnityEngine.EventSystems.IPointerUpHandler>()) h.OnPointerUp(press);
    }

    /// <summary>An argument as a Button's onClick holds it: a scene object or component by its path, or a value.</summary>
    static object Arg(string arg, Type type)
    {
        if (type == typeof(GameObject)) return Find(arg);
        if (typeof(Component).IsAssignableFrom(type)) return Held(Find(arg), arg, type);
        return Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>The texts that the player sees under a path: each active Text with its path, one a line.</summary>
    public static string Texts(string path)
    {
        Transform start;
        try { start = Find(path).transform; }
        catch (ArgumentException) { return path + ": not shown\n"; }
        if (!start.gameObject.activeInHierarchy) return path + ": not shown\n";
        return Texts(start, start.name);
    }

    static string Texts(Transform t, string path)
    {
        string shown = "";
        foreach (Text text in t.GetComponents<Text>()) if (text.text.Length > 0) shown += path + ": " + text.text + "\n";
        foreach (Transform c in t) if (c.gameObject.activeSelf) shown += Texts(c, path + "/" + c.name);
        return shown;
    }
}
