/*
 * Collects launch values when the ball touches a launcher and applies them as forces when the
 * button is released. move_isready is true only while the ball stays inside a "trigger_off" area,
 * and leaving that area clears the flag and both powers. A tip collision copies direction and
 * angle from the SCR_trigger two parents up and sets power from the tip's width, while a head
 * collision uses a small fixed power. Move_ball scales the forces by SCR_BTN's trigger_progress
 * and then clears the values, so each launch needs a new contact.
 */
using UnityEngine;

public class SCR_ball : MonoBehaviour
{
    public float ball_power;
    public float ball_exit_power;
    public float ball_power_dir_v;
    public float ball_power_dir_h;
    public float ball_power_angle;
    public float ball_power_angle_sin;
    public float ball_power_angle_cos;

    public bool move_isready;

    public GameObject BTN;

    // Start is called before the first frame update
    void Start()
    {
        // Move_ball reads trigger_progress from this object, so an object tagged "btn" carrying
        // SCR_BTN has to exist when Start runs.
        BTN = GameObject.FindWithTag("btn");
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "trigger_tip" && move_isready == true)
        {
            ball_power_dir_v = other.transform.parent.transform.parent.GetComponent<SCR_trigger>().ball_power_dir_v;
            ball_power_dir_h = other.transform.parent.transform.parent.GetComponent<SCR_trigger>().ball_power_dir_h;
            ball_power_angle = other.transform.parent.transform.parent.GetComponent<SCR_trigger>().ball_power_angle_z;
            ball_power_angle_cos = Mathf.Abs(1 - Mathf.Cos(other.transform.parent.transform.parent.GetComponent<SCR_trigger>().ball_power_angle_z) * Mathf.Deg2Rad) / 2;
            ball_power_angle_sin = Mathf.Abs(Mathf.Sin(other.transform.parent.transform.parent.GetComponent<SCR_trigger>().ball_power_angle_z) * Mathf.Deg2Rad) / 2;
            // Example: a tip with scale.x 0.5 gives a power of 10.
            ball_power = other.gameObject.transform.localScale.x * 20;
        }
        else if (other.gameObject.tag == "trigger_head" && move_isready == true)
        {
            ball_power = 0.3f;

            // Keeps the exit power at 0.3 or more, and Move_ball applies it along both axes.
            if (ball_exit_power <= 0.1f)
            {
                ball_exit_power = 0.3f;
            }
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "trigger_off")
        {
            move_isready = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "trigger_off")
        {
            move_isready = false;
            ball_power = 0f;
            ball_exit_power = 0f;
        }

    }

    public void Move_ball()
    {
        Debug.Log("ball_power_angle : " + ball_power_angle);
        // Angles near 0 or 180 degrees take the first branch and the rest take the second; exactly
        // 315, and 360 or more, also fall to the second.
        if ((ball_power_angle >= 0 && ball_power_angle < 45) || (ball_power_angle >= 135 && ball_power_angle < 225) ||
            (ball_power_angle > 315 && ball_power_angle < 360))
        {
            // Example: dir_v 1, a cos factor of 0.5, power 10 and progress 0.5 give a horizontal
            // impulse of 2.5.
            GetComponent<Rigidbody2D>().AddForce(new Vector3((ball_power_dir_v * ball_power_angle_cos) * ball_power * BTN.GetComponent<SCR_BTN>().trigger_progress, ball_exit_power, 0), ForceMode2D.Impulse);
            GetComponent<Rigidbody2D>().AddForce(new Vector3(ball_exit_power, (ball_power_dir_h * ball_power_angle_sin) * ball_power * BTN.GetComponent<SCR_BTN>().trigger_progress, 0), ForceMode2D.Force);
            Debug.Log("vv");
        }
        else
        {
            GetComponent<Rigidbody2D>().AddForce(new Vector3((ball_power_dir_v * ball_power_angle_sin) * ball_power * BTN.GetComponent<SCR_BTN>().trigger_progress, ball_exit_power, 0), ForceMode2D.Force);
            GetComponent<Rigidbody2D>().AddForce(new Vector3(ball_exit_power, (ball_power_dir_h * ball_power_angle_cos) * ball_power * BTN.GetComponent<SCR_BTN>().trigger_progress, 0), ForceMode2D.Impulse);
            Debug.Log("hh");
        }

        move_isready = false;
        ball_power = 0f;
        ball_exit_power = 0f;
    }
}
