/*
 * Spins the object every frame, with each Speed field giving degrees per second around its axis.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotationController : MonoBehaviour
{
	public float SpeedX;
	public float SpeedY;
	public float SpeedZ;

	void Update ()
	{
		transform.Rotate (new Vector3 (SpeedX * Time.deltaTime, SpeedY * Time.deltaTime, SpeedZ * Time.deltaTime));
	}
}
