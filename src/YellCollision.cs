/*
 * Logs the name of each object that collides with this one.
 */
using UnityEngine;

public class YellCollision : MonoBehaviour
{
	void Start ()
	{
	
	}

	void Update ()
	{
	
	}

	void OnCollisionEnter(Collision c)
	{
		Debug.Log(c.collider.gameObject.name);
	}
}
