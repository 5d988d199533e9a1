/*
 * Moves a character on its own across a grid and lets typed words override it. Update picks a
 * random entry of availableDirections whenever canTakeDecision is set and delayBetweenDecision has
 * passed, and ActionMove charges a gauge before translating one unit. Letters collect in
 * currentOrder: "no" during a charge runs ActionNo, which halts the move into a stance where a
 * typed direction restarts it with the time already charged; "wait" runs ActionWait, which cancels
 * the move and holds still for five seconds. The coroutines and Update share fillingMoveAction,
 * timeMoveActionTrigger, progress and canTakeDecision, and OnGUI draws the gauges from them.
 */
using UnityEngine;
using System.Collections;

public class Avatar : MonoBehaviour
{
	public AudioSource moveSound;
	public AudioSource otherSound;
	
	public AudioClip[] footsteps;
	public AudioClip waitStanceSound;
	public AudioClip noStanceSound;
	
	private int currentFootstep;
	
	public int score;
	public float timer;
	
	/// <summary>
	/// Seconds a move charges before stepping; a resumed move waits this minus progress.
	/// </summary>
	public float actionMoveDelay=1f;
	public float actionNoDelay=0.2f;
	public float actionWaitDelay=0.2f;
	/// <summary>
	/// Pause after a finished move or wait before the next random step is picked.
	/// </summary>
	public float delayBetweenDecision;
	
	public Texture2D gaugeTexture;
	public Texture2D filledGaugeTexture;
	
	private float lastDecisionTakenTime;
	
	private bool canTakeDecision=true;
	public bool fillingMoveAction;
	/// <summary>
	/// Time the current move charge began; zero means no move is charging, which gates the no and
	/// wait words.
	/// </summary>
	private float timeMoveActionTrigger;
	
	private bool fillingOtherAction;
	private float timeOtherActionTrigger;
	private float otherActionDelay; 
	
	private Rect moveActionGaugePosition;
	private Rect otherActionGaugePosition;
	
	/// <summary>
	/// Entries may repeat: each copy is one more chance in the uniform random pick, which
	/// Attraction uses to add weight.
	/// </summary>
	public string[] availableDirections = new string[]{"left", "up", "right", "down"};
	private string currentOrder = string.Empty;
	private string currentDirection;
	
	/// <summary>
	/// Seconds of an interrupted move already charged, carried across no stances and cleared when a
	/// move completes or a wait cancels it.
	/// </summary>
	private float progress;
	
	private bool isNoStance;
	private float lastInput;
	private float delayBeforeErasing=0.5f;
	private float shakeX;
	private float shakeY;
	private float shakeXSpeed=50f;
	private float shakeYSpeed=25f;
	/// <summary>
	/// Position held before shaking, restored once the shake stops so no offset is left behind.
	/// </summary>
	private Vector3 initialPos;
	
	public Font font;
	private GUIStyle whichDirectionStyle, orderStyle, bodyStyle, mindStyle;
	
	void Start ()
	{
		bodyStyle = new GUIStyle();
		bodyStyle.normal.textColor = Color.white;
		bodyStyle.fontSize = 18;
		bodyStyle.font = font;
		bodyStyle.fontStyle = FontStyle.Italic;
		
		mindStyle = new GUIStyle();
		mindStyle.normal.textColor = Color.white;
		mindStyle.fontSize = 18;
		mindStyle.font = font;
		mindStyle.fontStyle = FontStyle.Bold;
		
		whichDirectionStyle = new GUIStyle();
		whichDirectionStyle.normal.textColor = Color.white;
		whichDirectionStyle.fontSize = 22;
		whichDirectionStyle.font = font;
		
		orderStyle = new GUIStyle();
		orderStyle.normal.textColor = Color.white;
		orderStyle.fontSize = 36;
		orderStyle.alignment = TextAnchor.MiddleCenter;
		orderStyle.font = font;
		
		// Score and elapsed time carry over from earlier levels through PlayerPrefs, and start at
		// zero for a new run.
		score = PlayerPrefs.GetInt("score", 0);
		timer = PlayerPrefs.GetFloat("timer", 0);
	}
	
	void Update ()
	{
		
		if(fillingMoveAction)
		{
			// Mathf.Lerp clamps its factor, so the bar stops at 100; with delay 1, progress 0.4
			// and 0.3 s elapsed, the factor is 0.3/0.6 = 0.5, giving width 50.
			moveActionGaugePosition.width = Mathf.Lerp(0, 100, (Time.time-timeMoveActionTrigger)/(actionMoveDelay-progress));
		}
		
		if(fillingOtherAction)
		{
			otherActionGaugePosition.width = Mathf.Lerp(0, 100, (Time.time-timeOtherActionTrigger)/otherActionDelay);
		}
		
		if(Input.anyKeyDown)
		{
			lastInput = Time.time;
			
			// Only one listed letter is taken per frame, and only letters that spell no, wait and
			// the four directions; any other key still restarts the erase timer.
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
		
			if(!isNoStance)
			{
				// Exact match, so a stray listed letter spoils the word until the pause erases it.
				if(currentOrder=="no")
				{
					// Accepted only while a move is charging; otherwise the word is just dropped.
					if(timeMoveActionTrigger!=0 && fillingMoveAction)
					{
						StartCoroutine("ActionNo");
					}
					currentOrder = string.Empty;
				}
		
				if(currentOrder=="wait")
				{
					if(timeMoveActionTrigger>0)
					{
						StartCoroutine("ActionWait");
					}
					currentOrder = string.Empty;
				}
			}
			else
			{
				// During the stance only a direction word counts; it ends ActionNo early, restores
				// the shaken position and restarts the move in the typed direction with the charge
				// kept.
				if(currentOrder=="left")
				{
					isNoStance = false;
					audio.loop = false;
					audio.Stop();
					StopCoroutine("ActionNo");
					fillingOtherAction=false;
					StopCoroutine("ShakeYourBody");
					transform.position = initialPos;
					currentDirection="left";
					StartCoroutine("ActionMove", progress);
					fillingMoveAction = true;
					timeMoveActionTrigger = Time.time;
					canTakeDecision=false;
					currentOrder = string.Empty;
				}
				else if(currentOrder=="right")
				{
					isNoStance = false;
					audio.loop = false;
					audio.Stop();
					StopCoroutine("ActionNo");
					fillingOtherAction=false;
					StopCoroutine("ShakeYourBody");
					transform.position = initialPos;
					currentDirection="right";
					StartCoroutine("ActionMove", progress);
					fillingMoveAction = true;
					timeMoveActionTrigger = Time.time;
					canTakeDecision=false;
					currentOrder = string.Empty;
				}
				else if(currentOrder=="up")
				{
					isNoStance = false;
					audio.loop = false;
					audio.Stop();
					StopCoroutine("ActionNo");
					fillingOtherAction=false;
					StopCoroutine("ShakeYourBody");
					transform.position = initialPos;
					currentDirection="up";
					StartCoroutine("ActionMove", progress);
					fillingMoveAction = true;
					timeMoveActionTrigger = Time.time;
					canTakeDecision=false;
					currentOrder = string.Empty;
				}
				else if(currentOrder=="down")
				{
					isNoStance = false;
					audio.loop = false;
					audio.Stop();
					StopCoroutine("ActionNo");
					fillingOtherAction=false;
					StopCoroutine("ShakeYourBody");
					transform.position = initialPos;
					currentDirection="down";
					StartCoroutine("ActionMove", progress);
					fillingMoveAction = true;
					timeMoveActionTrigger = Time.time;
					canTakeDecision=false;
					currentOrder = string.Empty;
				}
			}
		}
		
		// Checked every frame, so half a second without a key clears a partial word.
		if(Time.time > lastInput+delayBeforeErasing)
		{
			currentOrder = string.Empty;
		}
		
		if(canTakeDecision && Time.time > delayBetweenDecision+lastDecisionTakenTime)
		{
			// Random.Range with ints excludes the upper bound, so every index, duplicates
			// included, is equally likely.
			currentDirection = availableDirections[Random.Range(0, availableDirections.Length)];
			// A fresh decision starts with no saved charge; canTakeDecision stays false until
			// ActionMove or ActionWait sets it again.
			StartCoroutine("ActionMove", 0);
			canTakeDecision = false;
		}
	}
	
	void OnGUI()
	{
		GUI.TextArea(new Rect(Screen.width*0.5f-75.0f, Screen.height*0.1f, 150, 50), currentOrder.ToUpper(), orderStyle);
		GUI.TextArea(new Rect(Screen.width-175, 25, 100, 25), "SCORE: "+score, mindStyle);
		GUI.TextArea(new Rect(Screen.width-175, 50, 100, 25), "TIME:  "+(Time.timeSinceLevelLoad+timer).ToString("n2"), mindStyle);
		
		if(isNoStance)
		{
			GUI.TextArea(new Rect(Screen.width*0.5f-75.0f, Screen.height*0.2f, 150, 50), "WHICH DIRECTION?", whichDirectionStyle);
		}
		
		GUI.TextArea(new Rect(25, 30, 50, 25), "LEFT", bodyStyle);
		GUI.DrawTexture(new Rect(90, 30, 100, 15), gaugeTexture);
		
		GUI.TextArea(new Rect(25, 55, 50, 25), "RIGHT", bodyStyle);
		GUI.DrawTexture(new Rect(90, 55, 100, 15), gaugeTexture);
		
		GUI.TextArea(new Rect(25, 80, 50, 25), "UP", bodyStyle);
		GUI.DrawTexture(new Rect(90, 80, 100, 15), gaugeTexture);
		
		GUI.TextArea(new Rect(25, 105, 50, 25), "DOWN", bodyStyle);
		GUI.DrawTexture(new Rect(90, 105, 100, 15), gaugeTexture);
		
		GUI.TextArea(new Rect(Screen.width-175, 75, 50, 25), "WAIT", mindStyle);
		GUI.DrawTexture(new Rect(Screen.width-115, 80, 100, 15), gaugeTexture);
		
		GUI.TextArea(new Rect(Screen.width-175, 100, 50, 25), "NO", mindStyle);
		GUI.DrawTexture(new Rect(Screen.width-115, 105, 100, 15), gaugeTexture);
		
		// In the stance fillingMoveAction is off, so Update stops growing the bar and it is drawn
		// frozen at the charge reached.
		if(fillingMoveAction || isNoStance)
		{
			GUI.DrawTexture(moveActionGaugePosition, filledGaugeTexture);
		}
			
		if(fillingOtherAction)
		{
			GUI.DrawTexture(otherActionGaugePosition, filledGaugeTexture);
		}
	}
	
	/// <summary>
	/// Waits actionMoveDelay minus the given progress, then steps one unit: along x for left and
	/// right, along z for up and down. The gauge rect is set to the row OnGUI draws for that
	/// direction. The closing block runs only if the coroutine is not stopped; it re-enables
	/// decisions and zeroes progress and timeMoveActionTrigger, which the word checks read as no
	/// move charging.
	/// </summary>
	public IEnumerator ActionMove(float progress=0)
	{
		moveSound.Play();
		
		fillingMoveAction = true;
		timeMoveActionTrigger = Time.time;
		
		Debug.Log("progress: "+progress);
		
		if(currentDirection == "left")
		{
			moveActionGaugePosition = new Rect(90, 30, 0, 15);
			yield return new WaitForSeconds(actionMoveDelay-progress);
			moveSound.Stop();
			audio.PlayOneShot(footsteps[currentFootstep]);
			currentFootstep++;
			// Footstep clips cycle in order; with three clips the indices go 0, 1, 2, 0.
			if(currentFootstep>=footsteps.Length) currentFootstep = 0;
			transform.Translate(-1, 0, 0);
		}
		else if(currentDirection == "right")
		{
			moveActionGaugePosition = new Rect(90, 55, 0, 15);
			yield return new WaitForSeconds(actionMoveDelay-progress);
			moveSound.Stop();
			audio.PlayOneShot(footsteps[currentFootstep]);
			currentFootstep++;
			if(currentFootstep>=footsteps.Length) currentFootstep = 0;
			transform.Translate(1, 0, 0);
		}
		else if(currentDirection == "up")
		{
			moveActionGaugePosition = new Rect(90, 80, 0, 15);
			yield return new WaitForSeconds(actionMoveDelay-progress);
			moveSound.Stop();
			audio.PlayOneShot(footsteps[currentFootstep]);
			currentFootstep++;
			if(currentFootstep>=footsteps.Length) currentFootstep = 0;
			transform.Translate(0, 0, 1);
		}
		else if(currentDirection == "down")
		{
			moveActionGaugePosition = new Rect(90, 105, 0, 15);
			yield return new WaitForSeconds(actionMoveDelay-progress);
			moveSound.Stop();
			audio.PlayOneShot(footsteps[currentFootstep]);
			currentFootstep++;
			if(currentFootstep>=footsteps.Length) currentFootstep = 0;
			transform.Translate(0, 0, -1);
		}
		
		yield return new WaitForSeconds (0.1f);
		lastDecisionTakenTime = Time.time;
		fillingMoveAction = false;
		canTakeDecision = true;
		this.progress=0;
		timeMoveActionTrigger = 0;
	}
	
	public IEnumerator ActionNo()
	{
		// Remembered so the check after the charge can tell whether this same move is still the
		// one charging.
		float moveStart = timeMoveActionTrigger;
		otherActionDelay = actionNoDelay;
		timeOtherActionTrigger = Time.time;
		fillingOtherAction = true;
		otherActionGaugePosition = new Rect(Screen.width-115, 105, 0, 15);
		otherSound.Play();
		
		yield return new WaitForSeconds(actionNoDelay);
		otherSound.Stop();
		// The interrupted move may have stepped, ended or been replaced during the charge; then
		// there is nothing left to stop.
		if(!fillingMoveAction || timeMoveActionTrigger!=moveStart || Time.time-moveStart>=actionMoveDelay-progress)
		{
			// The no gauge is hidden and the move carries on untouched.
			fillingOtherAction = false;
			yield break;
		}
		// For example, a 1 s move started at 10.0, no typed at 10.3 and charged by 10.5 passes the
		// check and keeps 0.5 s, so the resumed move waits 0.5 s.
		initialPos = transform.position;
		audio.clip = noStanceSound;
		audio.Play();
		audio.loop = true;
		
		// Time already spent on the interrupted move, added to what earlier stances of it kept and
		// passed back to ActionMove so it is not repeated.
		progress += Time.time-timeMoveActionTrigger;
		
		StartCoroutine("ShakeYourBody");
		fillingMoveAction = false;
		// Stopping ActionMove skips its closing block, so canTakeDecision stays false and no
		// random move starts during the stance.
		StopCoroutine("ActionMove");
		moveSound.Stop();
		isNoStance = true;
		
		// If a direction is typed meanwhile, Update stops this coroutine and nothing below runs;
		// otherwise the same direction resumes with the kept charge.
		yield return new WaitForSeconds(1.5f);
		isNoStance = false;
		transform.position = initialPos;
		
		fillingMoveAction = true;
		timeMoveActionTrigger = Time.time;
		canTakeDecision=false;
		StartCoroutine("ActionMove", progress);
		StopCoroutine("ShakeYourBody");
		fillingOtherAction = false;
		audio.loop = false;
		audio.Stop();
	}
	
	/// <summary>
	/// Charges for actionWaitDelay, then cancels any move for good, dropping its charge, shakes in
	/// place for five seconds and restarts the decision timer.
	/// </summary>
	public IEnumerator ActionWait()
	{
		// A wait or no stance under way keeps the shake and the held position to itself.
		if(fillingOtherAction) yield break;
		Debug.Log("stop move!");
		otherActionDelay = actionWaitDelay;
		timeOtherActionTrigger = Time.time;
		fillingOtherAction = true;
		otherActionGaugePosition = new Rect(Screen.width-115, 80, 0, 15);
		otherSound.Play();
		
		yield return new WaitForSeconds(actionWaitDelay);
		otherSound.Stop();
		audio.PlayOneShot(waitStanceSound);
		initialPos = transform.position;
		StartCoroutine("ShakeYourBody");
		// Stopped by name, so the move's closing block is skipped and its state is reset by hand
		// on the next lines.
		StopCoroutine("ActionMove");
		moveSound.Stop();
		fillingMoveAction = false;
		canTakeDecision = false;
		progress = 0;
		
		yield return new WaitForSeconds(5);
		StopCoroutine("ShakeYourBody");
		transform.position = initialPos;
		// Restarting this clock makes the next random move come delayBetweenDecision seconds after
		// the wait ends.
		lastDecisionTakenTime = Time.time;
		
		canTakeDecision = true;
		fillingOtherAction = false;
		timeMoveActionTrigger = 0;
	}
	
	/// <summary>
	/// Runs until stopped by name; PingPong over 0.05 minus 0.025 keeps each offset within -0.025
	/// to 0.025, applied to x and z.
	/// </summary>
	IEnumerator ShakeYourBody()
	{
		while(true)
		{
			shakeX = -0.025f + Mathf.PingPong(Time.time*shakeXSpeed,0.05f); 
			shakeY = -0.025f + Mathf.PingPong(Time.time*shakeYSpeed,0.05f); 
			transform.position = new Vector3(initialPos.x+shakeX, initialPos.y, initialPos.z+shakeY);
			yield return new WaitForSeconds(0.01f);
		}
	}
}
