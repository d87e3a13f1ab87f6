/*
 * Moves the ball to obj_output's position as soon as it enters this trigger; setting the position
 * leaves the ball's velocity unchanged.
 */
using UnityEngine;

public class SCR_block_warp : MonoBehaviour 
{
    public GameObject obj_output;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "ball")
        {
            Debug.Log("11");
            collision.gameObject.transform.position = obj_output.transform.position;
        }
    }
}
