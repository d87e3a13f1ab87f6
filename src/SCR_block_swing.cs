/*
 * Keeps a rope body swinging by pushing it with a torque whose sign flips at two angle limits.
 */
using UnityEngine;

public class SCR_block_swing : MonoBehaviour
{
    public GameObject swingRope;

    public float highAngleValue = 0.05f;
    public float lowAngleValue = -0.05f;

    public float nowAngleValue;
    public float swingpower;

    public bool isAngleUp;

    public int startRotation;
    public float tmppower = 100;
    // Start is called before the first frame update
    void Start()
    {
        // Random.Range with ints excludes 3, so the start angle is one of -30 to 20 degrees in
        // steps of 10.
        startRotation = Random.Range(-3, 3) * 10; //스윙 시작 위치 랜덤으로 설정
        swingRope.transform.localRotation = Quaternion.Euler(0, 0, startRotation);
    }

    // Update is called once per frame
    void Update()
    {
        setAngleValue();
    }

    void setAngleValue()
    {
        if (isAngleUp == true)
        {
            swingpower = 0.1f;
        }
        else
        {
            swingpower = -0.1f;
        }

        // This is the quaternion's z component, not degrees; it is about sin(angle/2), so the
        // ±0.05 limits are roughly ±5.7 degrees.
        nowAngleValue = swingRope.transform.localRotation.z;

        if (nowAngleValue >= highAngleValue)
        {
            isAngleUp = false;
        }

        else if (nowAngleValue <= lowAngleValue)
        {
            isAngleUp = true;
        }

        if (swingRope != null)
        {
            // With the default tmppower of 100 the torque is ±10.
            swingRope.GetComponent<Rigidbody2D>().AddTorque(swingpower * tmppower, ForceMode2D.Force);
        }
    }
}
