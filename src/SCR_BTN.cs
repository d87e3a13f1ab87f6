/*
 * Turns a held button or the space key into a charge level for the launchers. While it is held,
 * FixedUpdate slides the second child of every trigger and raises trigger_progress by 0.01 per
 * physics step, so a full charge takes 100 steps. On release the children slide back and the
 * progress returns to 0. Nothing moves while a popup is open.
 */
using UnityEngine;

public class SCR_BTN : MonoBehaviour
{
    public GameObject obj_ball;

    public float trigger_progress;

    public bool trigger_ison;

    void FixedUpdate()
    {
        if(UIManager.Instance.is_popup == 0)
        {
            if (trigger_ison == true && trigger_progress < 1)
            {
                for (int i = 0; i < GameManager.Instance._lst_Trigger.Count; i++)
                {
                    // Example: with scale.x 2, each step moves the child 0.01 to the left, which
                    // is its half-width of 1 times 0.01.
                    if (GameManager.Instance._lst_Trigger[i].transform.GetChild(1).localScale.x > 0)
                    {
                        GameManager.Instance._lst_Trigger[i].transform.GetChild(1).localPosition -= new Vector3((GameManager.Instance._lst_Trigger[i].transform.GetChild(1).localScale.x * 0.5f) * 0.01f, 0, 0);
                    }
                }
                trigger_progress += 0.01f;
            }

            else if (trigger_ison == true && trigger_progress >= 1)
            {

                for (int i = 0; i < GameManager.Instance._lst_Trigger.Count; i++)
                {
                    // At full charge each child snaps to its local origin and the progress is held
                    // at 1.
                    GameManager.Instance._lst_Trigger[i].transform.GetChild(1).localPosition = new Vector3(0, 0, 0);
                }

                trigger_progress = 1;
            }

            else if (trigger_ison == false)
            {
                for (int i = 0; i < GameManager.Instance._lst_Trigger.Count; i++)
                {
                    // On release the child moves back 30% of its half-width per step; once it is
                    // within 99% of the half-width it is set exactly to the half-width, for
                    // example 1 when scale.x is 2.
                    if (GameManager.Instance._lst_Trigger[i].transform.GetChild(1).localPosition.x <
                        (GameManager.Instance._lst_Trigger[i].transform.GetChild(1).localScale.x * 0.5f) * 0.99f)
                    {
                        GameManager.Instance._lst_Trigger[i].transform.GetChild(1).localPosition +=
                        new Vector3((GameManager.Instance._lst_Trigger[i].transform.GetChild(1).localScale.x * 0.5f) * 0.3f, 0, 0);
                    }
                    else
                    {
                        GameManager.Instance._lst_Trigger[i].transform.GetChild(1).localPosition =
                        new Vector3((GameManager.Instance._lst_Trigger[i].transform.GetChild(1).localScale.x * 0.5f), 0, 0);
                    }
                }

                trigger_progress = 0;
            }

            if (Input.GetKeyDown("space"))
            {
                btn_down();
            }

            if (Input.GetKeyUp("space"))
            {
                btn_up();
            }
        }
    }

    public void btn_down()
    {
        trigger_ison = true;
    }

    public void btn_up()
    {
        // The progress is only reset in the next FixedUpdate, so Move_ball still reads the charge
        // built up so far.
        trigger_ison = false;

        if (obj_ball == null)
        {
            // Falls back to pool element 0 when no ball was assigned.
            obj_ball = GameManager.Instance._lst_Pool[0];
        }

        obj_ball.GetComponent<SCR_ball>().Move_ball();
    }
}
