/*
 * Ends a level: it saves score and total time, plays its clip, takes control away from the player,
 * fades the avatar and loads nextLevel when the clip ends.
 */
using UnityEngine;
using System.Collections;

public class Exit : MonoBehaviour
{
	public string nextLevel;
	
	private Transform avatar;
	private float fadeCounter;
	
	public string deadInLevel=string.Empty;
	
	void Start ()
	{
		// Set at level start so the game-over screen can name this level.
		PlayerPrefs.SetString("level", deadInLevel);
	}
	
	void Update ()
	{
		if(avatar!=null)
		{
			// Lerp clamps, so alpha reaches 0 after one second and stays there.
			avatar.renderer.material.color = new Color(avatar.renderer.material.color.r, avatar.renderer.material.color.g, avatar.renderer.material.color.b, Mathf.Lerp(1, 0, fadeCounter));
			fadeCounter+=Time.deltaTime;
		}
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "Player")
		{
			PlayerPrefs.SetInt("score", collider.GetComponent<Avatar>().score);
			PlayerPrefs.SetFloat("timer", (collider.GetComponent<Avatar>().timer+Time.timeSinceLevelLoad));
			audio.Play();
			avatar = collider.transform;
			// Untagging keeps other triggers that check for Player, such as the deadly floor, from
			// reacting during the fade.
			avatar.tag = "Untagged";
			Destroy(collider.GetComponent<Avatar>());
			StartCoroutine("EndSound");
		}
	}
	
	IEnumerator EndSound()
	{
		yield return new WaitForSeconds(audio.clip.length);
		Application.LoadLevel(nextLevel);
	}
}
