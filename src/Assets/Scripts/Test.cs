/*
 * Each physics step adds a gravity force scaled by mass to the Rigidbody2D while useGravity is
 * true.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    [HideInInspector]
    public Rigidbody2D rigidbody;

    public bool useGravity = true;

    void Awake()
    {

    }

    void FixedUpdate()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        if (useGravity)
        {
            rigidbody.AddForce(Physics2D.gravity * rigidbody.mass);
        }
    }
}
