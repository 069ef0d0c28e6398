/*
 * Unity component that keeps one prefab reference assigned in the inspector.
 */
using UnityEngine;

public class CMonumentPartItem : MonoBehaviour 
{
	public GameObject prefab;
}
