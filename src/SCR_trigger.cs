using UnityEngine;

public class SCR_trigger : MonoBehaviour
{
    //트리거의 방향 설정 실제로 해당 방향으로 발사되는 것

    //dir1, dir2에 방향을 넣어줌
    public GameObject dir1;
    public GameObject dir2;
    public int ball_power_dir_v; //flow direction에 대한것. (여기서 방향을 -1으로 바꿀 것인지 1로 바꿀 것인지 플러스로 설정할 것인지 마이너스로 설정할 것인지)
    public int ball_power_dir_h;
    public float ball_power_angle_z; //해당 트리거로 만들어놨을 때 아이템 박스의 z 값을 어떻게 되어있는지

    /// <summary>
    /// Reads the direction once at start, with signs pointing from dir1 toward dir2; equal
    /// coordinates give +1. For example, dir1.x 2 and dir2.x -1 give ball_power_dir_v -1. The z
    /// angle is read in the 0 to 360 range.
    /// </summary>
    void Start()
    {
        //direction from_1_to_2
        //세로(수력) 결정

        if(dir1.transform.position.x > dir2.transform.position.x)
        {
            ball_power_dir_v = -1;
        }
        else
        {
            ball_power_dir_v = 1;
        }

        //가로(수압) 결정
        if (dir1.transform.position.y > dir2.transform.position.y)
        {
            ball_power_dir_h = -1;
        }
        else
        {
            ball_power_dir_h = 1;
        }

        //rot = rot.z

        ball_power_angle_z = gameObject.transform.localRotation.eulerAngles.z;
    }
}
