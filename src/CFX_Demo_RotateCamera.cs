/*
 * Orbits the object around rotationCenter, about world up, at speed degrees per second while the
 * static rotating flag is true; all instances share that flag.
 */
using UnityEngine;

public class CFX_Demo_RotateCamera : MonoBehaviour {
	
	public float speed = 30f;
	
	public Transform rotationCenter;

	public static bool rotating = true;
	
	void Update () {
		
		if(rotating == true)
		{
			transform.RotateAround(rotationCenter.position, Vector3.up, speed * Time.deltaTime);
		}
	}
}
