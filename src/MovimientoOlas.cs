/*
 * Bobs the object up and down around its start position as a sine wave of height scale; the phase
 * grows by speed every physics step, not scaled by time.
 */
using UnityEngine;

public class MovimientoOlas : MonoBehaviour
{
    public float scale = 0.5f;
    public float speed = 0.5f;

    private float phase = 0;
    private Vector3 startPos;

    void Start()
    {
        startPos = transform.position;
    }

    void FixedUpdate()
    {
        transform.position = startPos + new Vector3(0f, Mathf.Sin(phase) * scale, 0f);

        phase += speed;
    }
}
