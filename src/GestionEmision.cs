/*
 * Tracks a player's temperature through trigger contacts: a collider on a Quema layer heats it and
 * fades its emission color toward Fin, a collider on an Enfria layer cools it and fades toward
 * Inicio, and with neither it slowly warms. Trigger callbacks set the _quemando and _curando
 * flags, Update reads them to pick a heating rate, and _quemadoAjustado makes sure each state
 * change starts a single color fade. About once per second the thermometer UI is refreshed; at
 * TempKO2 the body explodes, hides for two seconds, respawns at a random MultiplayerController
 * position and has its state reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using CMF;
using Photon.Pun;
using Photon.Realtime;

public class GestionEmision : MonoBehaviour
{
    public LayerMask Quema;
    public LayerMask Enfria;
    [ColorUsage(true, true)]
    public Color Inicio;
    [ColorUsage(true, true)]
    public Color Fin;

    /// <summary>
    /// TempOK is the starting and lowest temperature and TempKO2 the highest, at which Morir runs.
    /// </summary>
    public float TempOK;
    public float TempKO1;
    public float TempKO2;

    public float VelocidadSumarTemperatura;
    public float VelocidadSumarColor;
    public float VelocidadRestarColor;

    Material _elMaterial;
    Color _myColor;

    float _temp;

    bool _quemando;
    /// <summary>
    /// False means the color fade for the current heating state still has to be started by Update.
    /// </summary>
    bool _quemadoAjustado;

    /// <summary>
    /// Heating rate at rest, set in Start to a tenth of VelocidadSumarTemperatura, e.g. 5 gives 0.5
    /// degrees per second.
    /// </summary>
    float _velocidadReposo;
    /// <summary>
    /// Seconds since the last thermometer refresh; it also paces the death check.
    /// </summary>
    float _tpintar;
    bool _curando;

    public PhotonView PV;

    Slider termometro;
    TextMeshProUGUI temperatura;

    public AdvancedWalkerController Controlador;

    public GameObject Explosion;

    public GameObject MiPadre;

    public MeshRenderer etiqueta;

    void Start()
    {
        _tpintar = 0;
        _curando = false;
        _quemadoAjustado = false;
        _quemando = false;
        _temp = TempOK;
        _velocidadReposo = VelocidadSumarTemperatura / 10f;

        
        Material mat = Resources.Load("transp1") as Material;
        // A private copy of the resource material, so changing its emission color affects only
        // this renderer and not everything sharing the asset.
        _elMaterial = Instantiate(mat);

        gameObject.GetComponent<MeshRenderer>().material = _elMaterial;
        _myColor = Color.Lerp(Inicio, Fin, 0);

        //Termometro
        termometro = GameObject.Find("Canvas/Termometro/BarraTermometro").GetComponent<Slider>();
        temperatura = GameObject.Find("Canvas/Termometro/Temperatura").GetComponent<TextMeshProUGUI>();
        // The slider spans the same range the temperature is clamped to.
        termometro.maxValue = TempKO2;
        termometro.minValue = TempOK;
    }

    void RevisarTrigger(Collider other)
    {
        // A collider on both masks first sets heating, then Enfriando clears it, so cooling wins.
        Quemando(CheckLayer(Quema, other.gameObject.layer));
        Enfriando(CheckLayer(Enfria, other.gameObject.layer));
    }

    // Update is called once per frame
    void Update()
    {
        if (_quemando)
        {
            if (!_quemadoAjustado)
            {
                _quemadoAjustado = true;
                StartCoroutine(CambiarColor(_myColor, Fin, VelocidadSumarColor));
            }
        } 
        

        if (_quemando)
        {
            SumarTemperatura(VelocidadSumarTemperatura);
        } else
        {
            // This also runs on the first frame, since _quemadoAjustado starts false, fading
            // toward Inicio.
            if (!_quemadoAjustado)
            {
                _quemadoAjustado = true;
                StartCoroutine(CambiarColor(_myColor, Inicio, VelocidadRestarColor));
            }

            if (_curando)
            {
                // Cooling runs at twice the heating rate, e.g. rate 5 gives -10 degrees per
                // second.
                SumarTemperatura(-VelocidadSumarTemperatura * 2);
            } else
            {
                SumarTemperatura(_velocidadReposo);
            }
        }
        
    }

    void SumarTemperatura(float cuanto)
    {
        // Scaled by frame time, then clamped: at 30 degrees, rate 5 and deltaTime 0.02 the result
        // is 30.1.
        _temp = _temp + Time.deltaTime * cuanto;
        _temp = Mathf.Clamp(_temp, TempOK, TempKO2);
        _tpintar += Time.deltaTime;
        // Refresh and death check run only after a full second has accumulated; the clamp keeps
        // the value at TempKO2 until then.
        if (_tpintar > 1)
        {
            PintarTermometro();
            _tpintar = 0;
            if (_temp >= TempKO2)
            {
                Morir();
            }
        }
    }

    void Morir()
    {
        // A dead bottle stops heating until it respawns, so it explodes only once.
        enabled = false;
        // Stops movement and hides the bottle and its label while the explosion plays.
        Controlador.enabled = false;
        GetComponent<MeshRenderer>().enabled = false;
        etiqueta.enabled = false;

        GameObject boom = null;
        // Offline the Explosion prefab is spawned locally; online PUN instantiates the resource
        // named DustExplosion1.
        if (!PhotonNetwork.IsConnected)
        {
            boom = Instantiate(Explosion, transform.position, Quaternion.identity);
        }
        else
        {
            // Only the owner spawns the networked explosion, so clients don't each create one.
            // Non-owners get no boom, but still show and reset this bottle 2 seconds later.
            if (PV.IsMine)
            {
                boom = PhotonNetwork.InstantiateSceneObject("DustExplosion1", transform.position, Quaternion.identity, 0);
            }
            
        }

        // boom can be null here; the coroutine only destroys it online when it exists.
        StartCoroutine(BorrarExplosion(boom));
        
    }

    IEnumerator BorrarExplosion(GameObject boom)
    {
        yield return new WaitForSeconds(2);
        if (!PhotonNetwork.IsConnected)
        {
            Destroy(boom);
        }
        else if (boom != null)
        {
            PhotonNetwork.Destroy(boom);
        }
        
        MultiplayerController contro = GameObject.Find("MultiplayerController").GetComponent<MultiplayerController>();

        // Moves the whole player root (MiPadre) to a random spawn point; this needs an object
        // named MultiplayerController with at least one position.
        MiPadre.transform.position = contro.positions[Random.Range(0, contro.positions.Length)];

        Controlador.enabled = true;
        enabled = true;

        // Restores start values; with _quemadoAjustado false, the next Update starts a fade toward
        // Inicio.
        ResetMio();
    }

    void ResetMio()
    {
        GetComponent<MeshRenderer>().enabled = true;
        etiqueta.enabled = true;

        _tpintar = 0;
        _curando = false;
        _quemadoAjustado = false;
        _quemando = false;
        _temp = TempOK;
        _myColor = Color.Lerp(Inicio, Fin, 0);
    }

    void PintarTermometro()
    {
        // Every bottle finds the same scene thermometer, so only the owner's or an offline bottle
        // writes to it.
        if (PV.IsMine || !PhotonNetwork.IsConnected)
        {
            termometro.value = _temp;

            // Rounds to one decimal, e.g. 36.47 shows as 36.5º.
            temperatura.text = Mathf.Round(_temp * 10) / 10 + "º";
        }
    }

    /// <summary>
    /// Flags change only on a real transition, so staying in a heating trigger each frame does not
    /// restart the fade.
    /// </summary>
    void Quemando(bool que)
    {
        if (que)
        {
            if (!_quemando)
            {
                _quemando = true;
                _quemadoAjustado = false;
            }
        }
        else
        {
            if (_quemando)
            {
                _quemando = false;
                _quemadoAjustado = false;
            }
        }
    }

    void Enfriando(bool que)
    {
        if (que)
        {
            _quemando = false;
            _quemadoAjustado = false;
            _curando = true;
        }
        else
        {
            _curando = false;
        }
    }

    bool CheckLayer(LayerMask mascara, int capa)
    {
        // Tests the layer's bit in the mask, e.g. layer 8 checks bit value 256.
        return ((mascara.value & (1 << capa)) > 0);
    }

    void OnTriggerStay(Collider other)
    {
        RevisarTrigger(other);
    }
    /// <summary>
    /// Leaving any trigger clears both states; a trigger still overlapping sets them again on its
    /// next OnTriggerStay.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        Quemando(false);
        Enfriando(false);
    }
    void OnTriggerEnter(Collider other)
    {
        RevisarTrigger(other);
    }

    IEnumerator CambiarColor(Color primero, Color segundo, float tiempo)
    {
        // The heating state at the start is kept, and any change after a wait aborts the fade so
        // it stops overwriting _myColor; with tiempo 2 it sets 11 colors from t=0 to t=1, 0.2
        // seconds apart.
        bool entrar_quemando = _quemando;
        Debug.Log("empiezo corutina con quemando " + _quemando);
        float Pasos = 10;
        float esperaFun = tiempo / Pasos;
        for (float i = 0; i <= Pasos; i++)
        {
            _myColor = Color.Lerp(primero, segundo, Mathf.Clamp01(i / Pasos));
            _elMaterial.SetColor("_EmissionColor", _myColor);
            yield return new WaitForSeconds(esperaFun);

            if (entrar_quemando != _quemando)
            {
                Debug.Log("aborto corutina");
                break;
            }
        }
        Debug.Log("acabo corutina");
    }
}
