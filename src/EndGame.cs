/*
 * Shows the score, time and level saved in PlayerPrefs on the game-over screen. When START is
 * typed with under half a second between keys, it clears every saved pref and loads Level1.
 */
using UnityEngine;
using System;

public class EndGame : MonoBehaviour 
{
	public Font font;
	
	private float lastInput;
	
	private GUIStyle orderStyle;
	private string currentOrder = string.Empty;
	private float delayBeforeErasing=0.5f;
	private string text = string.Empty;
	
	void Start ()
	{
		orderStyle = new GUIStyle();
		orderStyle.normal.textColor = Color.white;
		orderStyle.fontSize = 36;
		orderStyle.alignment = TextAnchor.MiddleCenter;
		orderStyle.font = font;
		// The defaults fill in when nothing was saved.
		text="You did "+PlayerPrefs.GetInt("score", 0)+" points in "+PlayerPrefs.GetFloat("timer", 0)+" seconds.\nYou reached the "+PlayerPrefs.GetString("level", "1st")+" level";
	}
	
	void Update ()
	{
		if(Input.anyKeyDown)
		{
			lastInput = Time.time;
			
			// Only the letters of start are collected; other keys still delay the erase.
			if(Input.GetKeyDown("s"))
			{	
				currentOrder+="s";
			}
			else if(Input.GetKeyDown("a"))
			{
				currentOrder+="a";
			}
			else if(Input.GetKeyDown("t"))
			{
				currentOrder+="t";
			}
			else if(Input.GetKeyDown("r"))
			{
				currentOrder+="r";
			}
			
			if(currentOrder=="start")
			{
				// Clearing prefs resets score, timer and level, so the new run starts from zero.
				PlayerPrefs.DeleteAll();
				Application.LoadLevel("Level1");
			}
		}
		
		if(Time.time > lastInput+delayBeforeErasing)
		{
			currentOrder = string.Empty;
		}
	}
	
	void OnGUI()
	{
		GUI.TextArea(new Rect(Screen.width*0.5f-75.0f, Screen.height*0.8f, 150, 50), currentOrder.ToUpper(), orderStyle);
		GUI.TextArea(new Rect(Screen.width*0.5f-400.0f, Screen.height*0.5f, 800, 50), text, orderStyle);
	}
}
