/*
 * Represents a cargo piece whose display name comes from its assigned goods. On Start it collects
 * every collider and rigidbody in its hierarchy, inactive ones included, and then destroys them
 * all at once, leaving both arrays null.
 */
using UnityEngine;

[AddComponentMenu("Game World/Cargo Item")]
public class CargoItem : MonoBehaviour
{
	public static Vector2 PalletSize;

	public static Vector2 PalletSizeHalf;

	public float Height;

	public float OffsetAngle;

	public Color color;

	[HideInInspector]
	public CargoGood content;

	protected Collider[] colliders;

	protected Rigidbody[] rigidbodies;

	public string LocalizedName => content.DisplayName;

	/// <summary>
	/// Trigger colliders still report overlaps but no longer block physically; ActivateCollision
	/// reverses this.
	/// </summary>
	public void DeactivateCollision()
	{
		Collider[] array = colliders;
		foreach (Collider collider in array)
		{
			collider.isTrigger = true;
		}
	}

	public void ActivateCollision()
	{
		Collider[] array = colliders;
		foreach (Collider collider in array)
		{
			collider.isTrigger = false;
		}
	}

	public void RemoveCollision()
	{
		Collider[] array = colliders;
		foreach (Collider obj in array)
		{
			Object.DestroyImmediate(obj);
		}
		colliders = null;
	}

	public void RemovePhysics()
	{
		Rigidbody[] array = rigidbodies;
		foreach (Rigidbody obj in array)
		{
			Object.DestroyImmediate(obj);
		}
		rigidbodies = null;
	}

	private void Start()
	{
		colliders = GetComponentsInChildren<Collider>(includeInactive: true);
		rigidbodies = GetComponentsInChildren<Rigidbody>(includeInactive: true);
		// Rigidbodies are destroyed first, then the colliders they used.
		RemovePhysics();
		RemoveCollision();
	}
}
