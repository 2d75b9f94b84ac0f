/*
 * Spins three transforms every frame at 90 degrees per second, frame-rate independent, rotella and
 * maschera about their local back axis and top about its forward axis, the opposite way.
 */
using UnityEngine;

public class Rotella : MonoBehaviour {
	[Space(10)]
	public Transform rotella;
	public Transform maschera;
	public Transform top;
	float speed = 90f;
	
	// Update is called once per frame
	void Update () {
		rotella.transform.rotation = rotella.transform.rotation * Quaternion.AngleAxis(Time.deltaTime * speed, Vector3.back);
		maschera.transform.rotation = maschera.transform.rotation * Quaternion.AngleAxis(Time.deltaTime * speed, Vector3.back);
		top.transform.rotation = top.transform.rotation * Quaternion.AngleAxis(Time.deltaTime * speed, Vector3.forward);
	}
}
