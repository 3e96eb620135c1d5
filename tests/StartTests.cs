using System;
using System.Linq;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using Xunit;
using static Play;
using Object = UnityEngine.Object;

public class StartTests
{
    [Fact]
    public void TrainingSpawnsTheScenesBottleAlsoAfterAnOnlineRace()
    {
        Racer("Ana").GetComponent<JugadorOnline>().ToMenu();
        Run(0.1f);
        var connect = Find<Connect>();
        Assert.False(connect.loadingScreen.activeSelf);
        connect.Entrenamiento();
        Run(18.1f);
        Assert.False(PhotonNetwork.IsConnected);
        Assert.Same(GameObject.Find("PlayerBotella1"), Find<MultiplayerController>().localPlayer);
    }

    [Fact]
    public void ConnectMultiplayerJoinsTheRoomAndLoadsTheRace()
    {
        Load(0);
        var connect = Find<Connect>();
        connect.nickname.text = "Ana";
        connect.ConnectMultiplayer();
        Assert.True(connect.loadingScreen.activeSelf);
        Run(0.1f);
        Assert.Equal(("Room", 8), (PhotonNetwork.CurrentRoom.Name, (int)PhotonNetwork.CurrentRoom.MaxPlayers));
        Assert.Equal("Ana", PhotonNetwork.MasterClient.NickName);
        Assert.False(SinglePlayerController.isOffline);
        Assert.NotNull(Find<Cinematic>());
    }

    [Fact]
    public void AlreadyConnectedJoinsTheOpenRoomAndItsLevel()
    {
        JoinAfter(new Player { NickName = "Bea" });
        Assert.Equal(new[] { "Bea", "Ana" }, PhotonNetwork.PlayerList.Select(p => p.NickName));
        Assert.NotNull(Find<Cinematic>());
    }

    [Fact]
    public void ExitGameAndSalirQuitAndTheFrameRateIsCapped()
    {
        Application.targetFrameRate = -1;
        Load(0);
        int quits = 0;
        Action quit = () => quits++;
        Application.quitting += quit;
        Find<Connect>().ExitGame();
        Find<OpcionesUnity>().Salir();
        Application.quitting -= quit;
        Assert.Equal(2, quits);
        Assert.Equal(60, Application.targetFrameRate);
    }

    [Fact]
    public void IntroShowsFiveTextsOver18SecondsThenSpawns()
    {
        Load(1);
        var intro = Find<Cinematic>();
        var texts = new[] { intro.texto.text }.ToList();
        Run(17.9f, () => { if (texts[^1] != intro.texto.text) texts.Add(intro.texto.text); });
        Assert.Equal(5, texts.Count);
        Assert.Null(Find<MultiplayerController>().localPlayer);
        Run(0.2f);
        Assert.Equal("", intro.texto.text);
        Assert.NotNull(Find<MultiplayerController>().localPlayer);
        Assert.Null(GameObject.Find("Canvas/Saltar"));
        Assert.Null(GameObject.Find("Canvas/Cinematica"));
    }

    [Fact]
    public void SkipSpawnsOnceAndHidesTheIntro()
    {
        Racer("Ana");
        Assert.Null(GameObject.Find("Canvas/Saltar"));
        Assert.Null(Find<Cinematic>());
        Run(19);
        Assert.Single(Object.FindObjectsOfType<JugadorOnline>(), j => j.gameObject.name == "PlayerBotella1(Clone)");
    }

    [Fact]
    public void RoomCountsPlayersSpawnsAndRemovesWhoLeaves()
    {
        var log = Log(() => Online("Ana"));
        Assert.Contains("Has entrado a la room con el número 1", log);
        var controller = Find<MultiplayerController>();
        var bea = new Player { NickName = "Bea" };
        Assert.Contains("Ha entrado jugador número 2", Log(() => { PhotonNetwork.Enter(bea); Run(0.1f); }));
        controller.Spawn();
        var mine = controller.localPlayer;
        Assert.Contains(mine.transform.position, controller.positions);
        Assert.Equal("Ana", mine.GetComponent<PhotonView>().Owner.NickName);
        var hers = Of(bea, "PlayerBotella1");
        Run(0.1f);
        controller.Empezar();
        Assert.True(mine.GetComponent<CMF.AdvancedWalkerController>().enabled);
        PhotonNetwork.Leave(bea);
        Run(0.1f);
        Assert.False(hers.activeInHierarchy);
        Assert.True(mine.activeInHierarchy);
        Assert.Equal(3, Log(() => controller.gameObject.SendMessage("OnDrawGizmos")).Split("Gizmos.DrawSphere").Length - 1);
    }
}
