/*
 * Handles a coin pickup: on player contact it adds 10 to the score, undoes its child Attractions,
 * plays a sound and spawns an effect, then destroys itself.
 */
using UnityEngine;

public class CollectCoin : MonoBehaviour
{
	public GameObject collectEffect;
	public AudioClip collected;
	
	void OnTriggerEnter(Collider collider)
	{
		Debug.Log("enter trigger");
		if(collider.tag == "Player")
		{
			collider.GetComponent<Avatar>().score+=10;
			// Child Attractions are destroyed with the coin, so active ones give back their added
			// directions first.
			Attraction[] attractions = GetComponentsInChildren<Attraction>();
			
			foreach(Attraction attraction in attractions)
			{
				if(attraction.hasbeenActivated)
					attraction.ExitTrigger(collider);
			}
			
			collider.audio.PlayOneShot(collected);
			Instantiate(collectEffect, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
	}
}
