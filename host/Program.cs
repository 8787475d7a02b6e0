// The start: plays the engine's part of starting the game. It registers the build list, loads the first
// scene (the company logo) and runs frames, printing each scene it loads with the game time; it exits a few
// seconds after the main menu is up.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Host.Reset();
        Scenes.Register();
        bool menuUp = false;
        Host.SceneLoaded += scene =>
        {
            Console.WriteLine("{0,6:0.00}s  scene {1}: {2}", Time.time, scene.buildIndex, scene.name);
            if (scene.name == Scenes.MainMenu) menuUp = true;
        };
        Host.LoadFirstScene();
        bool up = Host.RunUntil(() => menuUp, 30f);
        if (!up)
        {
            Console.Error.WriteLine("The main menu did not come up.");
            return 1;
        }
        Host.RunSeconds(3f);
        Console.WriteLine("{0,6:0.00}s  main menu running; exiting", Time.time);
        foreach (var error in Host.Errors) Console.Error.WriteLine(error);
        return Host.Errors.Count == 0 ? 0 : 1;
    }
}
