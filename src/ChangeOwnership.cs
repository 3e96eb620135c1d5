/*
 * Asks Photon for ownership of this object when something tagged Player hits it.
 */
using Photon.Pun;
using UnityEngine;

public class ChangeOwnership : MonoBehaviour
{
    PhotonView PV;

    // Start is called before the first frame update
    void Start()
    {
        if (!PhotonNetwork.IsConnected)
            return;

        PV = GetComponent<PhotonView>();
    }

    void OnCollisionEnter(Collision collision)
    {
        // PV is only assigned when connected, so this guard keeps it from being used unset.
        if (!PhotonNetwork.IsConnected)
            return;

        if (collision.gameObject.CompareTag("Player"))
        {
            PV.RequestOwnership();
        }
    }
}
