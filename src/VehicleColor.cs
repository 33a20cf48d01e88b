/*
 * Holds one paint option for a vehicle: material colors, an extra cost, and lazily built GUI
 * content for color selection. A small preview texture is generated from the colors the first time
 * it is asked for, and the thumb and button reuse it. The static DisplayColors array builds
 * buttons for all of GameplayLibrary.ChassisColors. The Reset methods drop the caches so they are
 * rebuilt from the current values and localization.
 */
using UnityEngine;

[System.Serializable]
public class VehicleColor
{
	public string name;

	// Real-time material properties.
	public Color specularColor;
	public Color tintColor;
	public Color reflectColor;
	public float shininess;
	public float extraCosts;
	
	// Needed for color selection buttons.
	public bool isMetallic;
	public bool isFlipflop;
	
	private Texture2D _preview;
	private GUIContent _thumb;
	private GUIContent _button;
	
	private static GUIContent[] _DisplayColors;
	private static int previewSize = 12;
	
	public string displayName
	{ get { return LocManager.loc["color."+name]; } }
	
	public string displayInfo
	{ get { return  string.Format(LocManager.loc["admin.marketplace.pricetag"],LocManager.loc["color."+name],LocManager.GetCurrency(extraCosts) ); } }
	
	/// <summary>
	/// Built once and cached until ResetColor. Metallic and flip-flop colors fill every row with
	/// the same horizontal blend: with 12 columns the blend factor runs from 1 at column 0 down to
	/// 1/12 at column 11. Other colors fill the texture with tintColor.
	/// </summary>
	public Texture2D preview
	{
		get
		{
			if( _preview == null )
			{
				_preview = new Texture2D(previewSize,previewSize, TextureFormat.RGB24, false);
				Color[] map = new Color[previewSize * previewSize];
				
				if( isMetallic )
				{
					for(int i=0;i < map.Length;i++)
						map[i]	= MathS.ColorLerp(reflectColor, Color.gray, 1f - (i%previewSize)/(float)previewSize );
				}
				else if( isFlipflop )
				{
					for(int i=0;i < map.Length;i++)
						map[i]	= MathS.ColorLerp(tintColor, reflectColor, 1f - (i%previewSize)/(float)previewSize );
				}	
				else
				{
					for(int i=0;i < map.Length;i++)
						map[i]	= tintColor;
				}
				_preview.SetPixels(map);
				_preview.Apply();
			}
			return _preview;
		}
	}
	
	/// <summary>
	/// Must be called after changing colors, costs or language, because the preview, thumb and
	/// button are otherwise never rebuilt.
	/// </summary>
	public void ResetColor()
	{ 
		_preview	= null;
		_thumb		= null; 
		_button		= null;
	}
	
	public GUIContent thumb
	{
		get
		{
			if( _thumb == null )
				_thumb = new GUIContent(preview, displayName);
			return _thumb;
		}
	}
	
	public GUIContent button
	{
		get
		{
			if( _button == null )
				_button = new GUIContent(" "+displayInfo, preview, displayInfo);
			return _button;
		}
	}
	
	/// <summary>
	/// Lets a VehicleColor be passed wherever a GUIContent is expected, using its button.
	/// </summary>
	public static implicit operator GUIContent(VehicleColor c)
	{ return c.button;}
	
	/// <summary>
	/// Resets each color's cache before taking its button, so the array reflects current values. It
	/// stays cached until ResetColors is called.
	/// </summary>
	public static GUIContent[] DisplayColors
	{
		get
		{
			if( _DisplayColors == null ) 
			{
				_DisplayColors = new GUIContent[GameplayLibrary.ChassisColors.Length];
				for(int i = 0; i < _DisplayColors.Length; i++)
				{
					GameplayLibrary.ChassisColors[i].ResetColor();
					_DisplayColors[i]			= GameplayLibrary.ChassisColors[i].button;
				}
			}
			return _DisplayColors;
		}
	}
	
	public static void ResetColors()
	{ _DisplayColors = null; }
}
