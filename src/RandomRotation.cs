/*
 * Adds a random whole-degree turn (0 to 359) about each flagged axis on Awake, OnEnable or both,
 * as the flags select.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour
{
	public bool RotateX;
	public bool RotateY;
	public bool RotateZ;
	public bool RotateOnEnable;
	public bool RotateOnAwake;
    
	private void Awake()
	{
		if (RotateOnAwake)
		{
			RandomRotate ();
		}
	}

	private void OnEnable()
	{
		if (RotateOnEnable)
		{
			RandomRotate ();
		}
	}

	private void RandomRotate ()
	{
		// Rotate adds to the current rotation, so with both flags set the first activation turns
		// the object twice.
		transform.Rotate (RotateX ? Random.Range (0, 360) : 0, RotateY ? Random.Range (0, 360) : 0, RotateZ ? Random.Range (0, 360) : 0);
	}
}
