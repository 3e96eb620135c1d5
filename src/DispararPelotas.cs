/*
 * Fires a projectile at a random target every Cadencia seconds with an impulse of Fuerza and
 * removes it after Vida seconds. Offline it instantiates ObjetoLocal; online only the master
 * client spawns a networked scene object from the prefab named Objeto, so each shot exists once
 * for all clients.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class DispararPelotas : MonoBehaviour
{
    public float Cadencia;
    public Transform[] Objetivos;
    public string Objeto;
    public GameObject ObjetoLocal;
    public float Fuerza;
    public float Vida;
    float _t;

    // Start is called before the first frame update
    void Start()
    {
        _t = 0;
    }

    // Update is called once per frame
    void Update()
    {
        _t += Time.deltaTime;
        if(_t > Cadencia)
        {
            // Subtracting instead of zeroing keeps the leftover time: Cadencia 2 and _t 2.1 leave
            // 0.1 toward the next shot.
            _t -= Cadencia;
            Disparar();
        }
    }

    void Disparar()
    {
        // The int overload excludes the upper bound, so the index runs from 0 to Length-1.
        int Elegido = Random.Range(0, Objetivos.Length);
        GameObject Dardo;
        if (!PhotonNetwork.IsConnected)
        {
            Dardo = Instantiate(ObjetoLocal, transform.position, Quaternion.identity);   
        }
        else
        {
            if (!PhotonNetwork.IsMasterClient)
                return;

            Dardo = PhotonNetwork.InstantiateSceneObject(Objeto, transform.position, Quaternion.identity);
        }
        

        Vector3 direccion = Objetivos[Elegido].position - transform.position;

        Dardo.GetComponent<Rigidbody>().AddForce(direccion.normalized * Fuerza, ForceMode.Impulse);

        StartCoroutine(BorrarDisparo(Dardo));
    }

    IEnumerator BorrarDisparo(GameObject dardo)
    {
        yield return new WaitForSeconds(Vida);
        if (!PhotonNetwork.IsConnected)
        {
            Destroy(dardo);
        }
        else
        {
            PhotonNetwork.Destroy(dardo);
        }
    }
}
