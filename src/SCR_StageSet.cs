/*
 * Serializable lists of stage pieces. Each entry pairs a prefab GameObject with the position and,
 * where present, the rotation and scale to place it at. The four classes below share this shape
 * for ball, trigger, line and goal entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SCR_StageSet : MonoBehaviour

{
    public  List<Stage_format_ball> stage_set_ball = new List<Stage_format_ball>();
    public List<Stage_format_trigger> stage_set_trigger = new List<Stage_format_trigger>();
    public List<Stage_format_line> stage_set_line = new List<Stage_format_line>();
    public List<Stage_format_goal> stage_set_goal = new List<Stage_format_goal>();
   


}
[Serializable]
public class Stage_format_ball
{
    public GameObject obj_ball;
    /// <summary>
    /// Ball entries hold only a position, with no rotation or scale.
    /// </summary>
    public Vector3 pos_ball;



}


[Serializable]
public class Stage_format_trigger
{
    public GameObject obj_trigger;
    public Vector3 pos_trigger;
    public Vector3 rot_trigger;
    public Vector3 scl_trigger;



}
[Serializable]
public class Stage_format_line
{
    public GameObject obj_line;
    public Vector3 pos_line;
    public Vector3 rot_line;

}
[Serializable]
public class Stage_format_goal
{
    public GameObject obj_goal;
    public Vector3 pos_goal;
    public Vector3 rot_goal;

}
