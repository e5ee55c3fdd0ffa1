using System;
using System.IO;
using UnityEngine;
using Xunit;

// The tests share the engine's and the game's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Launches the game through its start, and plays the host's part: frames, taps and the back key.
/// </summary>
static class Game
{
    public static StringWriter log;

    public static Data.Root Root
    {
        get { return DataContainer<Data.Root>.Data; }
    }

    /// <summary>A first launch: nothing saved yet. It opens on the main screen.</summary>
    public static void Launch()
    {
        PlayerPrefs.DeleteAll();
        FB.IsLoggedIn = false;
        Relaunch();
    }

    /// <summary>A new launch that finds what the last one saved.</summary>
    public static void Relaunch()
    {
        GameObject start = GameObject.Find("GameStart");
        if (start != null)
        {
            UnityEngine.Object.Destroy(start);
        }
        Console.SetOut(log = new StringWriter());
        new GameObject("GameStart").AddComponent<GameStart>();
        Frames(1);
    }

    /// <summary>What the package screen does: chooses the package set.</summary>
    public static Data.Packageset Choose(string name)
    {
        return Root.currentPackageset = Array.Find(Root.packagesets, set => set.name == name);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.RunFrame(1 / 30f);
        }
    }

    public static void Escape()
    {
        Input.PressKey(KeyCode.Escape);
        Frames(1);
    }

    public static void Tap(string path, string message)
    {
        GameObject.Find(path).SendMessage(message);
    }

    public static bool Shown(string path)
    {
        GameObject found = GameObject.Find(path);
        return found != null && found.activeInHierarchy;
    }

    public static string Text(string path)
    {
        GameObject found = GameObject.Find(path);
        return found.GetComponent<TextMesh>() != null ? found.GetComponent<TextMesh>().text : found.GetComponent<tk2dTextMesh>().text;
    }

    public static string Sprite(string path)
    {
        return GameObject.Find(path).GetComponent<tk2dSprite>().spriteName;
    }

    public static Vector3 Position(string path)
    {
        return GameObject.Find(path).transform.localPosition;
    }
}
