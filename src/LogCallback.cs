/*
 * Sends trace messages to the Unity console through one shared static instance.
 */
using UnityEngine;

// Trace log for hard-to-reproduce device problems.
public class LogCallback
{
	public static LogCallback Instance = new LogCallback();

	public void Trace(string message, string details)
	{
		// Null or empty details log only the message, with no empty parentheses.
		if (string.IsNullOrEmpty(details))
		{
			Debug.Log("Trace: " + message);
		}
		else
		{
			Debug.Log("Trace: " + message + " (" + details + ")");
		}
	}
}
