// The Unity player's part of the start, and no more: it loads the first scene, "Entrance", makes
// the objects that scene holds (the Entrance controller and the singletons AdManager and
// SoundManager, their fields set as the scene would set them before Awake) and runs the frame loop
// until Entrance has taken its route to the next scene. It prints that scene's name.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        SceneManager.LoadScene("Entrance");

        // Sound is not played here, but SoundManager's Awake sets the volume of its sources.
        var sound = new GameObject("SoundManager");
        sound.SetActive(false);
        var soundManager = sound.AddComponent<Util.SoundManager>();
        setField(soundManager, "_sfxAudioSource", sound.AddComponent<AudioSource>());
        setField(soundManager, "_bgAudioSource", sound.AddComponent<AudioSource>());
        setField(soundManager, "_sfxRegularAudioSources", new List<AudioSource>());
        sound.SetActive(true);

        new GameObject("AdManager").AddComponent<Framework.Ad.AdManager>();
        new GameObject("Entrance").AddComponent<NewScenes.Entrance>();

        // ALNOVIK.SceneManager adopts the Entrance at its Start; the route follows G.Init.
        bool routed = PlayerLoop.RunUntil(() => SceneManager.GetActiveScene().name != "Entrance", 600);
        // The remote-config fetch ends on a thread-pool thread: its log comes before the route.
        SpinWait.SpinUntil(() => G.AdsService != null && G.AdsService.FetchDataCompleted, 5000);
        Console.WriteLine(SceneManager.GetActiveScene().name);
        return routed ? 0 : 1;
    }

    private static void setField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
