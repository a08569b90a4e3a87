/*
 * Reads one command per line from standard input and turns it into engine frames: key presses,
 * clicks, waits, reflective calls on scripts and a printout of the live scene tree. Press and
 * release only queue the key for the next Frame. Click runs one Frame between its press and
 * release, so the mouse button reads as pressed during exactly that frame.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The Player: does the engine's part. Loads Menu, then runs one command a line from standard input
/// until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Load("Menu", args.FirstOrDefault() ?? "");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Repeated spaces give no empty words. A blank line gives no words at all, so
            // FirstOrDefault returns null and the help line prints.
            Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
    }

    static void Run(string[] words)
    {
        switch (words.FirstOrDefault())
        {
            case "press":
                Engine.Press(KeyCode.Space);
                break;
            case "release":
                Engine.Release(KeyCode.Space);
                break;
            case "click":
                Engine.Press(KeyCode.Mouse0);
                Engine.Frame();
                Engine.Release(KeyCode.Mouse0);
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "call":
                Call(words[1], words.Skip(2).ToArray());
                break;
            case "show":
                Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
                foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    Show(root, "");
                }
                break;
            default:
                Console.WriteLine("commands: press, release, click, wait SECONDS, call TYPE.METHOD [ARG], show");
                break;
        }
    }

    public static void Wait(float seconds)
    {
        // Waits in whole steps of 0.02 s, rounded: wait 1 runs 50 frames. It stops early if a
        // script asks to quit.
        for (int i = 0; i < Math.Round(seconds / Engine.Step) && !Engine.QuitRequested; i++)
        {
            Engine.Frame();
        }
    }

    // What a UI button does: calls the method on the live component of that type.
    public static void Call(string target, params string[] args)
    {
        var parts = target.Split('.');
        // Looks the type up in the scripts' assembly, the one holding MenuManager, and builds
        // FindObjectOfType for it at run time, which returns the first live component of that
        // type.
        var type = typeof(MenuManager).Assembly.GetType(parts[0]);
        var component = typeof(Object).GetMethod("FindObjectOfType").MakeGenericMethod(type).Invoke(null, null);
        if (component == null)
        {
            Console.WriteLine("no live " + parts[0]);
            return;
        }
        // Passes the remaining words as strings, so the method must take exactly that many string
        // parameters.
        type.GetMethod(parts[1]).Invoke(component, args);
    }

    static void Show(GameObject obj, string indent)
    {
        // Skips an inactive object together with all its children, so prefabs under the inactive
        // holder never print.
        if (!obj.activeInHierarchy)
        {
            return;
        }
        var p = obj.transform.position;
        var look = obj.GetComponent<Text>()?.text ?? obj.GetComponent<Image>()?.sprite?.name ?? obj.GetComponent<SpriteRenderer>()?.sprite?.name;
        // With no text or sprite the look is null and prints as nothing; TrimEnd drops the space
        // left before it.
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}{1} {2:0.00} {3:0.00} {4}", indent, obj.name, p.x, p.y, look).TrimEnd());
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            Show(obj.transform.GetChild(i).gameObject, indent + "  ");
        }
    }
}
