using UnityEngine;
using System.Collections;

public static class Utilities
{
	/// <summary>
	/// Waits in real time, so that it also ends while the game is paused.
	/// </summary>
	public static IEnumerator WaitForRealtime(float seconds) {
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end)
			yield return null;
	}
}
