/*
 * Pairs a source level area with a lookup area by index and holds car and pedestrian target index
 * lists. Both area properties resolve through LevelManager.LevelAreas.
 */
using UnityEngine;


public class TrafficAreaMatchSet
{ 
	public int sourceAreaID;
	public int lookupAreaID;
	public int[] carTargets;
	public int[] passantTargets;

	public LevelArea sourceArea
	{
		get
		{
			// Example: with 3 levels included, any ID of 3 or more returns null before the area
			// list is touched.
			if(sourceAreaID > GameplaySettings.Current.LevelsIncluded - 1)
				return null;
			else
				return(LevelManager.LevelAreas != null) ? LevelManager.LevelAreas[sourceAreaID] : null;
		}
	}

	public LevelArea lookupArea
	{
		get
		{
			if(lookupAreaID > GameplaySettings.Current.LevelsIncluded - 1)
				return null;
			else
				return(LevelManager.LevelAreas != null) ? LevelManager.LevelAreas[lookupAreaID] : null;
		}
	}
}
