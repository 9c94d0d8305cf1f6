/*
 * Builds the scene and runs 1 of StandIn.RunFrames before reading input. Each non-blank line not
 * starting with "#" is echoed after "> " and answered. When no such line arrives, a single Show is
 * printed instead.
 */
using System;
using UnityEngine;

/// <summary>
/// Starts the game on the stand-in engine and reads one command a line from standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameScene scene = new GameScene();
        StandIn.RunFrames(1f);
        bool any = false;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
            {
                continue;
            }
            any = true;
            Console.WriteLine("> " + line.Trim());
            try
            {
                Console.Write(withNewline(scene.Run(line)));
            }
            catch (Exception e)
            {
                // Methods run through reflection wrap their exception, so the inner one is printed
                // when present.
                Exception inner = e.InnerException ?? e;
                Console.WriteLine("error: " + inner.GetType().Name + ": " + inner.Message);
            }
        }
        if (!any)
        {
            Console.Write(scene.Show());
        }
    }

    static string withNewline(string text)
    {
        // An empty result stays empty, so silent commands print nothing.
        return text.Length == 0 || text.EndsWith("\n") ? text : text + "\n";
    }
}
