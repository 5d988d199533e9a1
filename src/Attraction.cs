/*
 * Biases the Avatar's random walk toward one direction while the player is inside this trigger. On
 * entry it appends attractionStrength copies of attractionDirection to the Avatar's
 * availableDirections, so the uniform random pick lands on it more often. On exit, or when
 * CollectCoin calls ExitTrigger, it removes that many matching entries and shrinks the array back.
 * hasbeenActivated pairs each add with one removal.
 */
using UnityEngine;
using System;

public class Attraction : MonoBehaviour 
{
	public string attractionDirection;
	public bool hasbeenActivated;
	public int attractionStrength=2;
	
	void OnTriggerEnter(Collider collider)
	{
		Debug.Log("enter trigger");
		if(collider.tag == "Player" && !hasbeenActivated)
		{
			hasbeenActivated = true;
			// For example, with the four default entries and strength 2 aimed at up, up fills 3 of
			// 6 slots, a one-in-two chance for each pick.
			Array.Resize(ref collider.GetComponent<Avatar>().availableDirections, (collider.GetComponent<Avatar>().availableDirections.Length+attractionStrength));
			
			for(int i=0; i<attractionStrength; i++)
			{
				collider.GetComponent<Avatar>().availableDirections[collider.GetComponent<Avatar>().availableDirections.Length-(1+i)] = attractionDirection;
			}
		}
	}
	
	void OnTriggerExit(Collider collider)
	{
		if(collider.tag == "Player" && hasbeenActivated)
		{
			int removeCount = attractionStrength;
			
			hasbeenActivated = false;
			
			// Scans from the end, where entry placed the copies, clearing each match and shrinking
			// by attractionStrength once that many are cleared.
			for(int i=collider.GetComponent<Avatar>().availableDirections.Length-1; i>=0; i--)
			{
				if(collider.GetComponent<Avatar>().availableDirections[i]==attractionDirection)
				{
					cleanStringArray(collider.GetComponent<Avatar>().availableDirections, i);
					removeCount--;
				}
				
				if(removeCount==0)
				{
					Array.Resize(ref collider.GetComponent<Avatar>().availableDirections, (collider.GetComponent<Avatar>().availableDirections.Length-attractionStrength));
					break;
				}
			}
		}
	}
	
	public void ExitTrigger(Collider collider)
	{
		hasbeenActivated = false;
		
		int removeCount = attractionStrength;
		
		for(int i=collider.GetComponent<Avatar>().availableDirections.Length-1; i>=0; i--)
		{
			if(collider.GetComponent<Avatar>().availableDirections[i]==attractionDirection)
			{
				cleanStringArray(collider.GetComponent<Avatar>().availableDirections, i);
				removeCount--;
			}
			
			if(removeCount==0)
			{
				Array.Resize(ref collider.GetComponent<Avatar>().availableDirections, (collider.GetComponent<Avatar>().availableDirections.Length-attractionStrength));
				break;
			}
		}
	}
	
	/// <summary>
	/// Nulls one slot, then moves the gap along one index at a time, so it ends last and the final
	/// resize cuts only cleared slots.
	/// </summary>
	void cleanStringArray(string[] array, int index)
	{
		Array.Clear(array, index, 1);
			
		for(int i=0; i<array.Length; i++)
		{
			if(array[i]==null && i+1<array.Length)
			{
				array[i] = array[i+1];
				array[i+1] = null;
			}
		}
	}
}
