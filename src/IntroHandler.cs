/*
 * Shows BuildManager's splash screens followed by bg full-screen. Each image fades by lerping
 * alpha in FixedUpdate toward a target that the ShowIntros coroutine sets, and OnGUI draws the
 * current image. The object survives scene loads and destroys itself after the final fade.
 */
using System.Collections;
using UnityEngine;
using Utils;

[AddComponentMenu("Framework/Intro Handler")]
public class IntroHandler : MonoBehaviour
{
	private Color alpha = Color.white;
	private float intro_fading;
	private int introID;
	private int intros;
	public Texture2D bg;
	private Texture2D[] splashs;

	private ScaleMode scaling = ScaleMode.ScaleToFit;
	public float intro_duration = 1.5f;
	private Rect position;
	public bool readyForTransition;

	private bool alreadyStarted = false;


	public IEnumerator ShowIntros()
	{
		DontDestroyOnLoad(this);
		name += "_active";

		introID = 0;
		// One extra slot so bg becomes the last image.
		intros = BuildManager.SplashScreens.Length + 1;

		splashs = new Texture2D[intros];
		for (int i = 0; i < intros - 1; i++) 
		{
			splashs[i] = BuildManager.SplashScreens[i];
		}
		splashs[intros - 1] = bg;

		while(introID < intros)
		{
			Debug.Log("Show Intro " + introID);
            
			// Only the final image, bg, is stretched to fill the screen.
			if (introID > intros - 2) 
			{
				scaling = ScaleMode.StretchToFill;
			}

			intro_fading = 1.25f;
			yield return new WaitForSeconds(intro_duration);

			// Every image except bg fades out before the next one; bg stays visible.
			if(introID < (intros - 1))
			{
				intro_fading = 0f;
				yield return new WaitForSeconds(intro_duration / 2f);
			}

			if (!readyForTransition) 
			    introID++;
		}

		introID = intros - 1;
		scaling = ScaleMode.StretchToFill;

		readyForTransition = true;

		Debug.Log("Transit to Main Menu");
		yield return new WaitForSeconds(intro_duration / 2f);

		intro_fading = 0f;

		yield return new WaitForSeconds(2.0f);
		DestroyImmediate(gameObject);
	}

	private IEnumerator Skip()
	{
		Debug.Log("Transit to Main Menu");
		yield return new WaitForSeconds(intro_duration / 2f);

		intro_fading = 0f;

		yield return new WaitForSeconds(2.0f);
		DestroyImmediate(gameObject);
	}

	private void FixedUpdate()
	{
		// Moves alpha toward the current target, scaled by frame time times 5.
		alpha.a = MathS.Lerp(alpha.a, intro_fading, Time.deltaTime * 5f);
	}
	

	
	private void Awake()
	{
		if (!alreadyStarted)
		{
			alpha.a = intro_fading;
		}
		alreadyStarted = true;
	}
	
	
	private void OnGUI()
	{
		GUI.depth = -255;
		GUI.color = alpha;

		position = new Rect(0f, 0f, Screen.width, Screen.height);
		GUI.DrawTexture(position, splashs[introID], scaling);
	}

}
