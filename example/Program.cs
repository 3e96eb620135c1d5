// The player's part: loads the menu, presses its buttons as a player would, steps frames and
// prints what the scripts log and show. No argument plays training; NAME plays online as NAME.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using Photon.Pun;
using Object = UnityEngine.Object;

// Last text printed for each TMP_Text, so Until prints a text only when it changes; a text first
// seen empty is recorded but not printed.
var shown = new Dictionary<TMP_Text, string>();
// If a script calls Application.Quit, the process ends here with code 0 and no later step runs.
Application.quitting += () => { Say("Application.Quit: the player ends"); Environment.Exit(0); };
Scenes.Install();
// LoadScene only records the index, and the menu is built at the next Engine.Frame, so the frames
// that Run steps must come before Find<Connect>.
SceneManager.LoadScene(0);
Run(0.1f);
var connect = Find<Connect>();
if (args.Length == 0)
{
    Say("Entrenamiento");
    connect.Entrenamiento();
    Run(18.1f);
    var bottle = Find<MultiplayerController>().localPlayer;
    var body = bottle.GetComponentInChildren<GestionEmision>();
    Say($"Spawn: {bottle.name}; it stays on the sand");
    // Re-sends the sand contact every frame, as a resting body gets OnTriggerStay, for up to 20
    // simulated seconds or until the bottle's controller is disabled.
    Until(() => !body.Controlador.enabled, 20, () => body.gameObject.SendMessage("OnTriggerStay", GameObject.Find("Arena").GetComponent<Collider>()));
    Say($"It explodes: {GameObject.Find("DustExplosion1(Clone)")?.name}");
    Until(() => body.Controlador.enabled, 3);
    Say($"It respawns at {bottle.transform.position}");
    // Engine.Frame clears keys after each frame, so this press lasts only for the one frame that
    // Run(0.02f) steps.
    Engine.keys.Add(KeyCode.Escape);
    Run(0.02f);
    Say("Escape: paused = " + Find<PauseMenu>().pauseMenu.GetBool("paused"));
    Find<PauseMenu>().Exit();
}
else
{
    connect.nickname.text = args[0];
    connect.ConnectMultiplayer();
    Say($"ConnectMultiplayer as {args[0]}: loading screen shown = {connect.loadingScreen.activeSelf}");
    Run(1);
    Say($"In room {PhotonNetwork.CurrentRoom.Name}; skip the intro");
    Find<Cinematic>().Skip();
    Run(0.1f);
    var bottle = Find<MultiplayerController>().localPlayer;
    Say($"Spawn: {bottle.name} of {bottle.GetComponent<PhotonView>().Owner.NickName}; Empezar");
    Find<MultiplayerController>().Empezar();
    Run(2);
    Say("It enters the fridge");
    GameObject.Find("Nevera").SendMessage("OnTriggerEnter", bottle.GetComponent<Collider>());
    Run(0.1f);
    Say("ToMenu");
    bottle.GetComponent<JugadorOnline>().ToMenu();
}
Run(0.1f);
Say($"Menu: {Find<Connect>() != null}");
Find<OpcionesUnity>().Salir();

T Find<T>() => Object.FindObjectOfType<T>();

void Say(string line) => Console.WriteLine("> " + line);

// Steps frames until done or max seconds have passed, doing each first; prints texts that change.
void Until(Func<bool> done, float max, Action each = null)
{
    // done is tested before each frame, so if it already holds, no frame runs; the 0.02 step
    // matches Frame's default deltaTime, which makes max a count of simulated seconds.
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
