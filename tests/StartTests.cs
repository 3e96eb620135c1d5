/*
 * Checks the path from the menu into the race. Quitting, connecting and creating the room come
 * first. Joining another player's open room, the intro's timed texts and its skip follow. Room
 * bookkeeping comes last: spawning, starting, departures and gizmos. Tests begin from Load,
 * Online, Racer or JoinAfter in Play and assert on the resulting scene and PhotonNetwork state.
 */
using System.Linq;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using CMF;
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
        // Returning from an online race must leave the loading screen hidden.
        Assert.False(Find<Connect>().loadingScreen.activeSelf);
        Find<Connect>().Entrenamiento();
        // Waiting past the roughly 18 s intro shows training uses the scene's own bottle, not a
        // spawned clone.
        Run(18.1f);
        Assert.Same(GameObject.Find("PlayerBotella1"), Find<MultiplayerController>().localPlayer);
    }

    [Fact]
    public void ConnectMultiplayerJoinsTheRoomAndLoadsTheRaceAndTheMenuQuits()
    {
        Load(0);
        var connect = Find<Connect>();
        int quits = 0;
        Application.quitting += () => quits++;
        connect.ExitGame();
        Find<OpcionesUnity>().Salir();
        // ExitGame and Salir each raise quitting once, giving two, and the menu sets the target
        // frame rate to 60.
        Assert.Equal((2, 60), (quits, Application.targetFrameRate));
        connect.nickname.text = "Ana";
        connect.ConnectMultiplayer();
        Assert.True(connect.loadingScreen.activeSelf);
        Run(0.1f);
        // The room is named "Room", holds up to 8 players, and its creator becomes master.
        Assert.Equal(("Room", 8), (PhotonNetwork.CurrentRoom.Name, (int)PhotonNetwork.CurrentRoom.MaxPlayers));
        Assert.Equal("Ana", PhotonNetwork.MasterClient.NickName);
        Assert.NotNull(Find<Cinematic>());
    }

    [Fact]
    public void AlreadyConnectedJoinsTheOpenRoomAndItsLevel()
    {
        JoinAfter(new Player { NickName = "Bea" });
        // Bea holds the room first, so Ana is listed after her.
        Assert.Equal(new[] { "Bea", "Ana" }, PhotonNetwork.PlayerList.Select(p => p.NickName));
        Assert.NotNull(Find<Cinematic>());
    }

    [Fact]
    public void IntroShowsFiveTextsOver18SecondsThenSpawns()
    {
        Load(1);
        var text = Find<Cinematic>().texto;
        var texts = new[] { text.text }.ToList();
        // Records each distinct caption change; the starting text counts as the first.
        Run(17.9f, () => { if (texts[^1] != text.text) texts.Add(text.text); });
        Assert.Equal(5, texts.Count);
        Assert.Null(Find<MultiplayerController>().localPlayer);
        Run(0.2f);
        Assert.Equal("", text.text);
        Assert.NotNull(Find<MultiplayerController>().localPlayer);
        // Once the intro ends, both the skip button and the intro panel are gone.
        Assert.Null(GameObject.Find("Canvas/Saltar") ?? GameObject.Find("Canvas/Cinematica"));
    }

    [Fact]
    public void SkipSpawnsOnceAndHidesTheIntro()
    {
        Racer("Ana");
        Assert.Null(GameObject.Find("Canvas/Saltar") ?? GameObject.Find("Canvas/Cinematica"));
        // The intro ending after a skip must not spawn a second bottle.
        Run(19);
        Assert.Single(Object.FindObjectsOfType<JugadorOnline>(), j => j.gameObject.name == "PlayerBotella1(Clone)");
    }

    [Fact]
    public void RoomCountsPlayersSpawnsStartsAndRemovesWhoLeaves()
    {
        Assert.Contains("Has entrado a la room con el número 1", Log(() => Online("Ana")));
        var bea = new Player { NickName = "Bea" };
        Assert.Contains("Ha entrado jugador número 2", Log(() => { PhotonNetwork.Enter(bea); Run(0.1f); }));
        var controller = Find<MultiplayerController>();
        controller.Spawn();
        var mine = controller.localPlayer;
        var hers = Of(bea, "PlayerBotella1");
        Run(0.1f);
        Assert.Contains(mine.transform.position, controller.positions);
        Assert.True(mine.GetComponent<PhotonView>().IsMine);
        // Spawned bottles cannot move until Empezar starts the race.
        Assert.False(mine.GetComponent<AdvancedWalkerController>().enabled);
        controller.Empezar();
        Assert.True(mine.GetComponent<AdvancedWalkerController>().enabled);
        PhotonNetwork.Leave(bea);
        Run(0.1f);
        // Only the departing player's bottle is removed.
        Assert.False(hers.activeInHierarchy);
        Assert.True(mine.activeInHierarchy);
        // A split into four parts means three DrawSphere calls were logged.
        Assert.Equal(4, Log(() => controller.gameObject.SendMessage("OnDrawGizmos")).Split("DrawSphere").Length);
    }
}
