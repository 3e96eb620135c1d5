/*
 * Checks each frame, in the editor too, whether the PUN server settings lack a chat AppId, showing
 * a red warning in Description until one is set and then clearing it.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
public class ChatAppIdCheckerUI : MonoBehaviour
{
    public Text Description;

    public void Update()
    {
        if (string.IsNullOrEmpty(PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat))
        {
            // Description is optional; with none assigned nothing is shown.
            if (this.Description != null)
            {
                this.Description.text = "<Color=Red>WARNING:</Color>\nPlease setup a Chat AppId in the PhotonServerSettings file.";
            }
        }
        else
        {
            if (this.Description != null)
            {
                this.Description.text = string.Empty;
            }
        }
    }

}
