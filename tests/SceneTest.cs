/*
 * Provides the base for the scene tests. Its constructor resets the static game settings before
 * each test, and its helpers find objects by name, send clicks through Program.Run, and capture
 * console output. Parallel runs are disabled because all tests share these statics.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from the game's first state; the scenes are the example's.
public abstract class SceneTest
{
    protected SceneTest()
    {
        Time.timeScale = 1f;
        InicializeLevel.OpenedLvl = 1;
        InicializeLevel.BonusTips = 0;
        InicializeLevel.DisableADS = InicializeLevel.IsLevelMap = false;
        InicializeLevel.IsSound = InicializeLevel.IsMusic = true;
        InicializeLevel.Rates = new int[4];
        LevelsManager.IsTutorial = false;
        Localization.language = "English";
    }

    /// <summary>
    /// Returns the first object with the name and throws if there is none, so a duplicated name
    /// resolves to whichever comes first.
    /// </summary>
    protected static GameObject Find(string name) => GameObject.scene.First(g => g.name == name);

    protected static T Get<T>(string name) => Find(name).GetComponent<T>();

    protected static void Run(params string[] words)
    {
        foreach (var word in words)
            Program.Run(word);
    }

    protected static string Log(Action action)
    {
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            // Console output is restored even when the action throws.
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
