/*
 * Holds an inspector-editable BIItem array on a scene object; Start is empty.
 */
using UnityEngine;

public class BITestClass : MonoBehaviour
{
	
	public BIItem[] items;

	void Start ()
	{
	}

}
