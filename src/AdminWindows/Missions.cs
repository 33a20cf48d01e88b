/*
 * Draws the admin screen's mission pages with Unity's immediate-mode GUI, so each method here runs
 * once per GUI event and rebuilds its layout every time. List shows the entries of List_Display as
 * rows with sort and filter toolbars. ApplyFilter rebuilds List_Display from the current profile,
 * and ApplySorting then orders it in place. A row's button calls ShowDetails, which remembers the
 * row index and sets AdminUI.Content to Details; the back button in Details sets it back to List.
 * A hangar vehicle's start button in Details leads to StartMissionWithVehicle, and Initialize must
 * run before List because the toolbar label arrays stay null until it builds them.
 */
using UnityEngine;
using System.Collections.Generic;
using AdminWindows;

namespace AdminWindows
{
	public static class Missions
	{	
		/// <summary>
		/// Read through AdminUI.Instance on every access, so the admin UI instance must exist
		/// whenever a scroll view here is drawn.
		/// </summary>
		static GUISkin Skin { get { return AdminUI.Instance.mainSkin; } }

		/// <summary>
		/// Scroll offset of the mission list, kept in a static so the position survives between GUI
		/// frames.
		/// </summary>
		static Vector2 List_Scrolling = new Vector2();
		/// <summary>
		/// Scratch reference to the entry being drawn. Each draw method overwrites it, so it only
		/// describes the current row while that method runs.
		/// </summary>
		static MissionEntry List_Entry;
		/// <summary>
		/// Missions currently shown, in display order. ApplyFilter replaces this list, ApplySorting
		/// reorders it in place, and ShowDetails and Details index into it.
		/// </summary>
		public static List<MissionEntry> List_Display = new List<MissionEntry>();
		/// <summary>
		/// Index into List_Display of the entry on the details page. Details reads it again on
		/// every frame, so it must stay within the bounds of List_Display.
		/// </summary>
		static int List_DetailsID = 0;
		/// <summary>
		/// Colour used for the dangerous warning and critical deadline text.
		/// </summary>
		static Color List_Critical = Color.red;
		
		/// <summary>
		/// Selection of the marketplace grid in Details. The value -1 means nothing is selected,
		/// and Details sets it back to -1 after each frame so the grid acts as a row of buttons.
		/// </summary>
		static int Details_MarketplaceVehicleID = 0;
		static Vector2 Details_Scrolling;
		
		/// <summary>
		/// Sort labels built by Initialize_List_Options; a label's index is the value that
		/// ApplySorting switches on.
		/// </summary>
		static string[] List_Options_Sorting;
		public static int List_Options_SortingID = 0;
		/// <summary>
		/// Filter labels. There are two to four of them, depending on which trailer kinds
		/// GameplaySettings enables.
		/// </summary>
		static string[] List_Options_Filter;
		public static int List_Options_FilterID = 0;
		
		/// <summary>
		/// Layout options cached by Initialize, so they are not rebuilt on every frame.
		/// </summary>
		static GUILayoutOption Details_Width;
		static GUILayoutOption Details_Draw_Vehicle_Width;
		
		/// <summary>
		/// Caches the widths and builds the toolbar labels from LocManager and GameplaySettings as
		/// they are at the time of the call. The drawing code never refreshes these labels. In beta
		/// builds it also prepares MissionWizard, which the editor button in List opens.
		/// </summary>
		public static void Initialize()
		{
			Details_Width = UIManager.fixedWidth360;
			Details_Draw_Vehicle_Width = GUILayout.Width(340);
			Initialize_List_Options();
			if ( BuildManager.IsBetaMode ) MissionWizard.Initialize();
		}
		
		/// <summary>
		/// Draws the list page: the mission rows or an empty message, then the beta editor row, the
		/// sort and filter toolbars, and an info box.
		/// </summary>
		public static void List()
		{
			GUILayout.BeginArea(AdminUI.posContent, UIStyles.Styles["Admin_Window"]);
			
			GUILayout.Label(LocManager.loc["admin.missions"], UIStyles.Styles["Admin_Caption"]);
			GUILayout.Space(6);
			// When nothing is shown, an empty hangar gets its own message; otherwise the general
			// empty message appears.
			if ( List_Display.Count > 0 )
			{
				GUILayout.BeginVertical();
				// The vertical scrollbar is always shown. The returned offset is written back so
				// the scroll position persists.
				List_Scrolling = GUILayout.BeginScrollView(List_Scrolling, false, true, Skin.horizontalScrollbar, Skin.verticalScrollbar, UIStyles.Styles["AdminUI_VehicleList"]);
				for ( int i = 0; i < List_Display.Count; i++ )
				{
					Draw_MissionEntry_Line(i);
				}
				GUILayout.EndScrollView();
				GUILayout.EndVertical();
			}
			else if ( Profile.Current.vehicleHangar.Count < 1 )
			{
				GUILayout.Label(LocManager.loc["admin.missions.empty.no.vehicles"], UIStyles.Styles["Admin_InfoCaption"]);
			}
			else
			{
				GUILayout.Label(LocManager.loc["admin.missions.empty"], UIStyles.Styles["Admin_InfoCaption"]);
			}
			
			if ( BuildManager.IsBetaMode ) // Mission Editor
			{
				GUILayout.Space(20);
				GUILayout.BeginHorizontal();
				
				if ( GUILayout.Button("[BETA] Editor", UIStyles.Styles["AdminUI_Button"], UIManager.fixedHeight24, UIManager.fixedWidth128) )
				{
					// The wizard opens only when no dialog is visible, so clicks made while a
					// dialog is up are ignored.
					if ( !UIDialog.Visible ) UIDialog.ShowDialog(MissionWizard.Wizard);
				}
				GUILayout.Space(20);
				GUILayout.Label("Diese Funktion erlaubt das Erstellen von Aufträgen mit bestimmten Einstellungen zu Testzwecken!");
				GUILayout.FlexibleSpace();
				
				GUILayout.EndHorizontal();
			}
			
			GUILayout.Space(15);
			List_Options();
			
			GUILayout.Space(10);
			GUILayout.Box(LocManager.loc["admin.mission.info"], UIStyles.Styles["Admin_Container_Info"]);
			
			GUILayout.EndArea();
		}

		/// <summary>
		/// Builds the sort labels in the order ApplySorting expects (money, length, deadline,
		/// items). The filter labels depend on the trailer kinds enabled in GameplaySettings.
		/// </summary>
		static void Initialize_List_Options()
		{		
			List_Options_Sorting = new string[] {	LocManager.loc["admin.mission.sort.money"],
												LocManager.loc["admin.mission.sort.length"], 
												LocManager.loc["admin.mission.sort.deadline"], 
												LocManager.loc["admin.mission.sort.items"] };
			
			if (GameplaySettings.Current.UseSemitows && GameplaySettings.Current.UseTows)
			{
				// The index order of this array has to match the branches in ApplyFilter, where 2
				// means tow and 3 means semi. When only one trailer kind is enabled its label sits
				// at index 2, and ApplyFilter maps index 2 to the enabled kind.
				List_Options_Filter = new string[] {LocManager.loc["admin.mission.filter.hangar"],
															LocManager.loc["admin.mission.filter.all"], 
															LocManager.loc["admin.mission.filter.tow"], 
															LocManager.loc["admin.mission.filter.semi"] };
			}
			else
			{
				// Example: with tows on and semitows off there are three labels, and index 2 goes
				// to the tow filter. With tows off and semitows on there are also three, and
				// ApplyFilter sends index 2 to the semi filter.
				if (GameplaySettings.Current.UseTows)
				{
					List_Options_Filter = new string[] { LocManager.loc["admin.mission.filter.hangar"],
														LocManager.loc["admin.mission.filter.all"], 
														LocManager.loc["admin.mission.filter.tow"] };
				}
				else if (GameplaySettings.Current.UseSemitows)
				{
					List_Options_Filter = new string[] {LocManager.loc["admin.mission.filter.hangar"],
														LocManager.loc["admin.mission.filter.all"], 
														LocManager.loc["admin.mission.filter.semi"] };
				}
				else
				{
					// With neither trailer kind enabled, only hangar (0) and all (1) remain, so
					// the toolbar can never produce 2 or 3.
					List_Options_Filter = new string[] { LocManager.loc["admin.mission.filter.hangar"],
														LocManager.loc["admin.mission.filter.all"] };
				}
			}
			
		
		}
		
		/// <summary>
		/// Draws the two toolbars. A click changes the stored index and is answered with a click
		/// sound, followed by a re-sort or a re-filter.
		/// </summary>
		static void List_Options()
		{
			GUILayout.BeginHorizontal(UIStyles.Styles["Admin_Toolbar"]);
			GUILayout.Label(LocManager.loc["admin.mission.sort"], UIStyles.Styles["Admin_Toolbar_Label"], UIManager.fixedWidth128);
			// Toolbar returns the clicked index, or the previous one when nothing was clicked, so
			// the public ID always holds the current choice.
			List_Options_SortingID = GUILayout.Toolbar(List_Options_SortingID, List_Options_Sorting, UIStyles.Styles["Admin_Toolbar_Button"]);
			if ( GUI.changed )
			{
				UIManager.PlaySoundClick();
				ApplySorting();
			}
			GUILayout.EndHorizontal();
				
			GUILayout.BeginHorizontal(UIStyles.Styles["Admin_Toolbar"]);
			GUILayout.Label(LocManager.loc["admin.mission.filter"], UIStyles.Styles["Admin_Toolbar_Label"], UIManager.fixedWidth128);
			List_Options_FilterID = GUILayout.Toolbar(List_Options_FilterID, List_Options_Filter, UIStyles.Styles["Admin_Toolbar_Button"]);
			if ( GUI.changed )
			{
				UIManager.PlaySoundClick();
				ApplyFilter();
			}
			
			
			GUILayout.EndHorizontal();
		}
		
		/// <summary>
		/// Sorts List_Display in place with the profile comparer chosen by List_Options_SortingID.
		/// An ID outside 0 to 3 leaves the order unchanged.
		/// </summary>
		public static void ApplySorting()
		{
			if ( List_Options_SortingID == 0 ) 		List_Display.Sort(Profile.SortMissionByMoney);
			else if ( List_Options_SortingID == 1 ) 	List_Display.Sort(Profile.SortMissionByLength);
			else if ( List_Options_SortingID == 2 ) 	List_Display.Sort(Profile.SortMissionByDeadline);
			else if ( List_Options_SortingID == 3 )		List_Display.Sort(Profile.SortMissionByContent);				
		}
		
		/// <summary>
		/// Replaces List_Display from the current profile. 0 keeps missions that pass
		/// FilterMissionByVehicles and 1 takes GetMissions. 2 means tow, or semi when tows are
		/// disabled, and 3 means semi. Any other ID keeps the old list, and in every case the list
		/// is re-sorted so a new filter keeps the chosen order.
		/// </summary>
		public static void ApplyFilter()
		{
			if ( List_Options_FilterID == 0 )  		List_Display = Profile.Current.missions.FindAll(Profile.FilterMissionByVehicles);
			else if ( List_Options_FilterID == 1 ) 	List_Display = Profile.Current.GetMissions();
			else if ( List_Options_FilterID == 2 && !GameplaySettings.Current.UseTows ) 	List_Display = Profile.Current.missions.FindAll(Profile.FilterMissionBySemi);
			else if ( List_Options_FilterID == 2 ) 	List_Display = Profile.Current.missions.FindAll(Profile.FilterMissionByTow);
			else if ( List_Options_FilterID == 3 ) 	List_Display = Profile.Current.missions.FindAll(Profile.FilterMissionBySemi);
			ApplySorting();
		}
		
		/// <summary>
		/// Draws one list row for List_Display[i] in four columns: image and title, content and
		/// route, danger class icons, and costs with deadline. A button that opens the details page
		/// follows them. When details is true, that button is left out.
		/// </summary>
		static void Draw_MissionEntry_Line(int i, bool details = false)
		{
			List_Entry = List_Display[i];
			
			// Styles are shared dictionary entries. The red background for a mission without
			// compatible vehicles is therefore written into the style and reset to the normal one
			// at the end of the row; without that reset, the red would carry over to later rows.
			UIStyles.Styles["AdminUI_MissionList_Entry"].normal.background = (List_Entry.HasCompatibleVehicles) ? (Texture2D)UIStyles.Icons["button_light"] : (Texture2D)UIStyles.Icons["button_light_red"];
			
			GUILayout.BeginHorizontal(UIStyles.Styles["AdminUI_MissionList_Entry"]);
			
			// Left Col
			GUILayout.Label(List_Entry.image, UIStyles.Styles["AdminUI_VehicleList_Image"]);
			GUILayout.Space(10);
			GUILayout.BeginVertical();
			
			GUILayout.FlexibleSpace();
			GUILayout.Space(2);
			if (List_Entry.Good.isDangerous)
			{
				// The title style turns red only for the warning label and goes back to black
				// straight away, so the mission title below is drawn in black.
				UIStyles.Styles["AdminUI_VehicleList_Title"].normal.textColor = List_Critical;
				GUILayout.Label(LocManager.loc["admin.mission.dangerous"], UIStyles.Styles["AdminUI_VehicleList_Title"], UIManager.fixedWidth128);
				UIStyles.Styles["AdminUI_VehicleList_Title"].normal.textColor = Color.black;
			}
			GUILayout.Label(List_Entry.DisplayTitle, UIStyles.Styles["AdminUI_VehicleList_Title"], UIManager.fixedWidth128);
			// Only tow (Double) and semi missions get a trailer label; single missions show none.
			if      (List_Entry.type == MissionType.Double) GUILayout.Label(LocManager.loc["admin.mission.tow"], UIStyles.Styles["Admin_BoldText"]);
			else if (List_Entry.type == MissionType.Semi)   GUILayout.Label(LocManager.loc["admin.mission.semi"], UIStyles.Styles["Admin_BoldText"]);
			GUILayout.FlexibleSpace();
			
			GUILayout.EndVertical();
			
			// Middle Col
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			
			GUILayout.Space(-3);
			GUILayout.Label(List_Entry.DisplayGoodClass +"\n"+ List_Entry.DisplayContent, UIStyles.Styles["AdminUI_MissionList_Text"]);
			GUILayout.Label(string.Format(LocManager.loc["admin.mission.route"], List_Entry.RouteLength), UIStyles.Styles["AdminUI_MissionList_Text"]);
			
			if ( !List_Entry.HasCompatibleVehicles ) GUILayout.Label(LocManager.loc["admin.mission.vehicle.none.list"], UIStyles.Styles["Admin_BoldText"]);
			
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			
			// Right Col
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			
			GUILayout.BeginHorizontal(); // Dangerclass
			// The icons are Unity objects, so the implicit bool test skips a missing texture. The
			// second icon gets a 5 pixel gap only when it is present.
			if (List_Entry.Good.dangerClassIcon)
				GUILayout.Box(List_Entry.Good.dangerClassIcon, UIStyles.Styles["AdminUI_MissionList_DangerIcon"]);
			if ( List_Entry.Good.dangerClass2Icon )
			{
				GUILayout.Space(5);
				GUILayout.Box(List_Entry.Good.dangerClass2Icon, UIStyles.Styles["AdminUI_MissionList_DangerIcon"]);
			}
			GUILayout.EndHorizontal();
			
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			
			GUILayout.Space(10);
			GUILayout.BeginVertical(UIManager.GetFixedWidth(80));
			GUILayout.FlexibleSpace();
			GUILayout.Space(-3);
			
			GUILayout.Label(LocManager.loc["admin.mission.costs"], UIStyles.Styles["AdminUI_MissionList_Text"]);
			GUILayout.Space(-3);
			GUILayout.Label(LocManager.GetCurrency(List_Entry.Costs), UIStyles.Styles["AdminUI_MissionList_TextBold"]);
			GUILayout.Space(4);
			GUILayout.Label(LocManager.loc["admin.mission.deadline"], UIStyles.Styles["AdminUI_MissionList_Text"]);
			GUILayout.Space(-3);
			// The deadline turns red when the entry reports a critical deadline. The shared bold
			// style goes back to black right after the label.
			UIStyles.Styles["AdminUI_MissionList_TextBold"].normal.textColor = (List_Entry.DeadlineCritical) ? List_Critical : Color.black;
			GUILayout.Label(List_Entry.DisplayDeadline, UIStyles.Styles["AdminUI_MissionList_TextBold"]);
			UIStyles.Styles["AdminUI_MissionList_TextBold"].normal.textColor = Color.black;
			
			
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			
			GUILayout.Space(20);
			// ShowDetails switches the page content while the list is still being laid out, so the
			// rest of this frame still draws the list.
			if (!details)
				if (GUILayout.Button(">", UIStyles.Styles["AdminUI_VehicleList_GotoButton"]))
				{
					UIManager.PlaySoundClick();
					ShowDetails(i);
				}
			
			GUILayout.EndHorizontal();
						
			UIStyles.Styles["AdminUI_MissionList_Entry"].normal.background = (Texture2D)UIStyles.Icons["button_light"];
		}	
		
		/// <summary>
		/// Draws the larger version of an entry for the details page. It shows a header with image,
		/// title and danger icons, then content, route, goods class with the details text, costs
		/// and deadline. It resets the shared style colours in the same way the row drawer does.
		/// </summary>
		static void Draw_MissionEntry_Block(int i)
		{		
			List_Entry = List_Display[i];			
			GUILayout.BeginVertical(UIStyles.Styles["AdminUI_MissionList_Block"]);
			
			GUILayout.BeginHorizontal(UIManager.fixedHeight80);
			
			// Left Col
			GUILayout.Label(List_Entry.image, UIStyles.Styles["AdminUI_VehicleList_Image"], UIManager.fixedHeight80);
			GUILayout.Space(10);
			GUILayout.BeginVertical(UIManager.fixedHeight80);
			
			GUILayout.FlexibleSpace();
			if (List_Entry.Good.isDangerous)
			{
				UIStyles.Styles["AdminUI_VehicleList_Title"].normal.textColor = List_Critical;
				GUILayout.Label(LocManager.loc["admin.mission.dangerous"], UIStyles.Styles["AdminUI_VehicleList_Title"], UIManager.fixedWidth128);
				UIStyles.Styles["AdminUI_VehicleList_Title"].normal.textColor = Color.black;
			}
			GUILayout.Label(List_Entry.DisplayTitle, UIStyles.Styles["AdminUI_VehicleList_Title"]);
			if      (List_Entry.type == MissionType.Double) GUILayout.Label(LocManager.loc["admin.mission.tow"], UIStyles.Styles["Admin_BoldText"]);
			else if (List_Entry.type == MissionType.Semi)   GUILayout.Label(LocManager.loc["admin.mission.semi"], UIStyles.Styles["Admin_BoldText"]);
			GUILayout.FlexibleSpace();
			
			GUILayout.EndVertical();
			
			GUILayout.FlexibleSpace();
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			
			GUILayout.BeginHorizontal(); // Dangerclass
			if (List_Entry.Good.dangerClassIcon)
				GUILayout.Box(List_Entry.Good.dangerClassIcon, UIStyles.Styles["AdminUI_MissionList_DangerIcon"]);
			if ( List_Entry.Good.dangerClass2Icon )
			{
				GUILayout.Space(5);
				GUILayout.Box(List_Entry.Good.dangerClass2Icon, UIStyles.Styles["AdminUI_MissionList_DangerIcon"]);
			}
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			
			GUILayout.EndHorizontal();
						
			GUILayout.Space(10);
			GUILayout.BeginHorizontal();
			
			GUILayout.Space(8);
			
			GUILayout.BeginVertical(UIManager.fixedHeight80);
			GUILayout.Label(List_Entry.DisplayContent, UIStyles.Styles["AdminUI_MissionList_Text"]);
			GUILayout.Label(string.Format(LocManager.loc["admin.mission.route"], List_Entry.RouteLength), UIStyles.Styles["AdminUI_MissionList_Text"]);
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.Space(15);
			GUILayout.BeginVertical();
			GUILayout.Label(List_Entry.DisplayGoodClass +"\n"+ List_Entry.DisplayDetails, UIStyles.Styles["AdminUI_MissionList_Text"]);
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			
			GUILayout.Space(15);
			GUILayout.BeginVertical(UIManager.fixedHeight80, UIManager.fixedWidth80);
			GUILayout.Label(LocManager.loc["admin.mission.costs"], UIStyles.Styles["AdminUI_MissionList_Text"]);
			GUILayout.Space(-3);
			GUILayout.Label(LocManager.GetCurrency(List_Entry.Costs), UIStyles.Styles["AdminUI_MissionList_TextBold"]);
			GUILayout.Space(4);
			GUILayout.Label(LocManager.loc["admin.mission.deadline"], UIStyles.Styles["AdminUI_MissionList_Text"]);
			GUILayout.Space(-3);
			UIStyles.Styles["AdminUI_MissionList_TextBold"].normal.textColor = (List_Entry.DeadlineCritical) ? List_Critical : Color.black;
			GUILayout.Label(List_Entry.DisplayDeadline, UIStyles.Styles["AdminUI_MissionList_TextBold"]);
			UIStyles.Styles["AdminUI_MissionList_TextBold"].normal.textColor = Color.black;
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			
			GUILayout.EndHorizontal();
			
			// Only dangerous goods get the extra warning row.
			if (List_Entry.Good.isDangerous) 
			{
				GUILayout.Space(10);
				
				GUILayout.BeginHorizontal();
				GUILayout.Space(8);
				GUILayout.Label(LocManager.loc["admin.mission.attention"], UIStyles.Styles["AdminUI_MissionList_Warning"], UIManager.fixedWidth128);
				GUILayout.Space(10);
				GUILayout.Label(LocManager.loc["admin.mission.failoncollision"], UIStyles.Styles["AdminUI_MissionList_Warning"]);
				GUILayout.EndHorizontal();
			}
			
			GUILayout.EndVertical();
		}
		
		/// <summary>
		/// Remembers the chosen row for Details, hands the entry to Mission.ExposeEntry and makes
		/// Details the page that AdminUI draws. The grid selection starts at -1, so no marketplace
		/// vehicle is opened on the first frame.
		/// </summary>
		static void ShowDetails(int id)
		{
			List_Entry = List_Display[id];
			List_DetailsID = id;
			Mission.ExposeEntry = List_Display[id];
			AdminUI.Content = Details;
			Details_MarketplaceVehicleID = -1;
		}
		
		/// <summary>
		/// Draws the details page for List_Display[List_DetailsID]. The left side holds the entry
		/// block and a back button. The right side holds a scroll view of compatible hangar
		/// vehicles and marketplace matches, with the trailer panel below it for tow and semi
		/// missions.
		/// </summary>
		public static void Details()
		{
			List_Entry = List_Display[List_DetailsID];
			
			GUILayout.BeginArea(AdminUI.posContent, UIStyles.Styles["Admin_Window"]);
			
			
			GUILayout.Label(LocManager.loc["admin.missions.details"], UIStyles.Styles["Admin_Caption"]);
			GUILayout.Space(6);
			GUILayout.BeginHorizontal();
			
			GUILayout.BeginVertical();
			
			Draw_MissionEntry_Block(List_DetailsID);
			
			GUILayout.Space(20);
			GUILayout.FlexibleSpace();
			
			if ( GUILayout.Button(LocManager.loc["admin.missions.details.back"], UIStyles.Styles["AdminUI_Button"], UIManager.fixedHeight24) )
			{
				// Back is ignored while a dialog is open, so the page cannot change underneath a
				// dialog.
				if ( !UIDialog.Visible )
				{
					UIManager.PlaySoundClick();
					AdminUI.Content = List;
				}
			}
			GUILayout.Space(12);
			
			GUILayout.EndVertical();
			
			GUILayout.Space(20);
			
			// Right Col
			GUILayout.BeginVertical(UIStyles.Styles["AdminUI_MissionDetails"]);
			Details_Scrolling = GUILayout.BeginScrollView(Details_Scrolling, false, true, Skin.horizontalScrollbar, Skin.verticalScrollbar, UIStyles.Styles["AdminUI_MissionVehicles"]);
			// The horizontal offset is forced back to zero every frame, so the list only scrolls
			// vertically.
			Details_Scrolling.x = 0;
			
			GUILayout.Space(-6);
			if ( List_Entry.HasCompatibleVehicles )
			{
				GUILayout.Label(LocManager.loc["admin.mission.vehicle.closest"], UIStyles.Styles["Admin_BoldText"]);
				// The closest compatible vehicle is drawn first. The loop below draws the rest and
				// skips that same object by reference, so it is not listed twice.
				Details_Draw_Vehicle(List_Entry, List_Entry.CompatibleHangarVehicle_Closest);
				
				GUILayout.Space(16);
				if ( List_Entry.HasCompatibleVehicles )
				{
					GUILayout.Label(LocManager.loc["admin.mission.vehicle.all"], UIStyles.Styles["Admin_BoldText"], Details_Width);
					for ( int i = 0; i < List_Entry.CompatibleHangarVehicles.Count; i++ )
					{
						if ( List_Entry.CompatibleHangarVehicles[i] != List_Entry.CompatibleHangarVehicle_Closest )
							Details_Draw_Vehicle(List_Entry, List_Entry.CompatibleHangarVehicles[i]);
					}
				}
				else GUILayout.Label(LocManager.loc["admin.mission.vehicle.nomore"], UIStyles.Styles["AdminUI_MissionList_Text"], Details_Width);
				
			}
			else 
			{
				GUILayout.Label(LocManager.loc["admin.mission.vehicle.none"], UIStyles.Styles["Admin_BoldText"], Details_Width);
				
				GUILayout.Space(8);
				// A null marketplace array selects the first message; otherwise the text refers to
				// the matches listed below.
				GUILayout.Label(((List_Entry.CompatibleMarketplaceVehiclesUI == null)
					? LocManager.loc["admin.mission.vehicle.none.market"]
					: LocManager.loc["admin.mission.vehicle.none.text"]
				), UIStyles.Styles["AdminUI_MissionList_Text"], Details_Width);
			}
			
			GUILayout.Space(16);
			if ( List_Entry.CompatibleMarketplaceVehiclesUI != null )  // Check if there is anything at all on the marketplace today.
			{
				GUILayout.Label(LocManager.loc["admin.mission.vehicle.matches"], UIStyles.Styles["Admin_BoldText"], Details_Width);
				GUILayout.Space(4);
				
				// SelectionGrid lays the buttons out four per row. It returns the clicked index,
				// or the -1 that was passed in when nothing was clicked.
				Details_MarketplaceVehicleID = GUILayout.SelectionGrid(Details_MarketplaceVehicleID, List_Entry.CompatibleMarketplaceVehiclesUI, 4, UIStyles.Styles["AdminUI_Vehicle_MarketButton"]);
				if ( Details_MarketplaceVehicleID > -1 )
				{
					UIManager.PlaySoundClick();
					// The button text is used as the key into VehicleDefinition.VehiclesByName, so
					// each marketplace label must equal a definition name. The listID of that
					// definition is what the marketplace view opens.
					Vehicles.MarketplaceDetails_Show(VehicleDefinition.VehiclesByName[List_Entry.CompatibleMarketplaceVehiclesUI[Details_MarketplaceVehicleID].text].listID);
				}
				else if ( GUI.enabled && GUI.tooltip != "" && GUI.tooltip != "start" ) 
					UIManager.SetTooltip(GUI.tooltip, 2);
				// Resetting to -1 means the next frame shows no selection, and a later click on
				// the same button still returns its index. The tooltip branch above skips "start",
				// which Details_Draw_Vehicle handles for its own buttons.
				Details_MarketplaceVehicleID = -1;
			}
			
			GUILayout.EndScrollView();
			// The trailer panel is drawn after the scroll view ends, so it stays in place while
			// the vehicle list scrolls.
			if ( List_Entry.type == MissionType.Double ) Draw_MissionEntry_SimpleTow(ref List_Entry);
			else if ( List_Entry.type == MissionType.Semi ) Draw_MissionEntry_SemiTow(ref List_Entry);
			
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
			
			GUILayout.Space(10);
			GUILayout.Box(LocManager.loc["admin.mission.details.info"], UIStyles.Styles["Admin_Container_Info"]);
			GUILayout.EndArea();
		}
		
		
		
		/// <summary>
		/// Draws one hangar vehicle row with a start button. The row is red when the vehicle is
		/// broken down, or when a tow mission meets a vehicle without an available tow. Broken-down
		/// vehicles also get an overlay icon, a tooltip and a disabled start button.
		/// </summary>
		static void Details_Draw_Vehicle(MissionEntry e, VehicleHangarEntry v)
		{
			UIStyles.Styles["AdminUI_VehicleList_Entry"].normal.background = ((!v.brokenDown && (e.type != MissionType.Double || v.towAvailable)) ? (Texture2D)UIStyles.Icons["button_light"] : (Texture2D)UIStyles.Icons["button_light_red"]);
			GUILayout.BeginHorizontal(UIStyles.Styles["AdminUI_VehicleList_Entry"], Details_Draw_Vehicle_Width);
			
			// The "notready" tooltip key is set only for broken-down vehicles; the check below
			// turns it into the localised text.
			GUILayout.Label(new GUIContent(v.uiImage, (v.brokenDown) ? "notready" : ""), UIStyles.Styles["AdminUI_VehicleList_Image"]);
			if ( v.brokenDown )
			{
				// GetLastRect gives the image label's rect. The icon is drawn 48 by 48, 4 pixels
				// in from its left edge.
				Rect r = GUILayoutUtility.GetLastRect();
				r.x += 4;
				r.width = 48;
				r.height = 48;
				GUI.DrawTexture(r, UIStyles.Icons["iconNotReady"], ScaleMode.ScaleToFit, true);
			}
			if ( GUI.tooltip == "notready" ) 
				UIManager.SetTooltip(LocManager.loc["admin.carpark.notready"], 1);
			
			
			GUILayout.Space(10);
			GUILayout.Label(v.name, UIStyles.Styles["AdminUI_VehicleList_TitleBtn"]);
			// The subtitle is drawn over the same rect as the name with a second style, so both
			// share one layout slot.
			GUI.Label(GUILayoutUtility.GetLastRect(), v.definition.ToString(), UIStyles.Styles["AdminUI_VehicleList_Subtitle"]);
			
			GUILayout.FlexibleSpace();
			GUILayout.Space(20);
			
			// Disabling GUI makes the start button unclickable for broken-down vehicles, and the
			// tooltip below is shown only while it is enabled. GUI.enabled goes back to true
			// afterwards so later controls stay active.
			GUI.enabled = !v.brokenDown;
			if ( GUILayout.Button(new GUIContent(UIStyles.Icons["iconStartWhite"], "start"), UIStyles.Styles["AdminUI_VehicleList_GotoButton"]) )
			{
				if ( !UIDialog.Visible ) StartMissionWithVehicle(e, v);
			}
			if ( GUI.enabled && GUI.tooltip == "start" ) UIManager.SetTooltip(LocManager.loc["admin.mission.start"], 1);
			GUI.enabled = true;
			
			GUILayout.EndHorizontal();
		}
		
		/// <summary>
		/// Set for each tow button to whether Profile.Current.tows holds that tow's name. Both
		/// trailer panels share it, and it is valid only for the button being drawn.
		/// </summary>
		static bool Draw_MissionEntry_SimpleTow_na = false;
		/// <summary>
		/// Shows at most four compatible tows: max counts the drawn buttons, and the loop stops
		/// once max passes 3. Each button opens the marketplace page for its tow.
		/// </summary>
		static void Draw_MissionEntry_SimpleTow(ref MissionEntry e)
		{
			GUILayout.BeginVertical(UIStyles.Styles["AdminUI_MissionVehicles"], UIManager.fixedHeight128);
			GUILayout.Space(-5);
			GUILayout.Label(LocManager.loc["admin.mission.needs.tow"], UIStyles.Styles["Admin_BoldText"]);
			GUILayout.BeginHorizontal();
			
			int max = 0;
			foreach(int id in e.CompatibleTows)
			{
				if (max > 3) break;
				else
				{
					Draw_MissionEntry_SimpleTow_na = Profile.Current.tows.Contains(TowDefinition.Tows[id].name);
					// When the profile holds the tow, the market button style is used; otherwise
					// the tow style is used.
					if ( GUILayout.Button(TowDefinition.Tows[id].uiDisplay, (!Draw_MissionEntry_SimpleTow_na) ? UIStyles.Styles["AdminUI_Vehicle_TowButton"] : UIStyles.Styles["AdminUI_Vehicle_MarketButton"]) )
					{
						UIManager.PlaySoundClick();
						Vehicles.MarketplaceDetails_ShowTow(TowDefinition.Tows[id].ID);
					}
					max++;
					// The hover tooltip is matched against the tow's name. When it matches, the
					// tooltip says whether the tow is held, and the other case gets a red tooltip
					// background.
					if ( GUI.enabled && GUI.tooltip == TowDefinition.Tows[id].name ) 
					{
						if ( Draw_MissionEntry_SimpleTow_na )
							UIManager.SetTooltip(LocManager.loc["admin.carpark.tow.available"] +"\n"+ TowDefinition.Tows[id].ToString(), 2);
						else
							UIManager.SetTooltip(LocManager.loc["admin.carpark.tow.na"] +"\n"+ TowDefinition.Tows[id].ToString(), 2, (Texture2D)UIStyles.Icons["tooltip_red"]);
					}
				}
			}
			GUILayout.EndHorizontal();
			
			GUILayout.EndVertical();
		}
		
		/// <summary>
		/// Uses the same layout and four-button limit as the tow panel, for semi missions. Its
		/// tooltip shows only the tow's text, without the availability line.
		/// </summary>
		static void Draw_MissionEntry_SemiTow(ref MissionEntry e)
		{
			GUILayout.BeginVertical(UIStyles.Styles["AdminUI_MissionVehicles"], UIManager.fixedHeight128);
			GUILayout.Space(-5);
			GUILayout.Label(LocManager.loc["admin.mission.needs.semi"], UIStyles.Styles["Admin_BoldText"]);
			GUILayout.BeginHorizontal();
			
			int max = 0;
			foreach(int id in e.CompatibleTows)
			{
				if (max > 3) break;
				else
				{
					Draw_MissionEntry_SimpleTow_na = Profile.Current.tows.Contains(TowDefinition.Tows[id].name);
					if ( GUILayout.Button(TowDefinition.Tows[id].uiDisplay, (!Draw_MissionEntry_SimpleTow_na) ? UIStyles.Styles["AdminUI_Vehicle_TowButton"] : UIStyles.Styles["AdminUI_Vehicle_MarketButton"]) )
					{
						UIManager.PlaySoundClick();
						Vehicles.MarketplaceDetails_ShowTow(TowDefinition.Tows[id].ID);
					}
					max++;
					if ( GUI.enabled && GUI.tooltip == TowDefinition.Tows[id].name ) 
						UIManager.SetTooltip(TowDefinition.Tows[id].ToString(), 2);
				}
			}
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
		}
		
		/// <summary>
		/// Starts the mission with the chosen hangar vehicle and leaves the admin screen. A tow
		/// mission on a vehicle without a tow, and every semi mission, stop at a dialog before any
		/// start state is touched.
		/// </summary>
		static void StartMissionWithVehicle(MissionEntry e, VehicleHangarEntry v)
		{
			UIManager.PlaySoundClick();
			
			if (e.type == MissionType.Double) 
			{
				if ( !v.towAvailable )
				{
					UIDialog.ShowDialog(LocManager.loc["admin.mission.start"], LocManager.loc["admin.mission.vehicle.notow"]);
					return;
				}
			}
			else if (e.type == MissionType.Semi)  // Not yet implemented
			{
				UIDialog.ShowDialog(LocManager.loc["admin.mission.start"], "Semi-Tow Missions are not yet available");
				return;
			}
			
			// The vehicle, its index in the hangar and the area of its depot are stored before the
			// mission start call and the state change.
			Mission.StartVehicle = v;
			Gameplay.StartInfo_Vehicle = Profile.Current.vehicleHangar.IndexOf(v);
			Gameplay.StartInfo_Area = LocationDepotInfo.DepotsByName[v.depotID].areaID;
			
			// Semi missions return earlier, so only the single and double start calls are needed
			// here.
			if (e.type == MissionType.Single) Mission.StartSingle(e);
			else if (e.type == MissionType.Double) Mission.StartDouble(e);

			// Debug is switched off before AdminExit moves the engine into the game state.
			StateTransitions.allowDebug = false;
			StateTransitions.AdminExit(EngineState.Game);
		}
	}
}
