using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs scenes the way the engine does, for the tests.
/// </summary>
public static class Play
{
    /// <summary>
    /// The game's scene is scene 0, as in the example, so that the End speech reloads it.
    /// </summary>
    static Play()
    {
        Host.AddScene(GameScene.Build);
    }

    /// <summary>
    /// Loads a scene: the last test's scene goes at the end of one frame, saved settings are wiped,
    /// and the new scene wakes on the next frame.
    /// </summary>
    public static void Load(Action build)
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(Host.AddScene(build));
        try
        {
            Host.Frame();
        }
        catch (Exception)
        {
            // A failed test may leave its scene mid-fault; it is unloaded all the same.
        }
        PlayerPrefs.DeleteAll();
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Frame();
        }
    }

    /// <summary>
    /// Holds a button for one frame, then lets it go for one.
    /// </summary>
    public static void Press(string button)
    {
        Host.SetButton(button, true);
        try
        {
            Host.Frame();
        }
        finally
        {
            Host.SetButton(button, false);
        }
        Host.Frame();
    }

    public static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>
    /// The text shown in a Canvas box, or null while the box is hidden.
    /// </summary>
    public static string Shown(string box)
    {
        GameObject found = GameObject.Find(box);
        return found == null ? null : found.GetComponentInChildren<TMPro.TMP_Text>().text;
    }
}
