/*
 * Eases the camera each physics step toward the target plus an offset chosen by isHigh, then
 * isLow, else normal, plus an extra shift set through the Shift methods. The extra shift's x and z
 * are turned 45 degrees about the vertical axis before being added, and each is kept within
 * maxShift.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSmoothFollow : MonoBehaviour
{	
	public Transform target;
	
	public Vector3 shiftLow;
	public Vector3 shiftNormal;
	public Vector3 shiftHigh;
	public bool isHigh;
	public bool isLow;
	private Vector3 additionalShifting;
	
	private Quaternion cameraRotation;
	public float lerpTimer = 0.1f;

	public float maxShift = 10;

	void Start()
	{
		cameraRotation = Quaternion.Euler(0, 45, 0);
	}
	
	void FixedUpdate() {
		if(target){
			if(isHigh){
				// SmoothStep of the default 0.1 is 0.028, so each step closes 2.8% of the gap.
				transform.position =  Vector3.Lerp(transform.position, target.position + shiftHigh + (cameraRotation * additionalShifting), Mathf.SmoothStep(0.0f, 1.0f, lerpTimer));
			}
			else if (isLow)
			{
				transform.position = Vector3.Lerp(transform.position, target.position + shiftLow + (cameraRotation * additionalShifting), Mathf.SmoothStep(0.0f, 1.0f, lerpTimer));
			}
			else
			{

				transform.position = Vector3.Lerp(transform.position, target.position + shiftNormal + (cameraRotation * additionalShifting), Mathf.SmoothStep(0.0f, 1.0f, lerpTimer));
			}
		}
	}

    public void ShiftFlat(Vector2 distance)
    {
		// An out-of-range x rejects both axes; an in-range x is kept even if y is then rejected.
		if(Mathf.Abs(distance.x) > maxShift)
        {
			return;
        }
		additionalShifting.x = distance.x;
		if(Mathf.Abs(distance.y) > maxShift)
        {
			return;
        }
		additionalShifting.z = distance.y;
	}
	public void ShiftFlatHorizontal(float distance)
	{
		// A move past maxShift is dropped, not clamped: x 8 plus 3 against a limit of 10 leaves x
		// at 8.
		if (Mathf.Abs(additionalShifting.x + distance) > maxShift)
		{
			return;
		}

		additionalShifting.x += distance;
	}
	public void ShiftFlatVertical(float distance)
	{
		if (Mathf.Abs(additionalShifting.z + distance) > maxShift)
		{
			return;
		}

		additionalShifting.z += distance;
	}

	public void ClearShifting()
	{
        additionalShifting = Vector3.zero;
    }
}
