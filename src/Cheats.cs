using UnityEngine;
using System.Collections;

[AddComponentMenu("Framework/Cheats")]
public class Cheats : MonoBehaviour
{
	public static Cheats instance;
	static bool _visible;
	public bool firstFrame;
	public int updateCount;
	static Rect rect;
	static string input;

	/// <summary>
	/// Setting this in either direction also clears the pending console input.
	/// </summary>
	public static bool Visible
	{
		get
		{
			return _visible;
		}
		set
		{
			_visible = value;
			input = "";
		}
	}

	void Start()
	{
		// Only the first instance survives scene loads; later copies destroy themselves.
		if (instance != null && instance != this)
		{
			DestroyImmediate(gameObject);
			return;
		}
		instance = this;
		Visible = false;
		DontDestroyOnLoad(this);
		StopAllCoroutines();
		StartCoroutine(UpdateMe());
	}
	
	public IEnumerator UpdateMe()
	{
		while (!InputManager.isReady)
		{
			yield return null;
		}
		updateCount++;
		while (true)
		{
			// Polling pauses below engine state 3 and while the console is open.
			while ((int)StateMachine.EngineState < 3 || Visible)
			{
				yield return null;
			}
			if (InputManager.GetControlDown("base.console"))
			{
				Visible = true;
				firstFrame = true;
				UIManager.PlaySoundInput();
				// Waits for the key's release so one press opens the console once.
				while (InputManager.GetControlPressed("base.console"))
				{
					yield return null;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Draws the open console: the input line at rect, given the focus on the frame it opened.
	/// Return runs the typed command and closes the console; Escape closes it.
	/// </summary>
	void OnGUI()
	{
		if (!Visible)
		{
			return;
		}
		if (Event.current.type == EventType.KeyDown && (Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.Escape))
		{
			if (Event.current.keyCode == KeyCode.Return)
			{
				Run(input);
			}
			Event.current.Use();
			Visible = false;
			return;
		}
		rect = new Rect(0, 0, Screen.width, 24);
		GUILayout.BeginArea(rect);
		GUI.SetNextControlName("input");
		input = GUILayout.TextField(input);
		GUILayout.EndArea();
		if (firstFrame)
		{
			GUI.FocusControl("input");
			firstFrame = false;
		}
	}

	/// <summary>
	/// Runs a console command on the current profile: "NextUnlockLevel" reaches the next unlock
	/// stage, "LastUnlockLevel" the last one.
	/// </summary>
	static void Run(string command)
	{
		switch (command.Trim().ToLower())
		{
			case "nextunlocklevel":
				Profile.Current.NextUnlockLevel();
				break;
			case "lastunlocklevel":
				Profile.Current.LastUnlockLevel();
				break;
			default:
				Debug.Log("Cheats: unknown command " + command);
				return;
		}
		Debug.Log("Cheats: " + command.Trim() + ", unlock stage " + Profile.Current.lastUnlockStage + ", missions " + Profile.Current.missionsSuccessful);
	}
}
