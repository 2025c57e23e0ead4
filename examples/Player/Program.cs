// The start: what the Unity player does for the game's scripts, and no more. It registers the scenes and the
// components that the game's scene and prefabs carry, runs the frame loop, and takes the player's input as typed lines.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    const string Help = "commands: click PATH [Component.method [args...]] | type PATH TEXT | wait SECONDS | show PATH | quit";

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
                    Find(parts[1]).GetComponent<InputField>().text = parts.Length > 2 ? parts[2] : "";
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

    /// <summary>The object at a scene path such as Window/dialog/getMsg (a scene object that is not there yet is a placeholder).</summary>
    static GameObject Find(string path)
    {
        string[] parts = path.Split(new[] { '/' }, 2);
        GameObject root = Engine.Roots.FirstOrDefault(r => r.name == parts[0]);
        if (root == null) throw new ArgumentException("no object " + path);
        Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
        if (t == null) throw new ArgumentException("no object " + path);
        return t.gameObject;
    }

    static void Click(string path, string call)
    {
        GameObject go = Find(path);
        if (call == null)
        {
            go.GetComponent<Button>().onClick.Invoke();
            return;
        }
        string[] words = call.Split(new[] { ' ' }, 2);
        int dot = words[0].LastIndexOf('.');
        string typeName = words[0].Substring(0, dot), method = words[0].Substring(dot + 1);
        Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
        Component c = go.GetComponent(type);
        string[] args = words.Length > 1 ? words[1].Split(' ') : new string[0];
        MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public).First(x => x.Name == method && x.GetParameters().Length == args.Length);
        object[] values = m.GetParameters().Select((p, i) => Arg(args[i], p.ParameterType)).ToArray();
        m.Invoke(c, values);
    }

    /// <summary>An argument as a Button's onClick holds it: a scene object or component by its path, or a value.</summary>
    static object Arg(string arg, Type type)
    {
        if (type == typeof(GameObject)) return Find(arg);
        if (typeof(Component).IsAssignableFrom(type)) return Find(arg).GetComponent(type);
        return Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>The texts that the player sees under a path: each active Text with its path, one a line.</summary>
    public static string Texts(string path)
    {
        string[] parts = path.Split(new[] { '/' }, 2);
        GameObject root = Engine.Roots.FirstOrDefault(r => r.name == parts[0]);
        Transform start = root == null ? null : parts.Length == 1 ? root.transform : Engine.FindExisting(root.transform, parts[1]);
        if (start == null || !start.gameObject.activeInHierarchy) return path + ": not shown\n";
        string shown = "";
        foreach (Text t in start.GetComponentsInChildren<Text>())
        {
            if (t.text.Length == 0) continue;
            string p = t.name;
            for (Transform x = t.transform.parent; x != null && x != start.parent; x = x.parent) p = x.name + "/" + p;
            shown += p + ": " + t.text + "\n";
        }
        return shown;
    }
}
