/*
 * Decides stage success from how long the ball stays inside the goal trigger. Entering records the
 * time and starts a polling coroutine. Leaving clears the flag, resets
 * GameManager.Instance.is_success and stops the coroutine by the same name it was started with.
 */
using System.Collections;
using UnityEngine;

public class SCR_Goal : MonoBehaviour
{
    //공이 골(도착점)에 들어오면 0.3초마다 체크
    //during_time 동안 골 안에 머무르면 success, 해당 스테이지 클리어, 다음 스테이지 UI

    //is in_goal
    public float is_in_time = 0f;
    public bool is_in_goal = false;
    public GameObject effect_success;
    public float during_time = 1f;



    public void OnTriggerEnter2D(Collider2D collision)
    {

        if (collision.gameObject.tag == "ball")
        {
            is_in_goal = true;
            is_in_time = Time.time;
            StartCoroutine("check_time");

        }
    }
    public void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "ball")
        {
            is_in_goal = false;
            // A huge start time keeps Time.time from passing is_in_time + during_time if a poll
            // still runs.
            is_in_time = 1e+17f;
            GameManager.Instance.is_success = false;
            StopCoroutine("check_time");
        }
    }

    //1초 대기
    private IEnumerator check_time()
    {

        while (is_in_goal && GameManager.Instance.is_success == false) {

            // Polls start on entry and repeat every 0.3 s. With during_time 1 and entry at t=5,
            // the checks at 5.0, 5.3, 5.6 and 5.9 fail, and success comes at about 6.2.
            if (Time.time > (is_in_time + during_time) && GameManager.Instance.is_success ==false)
            {

                GameManager.Instance.is_success = true;

                //success effect
                GameManager.Instance.effect_success = Instantiate(effect_success,new Vector3(0f,-1f,-1f), Quaternion.Euler(new Vector3(-90f, 0f, 0f)));

                //done next stage
                UIManager.Instance.next_stage_UI();

                SoundManager.Instance.playSound_success();

            }

            //약간으 텀을 둔다 
            yield return new WaitForSeconds(0.3f);

        }



    }
}
