/*
 * An engine-group system that, while loaded, exposes itself through singleton and keeps the
 * Additive_ActionChooser scene loaded additively; Unload unloads that scene and clears singleton.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class System_ActionChooser : ISystem
{
    public static System_ActionChooser singleton;

    public new static SystemGroup __group = SystemGroup.Engine;

    public override void Load()
    {
        base.Load();
        singleton = this;

        Core.LoadScene("Additive_ActionChooser", LoadSceneMode.Additive);
    }

    public override void Unload()
    {
        base.Unload();
        Core.UnloadScene("Additive_ActionChooser");
        singleton = null;
    }
}
