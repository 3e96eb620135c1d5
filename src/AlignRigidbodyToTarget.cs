/*
 * Each physics step, turns the rigidbody so its up axis points away from target while keeping its
 * heading.
 */
using UnityEngine;

public class AlignRigidbodyToTarget : MonoBehaviour 
{
    public Transform target;

    private Transform tr;
    private Rigidbody r;

    private void Start()
    {
        tr = transform;
        r = GetComponent<Rigidbody>();
        if(target == null)
        {
            Debug.LogWarning("No target has been assigned.", this);
            enabled = false;
        }
    }

    private void FixedUpdate()
    {
        Vector3 forward = tr.forward;
        Vector3 toCenter = (tr.position - target.position).normalized;

        // Rotating forward by the same turn that maps up onto toCenter keeps it roughly
        // perpendicular to the new up, which LookRotation needs.
        Quaternion rotation = Quaternion.LookRotation(Quaternion.FromToRotation(tr.up, toCenter) * forward, toCenter);
        r.MoveRotation(rotation);
    }
}
