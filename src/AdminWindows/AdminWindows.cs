/*
 * Two static classes draw admin screens with Unity's immediate-mode GUI, so each public drawing
 * method is meant to be called on every OnGUI pass and rebuilds its layout from scratch each time.
 * Management draws the company and statistics page, the driver picker and the quick-start help
 * page, reading and writing AdminUI.Profile. It prepares its box style lazily the first time the
 * company or driver page is drawn. MissionWizard holds the mission being composed in static fields
 * that persist between frames; Initialize must run before Wizard, because Wizard reads Entry and
 * the pick panels read the option arrays it builds. In the wizard, the three top buttons set
 * PickType, which chooses the single pick panel drawn below them, and the save button appends the
 * result of MissionEntry.Duplicate(Entry) to the current profile's mission list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AdminWindows
{
    /// <summary>
    /// Static page drawers for the admin window; its only state is the lazily built box style, the
    /// init flag and the company renaming toggle.
    /// </summary>
    public static class Management
    {
        /// <summary>
        /// Built in Initialize rather than here, so the UIStyles lookup happens only when a page is
        /// first drawn.
        /// </summary>
        static GUIStyle Company_Box;
        /// <summary>
        /// Checked by Company and PlayerCharacter; Quickstart neither checks nor needs it because
        /// it uses no prepared style.
        /// </summary>
        public static bool isInitialized = false;
        /// <summary>
        /// Shared by every caption label in the left column so the value column lines up across
        /// rows.
        /// </summary>
        static GUILayoutOption Company_TitleWidth = GUILayout.Width( 200f );
        /// <summary>
        /// Survives between frames and switches the name row between a plain label and an editable
        /// text field.
        /// </summary>
        static bool Company_RenamingActive = false;

        /// <summary>
        /// Each read goes through AdminUI.Instance, so that instance must already exist whenever
        /// these properties are used.
        /// </summary>
        static Material PlayerCharacter_Material { get { return AdminUI.Instance.PlayerCharacter_Material; } }
        static RenderTexture PlayerCharacter_RenderImage { get { return AdminUI.Instance.PlayerCharacter_RenderImage; } }

        // Initialize

        static void Initialize ( )
        {
            // The copy constructor gives a separate style, so setting fixedWidth below leaves the
            // shared Admin_Box style untouched.
            Company_Box = new GUIStyle( UIStyles.Styles [ "Admin_Box" ] );
            // A fixed width of zero means no fixed width, so the box takes whatever width the
            // layout gives it.
            Company_Box.fixedWidth = 0f;

            // Set before the skin call, so an exception there would not cause Initialize to run
            // again on the next frame.
            isInitialized = true;

            // Fixes the character image not showing up on the first update until reloading
            Actor.SetSkinTexture( PlayerCharacter_Material, false );
        }

        // Company

        public static void Company ( )
        {
            if ( !isInitialized ) { Initialize(); }

            // The area opened here is closed at the end of the method; every Begin call below has
            // its matching End in the same pass, and this pairing must be kept when rows are
            // added.
            GUILayout.BeginArea( AdminUI.posContent, UIStyles.Styles [ "Admin_Window" ] );
            GUILayout.Label( LocManager.loc [ "admin.statistics.company" ], UIStyles.Styles [ "Admin_Caption" ] );
            GUILayout.Space( 8f );

            GUILayout.BeginVertical( Company_Box );
            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "admin.statistics.company.name" ], Company_TitleWidth );

            GUILayout.BeginVertical();
            // While renaming, the text field writes straight into the profile on every frame,
            // limited to 48 characters; any newline characters are stripped from the returned
            // text.
            if ( Company_RenamingActive )
            { AdminUI.Profile.companyName = GUILayout.TextField( AdminUI.Profile.companyName, 48, UIStyles.Styles [ "Admin_TextArea" ] ).Replace( "\n", "" ); }
            else { GUILayout.Label( AdminUI.Profile.companyName ); }
            // Negative space pulls the button row up, closer to the name above it.
            GUILayout.Space( -2f );
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            if ( Company_RenamingActive )
            {
                // The name has already been written live while typing, so the okay button only
                // leaves edit mode.
                if ( GUILayout.Button( LocManager.loc [ "admin.statistics.name.okay" ], UIStyles.Styles [ "Admin_RenameButton" ] ) )
                { Company_RenamingActive = false; }
            }
            else
            {
                if ( GUILayout.Button( LocManager.loc [ "admin.statistics.name.rename" ], UIStyles.Styles [ "Admin_RenameButton" ] ) )
                { Company_RenamingActive = true; }
                if ( GUILayout.Button( LocManager.loc [ "admin.statistics.name.random" ], UIStyles.Styles [ "Admin_RenameButton" ] ) )
                { AdminUI.Profile.GetRandomName(); }
            }
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();

            GUILayout.EndHorizontal();
            GUILayout.Space( 4f );

            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "admin.statistics.company.founded" ], Company_TitleWidth );
            // Formatted with the current culture's long date pattern.
            GUILayout.Label( AdminUI.Profile.timeFounded.ToLongDateString() );
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "admin.statistics.company.timepassed" ], Company_TitleWidth );
            // The cast truncates toward zero, so 2.9 days shows as 2.
            GUILayout.Label( ( (int)AdminUI.Profile.timePassed.TotalDays ).ToString() );
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "admin.statistics.money.made" ], Company_TitleWidth );
            GUILayout.Label( LocManager.GetCurrency( AdminUI.Profile.moneyMade ) );
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "admin.statistics.money.spent" ], Company_TitleWidth );
            GUILayout.Label( LocManager.GetCurrency( AdminUI.Profile.moneySpent ) );
            GUILayout.EndHorizontal();

            GUILayout.EndVertical();
            GUILayout.Space( 24f );

            // Stats

            GUILayout.Label( LocManager.loc [ "admin.statistics" ], UIStyles.Styles [ "Admin_Caption" ] );
            GUILayout.Space( 8f );

            GUILayout.BeginVertical( Company_Box );

            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "admin.statistics.missions.count" ], Company_TitleWidth );
            // The total is derived, not stored: 5 successful and 2 failed shows 7.
            GUILayout.Label( ( AdminUI.Profile.missionsSuccessful + AdminUI.Profile.missionsFailed ).ToString() );
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "admin.statistics.missions.good" ], Company_TitleWidth );
            GUILayout.Label( AdminUI.Profile.missionsSuccessful.ToString() );
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "admin.statistics.missions.bad" ], Company_TitleWidth );
            GUILayout.Label( AdminUI.Profile.missionsFailed.ToString() );
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "admin.statistics.items" ], Company_TitleWidth );
            GUILayout.Label( AdminUI.Profile.overallStats.transportedItems.ToString() );
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "admin.statistics.vehicles.count" ], Company_TitleWidth );
            GUILayout.Label( AdminUI.Profile.availableVehicles.Count.ToString() );
            // The next-unlock hint appears only while the last unlock stage is below the final
            // index; with four stages, values 0 to 2 show it and 3 hides it.
            if ( AdminUI.Profile.lastUnlockStage < GameplaySettings.Current.unlockStages.Length - 1 )
            {
                GUILayout.Space( 8f );
                // The localized text is used as a format string, with the next unlock stage
                // inserted into its placeholder.
                GUILayout.Label( string.Format( LocManager.loc [ "admin.statistics.vehicles.next" ],
                    AdminUI.Profile.nextUnlockStage ) );
            }
            GUILayout.EndHorizontal();

            GUILayout.Space( 8f );
            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "mission.stats.money" ], Company_TitleWidth );
            GUILayout.Label( LocManager.GetCurrency( AdminUI.Profile.overallStats.reward ) );
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "mission.stats.fines" ], Company_TitleWidth );
            GUILayout.Label( LocManager.GetCurrency( AdminUI.Profile.overallStats.fines ) );
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "mission.stats.damages" ], Company_TitleWidth );
            GUILayout.Label( LocManager.GetCurrency( AdminUI.Profile.overallStats.damages ) );
            GUILayout.EndHorizontal();

            GUILayout.Space( 8f );
            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "admin.statistics.traffic.offenses" ], Company_TitleWidth );
            GUILayout.Label( AdminUI.Profile.overallStats.trafficOffenses.ToString() );
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "admin.statistics.traffic.redlights" ], Company_TitleWidth );
            // Shows the count followed by the total fine, computed as count times the per-redlight
            // fine; for example, 3 red lights show 3 followed by three times k_Fine_Redlight,
            // formatted as currency.
            GUILayout.Label( AdminUI.Profile.overallStats.trafficRedlights + " / " +
                LocManager.GetCurrency( AdminUI.Profile.overallStats.trafficRedlights *
                MissionStatistics.k_Fine_Redlight ) );
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "admin.statistics.traffic.speeding" ], Company_TitleWidth );
            GUILayout.Label( AdminUI.Profile.overallStats.trafficSpeedViolations.ToString() );
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label( LocManager.loc [ "admin.statistics.traffic.damage" ], Company_TitleWidth );
            // Pairs the trafficDamage count with the overall damages amount, the same value shown
            // in the damages row above.
            GUILayout.Label( AdminUI.Profile.overallStats.trafficDamage + " / " +
                LocManager.GetCurrency( AdminUI.Profile.overallStats.damages ) );
            GUILayout.EndHorizontal();

            GUILayout.EndVertical();
            GUILayout.Space( 4f );

            GUILayout.EndArea();
        }

        // Player Character

        public static void PlayerCharacter ( )
        {
            if ( !isInitialized ) { Initialize(); }

            GUILayout.BeginArea( AdminUI.posContent, UIStyles.Styles [ "Admin_Window" ] );
            GUILayout.Label( LocManager.loc [ "admin.driver" ], UIStyles.Styles [ "Admin_Caption" ] );
            GUILayout.Space( 28f );

            // The box draws the render texture that Actor.SetSkinTexture updates when the driver
            // changes.
            GUILayout.Box( PlayerCharacter_RenderImage, UIStyles.Styles [ "AdminUI_PlayerCharacter" ] );

            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            if ( GUILayout.Button( LocManager.loc [ "menu.btn.back" ] ) )
            {
                UIManager.PlaySoundClick();
                // Back steps to the previous variation and next steps to the following one; the
                // wrap-around is handled in PlayerCharacter_Change.
                PlayerCharacter_Change( -1 );
            }
            GUILayout.Space( 16f );
            GUILayout.Label( LocManager.loc [ "admin.driver.change" ], UIStyles.Styles [ "Ingame_Dialog" ] );
            GUILayout.Space( 16f );
            if ( GUILayout.Button( LocManager.loc [ "menu.btn.next" ] ) )
            {
                UIManager.PlaySoundClick();
                PlayerCharacter_Change( 1 );
            }
            GUILayout.EndHorizontal();
            GUILayout.Space( 4f );

            GUILayout.EndArea();
        }

        /// <summary>
        /// Character IDs are one-based, from 1 up to the number of player variations, and wrap at
        /// both ends; with 5 variations, 5 + 1 becomes 1 and 1 - 1 becomes 5. Only one wrap is
        /// applied, which is enough for the steps of plus or minus one used here.
        /// </summary>
        public static void PlayerCharacter_Change ( int direction )
        {
            AdminUI.Profile.playerCharacterID += direction;
            if ( AdminUI.Profile.playerCharacterID > Actor.PlayerVariations.contents.Length ) { AdminUI.Profile.playerCharacterID = 1; }
            if ( AdminUI.Profile.playerCharacterID < 1 ) { AdminUI.Profile.playerCharacterID = Actor.PlayerVariations.contents.Length; }

            // Refreshes the preview material so the render texture shows the newly selected
            // variation.
            Actor.SetSkinTexture( PlayerCharacter_Material, false );
        }

        // Quick Start

        public static void Quickstart ( )
        {
            // The page is text only, so it skips the init check used by the other pages.
            GUILayout.BeginArea( AdminUI.posContent, UIStyles.Styles [ "Admin_Window" ] );
            GUILayout.Label( LocManager.loc [ "admin.quickstart" ], UIStyles.Styles [ "Admin_Caption" ] );
            GUILayout.Space( 6f );
            GUILayout.BeginVertical();

            Quickstart_Entry( LocManager.loc [ "admin.quickstart.main.title" ], LocManager.loc [ "admin.quickstart.main.text" ] );
            Quickstart_Entry( LocManager.loc [ "admin.quickstart.depots.title" ], LocManager.loc [ "admin.quickstart.depots.text" ] );
            Quickstart_Entry( LocManager.loc [ "admin.quickstart.vehicles.title" ], LocManager.loc [ "admin.quickstart.vehicles.text" ] );
            Quickstart_Entry( LocManager.loc [ "admin.quickstart.missions.title" ], LocManager.loc [ "admin.quickstart.missions.text" ] );

            GUILayout.EndVertical();
            GUILayout.EndArea();
        }

        /// <summary>
        /// One help row: a styled title beside its text, followed by a 10 px gap before the next
        /// entry.
        /// </summary>
        static void Quickstart_Entry ( string title, string text )
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label( title, UIStyles.Styles [ "AdminUI_Quickstart_Title" ] );
            GUILayout.Label( text, UIStyles.Styles [ "AdminUI_Quickstart_Text" ] );
            GUILayout.EndHorizontal();
            GUILayout.Space( 10f );
        }
    }

    /// <summary>
    /// Static editor for composing a mission; its fields keep their values between frames and
    /// between openings of the dialog.
    /// </summary>
    public static class MissionWizard
    {
        /// <summary>
        /// The mission being edited. Saving stores the result of MissionEntry.Duplicate(Entry)
        /// rather than this instance itself.
        /// </summary>
        public static MissionEntry Entry;

        /// <summary>
        /// Chooses the panel shown under the summary: 1 is the source location, 2 the target
        /// location and 3 the cargo details; any other value shows none.
        /// </summary>
        public static int PickType;
        /// <summary>
        /// Selected index in the level grid, compared directly with LocationInfo.areaID, so button
        /// i stands for area i.
        /// </summary>
        static int Pick_AreaID;
        static string [] Pick_AreaIDs;

        /// <summary>
        /// Index into both Pick_DockTypes and Pick_DockTypeValues, which are built as parallel
        /// lists in the same order.
        /// </summary>
        static int Pick_DockTypeID;
        static string [] Pick_DockTypes;
        static List<DockType> Pick_DockTypeValues;
        static DockType Pick_DockType;

        /// <summary>
        /// Scroll positions must persist between frames, or the scroll views would jump back to the
        /// top on every pass.
        /// </summary>
        static Vector2 Pick_LocationScroll;

        static Vector2 Pick_CargoScroll;
        /// <summary>
        /// Zero-based grid index; the cargo quantity stored in the entry is this index plus one.
        /// </summary>
        static int Pick_CargoCount;
        static string [] Pick_CargoCounts;

        /// <summary>
        /// Initialization needed for the enums.
        /// </summary>
        public static void Initialize ( )
        {
            // Only the entry is replaced here; the grid indices and scroll positions keep their
            // previous values.
            Entry = new MissionEntry();

            // Build area IDs

            Pick_AreaIDs = new string [ LevelManager.areaCount ];
            // The "d3" format pads to three digits, so area 7 is labelled "Level 007".
            for ( int i = 0; i < Pick_AreaIDs.Length; i++ )
            { Pick_AreaIDs [ i ] = "Level " + i.ToString( "d3" ); }

            // Build dock type lists

            Pick_DockTypeValues = new List<DockType>();
            // Copied into a list so the grid's selected index can be mapped back to a dock type in
            // the same order.
            foreach ( DockType type in GameplaySettings.Current.usedDockTypes )
            { Pick_DockTypeValues.Add( type ); }

            Pick_DockTypes = new string [ Pick_DockTypeValues.Count ];
            for ( int i = 0; i < Pick_DockTypes.Length; i++ )
            { Pick_DockTypes [ i ] = Pick_DockTypeValues [ i ].ToString(); }

            // Build count list

            Pick_CargoCounts = new string [ 10 ];
            // Builds ten labels, "1" to "10", matching quantities of one to ten pallets.
            for ( int i = 0; i < Pick_CargoCounts.Length; i++ )
            { Pick_CargoCounts [ i ] = ( i + 1 ).ToString(); }
        }

        /// <summary>
        /// The window containing all the parts to choose all the needed parameters for the mission.
        /// </summary>
        public static void Wizard ( )
        {
            GUILayout.BeginArea( UIDialog.SizeLarge, "", UIStyles.Styles [ "Menu_Window" ] );
            GUILayout.Label( "[BETA] Mission Editor" );
            GUILayout.Space( 16f );

            // Buttons for entries

            GUILayout.BeginVertical( UIStyles.Styles [ "Admin_Box2" ] );

            // Source location

            GUILayout.BeginHorizontal();
            GUILayout.Label( "Start-Location (klicken zum ändern):", UIStyles.Styles [ "Admin_BoldText" ], UIManager.fixedWidth192 );
            GUILayout.Space( 16f );
            // An empty path ID shows the placeholder; otherwise the button shows the resolved
            // location's localized name.
            if ( GUILayout.Button( Entry.SourceDockPathID == "" ? "kein" : Entry.SourceLocation.LocalisedName,
                UIStyles.Styles [ "Admin_Toolbar_Button" ] ) )
            {
                UIManager.PlaySoundClick();
                PickType = 1;
            }
            GUILayout.EndHorizontal();
            GUILayout.Space( 8f );

            // Target location

            GUILayout.BeginHorizontal();
            GUILayout.Label( "Ziel-Location (klicken zum ändern):", UIStyles.Styles [ "Admin_BoldText" ], UIManager.fixedWidth192 );
            GUILayout.Space( 16f );
            if ( GUILayout.Button( Entry.TargetDockPathID == "" ? "kein" : Entry.TargetLocation.LocalisedName,
                UIStyles.Styles [ "Admin_Toolbar_Button" ] ) )
            {
                UIManager.PlaySoundClick();
                PickType = 2;
            }
            GUILayout.EndHorizontal();
            GUILayout.Space( 8f );

            // Mission details

            GUILayout.BeginHorizontal();
            GUILayout.Label( "Transport-Güter (klicken zum ändern):", UIStyles.Styles [ "Admin_BoldText" ], UIManager.fixedWidth192 );
            GUILayout.Space( 16f );
            if ( GUILayout.Button( Entry.GoodID == "" ? "kein" : Entry.GoodID,
                UIStyles.Styles [ "Admin_Toolbar_Button" ] ) )
            {
                UIManager.PlaySoundClick();
                PickType = 3;
            }
            GUILayout.EndHorizontal();

            GUILayout.EndVertical();
            GUILayout.Space( 16f );

            // Show pick screens

            if ( PickType == 1 ) { Pick_Location( true ); }
            else if ( PickType == 2 ) { Pick_Location( false ); }
            else if ( PickType == 3 ) { Pick_Details(); }

            // Exit buttons

            GUILayout.FlexibleSpace();
            // Disabling GUI greys out the save button until the source dock, target dock and good
            // are set and the quantity is positive; the flag is restored right after so the close
            // button stays clickable.
            GUI.enabled = ( Entry.SourceDock != null && Entry.TargetDock != null && Entry.Good != null && Entry.GoodItems > 0 );
            if ( GUILayout.Button( "Mission in die Liste speichern", UIStyles.Styles [ "Menu_Button" ] ) )
            {
                UIManager.PlaySoundClick();
                // After the mission is appended, vehicle data is updated and the mission list
                // filter is reapplied before the dialog closes.
                Profile.Current.missions.Add( MissionEntry.Duplicate( Entry ) );
                Profile.Current.Missions_UpdateVehicles();
                Missions.ApplyFilter();
                UIDialog.Clear();
            }
            GUI.enabled = true;

            if ( GUILayout.Button( "schliessen", UIStyles.Styles [ "Menu_Button" ] ) )
            {
                UIManager.PlaySoundClick();
                UIDialog.Clear();
            }
            GUILayout.EndArea();
        }

        /// <summary>
        /// Window to pick source or target location.
        /// </summary>
        public static void Pick_Location ( bool forSource )
        {
            GUILayout.BeginVertical( UIStyles.Styles [ "Admin_Box2" ] );
            GUILayout.Label( forSource ? "Start-Location" : "Ziel-Location", UIStyles.Styles [ "Admin_BoldText" ] );
            GUILayout.Space( 8f );

            // Level selection buttons

            GUILayout.BeginVertical();
            GUILayout.Space( -6f );
            GUILayout.Label( "Level waehlen:", UIStyles.Styles [ "Admin_BoldText" ] );
            // A five-column grid that returns the clicked index, or the previous index when
            // nothing is clicked.
            Pick_AreaID = GUILayout.SelectionGrid( Pick_AreaID, Pick_AreaIDs, 5, UIStyles.Styles [ "Admin_Toolbar_Button" ] );
            GUILayout.EndVertical();
            GUILayout.Space( 16f );

            // Dock Type selection buttons

            GUILayout.BeginVertical();
            GUILayout.Space( -6f );
            GUILayout.Label( "Docktyp waehlen:", UIStyles.Styles [ "Admin_BoldText" ] );
            Pick_DockTypeID = GUILayout.SelectionGrid( Pick_DockTypeID, Pick_DockTypes, 5, UIStyles.Styles [ "Admin_Toolbar_Button" ] );
            // Refreshed on every frame from the grid, so the location filter below always uses the
            // dock type currently highlighted.
            Pick_DockType = Pick_DockTypeValues [ Pick_DockTypeID ];
            GUILayout.EndVertical();
            GUILayout.Space( 16f );

            // Location buttons

            GUILayout.BeginVertical();
            GUILayout.Space( -6f );
            GUILayout.Label( "Location waehlen:", UIStyles.Styles [ "Admin_BoldText" ] );

            Pick_LocationScroll = GUILayout.BeginScrollView( Pick_LocationScroll );
            // A location is listed only if it is in the chosen area and has an outgoing dock of
            // the chosen type when picking the source, or an incoming dock of that type when
            // picking the target.
            for ( int i = 0; i < LocationInfo.All.Count; i++ )
            {
                LocationInfo info = LocationInfo.All [ i ];
                if ( info.areaID != Pick_AreaID ) { continue; }
                if ( forSource && ( !info.hasDocksOut || !info.HasOutDockOfType( Pick_DockType ) ) ) { continue; }
                if ( !forSource && ( !info.hasDocksIn || !info.HasInDockOfType( Pick_DockType ) ) ) { continue; }

                // The label joins the localized name with the internal name, so locations with the
                // same display name can be told apart.
                if ( GUILayout.Button( info.LocalisedName + " - " + info.name,
                    UIStyles.Styles [ "Admin_Toolbar_Button" ] ) )
                {
                    UIManager.PlaySoundClick();
                    // Only the dock's path ID is stored; the summary buttons later resolve the
                    // location from it.
                    if ( forSource )
                    { Entry.SourceDockPathID = info.GetDockOutOfType( Pick_DockType ).PathID; }
                    else
                    { Entry.TargetDockPathID = info.GetDockInOfType( Pick_DockType ).PathID; }
                }
            }
            GUILayout.EndScrollView();
            GUILayout.EndVertical();

            GUILayout.EndVertical();
        }

        /// <summary>
        /// Window to pick the mission details. ( cargo item type and count )
        /// </summary>
        public static void Pick_Details ( )
        {
            GUILayout.BeginVertical( UIStyles.Styles [ "Admin_Box2" ] );

            // Details buttons

            GUILayout.Label( "Transportgueter", UIStyles.Styles [ "Admin_BoldText" ] );
            GUILayout.Space( 8f );

            GUILayout.BeginHorizontal();

            // Cargo Count

            GUILayout.BeginVertical();
            GUILayout.Space( -6f );
            GUILayout.Label( "Paletten-Anzahl:", UIStyles.Styles [ "Admin_BoldText" ] );
            Pick_CargoCount = GUILayout.SelectionGrid( Pick_CargoCount, Pick_CargoCounts, 5, UIStyles.Styles [ "Admin_Toolbar_Button" ] );
            // Written on every frame while this panel is shown, even without a click; with the
            // default index 0, the entry gets 1 pallet.
            Entry.GoodItems = Pick_CargoCount + 1;
            GUILayout.EndVertical();
            GUILayout.Space( 20f );

            // Cargo Good

            GUILayout.BeginVertical();
            GUILayout.Space( -6f );
            GUILayout.Label( "Transport-Gut waehlen:", UIStyles.Styles [ "Admin_BoldText" ] );

            Pick_CargoScroll = GUILayout.BeginScrollView( Pick_CargoScroll );
            for ( int i = 0; i < CargoGood.All.Count; i++ )
            {
                CargoGood good = CargoGood.All [ i ];

                // The button shows the good's display name but stores its internal name as GoodID.
                if ( GUILayout.Button( good.DisplayName,
                    UIStyles.Styles [ "Admin_Toolbar_Button" ] ) )
                {
                    UIManager.PlaySoundClick();
                    Entry.GoodID = good.name;
                }
            }
            GUILayout.EndScrollView();

            GUILayout.EndVertical();

            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
        }
    }
}
