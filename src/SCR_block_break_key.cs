/*
 * When the ball hits this key, the key hides itself and the linked block, returns the ball to its
 * start point and shows a key effect for 3 seconds.
 */
using UnityEngine;

public class SCR_block_break_key : MonoBehaviour
{
    public GameObject block_break;
    public GameObject key_effect;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "ball")
        {
            gameObject.SetActive(false);
            block_break.gameObject.SetActive(false);
            GameManager.instance.f_ball_reset();

            key_effect.gameObject.SetActive(true);
            SoundManager.Instance.playSound_key();
            // Called by name, so play_key_effect has to keep its name.
            Invoke("play_key_effect",3f);
        }
    }

    public void play_key_effect()
    {
        key_effect.gameObject.SetActive(false);
    }
}
