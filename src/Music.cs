/*
 * Keeps its GameObject alive across level loads.
 */
using UnityEngine;

public class Music : MonoBehaviour {

	void Start ()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Update ()
	{
	}
}
