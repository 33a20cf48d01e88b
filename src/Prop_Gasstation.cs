/*
 * Shows three lines of tank dialog data: volume, fuel name with price, and total. These are
 * rewritten every frame only while Details is true. Start gathers all the line renderers into one
 * details array, in line1, line2, line3 order, then sets Details to false. Because _Details starts
 * true, that call actually hides them. Setting Details to true starts the refresh coroutine, and
 * setting it to false stops all coroutines.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Level/Props/Gasstation")]
public class Prop_Gasstation : MonoBehaviour
{
	public TextMesh[] line1renderer;

	public TextMesh[] line2renderer;

	public TextMesh[] line3renderer;

	private GameObject[] details;

	private GameObject _gameObject;

	private Vector3 position;

	private ActionMark_Gasstation marker;

	private bool _Details = true;

	[HideInInspector]
	public bool Details
	{
		get
		{
			return _Details;
		}
		set
		{
			// Skipping unchanged values avoids starting a second refresh coroutine when Details is
			// set to true again.
			if (value != _Details)
			{
				for (int i = 0; i < details.Length; i++)
				{
					details[i].active = value;
				}
				_Details = value;
				if (_Details)
				{
					StartCoroutine(UpdateMe());
				}
				else
				{
					StopAllCoroutines();
				}
			}
		}
	}

	private void Start()
	{
		marker = GetComponentInChildren<ActionMark_Gasstation>();
		// Line2 entries start after line1's count, and line3 entries after both; for example, 2, 1
		// and 2 renderers fill indices 0-1, 2 and 3-4.
		details = new GameObject[line1renderer.Length + line2renderer.Length + line3renderer.Length];
		for (int i = 0; i < line1renderer.Length; i++)
		{
			details[i] = line1renderer[i].gameObject;
		}
		for (int j = 0; j < line2renderer.Length; j++)
		{
			details[line1renderer.Length + j] = line2renderer[j].gameObject;
		}
		for (int k = 0; k < line3renderer.Length; k++)
		{
			details[line1renderer.Length + line2renderer.Length + k] = line3renderer[k].gameObject;
		}
		_gameObject = base.gameObject;
		position = base.transform.position;
		Details = false;
	}

	private IEnumerator UpdateMe()
	{
		// The loop also exits on its own if _Details becomes false between frames.
		while (_Details)
		{
			int i;
			for (i = 0; i < line1renderer.Length; i++)
			{
				line1renderer[i].text = string.Format(LocManager.loc["admin.tank.volume.model"], Dialogs.Vehicle_Tank_TankedVolume);
			}
			for (i = 0; i < line2renderer.Length; i++)
			{
				line2renderer[i].text = Dialogs.Vehicle_Tank_FuelName + " " + Dialogs.Vehicle_Tank_Desc_Price + " " + LocManager.loc["admin.tank.fuel"];
			}
			for (i = 0; i < line3renderer.Length; i++)
			{
				line3renderer[i].text = LocManager.loc["admin.tank.price.model"] + " " + Dialogs.Vehicle_Tank_Desc_Total;
			}
			yield return 0;
		}
	}
}
