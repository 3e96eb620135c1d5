/*
 * Shows the owner's Photon nickname on a text label and turns it toward the object named Camera
 * every frame.
 */
using UnityEngine;
using TMPro;
using Photon.Pun;

public class BeerNickname : MonoBehaviour
{
    [HideInInspector]
    public Transform mainCamera;
    public PhotonView PV;
    public TextMeshPro tmp;

    private void Awake()
    {
        mainCamera = GameObject.Find("Camera").transform;
    }

    private void Start()
    {
        // Offline the text is left as set.
        if (!PhotonNetwork.IsConnected)
            return;

        tmp.text = PV.Owner.NickName;
    }

    private void Update()
    {
        transform.LookAt(mainCamera);
    }
}
