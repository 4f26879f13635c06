/*
 * Moves the object every frame in its local space along a direction fixed at Start, optionally
 * adding Physics.gravity as a constant per-second offset.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour {
	
	public float speed = 30f;
	
	public Vector3 baseDir = Vector3.zero;
	
	public Vector3 axis = Vector3.forward;
	
	public bool gravity = false;
	
	Vector3 dir;
	
	void Start () {
        // All three random components are non-negative, so the direction lies in the positive
        // octant before it is scaled by axis and baseDir is added; the default axis keeps only z.
        dir = new Vector3(Random.Range(0f,360f), Random.Range(0f,360f), Random.Range(0f,360f)).normalized;
		dir.Scale(axis);
		dir += baseDir;
	}
	
	void Update () {
        transform.Translate(dir * speed * Time.deltaTime);
       
       if(gravity)
       {
       		transform.Translate(Physics.gravity*Time.deltaTime);
       }
	}
}
