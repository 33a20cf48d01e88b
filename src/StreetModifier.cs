/*
 * Editor component that holds overrides for one street tile, such as street type, dead end,
 * one-way, speed limit, spawning, overtaking, boardwalk removal and a replacement tile. It draws
 * them as gizmos over its renderer's bounds: at most one status icon, plus a wire box colored by
 * street type.
 */
using UnityEngine;

using System;

[AddComponentMenu("Traffic System/Street Modifier")]
public class StreetModifier : MonoBehaviour
{
	public bool removeBoardwalk;
	public string replaceTile="";
	public StreetType setType = StreetType.none;
	public bool setIsEnd = false;
	public bool setIsOneWay = false;
	public float setSpeedlimit = 0;
	public bool setDisableSpawning = false;
	public Boolean setAllowOvertaking=false;


	static Color col1 = new Color(255,255,255,1f);

	
	void OnDrawGizmos(){
		Bounds b;
		// Only one icon is drawn: a dead end wins over one-way, and one-way wins over a
		// replacement tile.
		if(this.setIsEnd){
			b = renderer.bounds;
			Gizmos.DrawIcon(b.center,"error.tiff");
		} else if(this.setIsOneWay){
			b = renderer.bounds;
			Gizmos.DrawIcon(b.center,"trf_einbahn.psd");
		} else if(this.replaceTile!=""){
			b = renderer.bounds;
			Gizmos.DrawIcon(b.center,"warning.psd");
		}

		// draw levelgrids
		Gizmos.color = Color.green;
		if(this.setType==StreetType.Residential){
			Gizmos.color = Color.yellow;
		}
		if(this.setType==StreetType.none){
			Gizmos.color = col1;
		}
		if(this.setType==StreetType.Intercity){
			Gizmos.color = Color.red;
		}
		if(this.setType==StreetType.Custom){
			Gizmos.color = Color.magenta;
		}
		if(this.setType==StreetType.Motorway){
			Gizmos.color = Color.blue;
		}

		// Requires a Renderer on this object; the box covers its world bounds.
		Bounds d = renderer.bounds;
		Gizmos.DrawWireCube(d.center,renderer.bounds.size);
	}
}
