/*
 * Plays a timed intro of on-screen messages, then spawns the player through multiplayerController
 * and hides the text, the skip button and itself; Skip ends it early with the same steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Cinematic : MonoBehaviour
{
    public TextMeshProUGUI texto;
    public MultiplayerController multiplayerController;
    public GameObject botonSaltar;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(cinematic());
    }

    IEnumerator cinematic()
    {
        texto.text = "¡Bienvenido a Ultimate Beer Racers!";
        // The messages run 2+4+5+4+3 = 18 seconds before spawning.
        yield return new WaitForSeconds(2);
        texto.text = "Llega a la nevera antes de calentarte.";
        yield return new WaitForSeconds(4);
        texto.text = "Evita la arena a toda costa.";
        yield return new WaitForSeconds(5);
        texto.text = "El agua te refresca.";
        yield return new WaitForSeconds(4);
        texto.text = "¡Buena suerte!";
        yield return new WaitForSeconds(3);
        multiplayerController.Spawn();
        texto.text = "";
        botonSaltar.SetActive(false);
        this.gameObject.SetActive(false);
    }

    public void Skip()
    {
        // Deactivating this object also stops the running coroutine, so Spawn is not called a
        // second time.
        multiplayerController.Spawn();
        texto.text = "";
        botonSaltar.SetActive(false);
        this.gameObject.SetActive(false);
    }

}
