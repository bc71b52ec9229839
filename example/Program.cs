// The start: plays the opening as Unity would, on the stand-ins. It builds the boot scene, presses Go,
// follows the fade to Language (first run) or Menu, shows the save slots, picks slot 1 and follows the
// game on, printing each scene change and the texts the game set. Saves go to PLAYERPREFS_FILE
// (default: playerprefs.json beside the program).
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        Scenes.Start();
        SceneManager.sceneLoaded += scene => Console.WriteLine("\n== scene: " + scene.name);
        Host.LoadScene("Boot");
        Show(1);

        Console.WriteLine("(Go)");
        Tap(KeyCode.Mouse0);
        WaitForScene();
        if (SceneManager.GetActiveScene().name == "Language")
        {
            Show(0.5f);
            Console.WriteLine("(Return: English)");
            Tap(KeyCode.Return);
            WaitForScene();
        }

        Show(0.5f);
        Console.WriteLine("(Return: slot 1)");
        Tap(KeyCode.Return);
        WaitForScene();
        Show(0.5f);
        while (SceneManager.GetActiveScene().name == "Intro")
        {
            Console.WriteLine("(Space)");
            Tap(KeyCode.Space);
            Show(1);
        }
    }

    static void Tap(KeyCode key)
    {
        Host.Press(key);
        Host.Frame();
        Host.Release(key);
    }

    static void WaitForScene()
    {
        string scene = SceneManager.GetActiveScene().name;
        for (int i = 0; i < 600 && SceneManager.GetActiveScene().name == scene; i++)
            Host.Frame();
    }

    /// <summary>Runs the scene for a while and prints the texts it shows.</summary>
    static void Show(float seconds)
    {
        Host.Run(seconds);
        foreach (var text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.text != ""))
            Console.WriteLine("  " + text.name + ": " + text.text.Replace("\n", " | "));
    }
}
