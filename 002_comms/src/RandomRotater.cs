/*
 * Spins the object about axis at speed degrees per second, on top of the fixed initialRotation.
 */
using UnityEngine;

public class RandomRotater : MonoBehaviour {
	public Vector3 initialRotation = new Vector3();
	public Vector3 axis = new Vector3(0.0f, 0.0f, 1.0f);
	public float distance = 80.0f;
	public float speed = 0.01f;
	float t = 0.0f;
	
	void Update () {
		t += speed * Time.deltaTime;
		transform.localRotation = Quaternion.Euler(initialRotation) * Quaternion.AngleAxis(t, axis);
	}
}
