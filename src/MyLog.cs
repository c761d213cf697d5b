/*
 * Collects Unity log messages into a static queue capped at maxLines entries and rebuilds one
 * string on each message. A coroutine copies that string to a UI Text every 0.3 s. Exceptions add
 * their stack trace as a separate entry.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MyLog : MonoBehaviour
{

	static string myLog;

	Vector2 scrollPos;

	public Text textft;

	public bool includeWarnings = false;
	public string output = "";
	public string stack = "";

	private bool hidden = true;

	public int maxLines = 30;

	void OnEnable ()
	{
		Application.RegisterLogCallback(HandleLog);
		hide(false);
	}

	void Start(){
		StartCoroutine("SetText");
	}

	IEnumerator SetText(){
		while(true){
			yield return new WaitForSeconds(0.3f);
			textft.text = myLog;
		}
	}
		
	void OnDisable ()
	{
		// Remove callback when object goes out of scope
		Application.RegisterLogCallback(null);
	}

	static Queue myLogQueue = new Queue();

	void HandleLog (string logString, string stackTrace, LogType type)
	{
		output = logString;
		stack = stackTrace;
		string newString = "\n [" + type + "] : " + output;
		myLogQueue.Enqueue(newString);
		if (type == LogType.Exception) {
			newString = "\n" + stackTrace;
			myLogQueue.Enqueue(newString);
		}
		while (myLogQueue.Count > maxLines)
			myLogQueue.Dequeue();
		myLog = string.Empty;
		foreach (string logLine in myLogQueue) {
			myLog += TruncateAtWord(logLine, 50) + "\n";
		}

	}

	public static string TruncateAtWord(string input, int length)
	{
		
		if (input == null || input.Length < length)
			return input;

		// For a 60-character line whose last space at or before index 50 is at index 42, the
		// result is the first 42 characters, trimmed, plus "..."; with no space past index 0, it
		// cuts at 50.
		int iNextSpace = input.LastIndexOf(" ", length);

		return string.Format("{0}...", input.Substring(0, (iNextSpace > 0) ? iNextSpace : length).Trim());

	}

	public void hide (bool shouldHide)
	{

		hidden = shouldHide;

	}

}
