/*
 * Spins about local Y at Speed degrees per second, snapping to MinY (with X and Z zeroed) once Y
 * passes MaxY.
 */
using UnityEngine;

public class SimpleRotation : MonoBehaviour
{
	public float MinY;
	public float MaxY;
	public float Speed;

    void Update()
    {
		transform.Rotate (0, Speed * Time.deltaTime, 0);

		if (transform.localRotation.eulerAngles.y > MaxY)
		{
			transform.localRotation = Quaternion.Euler (0, MinY, 0);
		}
    }
}
