// Stand-in for the Unity player: starts the game (Host.Start) and reads typed commands, one a line,
// from the terminal or a piped file.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Host.Start();
        Engine.RunUntil(() => GameObject.Find("Window") != null, 15);
        Engine.RunUntil(() => false, 1);
        Console.WriteLine("ready: type show, set, click, call, open, drag, press, key, wait or quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Host.Run(line)) break;
        }
        Host.Server?.Stop();
        return 0;
    }
}
