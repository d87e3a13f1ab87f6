/*
 * Lifts the ball while it stays in this trigger by adding an upward impulse of lev_power on each
 * physics step of contact.
 */
using UnityEngine;

public class SCR_block_lev : MonoBehaviour
{
    public float lev_power = 0.1f;

    public void OnTriggerStay2D(Collider2D collision) {
		if (collision.gameObject.tag == "ball") {
			collision.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector3(0, lev_power, 0), ForceMode2D.Impulse);
		}
	}
}
