/*
 * Reads typed words a second time but acts only on "wait", starting ActionWait on the Avatar of
 * the same GameObject. Letters are collected as in Avatar but erased after 0.2 s without a key.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	/// <summary>
	/// Starts null; appending a letter to null gives that letter alone.
	/// </summary>
	public string currentOrder;
	public float delayBeforeErasing=0.2f;
	private bool isNoStance;
	private float lastInput;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		if(Input.anyKeyDown)
		{
			lastInput = Time.time;
			
			if(Input.GetKeyDown("n"))
			{	
				currentOrder+="n";
			}
			else if(Input.GetKeyDown("o"))
			{
				currentOrder+="o";
			}
			else if(Input.GetKeyDown("w"))
			{
				currentOrder+="w";
			}
			else if(Input.GetKeyDown("a"))
			{
				currentOrder+="a";
			}
			else if(Input.GetKeyDown("i"))
			{
				currentOrder+="i";
			}
			else if(Input.GetKeyDown("t"))
			{
				currentOrder+="t";
			}
			else if(Input.GetKeyDown("l"))
			{
				currentOrder+="l";
			}
			else if(Input.GetKeyDown("e"))
			{
				currentOrder+="e";
			}
			else if(Input.GetKeyDown("f"))
			{
				currentOrder+="f";
			}
			else if(Input.GetKeyDown("r"))
			{
				currentOrder+="r";
			}
			else if(Input.GetKeyDown("g"))
			{
				currentOrder+="g";
			}
			else if(Input.GetKeyDown("h"))
			{
				currentOrder+="h";
			}
			else if(Input.GetKeyDown("u"))
			{
				currentOrder+="u";
			}
			else if(Input.GetKeyDown("p"))
			{
				currentOrder+="p";
			}
			else if(Input.GetKeyDown("d"))
			{
				currentOrder+="d";
			}
			
			if(currentOrder=="wait")
			{
				// Unlike Avatar, this starts a wait even when no move is charging.
				GetComponent<Avatar>().StartCoroutine("ActionWait");
				currentOrder = string.Empty;
			}
		}
		
		// For example, W at 1.00 and A at 1.25 loses the W before the A lands, so the word needs
		// gaps under 0.2 s.
		if(Time.time > lastInput+delayBeforeErasing)
		{
			currentOrder=string.Empty;
		}
	}
}
