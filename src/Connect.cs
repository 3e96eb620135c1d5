/*
 * Menu handlers: connecting sets the nickname and connects, or joins a random room if already
 * connected. Once the master server answers, it joins or creates the room named Room and loads
 * scene 1. Training loads scene 1 offline.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine.SceneManagement;

public class Connect : MonoBehaviourPunCallbacks
{
    public GameObject loadingScreen;
    public TMP_InputField nickname;
    public byte maxPlayers = 8;

    void Start()
    {
        loadingScreen.SetActive(false);
    }

    void Update()
    {
        
    }

    public void ConnectMultiplayer()
    {
        if (PhotonNetwork.IsConnected)
        {
            PhotonNetwork.JoinRandomRoom();
        }
        else
        {
            PhotonNetwork.ConnectUsingSettings();
            PhotonNetwork.GameVersion = "beta1";

            PhotonNetwork.NickName = nickname.text;
        }
        loadingScreen.SetActive(true);
    }

    public override void OnConnectedToMaster()
    {
        SinglePlayerController.isOffline = false;
        // Set before LoadLevel so clients in the room follow the master client's scene.
        PhotonNetwork.AutomaticallySyncScene = true;

        RoomOptions roomOptions = new RoomOptions();
        roomOptions.MaxPlayers = maxPlayers;

        PhotonNetwork.JoinOrCreateRoom("Room", roomOptions, TypedLobby.Default);

        PhotonNetwork.LoadLevel(1);
    }

    public void Entrenamiento()
    {
        // Marks offline mode before the scene loads.
        SinglePlayerController.isOffline = true;
        SceneManager.LoadScene(1);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
