using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes and commands, as a player at the keyboard would.</summary>
static class Play
{
    public static void NewGame()
    {
        Engine.Clear();
        PlayerPrefs.DeleteAll();
        Scenes.Start();
        Engine.TakeChanges();
    }

    /// <summary>Quits, then starts again from what was saved.</summary>
    public static void Restart()
    {
        Engine.Quit();
        Engine.Clear();
        Scenes.Start();
    }

    /// <summary>Runs command lines through the example and returns what it printed.</summary>
    public static string Do(params string[] lines)
    {
        return Capture(() =>
        {
            foreach (var line in lines) Program.Execute(line);
        });
    }

    public static string Capture(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
