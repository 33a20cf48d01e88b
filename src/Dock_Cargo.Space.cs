using UnityEngine;

public partial class Dock_Cargo
{
	/// <summary>
	/// Depot docks with the square area hold three rows of three pallets.
	/// </summary>
	const int k_SquareDock_Rows = 3;
	
	/// <summary>
	/// The pallet slots of a simple or pump dock: as many whole pallets as fit into the area
	/// marker, in rows around its centre.
	/// </summary>
	void GetSpace_Normal ()
	{
		GetSpace_Area();
		
		createPositions 		= new Vector2(
			Mathf.Max(1f, Mathf.Floor(size.x / scale.x)),
			Mathf.Max(1f, Mathf.Floor(size.y / scale.z)));
		
		GetSpace_Grid();
	}
	
	/// <summary>
	/// The pallet slots of a depot dock with the square area: three rows of three around the
	/// centre of the area marker.
	/// </summary>
	void GetSpace_SquareDock ()
	{
		GetSpace_Area();
		
		createPositions 		= new Vector2(k_SquareDock_Rows, k_SquareDock_Rows);
		
		GetSpace_Grid();
	}
	
	/// <summary>
	/// The 24 pallet slots of a depot dock, from k_DepotDock_Positions: each pair is a column
	/// (-1 and 1 the inner ones beside the centre line, -2 and 2 the outer ones) and a row (1 the
	/// first, at the centre of the area marker, the later ones further along the dock's forward).
	/// </summary>
	void GetSpace_DepotDock ()
	{
		GetSpace_Area();
		
		positions 				= new Vector3[k_DepotDock_MaxCargoItems];
		
		for (int i=0; i < positions.Length; i++) {
			int column 			= k_DepotDock_Positions[i*2];
			int row 			= k_DepotDock_Positions[i*2+1];
			
			positions[i]		= origin + new Vector3(
				Mathf.Sign(column) * (Mathf.Abs(column) - 0.5f) * scale.x,
				0f,
				(row - 1) * scale.z);
		}
	}
	
	/// <summary>
	/// Reads the area marker: origin is its centre and size its extent on the ground, both in the
	/// dock's space; scale is the floor space of one pallet. Without a marker the area is one
	/// pallet at the dock's origin.
	/// </summary>
	void GetSpace_Area ()
	{
		if (CargoItem.PalletSize == Vector2.zero) {
			// A euro pallet, 1.2 by 0.8.
			CargoItem.PalletSize 		= new Vector2(1.2f, 0.8f);
			CargoItem.PalletSizeHalf 	= CargoItem.PalletSize * 0.5f;
		}
		scale 					= new Vector3(CargoItem.PalletSize.x, 0f, CargoItem.PalletSize.y);
		
		if (areaMarker != null) {
			Bounds area 		= areaMarker.bounds;
			Vector3 min 		= transform.InverseTransformPoint(area.min);
			Vector3 max 		= transform.InverseTransformPoint(area.max);
			
			origin 				= (min + max) * 0.5f;
			size 				= new Vector2(Mathf.Abs(max.x - min.x), Mathf.Abs(max.z - min.z));
		}else{
			origin 				= Vector3.zero;
			size 				= new Vector2(scale.x, scale.z);
		}
	}
	
	/// <summary>
	/// Fills positions with createPositions.x by createPositions.y slots of one pallet each,
	/// centred on origin, row by row.
	/// </summary>
	void GetSpace_Grid ()
	{
		int columns 			= (int)createPositions.x;
		int rows 				= (int)createPositions.y;
		
		positions 				= new Vector3[columns * rows];
		
		for (int z=0; z < rows; z++) {
			for (int x=0; x < columns; x++) {
				positions[z * columns + x] = origin + new Vector3(
					(x + 0.5f - columns * 0.5f) * scale.x,
					0f,
					(z + 0.5f - rows * 0.5f) * scale.z);
			}
		}
	}
}
