/*
 * Loads Level1, after clearing saved preferences, once S, T, A, R, T are typed with no gap over
 * half a second, showing the typed letters meanwhile.
 */
using UnityEngine;

public class StartGame : MonoBehaviour {

	public GUIText intro;
	public Font font;
	private float lastInput = 0;
	private string currentOrder = string.Empty;
	private GUIStyle orderStyle;
	private float delayBeforeErasing = 0.5f;

	private void Start () {
		orderStyle = new GUIStyle();
		orderStyle.normal.textColor = Color.white;
		orderStyle.fontSize = 36;
		orderStyle.alignment = TextAnchor.MiddleCenter;
		orderStyle.font = font;
		intro.text = "Sometimes, your body act in a way you don't anticipate.\nBe sure to keep the control.\nTo do that, type your order little mind! Wanna play?\nType \"start\"";
	}

	private void Update () {
		if(Input.anyKeyDown) {
			// Any key, even one adding no letter, restarts the half-second erase timer.
			lastInput = Time.time;
			if(Input.GetKeyDown(KeyCode.S))
				currentOrder += "s";
			else if(Input.GetKeyDown(KeyCode.A))
				currentOrder += "a";
			else if(Input.GetKeyDown(KeyCode.T))
				currentOrder += "t";
			else if(Input.GetKeyDown(KeyCode.R))
				currentOrder += "r";

			// A wrong letter, as in "sst", cannot lead here until a pause empties the buffer.
			if(currentOrder == "start") {
				PlayerPrefs.DeleteAll();
				Application.LoadLevel("Level1");
			}
		}
		if(Time.time > lastInput + delayBeforeErasing)
			currentOrder = string.Empty;
	}

	private void OnGUI() {
		// Offsetting by half the 150-pixel width centres the box horizontally.
		GUI.TextArea(new Rect(Screen.width * 0.5f - 75, Screen.height * 0.8f, 150, 50), currentOrder.ToUpper(), orderStyle);
	}
}
