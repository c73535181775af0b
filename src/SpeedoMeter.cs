using UnityEngine;

/// <summary>
/// Shows a speed on a dial: the needle and the min speed marker turn about z in proportion to
/// value / maxSpeed, 0 degrees at 0 and maxAngle at maxSpeed.
/// </summary>
public class SpeedoMeter : MonoBehaviour
{
	public Transform needle;
	public Transform minSpeedMarker;
	public float maxAngle = -270.0f;

	public void SetSpeed(float speed, float maxSpeed)
	{
		Turn(needle, speed, maxSpeed);
	}

	public void SetMinSpeedMarker(float minSpeed, float maxSpeed)
	{
		Turn(minSpeedMarker, minSpeed, maxSpeed);
	}

	void Turn(Transform pointer, float value, float maxSpeed)
	{
		pointer.localEulerAngles = new Vector3(0.0f, 0.0f, maxAngle * value / maxSpeed);
	}
}
