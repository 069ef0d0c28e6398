/*
 * Invokes an inspector-set event whenever this object is destroyed.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnDestroyCallback : MonoBehaviour
{
	public UnityEvent ondDestroyCallback;

	void OnDestroy()
	{
		ondDestroyCallback?.Invoke();
	}
}
