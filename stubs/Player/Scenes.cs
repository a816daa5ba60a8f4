// Stand-in for the Unity player's scene files: the host's scene table. For each scene that the code loads, the game's own
// scripts it holds, the object each sits on and whether that object starts active; everything else comes from the wiring
// (UnityEngine.Engine) and the lenient blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
    // path of the object (parents are made on the way), the script on it, active at start
    static readonly Dictionary<string, (string path, Type script, bool active)[]> table = new Dictionary<string, (string, Type, bool)[]>
    {
        ["loading"] = new[]
        {
            ("loading", typeof(LoadingInit), true),
        },
        ["main"] = new[]
        {
            ("MainCameraUM", typeof(UIUtilManager), true),
            ("InitJhData", typeof(InitJhData), true),
            ("JHAndroidCallBack", typeof(JHAndroidCallBack), true),
            ("AudioManager", typeof(AudioManager), true),
            ("Window/login", typeof(LoginInit), true),
            ("Window/login/serverRect", typeof(SelectServer), true),
            ("Window/login/GG", typeof(GongGao), true),
            ("Window/login/loginGm", typeof(Login), false),
            ("Window/login/RegGm", typeof(Register), false),
            ("Window/firstSelectRole", typeof(FirstLogin), false),
            ("Window/scenceWindow", typeof(InitScenceWindowMain), false),
            ("Window/dialog/getMsg", typeof(HttpGetMsg), true),
            ("Window/PkEvent", typeof(PKControl), true),
            ("Window/firents", typeof(FirendsControls), false),
            ("Window/firents/bg/selectFirendWindow", typeof(AddFriend), false),
            ("Window/maps", typeof(MapControl), false),
            ("Window/Adventure", typeof(Adventure), false),
            // jobs-A
            // jobs-B
            // jobs-C
            // jobs-D
            // jobs-E
            // mini-games
        },
    };

    // lengths of the serialized arrays that the scenes and prefabs hold, as the code indexes them
    static readonly Dictionary<string, int> arrays = new Dictionary<string, int>
    {
        ["FirstLogin.selectItemGms"] = 5, ["FirstLogin.choiceBtList"] = 5, ["FirstLogin.moSounds"] = 5, ["FirstLogin.raceImgSprites"] = 5,
        // jobs-A
        // jobs-B
        // jobs-C
        // jobs-D
        // jobs-E
        // mini-games
    };

    public static void Build(string name)
    {
        foreach (var a in arrays) Engine.ArrayLengths[a.Key] = a.Value;
        if (!table.TryGetValue(name, out var entries)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
        Engine.BuildScene(() =>
        {
            var made = new List<(GameObject, bool)>();
            foreach (var e in entries)
            {
                GameObject go = Make(e.path);
                go.AddComponent(e.script);
                made.Add((go, e.active));
            }
            foreach (var m in made) m.Item1.SetActive(m.Item2);
        });
    }

    static GameObject Make(string path)
    {
        string[] parts = path.Split('/');
        GameObject root = null;
        foreach (GameObject g in Engine.AllSceneObjects())
            if (g.transform.parent == null && g.name == parts[0]) { root = g; break; }
        if (root == null) root = Engine.MakeBlank(parts[0], null);
        return parts.Length == 1 ? root : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1)).gameObject;
    }
}
