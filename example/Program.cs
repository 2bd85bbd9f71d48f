using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the game's scene from standard input. Each line is "[N] token...": for N frames the named
/// buttons are held and "Axis=value" axes set, then all are released; "+Button" presses a button and
/// keeps it held until a later "-Button"; "click Object Method [number]" calls that public method on
/// the named object as a UI button or slider would. The end of input quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        SceneManager.LoadScene(Host.AddScene(GameScene.Build));
        // The first frame loads the scene, the second wakes and starts its scripts.
        Host.Frame();
        Host.Frame();
        int frame = 0;
        string line;
        while (!Host.HasQuit && (line = Console.ReadLine()) != null)
        {
            string[] tokens = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int frames = tokens.Length > 0 && int.TryParse(tokens[0], out int n) ? n : 1;
            tokens = tokens.SkipWhile(t => int.TryParse(t, out _)).ToArray();
            if (tokens.Length > 0 && tokens[0] == "click")
            {
                Click(tokens[1], tokens[2], tokens.Length > 3 ? float.Parse(tokens[3], CultureInfo.InvariantCulture) : (float?)null);
                tokens = new string[0];
            }
            foreach (string token in tokens.Where(t => t[0] == '+' || t[0] == '-'))
            {
                Host.SetButton(token.Substring(1), token[0] == '+');
            }
            tokens = tokens.Where(t => t[0] != '+' && t[0] != '-').ToArray();
            Hold(tokens, true);
            for (int i = 0; i < frames && !Host.HasQuit; i++)
            {
                Host.Frame();
                frame++;
            }
            Hold(tokens, false);
            Print(frame);
        }
        if (!Host.HasQuit) Application.Quit();
    }

    /// <summary>
    /// Holds the buttons and sets the "Axis=value" axes, or lets them go and sets the axes to 0.
    /// </summary>
    private static void Hold(string[] tokens, bool held)
    {
        foreach (string token in tokens)
        {
            string[] axis = token.Split('=');
            if (axis.Length == 2) Host.SetAxis(axis[0], held ? float.Parse(axis[1], CultureInfo.InvariantCulture) : 0);
            else Host.SetButton(token, held);
        }
    }

    /// <summary>
    /// Calls the public method on the named object's behaviour that has it.
    /// </summary>
    private static void Click(string target, string method, float? value)
    {
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.name == target))
        {
            MethodInfo found = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
            if (found == null) continue;
            found.Invoke(behaviour, value.HasValue ? new object[] { value.Value } : new object[0]);
            return;
        }
        Console.WriteLine($"{target} has no {method}");
    }

    private static void Print(int frame)
    {
        Transform lyra = GameObject.Find("Lyra")?.transform;
        Transform sweetie = GameObject.Find("SweetieBelle")?.transform;
        Console.WriteLine($"frame {frame}: Lyra {lyra?.position} Sweetie {sweetie?.position}");
        foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
        {
            Console.WriteLine($"  {text.name}: {text.text}");
        }
        foreach (PickableObject held in UnityEngine.Object.FindObjectsOfType<PickableObject>().Where(p => p.isPicked()))
        {
            Console.WriteLine($"  held {held.name} at {held.transform.position}{(held.isLocked() ? " locked" : "")}");
        }
    }
}
