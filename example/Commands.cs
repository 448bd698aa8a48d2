using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's typed commands (see README): each line does one thing in the scene, then one frame runs.
/// </summary>
public class Commands
{
    public const float Frame = 0.05f;
    public readonly List<GameObject> Roots = new List<GameObject>();
    public TextWriter Out = Console.Out;

    /// <summary>
    /// Runs one command line; returns false for quit.
    /// </summary>
    public bool Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1] : null;
        string rest = words.Length > 2 ? words[2] : null;
        try
        {
            switch (words[0])
            {
                case "quit": return false;
                case "open": Require(arg).SetActive(true); break;
                case "close": Require(arg).SetActive(false); break;
                case "click": Click(arg, rest); break;
                case "press": Press(arg); break;
                case "set": Set(arg, rest); break;
                case "wait": Wait(float.Parse(arg)); break;
                case "show": Show(Require(arg), 0); break;
                default: Out.WriteLine("Unknown command: " + words[0]); break;
            }
        }
        catch (ArgumentException e)
        {
            Out.WriteLine(e.Message);
        }
        catch (TargetInvocationException e)
        {
            Out.WriteLine("Error: " + e.InnerException);
        }
        EngineLoop.Step(Frame);
        return true;
    }

    public void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += Frame) EngineLoop.Step(Frame);
    }

    /// <summary>
    /// A name, or a path A/B/C; #N picks the Nth (from 0) of same-named siblings.
    /// </summary>
    public GameObject Find(string path)
    {
        if (path == null) return null;
        string[] parts = path.Split('/');
        IEnumerable<GameObject> level = Roots.SelectMany(Descendants);
        GameObject found = Pick(level.Where(g => Named(g, parts[0])), parts[0]);
        for (int i = 1; i < parts.Length && found != null; i++)
        {
            found = Pick(Children(found).Where(g => Named(g, parts[i])), parts[i]);
        }
        return found;
    }

    GameObject Require(string path)
    {
        GameObject found = Find(path);
        if (found == null) throw new ArgumentException("No object named " + path);
        return found;
    }

    static bool Named(GameObject g, string part)
    {
        int hash = part.IndexOf('#');
        return g.name == (hash < 0 ? part : part.Substring(0, hash));
    }

    static GameObject Pick(IEnumerable<GameObject> matches, string part)
    {
        int hash = part.IndexOf('#');
        int index = hash < 0 ? 0 : int.Parse(part.Substring(hash + 1));
        return matches.Skip(index).FirstOrDefault();
    }

    static IEnumerable<GameObject> Children(GameObject g)
    {
        for (int i = 0; i < g.transform.childCount; i++) yield return g.transform.GetChild(i).gameObject;
    }

    static IEnumerable<GameObject> Descendants(GameObject g)
    {
        yield return g;
        foreach (GameObject child in Children(g))
            foreach (GameObject d in Descendants(child)) yield return d;
    }

    void Click(string target, string arg)
    {
        int dot = target == null ? -1 : target.LastIndexOf('.');
        if (dot < 0) throw new ArgumentException("Usage: click NAME.METHOD [ARG]");
        GameObject g = Require(target.Substring(0, dot));
        string name = target.Substring(dot + 1);
        if (!g.activeInHierarchy) throw new ArgumentException(target.Substring(0, dot) + " is not active");
        string[] words = arg == null ? new string[0] : arg.Split(' ');
        foreach (Component c in g.GetComponents<Component>())
        {
            // Several words fill as many parameters; a single parameter takes the whole rest of the line.
            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == name && x.GetParameters().Length == words.Length)
                ?? c.GetType().GetMethods().FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 1 && arg != null);
            if (m == null) continue;
            ParameterInfo[] parameters = m.GetParameters();
            if (parameters.Length != words.Length) words = new[] { arg };
            object[] args = parameters.Select((p, i) => Convert.ChangeType(words[i], p.ParameterType)).ToArray();
            object result = m.Invoke(c, args);
            if (m.ReturnType != typeof(void)) Out.WriteLine(name + " returned " + Describe(result));
            return;
        }
        throw new ArgumentException("No method " + name + " on " + target.Substring(0, dot));
    }

    /// <summary>
    /// Plain values as they are; an object by its public fields.
    /// </summary>
    static string Describe(object result)
    {
        if (result == null || result is string || result.GetType().IsPrimitive || result.GetType().IsEnum) return "" + result;
        return result.GetType().Name + " { " + string.Join(", ", result.GetType().GetFields().Select(f => f.Name + " = " + f.GetValue(result))) + " }";
    }

    /// <summary>
    /// The pointer goes down on the object, then the MemberList holding it gets OnPress.
    /// </summary>
    void Press(string path)
    {
        GameObject g = Require(path);
        Input.mousePosition = g.transform.position;
        Input.PressMouseButton(0);
        EngineLoop.Step(Frame);
        for (Transform t = g.transform; t != null; t = t.parent)
        {
            MemberList list = t.GetComponent<MemberList>();
            if (list != null)
            {
                list.OnPress();
                return;
            }
        }
        throw new ArgumentException(path + " is not in a list");
    }

    void Set(string path, string value)
    {
        GameObject g = Require(path);
        Slider slider = g.GetComponent<Slider>();
        InputField input = g.GetComponent<InputField>();
        if (slider != null) slider.value = float.Parse(value);
        else if (input != null) input.text = value ?? string.Empty;
        else throw new ArgumentException(path + " is neither a Slider nor an InputField");
    }

    void Show(GameObject g, int depth)
    {
        if (!g.activeInHierarchy) return;
        List<string> parts = new List<string>();
        Text text = g.GetComponent<Text>();
        if (text != null) parts.Add("\"" + text.text + "\"");
        TextMeshProUGUI tmp = g.GetComponent<TextMeshProUGUI>();
        if (tmp != null) parts.Add("\"" + tmp.text + "\"");
        TextMesh mesh = g.GetComponent<TextMesh>();
        if (mesh != null) parts.Add("\"" + mesh.text + "\"");
        Image image = g.GetComponent<Image>();
        if (image != null && image.sprite != null) parts.Add("[" + image.sprite.name + "]");
        Slider slider = g.GetComponent<Slider>();
        if (slider != null) parts.Add("slider " + slider.value + "/" + slider.maxValue);
        Out.WriteLine(new string(' ', depth * 2) + g.name + (parts.Count > 0 ? ": " + string.Join(" ", parts).Replace("\n", "\\n") : ""));
        foreach (GameObject child in Children(g)) Show(child, depth + 1);
    }
}
