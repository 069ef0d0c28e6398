/*
 * Shifts the object by direction every frame, so its speed follows the frame rate.
 */
using UnityEngine;

public class CSimpleMove : MonoBehaviour {

	public Vector3 direction;

	void Update () {
		gameObject.transform.position += direction;
	}
}
