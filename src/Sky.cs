/*
 * Holds one sky's texture, tint, fog, cloud and flag settings read by Environment, and loads every
 * Sky prefab from the Skies resources folder.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Level/Sky")]
public class Sky : MonoBehaviour
{
	public Texture2D	tex;
	public SkyType		type;
	public SkyView		view;
	public Color		tone;
	public Color		haze;
	public int			fog, cloudcover, cloudcast;
	public bool			can_rain;
	public bool			has_flare;
	public int			occurance;
	
	/// <summary>
	/// Each sky is added occurance times, at least once, so random picks favour higher counts.
	/// </summary>
	public	static Sky[]	Load() {
		UnityEngine.Object[]	objs	= UnityEngine.Resources.LoadAll("Skies" , typeof(GameObject));
		ArrayList		ls		= new ArrayList();
		
		for (int i=0;i<objs.Length;i++) {
			Sky		sky	= ((GameObject)objs[i]).GetComponent<Sky>();
			sky.occurance	= Mathf.Max(sky.occurance , 1);
			for (int j=0;j<sky.occurance;j++) {
				ls.Add(sky);
			}
		}
		
		return (Sky[])ls.ToArray(typeof(Sky));
	}
}
