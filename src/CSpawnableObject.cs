/*
 * When randomizePositionOnSpawn is set, Start adds one random -1..1 amount to all scale axes,
 * shifts x and z by up to 1 unit and picks a random yaw.
 */
using UnityEngine;

public class CSpawnableObject : MonoBehaviour
{
    public bool randomizePositionOnSpawn = false;
    public float cellSpawnType = 0.25f;
    public int spawnChance = 10;

    void Start()
    {
		if (randomizePositionOnSpawn) {
			float sc = Random.Range(-1.0f, 1.0f);
			transform.localScale += new Vector3(sc, sc, sc);
			transform.position += new Vector3(Random.Range(-1.0f, 1.0f), 0, Random.Range(-1.0f, 1.0f));
			transform.Rotate(0f, Random.Range(0.0f, 360.0f), 0.0f, Space.World);
		}
    }
}
