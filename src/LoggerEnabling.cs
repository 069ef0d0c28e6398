/*
 * Logs the object's name on each enable and disable, passing the object as log context.
 */
using UnityEngine;

public class LoggerEnabling : MonoBehaviour
{
	void OnDisable()
	{
		Debug.Log(string.Format("Disable {0}",this.gameObject.name), this.gameObject);
	}

	void OnEnable()
	{
		Debug.Log(string.Format("Enable {0}",this.gameObject.name), this.gameObject);
	}
}
