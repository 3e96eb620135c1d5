/*
 * Keeps the room's player list and count up to date as players join, and spawns the local player,
 * finding the existing scene object offline or network-instantiating it at a random position
 * online. It removes the network objects of players who leave, and passes the race start on to the
 * local player's JugadorOnline.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class MultiplayerController : MonoBehaviourPunCallbacks
{
    Player[] players;
    int playerCount;

    public Vector3[] positions;

    [HideInInspector]
    public int posIndex;

    [HideInInspector]
    public GameObject localPlayer;

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        players = PhotonNetwork.PlayerList;
        playerCount = players.Length;

        Debug.Log("Ha entrado jugador número " + playerCount);
    }

    public override void OnJoinedRoom()
    {
        players = PhotonNetwork.PlayerList;
        playerCount = players.Length;

        Debug.Log("Has entrado a la room con el número "+ playerCount);
    }

    public void Spawn()
    {
        if(SinglePlayerController.isOffline)
        {
            localPlayer = GameObject.Find("PlayerBotella1");
        }
        else
        {
            // PUN loads PlayerBotella1 by name; positions must not be empty.
            localPlayer = PhotonNetwork.Instantiate("PlayerBotella1", positions[Random.Range(0, positions.Length)], Quaternion.identity);
        }
       
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        Debug.Log("Jugador se ha ido");

        // Clears the leaving player's networked objects from the room.
        PhotonNetwork.DestroyPlayerObjects(otherPlayer);
    }

    private void OnDrawGizmos()
    {
        foreach (Vector3 pos in positions)
        {
            Gizmos.DrawSphere(pos, 1);
        }
    }

    public void Empezar()
    {
        // Spawn must have run first so that localPlayer is set.
        localPlayer.GetComponent<JugadorOnline>().AvisarEmpezar();
    }
}
