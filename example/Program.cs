// The host example: does the engine's part and no more. It loads the scene, runs the frame loop
// and reads typed commands from standard input (see README.md).
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        ShooterScene scene = ShooterScene.Launch();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                if (!scene.Do(line)) return;
            }
            catch (Exception e)
            {
                Exception cause = e.InnerException ?? e;
                Console.WriteLine("error: " + cause.GetType().Name + ": " + cause.Message);
            }
        }
        PlayerPrefs.Save();
    }
}
