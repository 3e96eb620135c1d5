using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from a fresh scene built by example's Scenes and plays as the player does.</summary>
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

    /// <summary>From the menu: the nickname typed, ConnectMultiplayer, then in the room with the race loaded.</summary>
    public static void Online(string nickname)
    {
        Load(0);
        var connect = Find<Connect>();
        connect.nickname.text = nickname;
        connect.ConnectMultiplayer();
        Run(0.1f);
    }

    /// <summary>Online with the intro skipped: the player's own bottle.</summary>
    public static GameObject Racer(string nickname)
    {
        Online(nickname);
        Find<Cinematic>().Skip();
        Run(0.1f);
        return Find<MultiplayerController>().localPlayer;
    }

    /// <summary>Ana joins, by the menu, the room that another player holds.</summary>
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

    /// <summary>What another player's client instantiates into the room.</summary>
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

    public static string Log(Action action)
    {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); } finally { Console.SetOut(old); }
        return log.ToString();
    }
}
