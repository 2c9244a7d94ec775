// The player's entry: loads the first scene like Unity would, then runs typed commands from
// standard input until "quit" or the end of input.
using System;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// "--fresh" clears the saved PlayerPrefs first (a first start: the tutorial runs again).
    /// </summary>
    public static void Main(string[] args)
    {
        if (Array.IndexOf(args, "--fresh") >= 0)
        {
            PlayerPrefs.DeleteAll();
        }
        Scenes.RegisterAll();
        Host.LoadFirstScene("MainScreen");
        Host.Frame();

        Console.WriteLine("MainScreen loaded. One command a line; \"look\" shows the state.");
        Console.WriteLine(Commands.USAGE);
        string line;
        while ((line = Console.ReadLine()) != null && !Commands.IsQuit(line))
        {
            Console.WriteLine("> " + line.Trim());
            try
            {
                Commands.Run(line, Console.Out);
            }
            catch (Exception e)
            {
                // The game's own exceptions are logged by the engine; this is anything else.
                Console.WriteLine("error: " + e.Message);
            }
        }
    }
}
