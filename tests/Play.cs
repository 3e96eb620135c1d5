using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh scene built by example's Scenes and plays as the player does.
static class Play
{
    public static void Load(int scene)
    {
        PhotonNetwork.Reset();
        SinglePlayerController.isOffline = true;
        Scenes.Install();
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    // The nickname typed, ConnectMultiplayer: in the room with the race loaded.
    public static void Online(string nickname)
    {
        Load(0);
        Find<Connect>().nickname.text = nickname;
        Find<Connect>().ConnectMultiplayer();
        Run(0.1f);
    }

    // Online with the intro skipped: the player's bottle.
    public static GameObject Racer(string nickname)
    {
        Online(nickname);
        Find<Cinematic>().Skip();
        Run(0.1f);
        return Find<MultiplayerController>().localPlayer;
    }

    // Ana joins, from the menu, the room that another player holds.
    public static void JoinAfter(Player first)
    {
        Online("Ana");
        PhotonNetwork.Enter(first);
        PhotonNetwork.LeaveRoom();
        SceneManager.LoadScene(0);
        Run(0.1f);
        Find<Connect>().ConnectMultiplayer();
        Run(0.1f);
    }

    // What another player's client instantiates into the room.
    public static GameObject Of(Player player, string prefab)
    {
        var me = PhotonNetwork.LocalPlayer;
        PhotonNetwork.LocalPlayer = player;
        var g = PhotonNetwork.Instantiate(prefab, default, Quaternion.identity);
        PhotonNetwork.LocalPlayer = me;
        return g;
    }

    public static void Run(float seconds, Action each = null)
    {
        for (float t = 0; t < seconds; t += 0.02f)
        {
            each?.Invoke();
            Engine.Frame();
        }
    }

    public static T Find<T>() => Object.FindObjectOfType<T>();

    public static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();

    public static string Log(Action action)
    {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); } finally { Console.SetOut(old); }
        return log.ToString();
    }
}
