/*
 * Caps the frame rate at 60 on start and lets a UI call quit the application.
 */
using UnityEngine;

public class OpcionesUnity : MonoBehaviour
{
    private void Start()
    {
        Application.targetFrameRate = 60;
    }
    public void Salir()
    {
        Application.Quit();
    }
}
