/*
 * Spins the body with a constant torque on each physics step, and a negative amount reverses the
 * direction.
 */
using UnityEngine;

public class SCR_block_spin_auto : MonoBehaviour
{
    public Rigidbody2D rigid2d;

    public float amount =1f;

    private void FixedUpdate()
    {
        rigid2d.AddTorque(amount, ForceMode2D.Force);
    }
}
