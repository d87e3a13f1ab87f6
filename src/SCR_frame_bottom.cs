/*
 * A ball that hits this bottom frame is hidden, which takes it out of play, and one life is lost
 * through GameManager.
 */
using UnityEngine;


public class SCR_frame_bottom : MonoBehaviour
{
    //공이 바닥에 닿으면 라이프를 줄인다
    private void OnCollisionEnter2D(Collision2D collision)
    {
        
        if (collision.gameObject.tag == "ball")
        {
            collision.gameObject.SetActive(false);
            minus_life();
        }

    }

    public void minus_life()
    {
        GameManager.Instance.f_life_minus();
    }



}
