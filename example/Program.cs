// The start: what the Unity player does. It loads scenes 0 and 1, runs a second of frames, then reads
// commands (click, hold, call, wait, quit) from standard input and prints what changed on screen.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class Program
{
    public static void Main()
    {
        Scenes.Start();
        // The returned changes are dropped, so what changed while the scenes loaded is not
        // printed.
        Engine.TakeChanges();
        Console.WriteLine("commands: click NAME | hold NAME SECONDS | call COMPONENT METHOD [ARG] | wait SECONDS | quit");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") Execute(line);
        Engine.Quit();
    }

    /// <summary>Runs one command line and a frame, then prints what changed on screen.</summary>
    public static void Execute(string line)
    {
        // Only spaces separate words, and runs of spaces are collapsed, so "click  trees1" gives
        // two words. A tab does not separate words.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank or all-space line prints nothing and runs no frame.
        if (words.Length == 0) return;
        Console.WriteLine("> " + line.Trim());
        try
        {
            Run(words);
        }
        catch (Exception e)
        {
            // Errors are printed and the loop goes on. MethodInfo.Invoke wraps an exception thrown
            // by the called method in TargetInvocationException, so the inner exception's message
            // is the useful one.
            Console.WriteLine("Error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
        }
        // A frame runs after every non-blank command, even a failed one, and the changes are read
        // only after it.
        Engine.Frame();
        foreach (var change in Engine.TakeChanges()) Console.WriteLine("  " + change);
    }

    static void Run(string[] words)
    {
        var go = words.Length > 1 ? Engine.Find(words[1]) : null;
        switch (words[0])
        {
            case "click":
                // The checks run in order: the object is missing, then it is inactive in the
                // hierarchy, then it has no Button. An object without a Button gets OnMouseDown by
                // SendMessage, which is how TreesTile and MountainsTile react. A Button fires
                // onClick only while it is interactable.
                if (go == null)
                    Console.WriteLine("there is no " + words[1] + " in the scene");
                else if (!go.activeInHierarchy)
                    Console.WriteLine(words[1] + " is not shown");
                else if (go.GetComponent<Button>() == null)
                    go.SendMessage("OnMouseDown");
                else if (!go.GetComponent<Button>().interactable)
                    Console.WriteLine(words[1] + " is disabled");
                else
                    go.GetComponent<Button>().onClick.Invoke();
                break;
            case "hold":
                var control = go == null ? null : go.GetComponent<UISelectableExtension>();
                if (control == null)
                {
                    Console.WriteLine("there is no " + words[1] + " to hold in the scene");
                    break;
                }
                // Press, then run SECONDS of game time, then Release. For example, "hold useButton
                // 2.5" keeps the control pressed through 2.5 seconds of frames.
                control.Press();
                Engine.Run(Seconds(words[2]));
                control.Release();
                break;
            case "call":
                Call(words);
                break;
            case "wait":
                Engine.Run(Seconds(words[1]));
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    static void Call(string[] words)
    {
        var component = Engine.FindComponent(words[1]);
        // GetMethods lists public methods only. A method matches by name and by a parameter count
        // equal to the number of words after METHOD. Among overloads with that count, the first
        // one listed is taken.
        var method = component?.GetType().GetMethods().FirstOrDefault(m => m.Name == words[2] && m.GetParameters().Length == words.Length - 3);
        if (method == null)
        {
            Console.WriteLine("there is no " + string.Join(" ", words.Skip(1)) + " to call");
            return;
        }
        // Each word is converted to its parameter's type with the invariant culture, so "1.5"
        // reads as a double on any machine. A word that cannot be converted throws, and Execute
        // prints the error.
        var args = method.GetParameters().Select((p, i) => Convert.ChangeType(words[3 + i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        var result = method.Invoke(component, args);
        // A void method prints nothing; any other prints its result, for example "  = 42".
        if (method.ReturnType != typeof(void)) Console.WriteLine("  = " + result);
    }

    static double Seconds(string text)
    {
        // With the invariant culture, "0.5" means half a second whatever the machine's locale.
        return double.Parse(text, CultureInfo.InvariantCulture);
    }
}
