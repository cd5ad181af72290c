// Drives the game as the start does: one host for the whole run (the game's singletons live for the
// process, as in the app), typed commands, and the printed output captured.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    static Game()
    {
        // The static constructor runs once per process. A new data folder keeps saved prefs from
        // leaking between test runs.
        string data = Path.Combine(Path.GetTempPath(), "eggdrop-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("EGGDROP_DATA", data);
        // The host's startup output is discarded.
        Run(() => Host.Start(false));
    }

    // Back on the start screen of MainScene, as homeBtn does, with the given level, best score and sound flag
    // set once the old scene has gone (its last Update still keeps its best score).
    public static void Home(int level = 1, int best = 0, int audioVolume = 1)
    {
        // Resets what tests change: the quit flag, the platform and both ad answers. A test that
        // needs other values sets them after Home.
        Host.quit = false;
        Application.platform = RuntimePlatform.WindowsEditor;
        UnityPlayerActivity.adReady = "1";
        UnityPlayerActivity.adWatched = "1";
        // Set before the load, so the new scene opens on the start screen and not in a running
        // game.
        GameData.Instance.m_isShowStartLayer = true;
        GameData.Instance.m_isGameOver = true;
        Run(() =>
        {
            SceneManager.LoadScene("MainScene");
            Engine.Frame();
            PlayerPrefs.SetInt("GameLevel", level);
            PlayerPrefs.SetInt("HightestScore", best);
            PlayerPrefs.SetInt("IsNoviceGuide", 0);
            PlayerPrefs.SetInt("AudioVolume", audioVolume);
            // Thirty frames let the start screen settle before the test acts.
            Host.Frames(30);
        });
    }

    // Runs the commands and returns all that they printed.
    public static string Run(params string[] commands)
    {
        return Run(() =>
        {
            foreach (string command in commands)
            {
                Host.Execute(command);
            }
        });
    }

    private static string Run(Action action)
    {
        // Console.Out is put back in the finally, even if the action throws, so a failed test
        // leaves later output uncaptured.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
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

    public static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    public static float Alpha(string panel)
    {
        return GameObject.Find(panel).GetComponent<CanvasGroup>().alpha;
    }

    public static Transform Egg
    {
        get { return GameObject.Find("Egg").transform; }
    }

    // The names of the layers in the cylinder tagged Cylinder0 or Cylinder1.
    public static string[] Layers(string cylinderTag)
    {
        // Only children named layer, safe or window are counted, so things such as moveSign are
        // left out.
        Transform cylinder = GameObject.FindGameObjectWithTag(cylinderTag).transform;
        List<string> names = new List<string>();
        for (int i = 0; i < cylinder.childCount; i++)
        {
            if (cylinder.GetChild(i).name.StartsWith("layer") || cylinder.GetChild(i).name.StartsWith("safe") || cylinder.GetChild(i).name.StartsWith("window"))
            {
                names.Add(cylinder.GetChild(i).name);
            }
        }
        return names.ToArray();
    }
}
