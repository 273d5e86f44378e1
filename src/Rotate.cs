/*
 * Spins its object around axis each frame, by speed times frame time.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
	public Vector3 axis = new Vector3(0, 0 , 1);
	public float speed = 1;
	
	
	private void Update()
	{
		transform.RotateAround (axis, Time.deltaTime * speed);
	}
}
