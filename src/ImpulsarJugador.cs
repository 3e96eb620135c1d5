using UnityEngine;
using CMF;

public class ImpulsarJugador : MonoBehaviour
{
    Rigidbody _rb;

    public float FactorFuerza;
    // Start is called before the first frame update
    void Start()
    {
        _rb = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Pushes a colliding player away from this body, with strength equal to this body's
    /// speed times FactorFuerza. The player must have an AdvancedWalkerController.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            Vector3 direction = collision.contacts[0].point - this.transform.position;
            float fuerza = _rb.velocity.magnitude * FactorFuerza;

            collision.gameObject.GetComponent<AdvancedWalkerController>().AddMomentum(direction.normalized * Time.deltaTime * fuerza);

        }
    }
}
