/*
 * Finish-line trigger: on the master client it records each arriving player's nickname and sends
 * LlegadaMeta with that name and the arrival position, the list count starting at 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class LlegarMeta : MonoBehaviour
{
    public List<string> ganadores;
    

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            if (PhotonNetwork.IsMasterClient)
            {
                PhotonView PV = other.GetComponent<PhotonView>();
                // A player entering again is added again and gets a new position.
                ganadores.Add(PV.Owner.NickName);
                PV.RPC("LlegadaMeta", RpcTarget.All, PV.Owner.NickName, ganadores.Count);
            }
        }
    }
}
