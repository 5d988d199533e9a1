/*
 * Toggles a floor between safe and deadly every switchStateIntervalle seconds, starting safe.
 * SwitchState flips the state and restarts both itself and PreSwitchState, which flickers the
 * texture as a warning before each switch. A player staying on it while deadly has score and total
 * time saved and is destroyed, and the GameOver level loads 1.5 s later.
 */
using UnityEngine;
using System.Collections;

public class DeadlyFloor : MonoBehaviour
{
	public GameObject deathEffect;
	public Texture2D deadlyTexture;
	public Texture2D cleanTexture;
	public AudioClip deathSound;
	public AudioClip switchFloor;
	
	public float switchStateIntervalle = 5;
	private bool isDeadly;

	void Start ()
	{
		StartCoroutine("SwitchState");
		StartCoroutine("PreSwitchState");
	}
	
	IEnumerator PreSwitchState()
	{
		// With the default 5 s the flicker covers the last 2 s; intervals of 2 s or less flicker
		// almost at once.
		yield return new WaitForSeconds(Mathf.Max(0.01f, switchStateIntervalle-2.0f));
		
		int counter=0;
		while(true)
		{
			if(counter%2==0)
			{
				renderer.material.mainTexture = deadlyTexture;
			}
			else
			{
				renderer.material.mainTexture = cleanTexture;
			}
			yield return new WaitForSeconds(0.01f);
			counter++;
		}
	}
	
	IEnumerator SwitchState()
	{
		yield return new WaitForSeconds(switchStateIntervalle);
		// Stopped first so the flicker cannot overwrite the texture set below.
		StopCoroutine("PreSwitchState");
		audio.PlayOneShot(switchFloor);
		isDeadly=!isDeadly;
		
		if(isDeadly)
		{
			renderer.material.mainTexture = deadlyTexture;
		}
		else
		{
			renderer.material.mainTexture = cleanTexture;
		}
		
		StartCoroutine("SwitchState");
		StartCoroutine("PreSwitchState");
	}
	
	void OnTriggerStay(Collider collider)
	{
		Debug.Log("enter trigger");
		if(collider.tag == "Player" && isDeadly)
		{
			PlayerPrefs.SetInt("score", collider.GetComponent<Avatar>().score);
			PlayerPrefs.SetFloat("timer", (collider.GetComponent<Avatar>().timer+Time.timeSinceLevelLoad));
			// Started on this floor, which outlives the destroyed player, so the scene change
			// still happens.
			StartCoroutine("AvatarDead");
			audio.PlayOneShot(deathSound);
			Instantiate(deathEffect, transform.position, Quaternion.identity);
			Destroy(collider.gameObject);
		}
	}

	IEnumerator AvatarDead()
	{
		yield return new WaitForSeconds(1.5f);
		Application.LoadLevel("GameOver");
	}
}
