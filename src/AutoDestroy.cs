/*
 * Destroys its own GameObject 1.5 seconds after Start, through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class AutoDestroy : MonoBehaviour
{

	void Start ()
	{
		StartCoroutine("Timeout");
	}
	
	IEnumerator Timeout()
	{
		yield return new WaitForSeconds(1.5f);
		Destroy(gameObject);
	}

	void Update ()
	{
	}
}
