/*
 * Shows danger-class signs on a cargo hold and publishes the current cargo's danger signs and
 * title through static fields for the UI. Initialize must run first: it gives each sign group its
 * own material copy and hidden signs. Assigning goodInHold then updates the sign textures, their
 * visibility and the static UI fields. Because those fields are static, the hold assigned most
 * recently decides what the UI shows.
 */
using UnityEngine;

[AddComponentMenu("Vehicle/Cargo Hold")]
public class VehicleCargoHold : MonoBehaviour
{
	/// <summary>
	/// Shared by all holds. They are rewritten on every goodInHold assignment.
	/// </summary>
	public static bool needsUISigns;
	public static Texture2D uiDangersign1;
	public static Texture2D uiDangersign2;
	public static string uiDangersignTitle;

	public CargoGoodClass goodClass;
	private CargoGood _goodInHold;
	
	[HideInInspector]
	public bool useDangerSign1, useDangerSign2;
	
	private Material mat_dangerSign1, mat_dangerSign2;
	public MeshRenderer[] dangerSigns1, dangerSigns2;

	public bool markBreakable,// glass/ shelves
				markExplosive, // Explosive
				markFlamable, // Fuels / Corosive
				markGas;

	/// <summary>
	/// Sets the texture even for Empty, but Empty hides every sign in the group and any other class
	/// shows them all.
	/// </summary>
	public static void SetDangerClass(CargoGoodDangerclass danger, ref MeshRenderer[] signs, ref Material mat)
	{
		mat.mainTexture = GameplayLibrary.GetDangersignTexture(danger, true);
		foreach(MeshRenderer sign in signs)
			sign.gameObject.active	= danger == CargoGoodDangerclass.Empty ? false : true;
	}

	/// <summary>
	/// Setting this to null clears the UI statics and marks the signs Empty. A cargo builds the
	/// title from the first class, adds the second on a new line, and sets needsUISigns from the
	/// cargo's isDangerous flag.
	/// </summary>
	public CargoGood goodInHold
	{
		set
		{
			_goodInHold = value;
			if( _goodInHold == null)
			{
				uiDangersign1 = null;
				uiDangersign2 = null;
				needsUISigns = false;
				if( useDangerSign1 )
				{
					SetDangerClass(CargoGoodDangerclass.Empty, ref dangerSigns1, ref mat_dangerSign1 );
					foreach(MeshRenderer sign in dangerSigns2)
						sign.gameObject.active	= true;
				}
				if( useDangerSign2 )
					SetDangerClass(CargoGoodDangerclass.Empty, ref dangerSigns2, ref mat_dangerSign2 );
			}
			else
			{
				if( useDangerSign1 )
				{
					SetDangerClass(_goodInHold.dangerClass, ref dangerSigns1, ref mat_dangerSign1 );
					// The cast assumes GetDangersignTexture returns a Texture2D.
					uiDangersign1 = (Texture2D)mat_dangerSign1.mainTexture;

					uiDangersignTitle	= GameplayLibrary.GetDangerclassString(_goodInHold.dangerClass);
				}
				if( useDangerSign2 )
				{
					SetDangerClass(_goodInHold.dangerClass2, ref dangerSigns2, ref mat_dangerSign2 );
					uiDangersign2 = (Texture2D)mat_dangerSign2.mainTexture;
					
					uiDangersignTitle	+= "\n" +GameplayLibrary.GetDangerclassString(_goodInHold.dangerClass2);
				}
				needsUISigns = _goodInHold.isDangerous;
			}
		}
		get { return _goodInHold; }
	}
	
	[HideInInspector]
	public bool isOpen;
	/// <summary>
	///  Method that should be used for Hold storage space checks.
	/// </summary>
	[HideInInspector]
	virtual public bool isFull() { return false; }
	
	virtual public float loadingLevel() { return 0f; }
	
	virtual public void Initialize()
	{
		if( dangerSigns1.Length > 0 )
		{
			useDangerSign1 = true;
			// Cloning the first sign's material lets changes to mainTexture affect only this
			// hold's signs and not the shared asset. A group with no renderers stays unused, and
			// the setter then skips it.
			mat_dangerSign1 = (Material)Instantiate(dangerSigns1[0].sharedMaterial);
			mat_dangerSign1.mainTexture = GameplayLibrary.GetDangersignTexture(CargoGoodDangerclass.Empty, true);
			foreach(MeshRenderer sign in dangerSigns1)
			{
				sign.sharedMaterial	= mat_dangerSign1;
				sign.gameObject.active	= false;
			}
		}
		if( dangerSigns2.Length > 0 )
		{
			useDangerSign2 = true;
			mat_dangerSign2 = (Material)Instantiate(dangerSigns2[0].sharedMaterial);
			mat_dangerSign2.mainTexture = GameplayLibrary.GetDangersignTexture(CargoGoodDangerclass.Empty, true);
			foreach(MeshRenderer sign in dangerSigns2)
			{
				sign.sharedMaterial	= mat_dangerSign2;
				sign.gameObject.active	= false;
			}
		}
	}
}
