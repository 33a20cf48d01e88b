/*
 * Fills six text meshes per array with fuel names and prices, where index i uses fuel i%3, and
 * shows them only while the actor is within 50 units. Start sets the texts once and starts a
 * per-frame coroutine. OnEnable restarts that coroutine only after Start has run, because isReady
 * is set last.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Level/Props/Fuel Display")]
public class Prop_FuelDisplay : MonoBehaviour
{
	public TextMesh[] titles;

	public TextMesh[] prices;

	private bool isReady;

	private GameObject _gameObject;

	private Vector3 position;

	private bool _Details = true;

	/// <summary>
	/// Text objects are switched only when the value changes, so assigning it every frame in
	/// UpdateMe costs nothing while the state holds.
	/// </summary>
	public bool Details
	{
		set
		{
			if (_Details != value)
			{
				for (int i = 0; i < titles.Length; i++)
				{
					titles[i].gameObject.active = value;
				}
				for (int j = 0; j < prices.Length; j++)
				{
					prices[j].gameObject.active = value;
				}
				_Details = value;
			}
		}
	}

	private void OnEnable()
	{
		if (isReady)
		{
			StopAllCoroutines();
			StartCoroutine(UpdateMe());
		}
	}

	private void Start()
	{
		if (GameplayLibrary.fuelPrice == null)
		{
			GameplayLibrary.UpdateFuelPrices();
		}
		// Both arrays need at least six entries; i%3 maps indices 0 to 5 onto fuel types
		// 1,2,3,1,2,3 and price slots 0,1,2,0,1,2.
		for (int i = 0; i < 6; i++)
		{
			prices[i].text = LocManager.loc["fueltype." + (i % 3 + 1)];
			titles[i].text = LocManager.GetCurrencyDetail(GameplayLibrary.fuelPrice[i % 3]);
		}
		Debug.Log("Prop_FuelDisplay.Start() " + prices[0].text + " " + titles[0].text + ", " + prices[1].text + " " + titles[1].text + ", " + prices[2].text + " " + titles[2].text);
		_gameObject = base.gameObject;
		Details = false;
		position = base.transform.position;
		Debug.LogWarning("FuelDisplay started!", _gameObject);
		StartCoroutine(UpdateMe());
		isReady = true;
	}

	private IEnumerator UpdateMe()
	{
		while (_gameObject.active)
		{
			Details = Vector3.Distance(position, Actor.Position_2D) < 50f;
			yield return 0;
		}
		// The loop ends once the GameObject is inactive, and the texts are then hidden.
		Details = false;
	}
}
