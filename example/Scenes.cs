/*
 * Registers the menu and race builders with Engine, where their list index is the build index that
 * SceneManager.LoadScene uses, and builds the prefabs that Resources.Load and PhotonNetwork find
 * by name. Install must run before any scene loads; each prefab is built in the scene and then
 * handed to Resources.Add, which takes it out. Menu and Race run inside Engine.Frame after the
 * previous scene's objects are cleared, so each load rebuilds fresh objects. Race looks up the
 * ball prefab and places one unregistered bottle of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;
using CMF;

/// <summary>
/// The editor's part: builds scene 0 (the menu) and scene 1 (the race), and the prefabs that the
/// scripts load by name. Each object is in its plainest form.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These are layer numbers: objects get them as their layer, and the bottle's masks hold 1
    /// &lt;&lt; layer, so Sand gives 256 and Water gives 16.
    /// </summary>
    public const int Sand = 8, Water = 4;

    public static void Install()
    {
        // Cleared first so that a second Install does not append duplicate builders and shift the
        // build indices.
        Engine.scenes.Clear();
        Engine.scenes.Add(Menu);
        Engine.scenes.Add(Race);
        Resources.Add("transp1", new Material());
        // Registered before Bottle runs, because Bottle reads it back through Resources.Load; in
        // the other order Explosion would be null.
        Resources.Add("DustExplosion1", New<PhotonView>("DustExplosion1").gameObject);
        Resources.Add("PlayerBotella1", Bottle());
        var ball = New<Rigidbody>("Pelota").gameObject;
        ball.AddComponent<PhotonView>();
        ball.AddComponent<ImpulsarJugador>().FactorFuerza = 2;
        ball.AddComponent<ChangeOwnership>();
        Resources.Add("Pelota", ball);
    }

    static GameObject Obj(string name, Transform parent = null)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        return g;
    }

    static T New<T>(string name, Transform parent = null) where T : Component, new() => Obj(name, parent).AddComponent<T>();

    static void Menu()
    {
        var connect = New<Connect>("Menu");
        connect.loadingScreen = Obj("Cargando");
        connect.nickname = New<TMP_InputField>("Nickname");
        New<OpcionesUnity>("Opciones");
    }

    static void Race()
    {
        Obj("Camera").transform.position = new Vector3(0, 5, -10);
        var controller = New<MultiplayerController>("MultiplayerController");
        controller.positions = new[] { new Vector3(-2, 0, 0), new Vector3(0, 0, 0), new Vector3(2, 0, 0) };
        var canvas = Obj("Canvas").transform;
        var termometro = Obj("Termometro", canvas).transform;
        New<Slider>("BarraTermometro", termometro);
        New<TextMeshProUGUI>("Temperatura", termometro);
        New<TextMeshProUGUI>("YouWin", canvas).text = "¡Has ganado!";
        var intro = New<Cinematic>("Cinematica", canvas);
        intro.texto = New<TextMeshProUGUI>("Texto", canvas);
        intro.botonSaltar = Obj("Saltar", canvas);
        intro.multiplayerController = controller;
        var pause = New<PauseMenu>("PauseMenu");
        pause.pauseMenu = New<Animator>("Pausa", canvas);
        // The pause panel starts inactive, so its Animator gets no Awake and FindObjectsOfType
        // skips it until it is activated.
        pause.pauseMenu.gameObject.SetActive(false);
        New<LlegarMeta>("Nevera").ganadores = new();
        var cannon = New<DispararPelotas>("Canon");
        cannon.Cadencia = 3;
        cannon.Objetivos = new[] { Obj("Objetivo1").transform, Obj("Objetivo2").transform };
        cannon.Objetivos[0].position = new Vector3(-5, 0, 20);
        cannon.Objetivos[1].position = new Vector3(5, 0, 20);
        cannon.Objeto = "Pelota";
        // This Resources.Load needs Install to have registered Pelota before the race scene loads.
        cannon.ObjetoLocal = (GameObject)Resources.Load("Pelota");
        cannon.Fuerza = 20;
        cannon.Vida = 4;
        var water = New<Collider>("Agua").gameObject;
        water.layer = Water;
        water.AddComponent<MovimientoOlas>();
        New<Collider>("Arena").gameObject.layer = Sand;
        var music = New<MusicController>("Musica");
        music.gameObject.AddComponent<AudioSource>();
        music.music = new[] { new AudioClip { length = 30 }, new AudioClip { length = 60 } };
        Bottle();
    }

    static GameObject Bottle()
    {
        var bottle = new GameObject("PlayerBotella1") { tag = "Player" };
        var view = bottle.AddComponent<PhotonView>();
        bottle.AddComponent<Collider>();
        var walker = bottle.AddComponent<AdvancedWalkerController>();
        walker.enabled = false;
        bottle.AddComponent<JugadorOnline>();
        var name = New<BeerNickname>("Nombre", bottle.transform);
        name.PV = view;
        name.tmp = name.gameObject.AddComponent<TextMeshPro>();
        name.tmp.text = "Botella";
        var body = New<GestionEmision>("Cuerpo", bottle.transform);
        body.gameObject.AddComponent<MeshRenderer>();
        body.Quema = new LayerMask { value = 1 << Sand };
        body.Enfria = new LayerMask { value = 1 << Water };
        body.Fin = new Color(1, 0.3f, 0);
        body.TempOK = 20;
        body.TempKO2 = 40;
        body.VelocidadSumarTemperatura = 5;
        body.VelocidadSumarColor = body.VelocidadRestarColor = 1;
        body.PV = view;
        body.Controlador = walker;
        body.Explosion = (GameObject)Resources.Load("DustExplosion1");
        // These fields point inside the bottle's own tree, so GameObject.Copy points each copy's
        // fields at the copy's own parts; Explosion points outside the tree and keeps referring to
        // the prefab.
        body.MiPadre = bottle;
        body.etiqueta = name.gameObject.AddComponent<MeshRenderer>();
        return bottle;
    }
}
