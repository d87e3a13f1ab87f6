/*
 * Moves moveblock back and forth between the local positions of dot1 and dot2 in a coroutine that
 * Start begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SCR_block_move : MonoBehaviour 
{
    public GameObject dot1;
	public GameObject dot2;

	public Vector3 pos_dot1;
	public Vector3 pos_dot2;

	public GameObject moveblock;

	public float k;
	public Vector3 targetangle;
	public float move_grade = 1;
	public float move_maxgrade = 40;

	public int move_dir = 1;

	public void Start() {
		pos_dot1 = dot1.transform.localPosition;
		pos_dot2 = dot2.transform.localPosition;
		moveblock.transform.localPosition = pos_dot1;
		// This is the angle of the line from dot2 to dot1; for example, dot1 (0,0) and dot2 (4,0)
		// give 180 degrees.
		targetangle = new Vector3(0, 0,GetDegree(pos_dot2, pos_dot1));		
		moveblock.transform.localEulerAngles = targetangle;
		StartCoroutine("move_block");
	}
	
	private float GetDegree(Vector3 _from, Vector3 _to) {
		return Mathf.Atan2(_to.y-_from.y, _to.x-_from.x)*180/Mathf.PI;        
    }
	
	IEnumerator move_block(){
		while(true){
			move_grade = 0;
			// Each pass is 40 steps of (dot2 - dot1)/40, one every 0.05 s, so about 2 seconds; in
			// the example above each step moves 0.1.
			while(move_grade <move_maxgrade){
				moveblock.transform.localPosition += ((pos_dot2-pos_dot1)/move_maxgrade) * move_dir;
				yield return new WaitForSeconds(0.05f);
				move_grade++;
			
			}
			// Flipping the sign sends the next pass back along the same line.
			move_dir *= -1;
			move_grade = 1;
			yield return new WaitForSeconds(0.05f);
		}
		
		
	}
}
