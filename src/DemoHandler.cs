/*
 * In demo builds, keeps this object across scene loads, counts the timer down once per second and
 * exits the engine at zero. OnGUI draws the remaining time top-right using a localized format
 * string.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Framework/Demo Handler")]
public class DemoHandler : MonoBehaviour
{
	/// <summary>
	/// Seconds left before exit; 3600 is one hour.
	/// </summary>
	public int timer = 3600;
	private string counterStr = "";
	public GUIStyle counter;
	string displayStr;

	IEnumerator Loop()
	{
		while (!StateMachine.EngineReady)
		{
			yield return null;
		}
		if (BuildManager.IsDemo)
		{
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			DestroyImmediate(gameObject);
			yield break;
		}
		while (timer > 0)
		{
			timer--;
			yield return new WaitForSeconds(1);
		}
		StateTransitions.EngineExit();
	}

	IEnumerator GetLoc()
	{
		while (!LocManager.isReady)
		{
			yield return null;
		}
		counterStr = LocManager.loc["demoCounter"];
	}

	void Start()
	{
		StartCoroutine(Loop());
		StartCoroutine(GetLoc());
	}
	
	void OnGUI()
	{
		// Nothing is drawn until GetLoc has loaded the format string.
		if (counterStr == "")
			return;
			
		GUI.depth = -255;
		GUI.color = Color.white;
		
		displayStr = string.Format(counterStr, LocManager.GetTime(timer));
		var rect = new Rect(Screen.width - 256, 0, 256, 20);
		GUI.Label(rect, displayStr, counter);
	}
}
