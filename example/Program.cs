// The player's part: loads the menu, presses its buttons as a player would, steps frames and
// prints what the scripts log and show. No argument plays training; NAME plays online as NAME.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using Photon.Pun;
using Object = UnityEngine.Object;

var shown = new Dictionary<TMP_Text, string>();
Application.quitting += () => Console.WriteLine("> Application.Quit: the player ends");
Scenes.Install();
SceneManager.LoadScene(0);
Run(0.1f);
var connect = Object.FindObjectOfType<Connect>();

if (args.Length == 0)
{
    Say("Entrenamiento");
    connect.Entrenamiento();
    Run(18.1f);
    var bottle = Object.FindObjectOfType<MultiplayerController>().localPlayer;
    Say($"Spawn: {bottle.name} at {bottle.transform.position}");
    var body = bottle.GetComponentInChildren<GestionEmision>();
    var sand = GameObject.Find("Arena").GetComponent<Collider>();
    Say("The bottle stays on the sand");
    Until(() => !body.GetComponent<MeshRenderer>().enabled, 20, () => body.gameObject.SendMessage("OnTriggerStay", sand));
    Say($"The bottle explodes: {GameObject.Find("DustExplosion1(Clone)")?.name} appears");
    Until(() => body.GetComponent<MeshRenderer>().enabled, 3);
    Say($"The bottle respawns at {bottle.transform.position}; explosion gone: {GameObject.Find("DustExplosion1(Clone)") == null}");
    Engine.keys.Add(KeyCode.Escape);
    Run(0.02f);
    Say("Pause menu open: paused = " + GameObject.Find("Pausa").GetComponent<Animator>().GetBool("paused"));
    Object.FindObjectOfType<PauseMenu>().Exit();
}
else
{
    connect.nickname.text = args[0];
    connect.ConnectMultiplayer();
    Say($"ConnectMultiplayer as {args[0]}: loading screen shown = {connect.loadingScreen.activeSelf}");
    Until(() => Object.FindObjectOfType<Cinematic>() != null, 1);
    Say($"In room '{PhotonNetwork.CurrentRoom.Name}' with {PhotonNetwork.PlayerList.Length} player(s), race scene loaded");
    Run(1);
    Say("Skip the intro");
    Object.FindObjectOfType<Cinematic>().Skip();
    var controller = Object.FindObjectOfType<MultiplayerController>();
    Run(0.1f);
    Say($"Spawn: {controller.localPlayer.name} owned by {controller.localPlayer.GetComponent<PhotonView>().Owner.NickName}");
    controller.Empezar();
    Say("Empezar: walker enabled = " + controller.localPlayer.GetComponent<CMF.AdvancedWalkerController>().enabled);
    Run(2);
    Say("The bottle enters the fridge");
    GameObject.Find("Nevera").SendMessage("OnTriggerEnter", controller.localPlayer.GetComponent<Collider>());
    Run(0.1f);
    Say("ToMenu");
    controller.localPlayer.GetComponent<JugadorOnline>().ToMenu();
    Say($"Left the room: connected = {PhotonNetwork.IsConnected}");
}
Run(0.1f);
Say($"Menu loaded: {Object.FindObjectOfType<Connect>() != null}");
Object.FindObjectOfType<OpcionesUnity>().Salir();

void Say(string line) => Console.WriteLine("> " + line);

// Steps frames until done or max seconds have passed, doing each first; prints texts that change.
void Until(Func<bool> done, float max, Action each = null)
{
    for (float t = 0; t < max && !done(); t += 0.02f)
    {
        each?.Invoke();
        Engine.Frame();
        foreach (var text in Object.FindObjectsOfType<TMP_Text>())
            if (text.isActiveAndEnabled && shown.GetValueOrDefault(text) != text.text && (shown[text] = text.text) != "")
                Console.WriteLine($"[{text.gameObject.name}] {text.text}");
    }
}

void Run(float seconds) => Until(() => false, seconds);
