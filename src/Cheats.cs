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
}
