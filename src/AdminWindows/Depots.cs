/*
 * Draws the depot pages of the admin screen: a scrolling list of all depots and a details page for
 * one of them. The selected depot is kept as an index into LocationDepotInfo.Depots and read again
 * on every pass. Depots_Current is overwritten for each row or page, so it only means the depot
 * being drawn at that moment. Opened depots offer a details page and closed ones a buy button.
 * Purchases and upgrades go through Dialogs, and Start leaves the admin screen for the game at the
 * depot's area.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using VehicleBehaviour;

namespace AdminWindows
{
	public static class Depots
	{
		private static GUISkin Skin { get {return AdminUI.Instance.mainSkin;}}

		
		private static LocationDepotInfo Depots_Current;
		/// <summary>
		/// Index into LocationDepotInfo.Depots of the depot that Details shows.
		/// </summary>
		private static int Depots_DetailsID= 0;
		private static Vector2 Depots_Scrolling= Vector2.zero;

		/// <summary>
		/// Set back to -1 on every pass before the vehicle grid is drawn.
		/// </summary>
		private static int Depots_Details_VehicleID;

		private static Rect Depot_Rect;



		/// <summary>
		/// Stores d's position in the shared list, refreshes its UI data and makes Details the
		/// current page.
		/// </summary>
		public static void Details_Show(LocationDepotInfo d)
		{
			Depots_DetailsID= LocationDepotInfo.Depots.IndexOf(d);
			d.UpdateUI();

			AdminUI.Content= new AdminUI.DrawingFunction(Details);
		}



		public static void List()
		{
			GUILayout.BeginArea(AdminUI.posContent, UIStyles.Styles["Admin_Window"]);
			
			GUILayout.Label(LocManager.loc["admin.depots"], UIStyles.Styles["Admin_Caption"]);
			GUILayout.Space(6.0f);
			
			// With no depots the area is closed early, so neither the list nor the info box is
			// drawn.
			if(LocationDepotInfo.Depots.Count<1)
			{
				GUILayout.EndArea();
				return;
			}


			// This is a shared style, so the row background is set again on each pass.
			UIStyles.Styles["AdminUI_VehicleList_Entry"].normal.background= (Texture2D)UIStyles.Icons["button_light"];
			// The vertical scrollbar is always shown, and the scroll position is kept between
			// passes in Depots_Scrolling.
			Depots_Scrolling= GUILayout.BeginScrollView(Depots_Scrolling, false, true,Skin.horizontalScrollbar, Skin.verticalScrollbar, UIStyles.Styles["AdminUI_VehicleList"]);	


			for(int i= 0;i < LocationDepotInfo.Depots.Count; i++)
			{
				Depots_Current= LocationDepotInfo.Depots[i];


				GUILayout.BeginHorizontal(UIStyles.Styles["AdminUI_VehicleList_Entry"]);


				//Thumb
				GUILayout.Label(UIStyles.Icons["iconCarpark"], UIStyles.Styles["AdminUI_VehicleList_Image"]);
				GUILayout.Space(10.0f);


				//Name + Desc
				GUILayout.BeginVertical();
				GUILayout.Label(Depots_Current.LocalisedName, UIStyles.Styles["AdminUI_VehicleList_Title"]);
				GUILayout.Label(Depots_Current.AreaName, UIStyles.Styles["AdminUI_VehicleList_Text"]);
				GUILayout.Space(6.0f);
				GUILayout.EndVertical();
				GUILayout.FlexibleSpace();

				// depots_open is indexed in step with LocationDepotInfo.Depots, so the profile
				// needs an entry for every depot.
				if(Profile.Current.depots_open[i])
				{
					GUILayout.Label(new GUIContent(string.Format(LocManager.loc["admin.depots.parkinglots"], Depots_Current.currentParkinglots, Depots_Current.maxParkinglots),UIStyles.Icons["adminParking"]), UIStyles.Styles["AdminUI_Icon"]);
					GUILayout.Label(new GUIContent(string.Format(LocManager.loc["admin.depots.vehicles"], Depots_Current.vehicles.Count),UIStyles.Icons["adminVehicle"]), UIStyles.Styles["AdminUI_Icon"]);
					if(Depots_Current.hasGasstation) GUILayout.Label(new GUIContent(UIStyles.Icons["adminTank"]), UIStyles.Styles["AdminUI_Icon"]);
					if(Depots_Current.hasRepairshop) GUILayout.Label(new GUIContent(UIStyles.Icons["adminRepair"]), UIStyles.Styles["AdminUI_Icon"]);


					GUILayout.Space(10.0f);


					//Goto Details
					if(GUILayout.Button(">", UIStyles.Styles["AdminUI_VehicleList_GotoButton"]) && !UIDialog.Visible)
					{
						UIManager.PlaySoundClick();
						
						Depots_DetailsID= i;
						// The vehicle icon data is reset and the depot's UI rebuilt before the
						// details page first draws.
						VehicleDefinition.Reset_VehicleList_UI();
						LocationDepotInfo.Depots[Depots_DetailsID].UpdateUI();
						
						AdminUI.Content= new AdminUI.DrawingFunction(Details);
					}
				}
				else
				{
					GUILayout.BeginVertical();
					GUILayout.Label(LocManager.GetCurrency(Depots_Current.CostsToOpen), UIStyles.Styles["AdminUI_VehicleList_Title"]);
					GUILayout.Label(LocManager.loc["admin.depots.coststoopen"], UIStyles.Styles["AdminUI_VehicleList_Text"]);
					GUILayout.Space(6.0f);
					GUILayout.EndVertical();


					GUILayout.Space(10.0f);

					//Buy
					if(GUILayout.Button(new GUIContent(UIStyles.Icons["btnNew"],"tipp_newdepot"), UIStyles.Styles["AdminUI_VehicleList_GotoButton"])  && !UIDialog.Visible)
					{
						UIManager.PlaySoundClick();
						Dialogs.Show_Depot_Open(Depots_Current);
						
					}

					// The button's tooltip string works as a key: GUI.tooltip holds it while the
					// pointer is over the button, and then the localized hint is shown.
					if(GUI.tooltip=="tipp_newdepot") UIManager.SetTooltip(LocManager.loc["admin.depots.open"],1);
				}


				GUILayout.EndHorizontal();
				
				
			}
			
			
			GUILayout.EndScrollView();
			GUILayout.Space(10.0f);

			GUILayout.Box(LocManager.loc["admin.depots.info"], UIStyles.Styles["Admin_Container_Info"]);

			GUILayout.EndArea();
		}



		public static void Details()
		{
			// Read from the list again on every pass instead of being cached.
			Depots_Current= LocationDepotInfo.Depots[Depots_DetailsID];


			GUILayout.BeginArea(AdminUI.posContent, UIStyles.Styles["Admin_Window"]);
			

			// The depot object itself is appended, so the caption shows its string form.
			GUILayout.Label(LocManager.loc["admin.marketplace.details"]+" "+Depots_Current, UIStyles.Styles["Admin_Caption"]);
			GUILayout.Space(6.0f);
			
			GUILayout.BeginHorizontal();

				GUILayout.BeginVertical(UIManager.fixedWidth256);
				

					GUILayout.BeginVertical(UIStyles.Styles["AdminUI_VehicleDetails"], UIManager.fixedWidth256);
						GUILayout.Space(2.0f);
						GUILayout.Label(Depots_Current.LocalisedName, UIStyles.Styles["AdminUI_VehicleList_Title"]);
						GUILayout.Space(8.0f);
						GUILayout.Label(Depots_Current.AreaName, UIStyles.Styles["AdminUI_VehicleList_Text"]);
					GUILayout.EndVertical();

					
					GUILayout.Space(24.0f);

					GUILayout.BeginHorizontal();

						GUILayout.Label(new GUIContent("", UIStyles.Icons["adminParking"]), UIStyles.Styles["AdminUI_VehicleList_InfoField"]);
						// The progress style is shared, so it is set to no background and black
						// text before each overlay label.
						UIStyles.Styles["AdminUI_Progress"].normal.background= null;
						UIStyles.Styles["AdminUI_Progress"].normal.textColor= Color.black;
						// The text is laid over the icon field's rect, moved 40 pixels right and
						// narrowed by 40 to clear the icon. For example, a rect at x 10 with width
						// 200 becomes x 50 with width 160.
						Depot_Rect= GUILayoutUtility.GetLastRect();
						Depot_Rect.x+= 40;
						Depot_Rect.width-= 40;
						GUI.Label(Depot_Rect, string.Format(LocManager.loc["admin.depots.parkinglots"], Depots_Current.currentParkinglots, Depots_Current.maxParkinglots), UIStyles.Styles["AdminUI_Progress"]);

						// The add button appears only while free lots remain, as with 3 of 4 lots,
						// but not with 4 of 4.
						if(Depots_Current.currentParkinglots<Depots_Current.maxParkinglots)
						{
							if(GUILayout.Button(new GUIContent("+", "tipp10"), UIStyles.Styles["AdminUI_VehicleList_SmallButton"], UIManager.fixedWidth24) && !UIDialog.Visible)
							{
								UIManager.PlaySoundClick();
								Dialogs.Show_Depot_AddParkinglot(Depots_Current);
							}

							if(GUI.tooltip=="tipp10") UIManager.SetTooltip(string.Format(LocManager.loc["admin.depots.parkinglots.add.tipp"], LocManager.GetCurrency(Depots_Current.costForParkinglotExtension)),2);

						}


					GUILayout.EndHorizontal();


					GUILayout.Space(8.0f);


					// The gas station row is hidden for depots that cannot have one. Otherwise it
					// shows either the price with a + button or the built state.
					if(Depots_Current.canHaveGasstation)
					{
						GUILayout.BeginHorizontal();
						
						
						GUILayout.Label(new GUIContent("", UIStyles.Icons["adminTank"]), UIStyles.Styles["AdminUI_VehicleList_InfoField"]);
						UIStyles.Styles["AdminUI_Progress"].normal.background= null;
						UIStyles.Styles["AdminUI_Progress"].normal.textColor= Color.black;
						Depot_Rect= GUILayoutUtility.GetLastRect();
						Depot_Rect.x+= 40;
						Depot_Rect.width-= 40;
						
						if(!Depots_Current.hasGasstation){
							GUI.Label(Depot_Rect, string.Format(LocManager.loc["admin.depots.gasstation.no"], LocManager.GetCurrency(Depots_Current.costsForGasstation)), UIStyles.Styles["AdminUI_Progress"]);

							if(GUILayout.Button(new GUIContent("+", "tipp20"), UIStyles.Styles["AdminUI_VehicleList_SmallButton"], UIManager.fixedWidth24) && !UIDialog.Visible)
							{
								UIManager.PlaySoundClick();
								Dialogs.Show_Depot_AddGasstation(Depots_Current);
							}
						
							if(GUI.tooltip=="tipp20") UIManager.SetTooltip(LocManager.loc["admin.depots.gasstation.add.tipp"],1);

						}
						else GUI.Label(Depot_Rect, LocManager.loc["admin.depots.gasstation"], UIStyles.Styles["AdminUI_Progress"]);
						
						GUILayout.EndHorizontal();

						GUILayout.Space(8.0f);
					}


					// The repair shop row uses the same layout as the gas station row.
					if(Depots_Current.canHaveRepairshop)
					{
						GUILayout.BeginHorizontal();
						
						
						GUILayout.Label(new GUIContent("", UIStyles.Icons["adminRepair"]), UIStyles.Styles["AdminUI_VehicleList_InfoField"]);
						UIStyles.Styles["AdminUI_Progress"].normal.background= null;
						UIStyles.Styles["AdminUI_Progress"].normal.textColor= Color.black;
						Depot_Rect= GUILayoutUtility.GetLastRect();
						Depot_Rect.x+= 40;
						Depot_Rect.width-= 40;
						
						if(!Depots_Current.hasRepairshop){
							GUI.Label(Depot_Rect, string.Format(LocManager.loc["admin.depots.repairshop.no"], LocManager.GetCurrency(Depots_Current.costsForRepairshop)), UIStyles.Styles["AdminUI_Progress"]);
							
							if(GUILayout.Button(new GUIContent("+", "tipp60"), UIStyles.Styles["AdminUI_VehicleList_SmallButton"], UIManager.fixedWidth24) && !UIDialog.Visible)
							{
								UIManager.PlaySoundClick();
								Dialogs.Show_Depot_AddRepairshop(Depots_Current);
							}
							
							if(GUI.tooltip=="tipp60") UIManager.SetTooltip(LocManager.loc["admin.depots.repairshop.add.tipp"],1);
							
						}
						else GUI.Label(Depot_Rect, LocManager.loc["admin.depots.repairshop"], UIStyles.Styles["AdminUI_Progress"]);
						
						GUILayout.EndHorizontal();
						
						GUILayout.Space(8.0f);
					}



					GUILayout.FlexibleSpace();

					GUILayout.Space(10.0f);

					//Start
					if(GUILayout.Button(new GUIContent(LocManager.loc["admin.depots.start"], UIStyles.Icons["iconStart"],"tipp50"), UIStyles.Styles["AdminUI_IconButton"]) && !UIDialog.Visible)
					{
						UIManager.PlaySoundClick();

						// The start info is cleared, the depot's area set and vehicle -1 passed
						// before leaving the admin screen for the game.
						Gameplay.ResetStartInfo();
						Gameplay.StartInfo_Area= Depots_Current.areaID;
						Gameplay.StartInfo_Vehicle= -1;

						StateTransitions.AdminExit(EngineState.Game);
					}

					if(GUI.tooltip=="tipp50") UIManager.SetTooltip(LocManager.loc["admin.depots.start.tipp"],1);

					//Goto List
					GUILayout.Space(10.0f);

					// Back returns to the list page and leaves the stored index as it was.
					if(GUILayout.Button(LocManager.loc["admin.depots.back"], UIStyles.Styles["AdminUI_Button"], UIManager.fixedHeight24) && !UIDialog.Visible)
					{
						UIManager.PlaySoundClick();
						AdminUI.Content= new AdminUI.DrawingFunction(List);
					}


				GUILayout.EndVertical();
				GUILayout.Space(10.0f);




				GUILayout.BeginVertical(UIStyles.Styles["AdminUI_VehicleDetails"]);
					GUILayout.Space(2.0f);
					GUILayout.Label(LocManager.loc["admin.depots.vehicles.title"], UIStyles.Styles["AdminUI_VehicleList_Title"]);
					GUILayout.Space(8.0f);


					// Because -1 is passed in, the grid shows no selection and returns a cell
					// index only on the pass where a cell is clicked, so it acts as a set of
					// buttons.
					Depots_Details_VehicleID= -1;

					//Icongrid

					Depots_Details_VehicleID = GUILayout.SelectionGrid(Depots_Details_VehicleID, Depots_Current.vehicles_UI, 5, UIStyles.Styles["AdminUI_VehicleIcon"]);
         			
         			// The clicked index is used on Depots_Current.vehicles, so vehicles_UI must
         			// list its icons in the same order; the grid has five columns.
         			if(Depots_Details_VehicleID>-1) {
         				Debug.Log("Show Details for ID "+Depots_Details_VehicleID);
						Vehicles.CarparkDetails_Show(Depots_Current.vehicles, Depots_Details_VehicleID);
         				UIManager.PlaySoundClick();
         			}


					GUILayout.FlexibleSpace();
				GUILayout.EndVertical();


			GUILayout.EndHorizontal();


			GUILayout.Space(10.0f);
			GUILayout.Box(LocManager.loc["admin.depots.info"], UIStyles.Styles["Admin_Container_Info"]);
			


			GUILayout.EndArea();

		}
		
	}
}
