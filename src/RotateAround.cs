/*
 * Rotates its object by speed, in degrees per second, every frame.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour {

	public Vector3 speed;

	void Update () {
		transform.Rotate (speed * Time.deltaTime);
	}

}
