/*
 * Drives the race scene as a player would and asserts on what it shows. Most tests begin offline
 * with Load(1); others go online through AnaAndBea, where Ana races and Bea's bottle is
 * instantiated as if by her client. Each test runs frames with Engine.Frame or Run. It then checks
 * the thermometer, the emission colour, explosions, respawns, the cannon, ball pushes and
 * ownership, name tags, waves, alignment, music and the pause menu. Several tests also repeat a
 * case after JoinAfter, where Ana is not master, to show that a behaviour runs on the master
 * client only.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CMF;
using Photon.Pun;
using Photon.Realtime;
using Xunit;
using static Play;
using Object = UnityEngine.Object;

public class RaceTests
{
    /// <summary>
    /// Shared across tests; PhotonNetwork.Reset in Load clears the room between them.
    /// </summary>
    static readonly Player Bea = new() { NickName = "Bea" };

    /// <summary>
    /// Ana is local and master, Bea is a remote player, and each owns one bottle.
    /// </summary>
    static (GameObject mine, GameObject hers) AnaAndBea()
    {
        var mine = Racer("Ana");
        PhotonNetwork.Enter(Bea);
        var hers = Of(Bea, "PlayerBotella1");
        Run(0.1f);
        return (mine, hers);
    }

    /// <summary>
    /// Looked up on each access, because a scene load replaces the canvas.
    /// </summary>
    static TextMeshProUGUI YouWin => Get<TextMeshProUGUI>("Canvas/YouWin");

    static bool Near(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-4f;

    [Fact]
    public void WalkerIsOnOfflineArrivalShowsToTheOwnerAndToMenuLeaves()
    {
        Load(1);
        Engine.Frame();
        Assert.True(Find<AdvancedWalkerController>().enabled);
        var (mine, hers) = AnaAndBea();
        // An RPC from Bea's bottle must leave the local win or lose banner hidden.
        hers.GetComponent<PhotonView>().RPC("LlegadaMeta", RpcTarget.All, "Bea", 1);
        Assert.False(YouWin.enabled);
        mine.GetComponent<PhotonView>().RPC("LlegadaMeta", RpcTarget.All, "Ana", 2);
        Assert.True(YouWin.enabled);
        Assert.Equal("¡Has perdido!", YouWin.text);
        mine.GetComponent<JugadorOnline>().ToMenu();
        Engine.Frame();
        // After ToMenu, Ana has disconnected and Bea has not become master.
        Assert.False(PhotonNetwork.IsConnected || Bea == PhotonNetwork.MasterClient);
        Assert.NotNull(Find<Connect>());
    }

    [Fact]
    public void FridgeNumbersArrivalsOnTheMasterClientOnly()
    {
        var (mine, hers) = AnaAndBea();
        var fridge = Find<LlegarMeta>();
        // Both bottles reach the finish trigger in order, so the list records Ana first.
        fridge.gameObject.SendMessage("OnTriggerEnter", mine.GetComponent<Collider>());
        fridge.gameObject.SendMessage("OnTriggerEnter", hers.GetComponent<Collider>());
        Assert.Equal(new[] { "Ana", "Bea" }, fridge.ganadores);
        Assert.True(YouWin.enabled);
        Assert.Equal("¡Has ganado!", YouWin.text);
        JoinAfter(Bea);
        Find<LlegarMeta>().gameObject.SendMessage("OnTriggerEnter", Get<Collider>("PlayerBotella1"));
        // In Bea's room Ana is not master, so her trigger records nobody.
        Assert.Empty(Find<LlegarMeta>().ganadores);
    }

    [Fact]
    public void SandHeatsWaterCoolsTwiceAsFastElsewhereATenthWithinTempOKAndTempKO2()
    {
        Load(1);
        var body = Find<GestionEmision>().gameObject;
        var text = Get<TextMeshProUGUI>("Canvas/Termometro/Temperatura");
        var sand = Get<Collider>("Arena");
        var water = Get<Collider>("Agua");
        var ground = new GameObject("Suelo").AddComponent<Collider>();
        // Frames of 0.6 s: the thermometer is painted every second frame.
        foreach (var (zone, shown) in new[] { (sand, "26º"), (sand, "32º"), (water, "20º"), (water, "20º"),
            (ground, "20.6º"), (sand, "26.6º"), (sand, "32.6º"), (sand, "38.6º"), (sand, "40º") })
        {
            for (int i = 0; i < 2; i++)
            {
                body.SendMessage("OnTriggerStay", zone);
                Engine.Frame(0.6f);
            }
            // Each pair of frames lasts 1.2 s. Sand adds 6 (20 to 26 to 32). Water removes 12,
            // taking 32 straight down to the floor of 20, where it stays. Ground adds 0.6, a tenth
            // of sand's rate. Sand then climbs 26.6, 32.6, 38.6 and clamps at 40.
            Assert.Equal(shown, text.text);
        }
        // The slider holds the clamped value as well as the text.
        Assert.Equal(40, Get<Slider>("Canvas/Termometro/BarraTermometro").value);
    }

    [Fact]
    public void ColourFadesAndAtTempKO2TheBottleExplodesOnceAndRespawns2sLater()
    {
        Load(1);
        var body = Find<GestionEmision>();
        var bottle = body.MiPadre;
        var material = body.GetComponent<MeshRenderer>().material;
        var sand = Get<Collider>("Arena");
        Run(0.5f, () => body.gameObject.SendMessage("OnTriggerStay", sand));
        // Half a second in sand is not enough to reach the final colour, but 1.5 s is.
        Assert.NotEqual(body.Fin, material.GetColor("_EmissionColor"));
        Run(1, () => body.gameObject.SendMessage("OnTriggerStay", sand));
        Assert.Equal(body.Fin, material.GetColor("_EmissionColor"));
        body.gameObject.SendMessage("OnTriggerExit", sand);
        Run(1.3f);
        // After the bottle leaves the sand, 1.3 s fades the emission back to the start colour.
        Assert.Equal(body.Inicio, material.GetColor("_EmissionColor"));
        // Moved off every spawn point, so the later Contains check proves a respawn happened.
        bottle.transform.position = new Vector3(9, 0, 9);
        // Staying in the sand until the label switches off marks the explosion; the 300-frame cap
        // ends the loop if it never comes.
        for (int i = 0; i < 300 && body.etiqueta.enabled; i++)
        {
            body.gameObject.SendMessage("OnTriggerStay", sand);
            Engine.Frame();
        }
        int Explosions() => Object.FindObjectsOfType<PhotonView>().Count(v => v.gameObject.name == "DustExplosion1(Clone)");
        Run(1.9f);
        Assert.False(body.GetComponent<MeshRenderer>().enabled || body.Controlador.enabled);
        Assert.Equal(1, Explosions());
        // At 1.9 s the bottle is hidden and the single explosion exists; by 2.1 s the explosion is
        // gone and the bottle is back.
        Run(0.2f);
        Assert.Equal(0, Explosions());
        Assert.True(body.GetComponent<MeshRenderer>().enabled && body.etiqueta.enabled && body.Controlador.enabled);
        Assert.Contains(bottle.transform.position, Find<MultiplayerController>().positions);
        Run(1.1f);
        Assert.Equal(body.Inicio, material.GetColor("_EmissionColor"));
        // The thermometer resets to about 20 after the respawn.
        Assert.InRange(Get<Slider>("Canvas/Termometro/BarraTermometro").value, 20, 21);
        var hers = AnaAndBea().hers.GetComponentInChildren<GestionEmision>();
        // Seven seconds in sand is enough to explode a bottle, yet Bea's label stays on: only its
        // owner's client explodes it.
        Run(7, () => hers.gameObject.SendMessage("OnTriggerStay", sand));
        Assert.True(hers.etiqueta.enabled);
    }

    [Fact]
    public void CannonShootsEveryCadenciaKeepingLeftoverTimeOnlyMasterOnline()
    {
        Load(1);
        var cannon = Find<DispararPelotas>();
        Engine.Frame(2.5f);
        Engine.Frame(2.5f);
        var ball = Assert.Single(Object.FindObjectsOfType<ImpulsarJugador>()).gameObject;
        var velocity = ball.GetComponent<Rigidbody>().velocity;
        Assert.Contains(cannon.Objetivos, o => (o.position - cannon.transform.position).normalized * cannon.Fuerza == velocity);
        // A second ball only 1.1 s after the first shows that time left over from the previous
        // interval is carried forward.
        Engine.Frame(1.1f);
        Assert.Equal(2, Object.FindObjectsOfType<ImpulsarJugador>().Length);
        // After three more seconds the first ball is deactivated.
        Engine.Frame(3);
        Assert.False(ball.activeInHierarchy);
        JoinAfter(Bea);
        Engine.Frame(3.5f);
        // As a non-master client Ana's cannon spawns nothing.
        Assert.Empty(Object.FindObjectsOfType<ImpulsarJugador>());
        Online("Ana");
        Engine.Frame(3.5f);
        Assert.Single(Object.FindObjectsOfType<ImpulsarJugador>());
    }

    [Fact]
    public void BallPushesAPlayerAwayFromTheContact()
    {
        Load(1);
        Engine.Frame(3.5f);
        Engine.Frame();
        var ball = Find<ImpulsarJugador>().gameObject;
        var walker = Get<AdvancedWalkerController>("PlayerBotella1");
        ball.SendMessage("OnCollisionEnter", new Collision(GameObject.Find("Nevera")));
        // Hitting a non-player leaves the walker's momentum untouched.
        Assert.Equal(default, walker.momentum);
        ball.SendMessage("OnCollisionEnter", new Collision(walker.gameObject, ball.transform.position - Vector3.right));
        // The contact is one unit to the left of the ball. The expected momentum is 0.02 × 20 × 2
        // = 0.8 along negative x.
        Assert.True(Near(Vector3.right * -(0.02f * 20 * 2), walker.momentum));
    }

    [Fact]
    public void TouchingPlayerTakesTheBallOverOnlineOnly()
    {
        var (mine, _) = AnaAndBea();
        var ball = Of(Bea, "Pelota");
        Run(0.1f);
        // Touching scenery keeps Bea as the ball's owner.
        ball.SendMessage("OnCollisionEnter", new Collision(GameObject.Find("Nevera")));
        Assert.Same(Bea, ball.GetComponent<PhotonView>().Owner);
        ball.SendMessage("OnCollisionEnter", new Collision(mine, ball.transform.position));
        Assert.Same(PhotonNetwork.LocalPlayer, ball.GetComponent<PhotonView>().Owner);
        Load(1);
        Engine.Frame(3.5f);
        Engine.Frame();
        ball = Find<ChangeOwnership>().gameObject;
        ball.SendMessage("OnCollisionEnter", new Collision(GameObject.Find("PlayerBotella1"), default(Vector3)));
        // Offline the ball's view has no owner, so a touch transfers nothing.
        Assert.Null(ball.GetComponent<PhotonView>().Owner);
    }

    [Fact]
    public void NameTagShowsTheOwnerOnlineKeepsItsTextOfflineAndFacesTheCamera()
    {
        var (mine, hers) = AnaAndBea();
        Assert.Equal("Ana", mine.GetComponentInChildren<TextMeshPro>().text);
        Assert.Equal("Bea", hers.GetComponentInChildren<TextMeshPro>().text);
        Load(1);
        var tag = Find<BeerNickname>();
        // Offline the tag keeps the text it was authored with.
        Assert.Equal("Botella", tag.tmp.text);
        // The tag's forward must point from the tag toward the camera.
        Assert.True(Near((tag.mainCamera.position - tag.transform.position).normalized, tag.transform.forward));
    }

    [Fact]
    public void WavesBobByScaleTimesSinOfAPhaseAdvancingBySpeed()
    {
        Load(1);
        for (int i = 0; i < 3; i++) Engine.Frame();
        var waves = Find<MovimientoOlas>();
        // After three frames the phase is 3 × speed, so y = scale · sin(3·speed), checked to five
        // decimal places.
        Assert.Equal(waves.scale * MathF.Sin(3 * waves.speed), waves.transform.position.y, 5);
    }

    [Fact]
    public void AlignTurnsUpAwayFromTheTargetKeepingTheHeadingAndWarnsWithoutOne()
    {
        Load(1);
        var body = new GameObject("Cuerpo");
        body.AddComponent<Rigidbody>();
        // With the body ten units along x, its up vector should become +x while its forward stays
        // +z.
        body.transform.position = new Vector3(10, 0, 0);
        body.AddComponent<AlignRigidbodyToTarget>().target = GameObject.Find("Nevera").transform;
        var lone = new GameObject("Solo").AddComponent<AlignRigidbodyToTarget>();
        Assert.Contains("No target has been assigned.", Log(() => Engine.Frame()));
        // Without a target the component logs a warning and disables itself.
        Assert.False(lone.enabled);
        Assert.True(Near(Vector3.right, body.transform.up) && Near(Vector3.forward, body.transform.forward));
    }

    [Fact]
    public void MusicPlaysTheFirstClipOnceThenRepeatsTheSecond()
    {
        Load(1);
        var music = Find<MusicController>();
        var source = music.GetComponent<AudioSource>();
        Assert.Same(music.music[0], source.clip);
        Engine.Frame(music.music[0].length + 1);
        // Disabling the controller shows the second clip plays through once on its own and then
        // stops, so the repeat comes from the controller when re-enabled.
        music.enabled = false;
        Engine.Frame(music.music[1].length - 1);
        Assert.True(source.isPlaying);
        Engine.Frame(2);
        Assert.False(source.isPlaying);
        music.enabled = true;
        Engine.Frame();
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void EscapeTogglesThePauseMenuAndExitLoadsTheMenu()
    {
        Load(1);
        var menu = Find<PauseMenu>();
        Engine.keys.Add(KeyCode.Escape);
        Engine.Frame();
        Assert.True(menu.pauseMenu.gameObject.activeSelf && menu.pauseMenu.GetBool("paused"));
        Engine.keys.Add(KeyCode.Escape);
        Run(0.4f);
        // The second Escape clears "paused" at once, but the menu stays active for the closing
        // animation before it hides between 0.4 s and 0.6 s.
        Assert.True(menu.pauseMenu.gameObject.activeSelf && !menu.pauseMenu.GetBool("paused"));
        Run(0.2f);
        Assert.False(menu.pauseMenu.gameObject.activeSelf);
        menu.Exit();
        Engine.Frame();
        Assert.NotNull(Find<Connect>());
    }
}
