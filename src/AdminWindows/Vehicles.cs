/*
 * Draws the office's car park and marketplace screens with immediate-mode GUILayout. Each screen
 * is a drawing function: installing it as AdminUI.Content makes it the screen that is called over
 * and over and laid out inside AdminUI.posContent. Screens switch by swapping that delegate. The
 * _Show methods store the chosen vehicle or tow in static fields and install a details function,
 * and the back buttons install the list again. The static fields carry the car park list, scroll
 * positions, option indices and selection from frame to frame. The action buttons only open
 * Dialogs, and they ignore clicks while a UIDialog is visible.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AdminWindows
{
	/// <summary>
	/// The car park (the player's vehicles: list, sorting and filter, details with sell, move,
	/// repair and modify) and the marketplace (vehicles and tows for sale: list, details with
	/// engine and colour choice, buy). The dialogs that do the work are in Dialogs.
	/// </summary>
	public static class Vehicles
	{
		/// <summary>
		/// Read through AdminUI.Instance on each use; the skin supplies the scrollbar styles of
		/// both scroll views.
		/// </summary>
		static GUISkin Skin { get { return AdminUI.Instance.mainSkin; } }

		// Car park

		static List<VehicleHangarEntry> Carpark_Display = new List<VehicleHangarEntry>();
		/// <summary>
		/// BeginScrollView returns the new position, and it has to be fed back the next frame, so
		/// it lives in a static field.
		/// </summary>
		static Vector2 Carpark_Scrolling = new Vector2();

		/// <summary>
		/// Labels of the sorting toolbar, filled by Initialize; Carpark_Options_SortingID is the
		/// chosen index, starting at 0, the first sorting.
		/// </summary>
		static string[] Carpark_Options_Sorting;
		static int Carpark_Options_SortingID = 0;
		/// <summary>
		/// Labels of the filter toolbar; Carpark_Options_FilterID starts at 0, which shows the
		/// whole car park.
		/// </summary>
		static string[] Carpark_Options_Filter;
		static int Carpark_Options_FilterID = 0;

		/// <summary>
		/// The list the details were opened from and the vehicle shown.
		/// </summary>
		static List<VehicleHangarEntry> Carpark_DetailsList;
		static VehicleHangarEntry Carpark_DetailsVehicle;

		// Marketplace

		static Vector2 Marketplace_Scrolling = new Vector2();
		/// <summary>
		/// Parallel to Marketplace_IDs: button k of the vehicle grid belongs to the listID at
		/// position k, so a grid index maps back to a definition.
		/// </summary>
		static List<GUIContent> Marketplace_UI = new List<GUIContent>();
		static List<int> Marketplace_IDs = new List<int>();
		/// <summary>
		/// Parallel to Marketplace_TowIDs in the same way, for the tow grid.
		/// </summary>
		static List<GUIContent> Marketplace_TowsUI = new List<GUIContent>();
		static List<int> Marketplace_TowIDs = new List<int>();
		/// <summary>
		/// Holds the index clicked in a grid this frame, or -1; both grids reuse it one after the
		/// other.
		/// </summary>
		static int Marketplace_SelectedID = -1;

		/// <summary>
		/// The vehicle or the tow the marketplace details show; the other one is null.
		/// </summary>
		static VehicleDefinition Marketplace_Vehicle;
		static TowDefinition Marketplace_Tow;

		/// <summary>
		/// One engine label per variation of the shown vehicle, rebuilt by MarketplaceDetails_Show;
		/// an empty array hides the engine choice.
		/// </summary>
		static string[] Marketplace_Engines;

		/// <summary>
		/// Has to run before Carpark_Options draws, since the toolbars are given these arrays; the
		/// labels are taken from LocManager at the time of the call.
		/// </summary>
		public static void Initialize()
		{
			// The index order of this array has to match the branch order in ApplySorting: name,
			// value, damage, depot, storage.
			Carpark_Options_Sorting = new string[] {	LocManager.loc["admin.carpark.sort.name"],
													LocManager.loc["admin.carpark.sort.value"],
													LocManager.loc["admin.carpark.sort.damage"],
													LocManager.loc["admin.carpark.sort.depot"],
													LocManager.loc["admin.carpark.sort.storage"] };

			// The index order of this array has to match the branches in ApplyFilter: all, ready,
			// broken down.
			Carpark_Options_Filter = new string[] {	LocManager.loc["admin.carpark.filter.all"],
													LocManager.loc["admin.carpark.filter.ready"],
													LocManager.loc["admin.carpark.filter.broken"] };
		}

		#region Car park

		/// <summary>
		/// Sorts Carpark_Display in place with the Profile comparison for the chosen index; e.g.
		/// index 2 orders by damage, and an index outside 0..4 leaves the order as it is.
		/// </summary>
		public static void ApplySorting()
		{
			if ( Carpark_Options_SortingID == 0 )		Carpark_Display.Sort(Profile.SortHangarByName);
			else if ( Carpark_Options_SortingID == 1 )	Carpark_Display.Sort(Profile.SortHangarByValue);
			else if ( Carpark_Options_SortingID == 2 )	Carpark_Display.Sort(Profile.SortHangarByDamage);
			else if ( Carpark_Options_SortingID == 3 )	Carpark_Display.Sort(Profile.SortHangarByDepot);
			else if ( Carpark_Options_SortingID == 4 )	Carpark_Display.Sort(Profile.SortHangarByStorage);
		}

		/// <summary>
		/// Rebuilds the shown car park list from the hangar with the chosen filter, then sorts it.
		/// Has to run after the hangar changed (buy, sell).
		/// </summary>
		public static void ApplyFilter()
		{
			// Each branch builds a new list rather than filtering the old one; any index other
			// than 1 or 2 falls to the last branch.
			if ( Carpark_Options_FilterID == 1 )		Carpark_Display = Profile.Current.vehicleHangar.FindAll(Profile.FilterHangarByReady);
			else if ( Carpark_Options_FilterID == 2 )	Carpark_Display = Profile.Current.vehicleHangar.FindAll(Profile.FilterHangarByBroken);
			else										Carpark_Display = Profile.Current.GetVehicles();
			// The rebuilt list arrives in the order of its source, so the chosen sorting has to be
			// applied again.
			ApplySorting();
		}

		/// <summary>
		/// Shows Carpark_Display as ApplyFilter last built it. Hangar changes appear only after
		/// ApplyFilter runs again: on a filter change, on the details' back button, or when the
		/// shown vehicle is gone.
		/// </summary>
		public static void CarparkList()
		{
			GUILayout.BeginArea(AdminUI.posContent, UIStyles.Styles["Admin_Window"]);

			GUILayout.Label(LocManager.loc["admin.vehicles"], UIStyles.Styles["Admin_Caption"]);
			GUILayout.Space(6);
			// An empty list shows a notice instead of the scroll view; the flexible space takes
			// the room the list would fill.
			if ( Carpark_Display.Count > 0 )
			{
				// The entry style's background is set before the rows that use that style are
				// drawn.
				UIStyles.Styles["AdminUI_VehicleList_Entry"].normal.background = (Texture2D)UIStyles.Icons["button_light"];
				// No horizontal scrollbar; the vertical one is always shown.
				Carpark_Scrolling = GUILayout.BeginScrollView(Carpark_Scrolling, false, true, Skin.horizontalScrollbar, Skin.verticalScrollbar, UIStyles.Styles["AdminUI_VehicleList"]);
				for ( int i = 0; i < Carpark_Display.Count; i++ )
				{
					// Rows are drawn by index, which lets a row hand the list and its index to the
					// details.
					Draw_CarparkEntry_Line(i);
				}
				GUILayout.EndScrollView();
			}
			else
			{
				GUILayout.Label(LocManager.loc["admin.carpark.empty"], UIStyles.Styles["Admin_InfoCaption"]);
				GUILayout.FlexibleSpace();
			}

			GUILayout.Space(15);
			Carpark_Options();

			GUILayout.Space(10);
			GUILayout.Box(LocManager.loc["admin.carpark.info"], UIStyles.Styles["Admin_Container_Info"]);

			GUILayout.EndArea();
		}

		static void Carpark_Options()
		{
			GUILayout.BeginHorizontal(UIStyles.Styles["Admin_Toolbar"]);
			GUILayout.Label(LocManager.loc["admin.carpark.sort"], UIStyles.Styles["Admin_Toolbar_Label"], UIManager.fixedWidth128);
			int sorting = GUILayout.Toolbar(Carpark_Options_SortingID, Carpark_Options_Sorting, UIStyles.Styles["Admin_Toolbar_Button"]);
			if ( sorting != Carpark_Options_SortingID )
			{
				UIManager.PlaySoundClick();
				Carpark_Options_SortingID = sorting;
				ApplySorting();
			}
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal(UIStyles.Styles["Admin_Toolbar"]);
			GUILayout.Label(LocManager.loc["admin.carpark.filter"], UIStyles.Styles["Admin_Toolbar_Label"], UIManager.fixedWidth128);
			int filter = GUILayout.Toolbar(Carpark_Options_FilterID, Carpark_Options_Filter, UIStyles.Styles["Admin_Toolbar_Button"]);
			if ( filter != Carpark_Options_FilterID )
			{
				UIManager.PlaySoundClick();
				Carpark_Options_FilterID = filter;
				ApplyFilter();
			}
			GUILayout.EndHorizontal();
		}

		/// <summary>
		/// Draws one row of Carpark_Display at index i; its "&gt;" button opens that entry's
		/// details.
		/// </summary>
		static void Draw_CarparkEntry_Line(int i)
		{
			VehicleHangarEntry v = Carpark_Display[i];

			GUILayout.BeginHorizontal(UIStyles.Styles["AdminUI_VehicleList_Entry"]);

			GUILayout.Label(v.uiImage, UIStyles.Styles["AdminUI_VehicleList_Image"]);
			GUILayout.Space(10);

			GUILayout.BeginVertical();
			GUILayout.Label(v.name, UIStyles.Styles["AdminUI_VehicleList_Title"]);
			GUILayout.Label(v.definition.ToString(), UIStyles.Styles["AdminUI_VehicleList_Text"]);
			// invalidDepotID is checked before v.depot is read; such a vehicle shows an empty
			// depot line.
			GUILayout.Label(v.invalidDepotID ? "" : v.depot.LocalisedName, UIStyles.Styles["AdminUI_VehicleList_Text"]);
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();

			GUILayout.BeginVertical(UIManager.fixedWidth128);
			// Damage is cut to a whole number. Fuel is scaled by 100 and cut, e.g. a fuelStand of
			// 0.456 shows 45.
			GUILayout.Label(string.Format(LocManager.loc["admin.carpark.damage"], (int)v.damage), UIStyles.Styles["AdminUI_VehicleList_Text"]);
			GUILayout.Label(string.Format(LocManager.loc["admin.carpark.fuel"], (int)(v.fuelStand * 100f)), UIStyles.Styles["AdminUI_VehicleList_Text"]);
			if ( v.brokenDown ) GUILayout.Label(LocManager.loc["admin.carpark.notready"], UIStyles.Styles["Admin_BoldText"]);
			GUILayout.EndVertical();

			GUILayout.Space(10);
			// The button is drawn first and the dialog check comes after, so it stays visible but
			// a click is dropped while a dialog is open.
			if ( GUILayout.Button(">", UIStyles.Styles["AdminUI_VehicleList_GotoButton"]) && !UIDialog.Visible )
			{
				UIManager.PlaySoundClick();
				// Passing Carpark_Display itself and the row index lets the details read that
				// exact entry.
				CarparkDetails_Show(Carpark_Display, i);
			}

			GUILayout.EndHorizontal();
		}

		/// <summary>
		/// Shows the details of the vehicle at index in the given list (a depot's vehicles or the
		/// car park list).
		/// </summary>
		public static void CarparkDetails_Show(List<VehicleHangarEntry> list, int index)
		{
			// The entry is taken out of the list here, so the index only has to be valid at this
			// call.
			Carpark_DetailsList = list;
			Carpark_DetailsVehicle = list[index];
			AdminUI.Content = new AdminUI.DrawingFunction(CarparkDetails);
		}

		/// <summary>
		/// Shows the details of the given vehicle, coming from the given list.
		/// </summary>
		public static void CarparkDetails_Show(List<VehicleHangarEntry> list, VehicleHangarEntry vehicle)
		{
			Carpark_DetailsList = list;
			Carpark_DetailsVehicle = vehicle;
			AdminUI.Content = new AdminUI.DrawingFunction(CarparkDetails);
		}

		/// <summary>
		/// Called every frame while installed; every field of the entry is read anew, so changes
		/// made by the dialogs show at once.
		/// </summary>
		public static void CarparkDetails()
		{
			VehicleHangarEntry v = Carpark_DetailsVehicle;

			// A sold vehicle is no longer in the hangar; the list is shown instead.
			if ( v == null || !Profile.Current.vehicleHangar.Contains(v) )
			{
				// The list is rebuilt before switching, so the removed vehicle is no longer shown.
				ApplyFilter();
				AdminUI.Content = new AdminUI.DrawingFunction(CarparkList);
				return;
			}

			GUILayout.BeginArea(AdminUI.posContent, UIStyles.Styles["Admin_Window"]);

			GUILayout.Label(LocManager.loc["admin.carpark.details"] + " " + v.name, UIStyles.Styles["Admin_Caption"]);
			GUILayout.Space(6);

			GUILayout.BeginHorizontal();

			// Left Col: the vehicle
			GUILayout.BeginVertical(UIStyles.Styles["AdminUI_VehicleDetails"], UIManager.fixedWidth256);
			GUILayout.Label(v.uiImage, UIStyles.Styles["AdminUI_VehicleList_Image"]);
			GUILayout.Label(v.definition.ToString(), UIStyles.Styles["AdminUI_VehicleList_Title"]);
			GUILayout.Space(8);
			GUILayout.Label(v.definition.displayType, UIStyles.Styles["AdminUI_VehicleList_Text"]);
			GUILayout.Label(v.definition.displayStorage, UIStyles.Styles["AdminUI_VehicleList_Text"]);
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();

			GUILayout.Space(10);

			// Right Col: its state and the actions
			GUILayout.BeginVertical(UIStyles.Styles["AdminUI_VehicleDetails"]);
			GUILayout.Label(string.Format(LocManager.loc["admin.carpark.depot"], v.invalidDepotID ? "" : v.depot.LocalisedName), UIStyles.Styles["AdminUI_VehicleList_Text"]);
			GUILayout.Label(v.engine.displayName, UIStyles.Styles["AdminUI_VehicleList_Text"]);
			// A negative colorID shows no colour line; otherwise it indexes
			// GameplayLibrary.ChassisColors.
			if ( v.colorID >= 0 ) GUILayout.Label(GameplayLibrary.ChassisColors[v.colorID].displayName, UIStyles.Styles["AdminUI_VehicleList_Text"]);
			GUILayout.Label(string.Format(LocManager.loc["admin.carpark.damage"], (int)v.damage), UIStyles.Styles["AdminUI_VehicleList_Text"]);
			GUILayout.Label(string.Format(LocManager.loc["admin.carpark.fuel"], (int)(v.fuelStand * 100f)), UIStyles.Styles["AdminUI_VehicleList_Text"]);
			GUILayout.Label(string.Format(LocManager.loc["admin.carpark.value"], LocManager.GetCurrency(v.currentValue)), UIStyles.Styles["AdminUI_VehicleList_Text"]);
			// The tow line appears only for definitions with a tow; towAvailable picks which of
			// the two texts prefixes the tow's name.
			if ( v.definition.hasTow )
				GUILayout.Label(LocManager.loc[v.towAvailable ? "admin.carpark.tow.available" : "admin.carpark.tow.na"] + " " + v.definition.simpleTow.ToString(), UIStyles.Styles["AdminUI_VehicleList_Text"]);
			if ( v.brokenDown ) GUILayout.Label(LocManager.loc["admin.carpark.notready"], UIStyles.Styles["Admin_BoldText"]);

			GUILayout.FlexibleSpace();

			// The four actions open Dialogs with this entry and change nothing here themselves.
			if ( GUILayout.Button(LocManager.loc["admin.modify"], UIStyles.Styles["AdminUI_Button"], UIManager.fixedHeight24) && !UIDialog.Visible )
			{
				UIManager.PlaySoundClick();
				Dialogs.Show_Vehicle_Modify(v);
			}
			if ( GUILayout.Button(LocManager.loc["admin.repair"], UIStyles.Styles["AdminUI_Button"], UIManager.fixedHeight24) && !UIDialog.Visible )
			{
				UIManager.PlaySoundClick();
				Dialogs.Show_Vehicle_Repair(v);
			}
			if ( GUILayout.Button(LocManager.loc["admin.movelocation"], UIStyles.Styles["AdminUI_Button"], UIManager.fixedHeight24) && !UIDialog.Visible )
			{
				UIManager.PlaySoundClick();
				Dialogs.Show_Vehicle_MoveLocation(v);
			}
			if ( GUILayout.Button(LocManager.loc["admin.carpark.sell"], UIStyles.Styles["AdminUI_Button"], UIManager.fixedHeight24) && !UIDialog.Visible )
			{
				UIManager.PlaySoundClick();
				Dialogs.Show_Vehicle_Sell(v);
			}
			GUILayout.EndVertical();

			GUILayout.EndHorizontal();

			GUILayout.Space(10);
			if ( GUILayout.Button(LocManager.loc["admin.carpark.back"], UIStyles.Styles["AdminUI_Button"], UIManager.fixedHeight24) && !UIDialog.Visible )
			{
				UIManager.PlaySoundClick();
				// Rebuilding on the way back makes the list show what changed meanwhile, such as a
				// new depot or less damage, in the chosen sorting.
				ApplyFilter();
				AdminUI.Content = new AdminUI.DrawingFunction(CarparkList);
			}

			GUILayout.Space(10);
			GUILayout.Box(LocManager.loc["admin.carpark.info"], UIStyles.Styles["Admin_Container_Info"]);

			GUILayout.EndArea();
		}

		#endregion

		#region Marketplace

		/// <summary>
		/// The vehicles the profile has unlocked, and the tows, as buttons; a click shows the
		/// details.
		/// </summary>
		public static void MarketplaceList()
		{
			// The lists are rebuilt on every frame, so newly unlocked vehicles show up at once.
			Marketplace_UI.Clear();
			// The grid lists only definitions whose name is in the profile's availableVehicles.
			// Vehicles_UI and Vehicles are read at the same index i.
			Marketplace_IDs.Clear();
			for ( int i = 0; i < VehicleDefinition.Vehicles.Count; i++ )
			{
				if ( !Profile.Current.availableVehicles.Contains(VehicleDefinition.Vehicles[i].name) ) continue;
				Marketplace_UI.Add(VehicleDefinition.Vehicles_UI[i]);
				// MarketplaceDetails_Show uses the stored listID as an index into
				// VehicleDefinition.Vehicles.
				Marketplace_IDs.Add(VehicleDefinition.Vehicles[i].listID);
			}

			Marketplace_TowsUI.Clear();
			Marketplace_TowIDs.Clear();
			// Every tow is listed without an unlock check; an owned tow's details show a notice
			// instead of the buy button.
			foreach ( TowDefinition tow in TowDefinition.Tows.Values )
			{
				Marketplace_TowsUI.Add(new GUIContent(tow.displayName, tow.uiImage));
				Marketplace_TowIDs.Add(tow.ID);
			}

			GUILayout.BeginArea(AdminUI.posContent, UIStyles.Styles["Admin_Window"]);

			GUILayout.Label(LocManager.loc["admin.marketplace"], UIStyles.Styles["Admin_Caption"]);
			GUILayout.Space(6);

			Marketplace_Scrolling = GUILayout.BeginScrollView(Marketplace_Scrolling, false, true, Skin.horizontalScrollbar, Skin.verticalScrollbar, UIStyles.Styles["AdminUI_VehicleList"]);

			GUILayout.Label(LocManager.loc["admin.marketplace.vehicles"], UIStyles.Styles["Admin_BoldText"]);
			// The grid is given -1 every frame, so it acts as a one-shot click.
			Marketplace_SelectedID = GUILayout.SelectionGrid(-1, Marketplace_UI.ToArray(), 4, UIStyles.Styles["AdminUI_Vehicle_MarketButton"]);
			// A click on the third vehicle button gives 2 and opens the definition at
			// Marketplace_IDs[2]; with no click the grid returns -1 and nothing happens.
			if ( Marketplace_SelectedID > -1 && !UIDialog.Visible )
			{
				UIManager.PlaySoundClick();
				MarketplaceDetails_Show(Marketplace_IDs[Marketplace_SelectedID]);
			}

			// The tow section, its caption included, is left out when there are no tows.
			if ( Marketplace_TowsUI.Count > 0 )
			{
				GUILayout.Space(16);
				GUILayout.Label(LocManager.loc["admin.marketplace.tows"], UIStyles.Styles["Admin_BoldText"]);
				Marketplace_SelectedID = GUILayout.SelectionGrid(-1, Marketplace_TowsUI.ToArray(), 4, UIStyles.Styles["AdminUI_Vehicle_TowButton"]);
				if ( Marketplace_SelectedID > -1 && !UIDialog.Visible )
				{
					UIManager.PlaySoundClick();
					MarketplaceDetails_ShowTow(Marketplace_TowIDs[Marketplace_SelectedID]);
				}
			}

			GUILayout.EndScrollView();

			GUILayout.Space(10);
			GUILayout.Box(LocManager.loc["admin.marketplace.info"], UIStyles.Styles["Admin_Container_Info"]);

			GUILayout.EndArea();
		}

		/// <summary>
		/// Shows the marketplace details of the vehicle with the given VehicleDefinition.listID.
		/// </summary>
		public static void MarketplaceDetails_Show(int listID)
		{
			// Clearing the tow makes MarketplaceDetails take the vehicle branch everywhere.
			Marketplace_Vehicle = VehicleDefinition.Vehicles[listID];
			Marketplace_Tow = null;

			// A definition without variations gets an empty label array instead of a null one, so
			// the length check in the details works.
			Marketplace_Engines = new string[Marketplace_Vehicle.variations == null ? 0 : Marketplace_Vehicle.variations.Length];
			for ( int i = 0; i < Marketplace_Engines.Length; i++ )
				Marketplace_Engines[i] = Marketplace_Vehicle.variations[i].displayNameAndCosts;

			AdminUI.Content = new AdminUI.DrawingFunction(MarketplaceDetails);
		}

		/// <summary>
		/// Shows the marketplace details of the tow with the given TowDefinition.ID.
		/// </summary>
		public static void MarketplaceDetails_ShowTow(int towID)
		{
			// Looked up in TowDefinition.Tows by ID; clearing the vehicle makes the details take
			// the tow branch.
			Marketplace_Tow = TowDefinition.Tows[towID];
			Marketplace_Vehicle = null;

			AdminUI.Content = new AdminUI.DrawingFunction(MarketplaceDetails);
		}

		/// <summary>
		/// Has to be installed through one of the _Show methods, since with no vehicle set it reads
		/// Marketplace_Tow.
		/// </summary>
		public static void MarketplaceDetails()
		{
			GUILayout.BeginArea(AdminUI.posContent, UIStyles.Styles["Admin_Window"]);

			GUILayout.Label(LocManager.loc["admin.marketplace.details"] + " " + (Marketplace_Vehicle != null ? Marketplace_Vehicle.ToString() : Marketplace_Tow.ToString()), UIStyles.Styles["Admin_Caption"]);
			GUILayout.Space(6);

			GUILayout.BeginHorizontal();

			// Left Col: picture, facts, price and buying
			GUILayout.BeginVertical(UIStyles.Styles["AdminUI_VehicleDetails"], UIManager.fixedWidth256);
			GUILayout.Label(Marketplace_Vehicle != null ? Marketplace_Vehicle.uiImage : Marketplace_Tow.uiImage, UIStyles.Styles["AdminUI_VehicleList_Image"]);
			GUILayout.Space(8);
			if ( Marketplace_Vehicle != null ) MarketplaceDetails_Overall(Marketplace_Vehicle);
			else MarketplaceDetails_Overall_Tow(Marketplace_Tow);
			GUILayout.FlexibleSpace();

			if ( Marketplace_Vehicle != null )
			{
				if ( GUILayout.Button(LocManager.loc["admin.marketplace.buy.btn"], UIStyles.Styles["AdminUI_Button"], UIManager.fixedHeight24) && !UIDialog.Visible )
				{
					UIManager.PlaySoundClick();
					Dialogs.Show_Vehicle_Buy(Marketplace_Vehicle.name);
				}
			}
			else if ( Profile.Current.tows.Contains(Marketplace_Tow.name) )
			{
				GUILayout.Label(LocManager.loc["admin.marketplace.tow.owned"], UIStyles.Styles["Admin_BoldText"]);
			}
			else
			{
				if ( GUILayout.Button(LocManager.loc["admin.marketplace.buy.btn"], UIStyles.Styles["AdminUI_Button"], UIManager.fixedHeight24) && !UIDialog.Visible )
				{
					UIManager.PlaySoundClick();
					Dialogs.Show_Tow_Buy(Marketplace_Tow.name);
				}
			}
			GUILayout.EndVertical();

			// Right Col: engine and colour of a vehicle; the choice sets its price and is what
			// Profile.BuyVehicle gives the new vehicle.
			if ( Marketplace_Vehicle != null )
			{
				GUILayout.Space(10);
				GUILayout.BeginVertical(UIStyles.Styles["AdminUI_VehicleDetails"]);

				if ( Marketplace_Engines.Length > 0 )
				{
					GUILayout.Label(LocManager.loc["admin.marketplace.engine"], UIStyles.Styles["Admin_BoldText"]);
					// The grid is given the definition's own activeVariation and writes the new
					// one back to it, so the choice is still there when the details are opened
					// again.
					int engine = GUILayout.SelectionGrid(Marketplace_Vehicle.activeVariation, Marketplace_Engines, 1, UIStyles.Styles["Admin_Toolbar_Button"]);
					if ( engine != Marketplace_Vehicle.activeVariation )
					{
						UIManager.PlaySoundClick();
						Marketplace_Vehicle.activeVariation = engine;
					}
					GUILayout.Space(16);
				}

				GUILayout.Label(LocManager.loc["admin.marketplace.color"], UIStyles.Styles["Admin_BoldText"]);
				// The colour choice is kept the same way, in activeColor, with two colour buttons
				// per row.
				int color = GUILayout.SelectionGrid(Marketplace_Vehicle.activeColor, VehicleColor.DisplayColors, 2, UIStyles.Styles["Admin_Toolbar_Button"]);
				if ( color != Marketplace_Vehicle.activeColor )
				{
					UIManager.PlaySoundClick();
					Marketplace_Vehicle.activeColor = color;
				}

				GUILayout.FlexibleSpace();
				GUILayout.EndVertical();
			}

			GUILayout.EndHorizontal();

			GUILayout.Space(10);
			if ( GUILayout.Button(LocManager.loc["admin.marketplace.back"], UIStyles.Styles["AdminUI_Button"], UIManager.fixedHeight24) && !UIDialog.Visible )
			{
				UIManager.PlaySoundClick();
				// Only the delegate changes; the selected definition stays in the static fields
				// until the next _Show.
				AdminUI.Content = new AdminUI.DrawingFunction(MarketplaceList);
			}

			GUILayout.Space(10);
			GUILayout.Box(LocManager.loc["admin.marketplace.info"], UIStyles.Styles["Admin_Container_Info"]);

			GUILayout.EndArea();
		}

		/// <summary>
		/// The facts of a vehicle: type, storage, its tow, engine and price with the chosen
		/// engine and colour. Also drawn in the buy dialog.
		/// </summary>
		public static void MarketplaceDetails_Overall(VehicleDefinition def)
		{
			GUILayout.Label(def.displayType, UIStyles.Styles["AdminUI_VehicleList_Text"]);
			GUILayout.Label(def.displayStorage, UIStyles.Styles["AdminUI_VehicleList_Text"]);
			if ( def.hasTow )
				GUILayout.Label(string.Format(LocManager.loc["admin.marketplace.tow"], def.simpleTow.ToString()), UIStyles.Styles["AdminUI_VehicleList_Text"]);
			// The engine line appears only when variations exist, and activeVariation indexes
			// them.
			if ( def.variations != null && def.variations.Length > 0 )
				GUILayout.Label(def.variations[def.activeVariation].displayName, UIStyles.Styles["AdminUI_VehicleList_Text"]);
			GUILayout.Space(4);
			GUILayout.Label(string.Format(LocManager.loc["admin.marketplace.price"], LocManager.GetCurrency(def.priceComplete)), UIStyles.Styles["Admin_BoldText"]);
		}

		/// <summary>
		/// The facts of a tow: storage and price. Also drawn in the buy dialog.
		/// </summary>
		public static void MarketplaceDetails_Overall_Tow(TowDefinition tow)
		{
			// The type text is found under "VehicleType." joined with the name of the tow's
			// vehicleType.
			GUILayout.Label(LocManager.loc["VehicleType." + tow.vehicleType.ToString()], UIStyles.Styles["AdminUI_VehicleList_Text"]);
			// storageItems and storageVolume fill the first and second places of the localised
			// storage text.
			GUILayout.Label(string.Format(LocManager.loc["admin.marketplace.tow.storage"], tow.storageItems, tow.storageVolume), UIStyles.Styles["AdminUI_VehicleList_Text"]);
			GUILayout.Space(4);
			GUILayout.Label(string.Format(LocManager.loc["admin.marketplace.price"], LocManager.GetCurrency(tow.priceComplete)), UIStyles.Styles["Admin_BoldText"]);
		}

		#endregion
	}
}
