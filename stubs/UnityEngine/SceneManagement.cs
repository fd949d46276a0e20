// Stand-in for Unity's scene loading (see UnityEngine.cs): the host registers a builder for each scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public struct Scene
{
    public string name;
}

public static class SceneManager
{
    public static Dictionary<string, Action> builders = new();
    static string next;
    static Scene active;

    public static Scene GetActiveScene() => active;
    public static void LoadScene(string sceneName) => next = sceneName;

    // At the start of the next frame the old scene's objects go and the new one is built.
    internal static void Load()
    {
        if (next == null) return;
        GameObject.all.Clear();
        active.name = next;
        next = null;
        // An unregistered name throws here; Unity logs an error instead.
        builders[active.name]();
    }
}
