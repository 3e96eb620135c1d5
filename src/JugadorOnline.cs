/*
 * Handles one player's race: offline the walker controller is enabled at Start, while online the
 * EmpezarCarrera RPC enables it on every client and starts the race timer. The LlegadaMeta RPC,
 * sent by the finish line, stops the owner's timer and shows the win text, or a lose message for
 * any position other than 1. ToMenu leaves the room, disconnects and loads scene 0.
 */
using UnityEngine;
using Photon.Pun;
using CMF;
using TMPro;
using Photon.Realtime;

public class JugadorOnline : MonoBehaviour
{
    PhotonView PV;
    AdvancedWalkerController control;

    float _tiempoJuego;
    float _miTiempo;
    bool _contarTiempo;
    
    GameObject ganadoObj;
    GameObject button;

    void Start()
    {
        _tiempoJuego = 0;
        _contarTiempo = false;
        control = GetComponent<AdvancedWalkerController>();
        if (PhotonNetwork.IsConnected)
        {
            PV = GetComponent<PhotonView>();
        } else
        {
            control.enabled = true;
        }
        
        ganadoObj = GameObject.Find("Canvas/YouWin");
        // The result text stays hidden until LlegadaMeta shows it.
        ganadoObj.GetComponent<TextMeshProUGUI>().enabled = false;
    }

    [PunRPC]
    void LlegadaMeta(string jugador, int posicion)
    {
        Debug.Log("RPC El jugador " + jugador + " ha llegado en " + posicion + "º");
        // The RPC runs on each client's copy of this player; only the owner's copy touches the
        // local UI.
        if (PV.IsMine)
        {
            Debug.Log("PV es mia, " + PV.Owner.NickName);
            _miTiempo = _tiempoJuego;
            _contarTiempo = false;
            ganadoObj.GetComponent<TextMeshProUGUI>().enabled = true;
            if (posicion != 1)
            {
                ganadoObj.GetComponent<TextMeshProUGUI>().text = "¡Has perdido!";
            }
        }
    }

    public void ToMenu()
    {
        PhotonNetwork.LeaveRoom(true);
        PhotonNetwork.Disconnect();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    [PunRPC]
    void EmpezarCarrera()
    {
        control.enabled = true;
        _contarTiempo = true;
    }

    private void Update()
    {
        if (_contarTiempo)
        {
            _tiempoJuego += Time.deltaTime;
        }
    }
    public void AvisarEmpezar()
    {
        if (PhotonNetwork.IsConnected)
        {
            // RpcTarget.All also runs the RPC on the sender, so the local player starts too.
            PV.RPC("EmpezarCarrera", RpcTarget.All);
        }
    }
}
