/*
 * Draws the main menu, the in-game pause menu and their sub-screens (profiles, settings, key and
 * axis bindings, exit prompts) with Unity's immediate-mode GUILayout. Each public method that
 * takes a window ID draws one screen on every GUI event pass. Navigation works by assigning
 * another of these methods to MenuMain.Current, so the next pass draws the new screen. State that
 * must outlast a pass lives in the static fields at the bottom of the class, such as the profile
 * name being typed, the pending remap target and the current page. Initialize has to run before
 * any settings screen, because it creates the box styles those screens resize and draw into.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Logic of the small ingame and main menu
/// </summary>
public static class MenuWindows
{
	/// <summary>
	/// Initializes the menu
	/// </summary>
	public static void Initialize(GUISkin skin)
	{
		// The skin is kept so the settings box styles can be derived from it.
		Skin = skin;
		// The base box style comes from the skin and is used directly for the advanced-settings
		// boxes.
		Settings_Style_Box = Skin.GetStyle("box");
		// The GUIStyle copy constructor makes three separate instances. Settings_UpdateOptions can
		// then give the resolution, quality and audio boxes their own fixed sizes without changing
		// the shared box style.
		Settings_Style_BoxResolution = new GUIStyle(Settings_Style_Box);
		Settings_Style_BoxQuality = new GUIStyle(Settings_Style_Box);
		Settings_Style_BoxAudio = new GUIStyle(Settings_Style_Box);
		isInitialized = true;
	}

    /// <summary>
    /// Small ingame or main menu
    /// </summary>
    public static void Main(int windowID)
    {
        // This runs on every GUI event. GUILayout.Button returns true only on the pass where the
        // click happens, and each handler below just plays a sound and swaps MenuMain.Current.
        GUILayout.BeginVertical();
        // The heading text is shown only when MenuMain.SmallWindowUsesTitle is set; otherwise an
        // empty label is drawn in its place.
        GUILayout.Label(MenuMain.SmallWindowUsesTitle ? LocManager.loc["title.main"] : "");
        
        // This flexible space and the one after the buttons share the leftover height, which
        // centers the three big buttons vertically.
        GUILayout.FlexibleSpace();
		if (GUILayout.Button(LocManager.loc["menu.btn.start"], UIStyles.Styles["Menu_BigButton"]))
		{
			// Play goes to the profile slots first, because starting requires choosing or creating
			// a profile.
			Main_BtnPlay();
		}
        if (GUILayout.Button(LocManager.loc["menu.btn.settings"], UIStyles.Styles["Menu_BigButton"]))
        {
            Main_BtnSettings();
        }
        if (GUILayout.Button(LocManager.loc["menu.btn.exit"], UIStyles.Styles["Menu_BigButton"]))
        {
            Main_BtnExit();
        }
		
        GUILayout.FlexibleSpace();

		GUILayout.Space(4);
		GUILayout.EndVertical();
    }

    /// <summary>
    /// Button Exit Main Menu
    /// Switch To Exit Screen
    /// </summary>
    static void Main_BtnExit()
    {
        UIManager.PlaySoundClick();
        // Exit is assigned as a method group. The rest of Main still finishes drawing in this
        // pass, and the confirmation screen appears from the next pass on.
        MenuMain.Current = Exit;
    }

    /// <summary>
    /// Button Settings Main Menu
    /// Switch To Main Menu Settings
    /// </summary>
    static void Main_BtnSettings()
    {
        UIManager.PlaySoundClick();
        // Settings_Basic is assigned directly. The keyboard and axis screens reached from it call
        // Controls_Reset before they open.
        MenuMain.Current = Settings_Basic;
    }

    /// <summary>
    /// Button Play Main Menu
	/// Switch To Profile List
    /// </summary>
    static void Main_BtnPlay()
    {
        UIManager.PlaySoundClick();
        MenuMain.Current = Profile_List;
	}

    /// <summary>
    /// Button Editor Main Menu
    /// </summary>
    static void Main_BtnEditor()
    {
        UIManager.PlaySoundClick();
        // Besides the click sound, only demo builds react here, by showing a locked-feature
        // dialog. Any other build does nothing more in this method.
        if (BuildManager.IsDemo)
            UIDialog.ShowDialog(LocManager.loc["demoTitle"], LocManager.loc["demoLockEditor"]);
	}
	
    /// <summary>
    /// Select Profile Menu
    /// List all Profiles
    /// </summary>
    public static void Profile_List(int windowID)
    {
		// The profile screen lists slots 0 to 5. Clicking a slot leads to either details or
		// creation, depending on whether that slot holds a profile.
		GUILayout.BeginVertical();
        GUILayout.Label(MenuMain.SmallWindowUsesTitle ? LocManager.loc["title.profiles"] : "");

        GUILayout.Space(10);
		GUILayout.Label(LocManager.loc["menu.txt.profiles"], UIStyles.Styles["Menu_Caption"], new GUILayoutOption[] {GUILayout.MinHeight(32)});
        GUILayout.Space(4);
		
		// The loop reads indices 0 to 5, so it needs ProfileManager.Profiles to have at least six
		// entries. A null array skips the list and leaves only the Back button.
		if (ProfileManager.Profiles != null)
			for(int i=0;i<6;i++)
			{
				// An empty slot shows the localized placeholder, and an existing one shows its
				// stored name. The placeholder is overwritten before drawing when the flag is set.
				string profileName = LocManager.loc["menu.profile_empty"];
				if (ProfileManager.Profiles[i].existing)
					profileName = ProfileManager.Profiles[i].name;

				if (GUILayout.Button(profileName, UIStyles.Styles["Menu_Profiles_Slot"]))
				{
					// The slot index is stored before switching screens. Profile_Details,
					// Profile_Create and Profile_Delete then act on it through Profile.CurrentID
					// or Profile.Current.
					Profile_List_SelectProfile(i);	
					UIManager.PlaySoundClick();
				}
                // A negative space pulls consecutive slot buttons 4 pixels closer, so they stack
                // tightly.
                GUILayout.Space(-4);
			}
		
		GUILayout.FlexibleSpace();

		if (GUILayout.Button(LocManager.loc["menu.btn.back"], UIStyles.Styles["Menu_Button"]))
		{
			MenuMain.Current = Main;
			UIManager.PlaySoundClick();
		}

		GUILayout.EndVertical();
	}

    /// <summary>
    /// Button on Select Profile Menu
	/// Profile Details or Create
    /// </summary>
    static void Profile_List_SelectProfile(int index)
    {
        // CurrentID is set in both branches. The details screen and the create screen both rely on
        // it, and creation later writes the new profile into this index.
        Profile.CurrentID = index;
        if (ProfileManager.Profiles[index].existing)
            MenuMain.Current = Profile_Details;
        else
            MenuMain.Current = Profile_Create;
    }

    /// <summary>
    /// Create New Profile Menu
    /// </summary>
    public static void Profile_Create(int windowID)
    {
        // Profile_Create_Reset starts true and Cancel sets it back to true. The text field is
        // prefilled with the localized default name only on that first pass. The error array is
        // allocated once and then reused.
        if (Profile_Create_Reset)
        {
			if (Profile_Create_Errors == null)
				Profile_Create_Errors = new string[2];

            Profile_Create_Content = LocManager.loc["menu.profile_new"];
            Profile_Create_Reset = false;
        }

		GUILayout.BeginVertical();

		GUILayout.Label(MenuMain.SmallWindowUsesTitle ? LocManager.loc["menu.txt.input_profile"] : "");
		GUILayout.Space(8);
        // The prompt label gets at least 64 pixels of height, so it keeps its space even when the
        // text is short.
        GUILayout.Label(LocManager.loc["menu.dlg.inputprofile"], UIStyles.Styles["Menu_Caption"], new GUILayoutOption[] { GUILayout.MinHeight(64) });
		GUILayout.Space(8);

		// The text field is named so the FocusControl call below can keep keyboard input in it.
		GUI.SetNextControlName("input_profile");
		// TextField caps the typed length at CONST_PROFILE_LENGTH, 24 characters.
		Profile_Create_Content = GUILayout.TextField(Profile_Create_Content, CONST_PROFILE_LENGTH);

        
        // Focus is requested on every pass, so keystrokes keep going to the name field without a
        // click.
        GUI.FocusControl("input_profile");
        // Keypad Enter and Return both submit, the same way as the Create button.
        if (Event.current.Equals(Event.KeyboardEvent("[enter]")) || Event.current.Equals(Event.KeyboardEvent("return")))
        {
            Profile_Create_CreateProfile();
        }

        // Tabs and newlines are removed from the stored text on every pass, so they never stay in
        // the name shown in the field.
        Profile_Create_Content = Profile_Create_Content.Replace("\t", "").Replace("\n", "");

        // GUI.changed reports a change made by a control in this window during the pass. Here that
        // is the text field, so each edit plays the input sound.
        if (GUI.changed)
            UIManager.PlaySoundInput();

		// Profile_Create_Error chooses the message to show: 1 is the too-short error in slot 0,
		// and 2 is the illegal-character error in slot 1. Any other value shows nothing. The value
		// stays as it is until Profile_Create_CheckInput sets it again.
		if (Profile_Create_Error == 1)
			GUILayout.Label(Profile_Create_Errors[0], UIStyles.Styles["Menu_Error"]);

		else if (Profile_Create_Error == 2)
			GUILayout.Label(Profile_Create_Errors[1], UIStyles.Styles["Menu_Error"]);

		GUILayout.FlexibleSpace();
		// Create runs the same path as pressing Enter. When the check fails, the screen stays open
		// and the error label appears.
		if (GUILayout.Button(LocManager.loc["menu.btn.create"], UIStyles.Styles["Menu_Button"]))
			Profile_Create_CreateProfile();

		if (GUILayout.Button(LocManager.loc["menu.btn.cancel"], UIStyles.Styles["Menu_Button"]))
        {
            // Cancel plays the message sound instead of the click sound. It returns to the slot
            // list and arms the reset, so the next visit starts from the default name again.
            UIManager.PlaySoundMessage();
			MenuMain.Current = Profile_List;
			Profile_Create_Reset = true;
		}

		GUILayout.EndVertical();
    }

    /// <summary>
    /// Button Create Profile
    /// </summary>
    static void Profile_Create_CreateProfile()
    {
        // Only a name that passes the check gets this far. It replaces the entry at
        // Profile.CurrentID with a new Profile, saves all profiles and returns to the slot list. A
        // failed check only plays the error sound and leaves the error state set by the check.
        if (Profile_Create_CheckInput())
        {
            UIManager.PlaySoundMessageGood();
            ProfileManager.Profiles[Profile.CurrentID] = new Profile(Profile_Create_Content);
            ProfileManager.SaveProfiles();
            MenuMain.Current = Profile_List;
        }
        else
        {
            UIManager.PlaySoundMessageBad();
        }
    }

    /// <summary>
    /// Checks Profile Input
    /// </summary>
    static bool Profile_Create_CheckInput()
    {
        // The length check runs before the character filter. For example, "ab" has length 2, gets
        // error 1 with "ab" formatted into the message, and the character filter never runs for
        // it.
        if (Profile_Create_Content.Length < 3)
        {
            Profile_Create_Errors[0] = string.Format(LocManager.loc["error.profile_nameshort"], Profile_Create_Content);
            Profile_Create_Error = 1;
            return false;
        }

        // causedError records whether any filtered string occurs in the name. It becomes the
        // method's result, negated.
        bool causedError = false;

        // The search stops at the first entry of LocManager.filterChars found anywhere in the
        // name. Entries are strings, so multi-character sequences are matched too.
        foreach (string c in LocManager.filterChars)
            if (Profile_Create_Content.Contains(c))
            {
                causedError = true;
                break;
            }
                
        if (causedError)
        {
            // On a hit, every filter entry is removed from a copy, and that copy replaces the
            // typed text. The message still quotes the original, because it is formatted before
            // the replacement. For example, if "#" were a filter entry, "ab#cd" would report
            // "ab#cd" and leave "abcd" in the field for the next attempt.
            string filtered = Profile_Create_Content;
            foreach (string c in LocManager.filterChars)
                filtered = filtered.Replace(c, "");

            Profile_Create_Errors[1] = string.Format(LocManager.loc["error.profile_illegal"], Profile_Create_Content);
            Profile_Create_Error = 2;
            Profile_Create_Content = filtered;
        }
        // The method returns true only if the name is at least 3 characters long and contains no
        // filtered string. Error state is written only on failure.
        return !causedError;
    }

    /// <summary>
    /// Profile Delete Menu
    /// </summary>
    public static void Profile_Delete(int windowID)
    {
		GUILayout.BeginVertical();
        GUILayout.Label(MenuMain.SmallWindowUsesTitle ? LocManager.loc["menu.btn.delete"] : "");

        GUILayout.Space(10);
		// Profile.Current's name is formatted into the confirmation text, so Profile.CurrentID
		// must already point at the chosen slot.
		GUILayout.Label(string.Format(LocManager.loc["menu.dlg.deleteprofile"], Profile.Current.name), UIStyles.Styles["Menu_Caption"], new GUILayoutOption[] { GUILayout.MinHeight(64) });

		if (GUILayout.Button(LocManager.loc["menu.btn.delete"], UIStyles.Styles["Menu_Button"]))
			Profile_DeleteProfile();
			
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(LocManager.loc["menu.btn.back"], UIStyles.Styles["Menu_Button"]))
        {
            UIManager.PlaySoundClick();
			MenuMain.Current = Profile_List;
        }
		GUILayout.EndVertical();
	}

    /// <summary>
    /// Button Delete Profile
    /// </summary>
    static void Profile_DeleteProfile()
    {
        UIManager.PlaySoundClick();
		// The slot is overwritten with a new default Profile instead of being removed, so the
		// array length and the other slots' indices stay the same.
		ProfileManager.Profiles[Profile.CurrentID] = new Profile();
        MenuMain.Current = Profile_List;
    }

    /// <summary>
    /// Profile Details
    /// </summary>
    public static void Profile_Details(int windowID)
    {
		GUILayout.BeginVertical();
        // The details title and caption both format the selected profile's name into localized
        // templates.
        GUILayout.Label(MenuMain.SmallWindowUsesTitle ? string.Format(LocManager.loc["menu.txt.selected.title"], Profile.Current.name) : "");

        GUILayout.Space(10);
		GUILayout.Label(string.Format(LocManager.loc["menu.txt.selected"], Profile.Current.name), UIStyles.Styles["Menu_Caption"], new GUILayoutOption[] { GUILayout.MinHeight(64) });
		
		if (GUILayout.Button(LocManager.loc["menu.btn.continue"], UIStyles.Styles["Menu_Button"]))
			Profile_Details_StartAdmin();

		GUILayout.FlexibleSpace();
		if (GUILayout.Button(LocManager.loc["menu.btn.delete"], UIStyles.Styles["Menu_Button"]))
        {
            UIManager.PlaySoundClick();
			// Delete opens a confirmation screen. Nothing is removed until its own Delete button
			// is pressed.
			MenuMain.Current = Profile_Delete;
        }

		if (GUILayout.Button(LocManager.loc["menu.btn.back"], UIStyles.Styles["Menu_Button"]))
        {
            UIManager.PlaySoundClick();
			MenuMain.Current = Profile_List;
        }
		GUILayout.EndVertical();
	}

    /// <summary>
    /// Button Admin
    /// Enter Mission Admin
    /// </summary>
    static void Profile_Details_StartAdmin()
    {
        UIManager.PlaySoundClick();
        // StateTransitions.MenuExit is asked to leave the menu for the Admin engine state. This
        // class plays no part in what happens after that.
        StateTransitions.MenuExit(EngineState.Admin);
    }

    /// <summary>
    /// Exit Confirmation
    /// </summary>
    public static void Exit(int windowID)
    {
		GUILayout.BeginVertical();
        GUILayout.Label(MenuMain.SmallWindowUsesTitle ? LocManager.loc["title.exit"] : "");

        GUILayout.Space(24);
		GUILayout.Label(LocManager.loc["menu.txt.exit"], UIStyles.Styles["Menu_Caption"], new GUILayoutOption[] { GUILayout.MinHeight(64) });

		if (GUILayout.Button(LocManager.loc["menu.btn.yes"], UIStyles.Styles["Menu_Button"]))
		{
            UIManager.PlaySoundClick();
			// Yes calls StateTransitions.EngineExit, and No returns to the main menu without other
			// changes.
			StateTransitions.EngineExit();
		}
		if (GUILayout.Button(LocManager.loc["menu.btn.no"], UIStyles.Styles["Menu_Button"]))
		{
            UIManager.PlaySoundClick();
			MenuMain.Current = Main;
		}

		GUILayout.Space(4);
		GUILayout.EndVertical();
	}

    /// <summary>
    /// Main Menu Settings
    /// </summary>
    public static void Settings_Basic(int windowID)
    {
        // Settings are applied only on the Layout event, which Unity sends before the other events
        // of a GUI frame. Volume, shadow distance and the box sizes are therefore in place before
        // this pass measures the boxes.
        if (Event.current.type == EventType.Layout)
            Settings_UpdateOptions();

        GUILayout.BeginVertical();

        GUILayout.Label(LocManager.loc["menu.title.settings"]);
		GUILayout.Space(10);

		// Two columns: the resolution box on the left, and on the right the quality box, the audio
		// box and the navigation buttons stacked vertically.
		GUILayout.BeginHorizontal();

        Settings_Basic_Resolution();
        GUILayout.Space(8);
        GUILayout.BeginVertical();
            Settings_Basic_Quality();
            GUILayout.Space(8);
            Settings_Basic_Audio();

            GUILayout.FlexibleSpace();
			if (GUILayout.Button(LocManager.loc["menu.btn.settings_advanced"]))
            {
                UIManager.PlaySoundClick();
                // Opening advanced settings marks the quality as a custom level. From then on the
                // quality label shows the own-level text, and Settings_UpdateOptions copies
                // shadowDistance into QualitySettings.
                SettingsManager.Settings.isOwnQualityLevel = true;
                MenuMain.Current = Settings_Advanced;
			}
			if (GUILayout.Button(LocManager.loc["menu.btn.controls"]))
			{
                UIManager.PlaySoundClick();
                // Controls_Reset clears the cached control lists, the context and the paging. The
                // binding screen then opens on the Base context at page one.
                Controls_Reset();
				MenuMain.Current = Controls_Keyboard;
			}
			if (GUILayout.Button(LocManager.loc["menu.btn.control_axis"]))
			{
                UIManager.PlaySoundClick();
                Controls_Reset();
				MenuMain.Current = Controls_GameController;
			}
            GUILayout.Space(16);
			// Back returns without calling SettingsManager.SaveSettings, while Save calls it
			// first. In both cases the sliders and toggles have already written their values into
			// SettingsManager.Settings.
			if (GUILayout.Button(LocManager.loc["menu.btn.settingsback"]))
			{
                UIManager.PlaySoundClick();
                MenuMain.Current = Main;
			}
			if (GUILayout.Button(LocManager.loc["menu.btn.settingssave"]))
			{
                UIManager.PlaySoundClick();
				SettingsManager.SaveSettings();
				MenuMain.Current = Main;
			}
			GUILayout.Space(8);
		GUILayout.EndVertical();

		GUILayout.EndHorizontal();

		GUILayout.EndVertical();
	}

    static void Settings_Basic_Audio()
    {
        // Uses the audio box copy, whose fixed size comes from Settings_UpdateOptions. The
        // negative space pulls the heading up toward the box edge.
        GUILayout.BeginVertical(Settings_Style_BoxAudio);
        GUILayout.Space(-4);
        GUILayout.Label(LocManager.loc["audiosettings"], UIStyles.Styles["optionsLabel"]);

            // Each label pads the localized name plus colon with spaces to 16 characters and
            // appends the value cut to an integer. For example, a volume of 73.6 shows as 73%.
            GUILayout.Label((LocManager.loc["volume_sound"] + ":").PadRight(16, ' ') + ((int)SettingsManager.Settings.volume_sound).ToString() + "%", UIStyles.Styles["optionsLabel"]);
            GUILayout.Space(-4);
            // The slider range is 0 to 100. Settings_UpdateOptions divides the sound volume by 100
            // before giving it to AudioListener.
            SettingsManager.Settings.volume_sound = GUILayout.HorizontalSlider(SettingsManager.Settings.volume_sound, 0, 100);

            GUILayout.Label((LocManager.loc["volume_music"] + ":").PadRight(16, ' ') + ((int)SettingsManager.Settings.volume_music).ToString() + "%", UIStyles.Styles["optionsLabel"]);
            GUILayout.Space(-4);
            SettingsManager.Settings.volume_music = GUILayout.HorizontalSlider(SettingsManager.Settings.volume_music, 0, 100);

            GUILayout.Space(4);

            SettingsManager.Settings.useRadio = GUILayout.Toggle(SettingsManager.Settings.useRadio, LocManager.loc["useradio"]);
            // The in-game music label and slider are disabled while the radio toggle is off.
            // GUI.enabled is set back to true afterwards, so later controls in the window can
            // still be used.
            GUI.enabled = SettingsManager.Settings.useRadio;
            GUILayout.Label((LocManager.loc["ingame_music_vol"] + ":").PadRight(16, ' ') + ((int)SettingsManager.Settings.ingame_music).ToString() + "%", UIStyles.Styles["optionsLabel"]);
            GUILayout.Space(-4);
            SettingsManager.Settings.ingame_music = GUILayout.HorizontalSlider(SettingsManager.Settings.ingame_music, 0, 100);
            GUI.enabled = true;

        GUILayout.EndVertical();
    }

    static void Settings_Basic_Resolution()
    {
		// Uses the resolution box copy, whose fixed width is Settings_Screen_Width.
		GUILayout.BeginVertical(Settings_Style_BoxResolution);

		GUILayout.Label(LocManager.loc["settingsresolution"] + ": ", UIStyles.Styles["optionsLabel"]);
		GUILayout.Space(4);

		// The list scrolls, with the horizontal bar hidden unless needed and the vertical bar
		// always shown. The scroll offset is kept in a static field so it survives between passes.
		Settings_ScrollPosition = GUILayout.BeginScrollView(Settings_ScrollPosition, false, true);

		// Real screen modes are listed only outside the editor. Inside the editor, 32 placeholder
		// buttons fill the list and only log a click.
		if (!Application.isEditor)
		{
			// A mode must be larger than 800×600 in both width and height. For example, 800×600
			// and 1024×600 are skipped, and 1024×768 is listed.
			foreach (var res in Screen.resolutions)
				if (res.width > 800 && res.height > 600)
					if (Settings_Basic_BtnResolution(res))
					{
                        UIManager.PlaySoundClick();
                        // SettingsManager.SetResolution receives the exact Resolution that was
                        // clicked, including its refresh rate.
                        SettingsManager.SetResolution(res);
					}
		}
		else
		{
			for (int i = 0; i < 32; i++)
				if (GUILayout.Button("TestResolition" + i.ToString(), UIStyles.Styles["optionsListButton"]))
				{
					Debug.Log("resolution button clicked");
                    UIManager.PlaySoundClick();
				}
		}

		GUILayout.EndScrollView();

        // Saving the old window-mode flag lets the toggle call SettingsManager.SetResolution only
        // on the pass where its value actually changes, not on every redraw.
        Settings_Basic_Resolution_oldWindowMode = SettingsManager.Settings.screenIsWindow;
		SettingsManager.Settings.screenIsWindow = GUILayout.Toggle(SettingsManager.Settings.screenIsWindow, LocManager.loc["screen.iswindow"]);
	    if(Settings_Basic_Resolution_oldWindowMode != SettingsManager.Settings.screenIsWindow)
        {
            UIManager.PlaySoundClick();
            SettingsManager.SetResolution();
        }
		GUILayout.EndVertical();
	}

    static void Settings_Basic_Quality()
    {
		GUILayout.BeginVertical(Settings_Style_BoxQuality);

		// The label ends with either the current Unity quality level or the own-level text. The
		// level name is lowercased and used as a localization key.
		String qualitylevel = LocManager.loc["settingsquality"] + ": ";

        if (!SettingsManager.Settings.isOwnQualityLevel)
            qualitylevel += LocManager.loc[QualitySettings.currentLevel.ToString().ToLower()];
        else
            qualitylevel += LocManager.loc["isownqualitylevel"];
			
        GUILayout.Label(qualitylevel, UIStyles.Styles["optionsLabel"]);
        GUILayout.Space(4);

        // There is one button per Unity quality preset, from Fantastic down to Fastest. A click
        // passes that preset to Settings.SetQualityLevel with false as the second argument.
        if (Settings_Basic_BtnQuality(QualityLevel.Fantastic))
            SettingsManager.Settings.SetQualityLevel(QualityLevel.Fantastic, false);
        if (Settings_Basic_BtnQuality(QualityLevel.Beautiful))
            SettingsManager.Settings.SetQualityLevel(QualityLevel.Beautiful, false);
        if (Settings_Basic_BtnQuality(QualityLevel.Good))
            SettingsManager.Settings.SetQualityLevel(QualityLevel.Good, false);
        if (Settings_Basic_BtnQuality(QualityLevel.Simple))
            SettingsManager.Settings.SetQualityLevel(QualityLevel.Simple, false);
        if (Settings_Basic_BtnQuality(QualityLevel.Fast))
            SettingsManager.Settings.SetQualityLevel(QualityLevel.Fast, false);
        if (Settings_Basic_BtnQuality(QualityLevel.Fastest))
            SettingsManager.Settings.SetQualityLevel(QualityLevel.Fastest, false);
		
		GUILayout.EndVertical();
	}

	/// <summary>
	/// Highlights the button whose level equals QualitySettings.currentLevel and returns whether
	/// that button was clicked on this pass.
	/// </summary>
	static bool Settings_Basic_BtnQuality(QualityLevel level)
	{
		GUIStyle result = UIStyles.Styles["optionsListButton"];
        if (QualitySettings.currentLevel == level)
			result = UIStyles.Styles["optionsListSelected"];

		return GUILayout.Button(LocManager.loc[level.ToString().ToLower()], result);
	}

    static bool Settings_Basic_BtnResolution(Resolution res)
	{
		GUIStyle result = UIStyles.Styles["optionsListButton"];
		// A mode counts as current when its width and height match the screen. The refresh rate is
		// ignored for the highlight but still formatted into the button text.
		if (res.width == Screen.width && res.height == Screen.height)
			result = UIStyles.Styles["optionsListSelected"];

		return GUILayout.Button(string.Format(LocManager.loc["settingsresolution_set"], res.width, res.height, res.refreshRate), result);
	}

    /// <summary>
    /// Advanced Settings
    /// </summary>
    public static void Settings_Advanced(int WindowID)
	{
        // Unlike Settings_Basic, this screen applies the options on every event pass, not only on
        // Layout.
        Settings_UpdateOptions();
		
		GUILayout.BeginVertical();

        GUILayout.Label(LocManager.loc["menu.title.settings_advanced"]);
		GUILayout.Space(10);

		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		GUILayout.BeginVertical(Settings_Style_Box);
		
		// The view distance value is built into the localization key, so values 0 to 3 need the
		// keys viewdistance0 to viewdistance3.
		GUILayout.Label(LocManager.loc["viewdistance"] + ": " + LocManager.loc["viewdistance" + SettingsManager.Settings.viewDistance.ToString().ToLower()], UIStyles.Styles["optionsLabel"]);
		GUILayout.Space(4);
		// Each of the four buttons writes its own index, so viewDistance is always set to a value
		// from 0 to 3 here.
		if (Settings_Advanced_BtnViewDistance(0))
			SettingsManager.Settings.viewDistance = 0;
		if (Settings_Advanced_BtnViewDistance(1))
			SettingsManager.Settings.viewDistance = 1;
		if (Settings_Advanced_BtnViewDistance(2))
			SettingsManager.Settings.viewDistance = 2;
		if (Settings_Advanced_BtnViewDistance(3))
			SettingsManager.Settings.viewDistance = 3;
		
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical(Settings_Style_Box);
		// The Shadows value name, lowercased with the prefix shadows_, is the localization key for
		// both the label and the buttons.
		GUILayout.Label(LocManager.loc["shadows"] + ": " + LocManager.loc["shadows_" + SettingsManager.Settings.shadows.ToString().ToLower()], UIStyles.Styles["optionsLabel"]);
		GUILayout.Space(4);
		
		if (Settings_Advanced_BtnShadows(Shadows.None))
			SettingsManager.Settings.shadows = Shadows.None;
		if (Settings_Advanced_BtnShadows(Shadows.OnlyPlayer))
			SettingsManager.Settings.shadows = Shadows.OnlyPlayer;
		if (Settings_Advanced_BtnShadows(Shadows.PlayerAndCars))
			SettingsManager.Settings.shadows = Shadows.PlayerAndCars;
		if (Settings_Advanced_BtnShadows(Shadows.PlayerAndCarsAndPeople))
			SettingsManager.Settings.shadows = Shadows.PlayerAndCarsAndPeople;
		
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical(Settings_Style_Box);
		
		GUILayout.Space(4);
		
		// Each toggle writes its result straight back into SettingsManager.Settings on every pass.
		// Nothing here applies the change beyond storing it.
		SettingsManager.Settings.useAIPassants = GUILayout.Toggle(SettingsManager.Settings.useAIPassants, LocManager.loc["useaipassants"]);
		SettingsManager.Settings.useAIRigidbodies = GUILayout.Toggle(SettingsManager.Settings.useAIRigidbodies, LocManager.loc["useairigidbodies"]);
		SettingsManager.Settings.useLesserVehicles = GUILayout.Toggle(SettingsManager.Settings.useLesserVehicles, LocManager.loc["uselesservehicles"]);
		SettingsManager.Settings.useHighVehicleVariation = GUILayout.Toggle(SettingsManager.Settings.useHighVehicleVariation, LocManager.loc["usehighvehiclevariation"]);
		
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical(Settings_Style_Box);
		
		GUILayout.Space(4);
		
		SettingsManager.Settings.useHiResWater = GUILayout.Toggle(SettingsManager.Settings.useHiResWater, LocManager.loc["usehireswater"]);
		SettingsManager.Settings.useWaterFoam = GUILayout.Toggle(SettingsManager.Settings.useWaterFoam, LocManager.loc["usewaterfoam"]);
		SettingsManager.Settings.useWeather = GUILayout.Toggle(SettingsManager.Settings.useWeather, LocManager.loc["useweather"]);
		
		GUILayout.EndVertical();

		GUILayout.EndVertical();
		
		GUILayout.BeginVertical();
		GUILayout.BeginVertical(Settings_Style_Box);
		
		GUILayout.Space(4);

        SettingsManager.Settings.useRealismMode = GUILayout.Toggle(SettingsManager.Settings.useRealismMode, LocManager.loc["userealismmode"]);

		GUILayout.EndVertical();
		
		GUILayout.BeginVertical(Settings_Style_Box);
		
		GUILayout.Space(4);
		
		// Pixel light and the player's dynamic shadow are linked. The next Settings_UpdateOptions
		// call corrects whichever one no longer fits the other.
		SettingsManager.Settings.usePixelLight = GUILayout.Toggle(SettingsManager.Settings.usePixelLight, LocManager.loc["usepixellight"]);
		SettingsManager.Settings.useDynamicShadowForPlayer = GUILayout.Toggle(SettingsManager.Settings.useDynamicShadowForPlayer, LocManager.loc["usedynamicshadowforplayer"]);
		
		
		SettingsManager.Settings.useSoftShadows = GUILayout.Toggle(SettingsManager.Settings.useSoftShadows, LocManager.loc["usesoftshadows"]);
		SettingsManager.Settings.useShadowMaps = GUILayout.Toggle(SettingsManager.Settings.useShadowMaps, LocManager.loc["useshadowmaps"]);
		
		GUILayout.Space(8);
		
		// The label ends in "%", but the value shown is the raw slider value.
		GUILayout.Label((LocManager.loc["shadowsettings"] + ":").PadRight(16, ' ') + ((int)SettingsManager.Settings.shadowDistance).ToString() + "%", UIStyles.Styles["optionsLabel"]);
		GUILayout.Space(4);
		// The range is 10 to 100. While the quality is marked as a custom level,
		// Settings_UpdateOptions copies this value unchanged into QualitySettings.shadowDistance.
		SettingsManager.Settings.shadowDistance = GUILayout.HorizontalSlider(SettingsManager.Settings.shadowDistance, 10, 100);
		
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical(Settings_Style_Box);
		
		GUILayout.Space(4);

        SettingsManager.Settings.useFirstPersonGlas = GUILayout.Toggle(SettingsManager.Settings.useFirstPersonGlas, LocManager.loc["usefirstpersonglas"]);
		SettingsManager.Settings.useVehicleBackMirrors = GUILayout.Toggle(SettingsManager.Settings.useVehicleBackMirrors, LocManager.loc["usevehiclebackmirrors"]);
		
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical(Settings_Style_Box);
		
		GUILayout.Space(4);

        SettingsManager.Settings.useAutomaticEngineAlways = GUILayout.Toggle(SettingsManager.Settings.useAutomaticEngineAlways, LocManager.loc["useautomaticengine"]);
		SettingsManager.Settings.useAutoEngineStart = GUILayout.Toggle(SettingsManager.Settings.useAutoEngineStart, LocManager.loc["useautomaticstart"]);

		GUILayout.EndVertical();
		GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();
		
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button(LocManager.loc["menu.btn.back"]))
        {
            UIManager.PlaySoundClick();
			// Back returns to the basic screen without saving. Saving happens only through the
			// basic screen's Save button.
			MenuMain.Current = Settings_Basic;
        }		
		GUILayout.EndHorizontal();

		GUILayout.EndVertical();

        // This check comes after every control is drawn, so a change to any toggle or slider in
        // this window plays the click sound.
        if (GUI.changed)
            UIManager.PlaySoundClick();
	}

	/// <summary>
	/// Highlights the option equal to the stored viewDistance and returns whether it was clicked.
	/// </summary>
	static bool Settings_Advanced_BtnViewDistance(int opt)
	{
		GUIStyle result = UIStyles.Styles["optionsListButton"];
		if (SettingsManager.Settings.viewDistance == opt)
			result = UIStyles.Styles["optionsListSelected"];

		// The integer is appended to the key the same way as in the heading label, for example
		// "viewdistance2".
		return GUILayout.Button(LocManager.loc["viewdistance" + opt], result);
	}

	/// <summary>
	/// Highlights the stored shadow mode. The enum name is lowercased for the localization key.
	/// </summary>
	static bool Settings_Advanced_BtnShadows(Shadows opt)
	{
		GUIStyle result = UIStyles.Styles["optionsListButton"];
        if (SettingsManager.Settings.shadows == opt)
			result = UIStyles.Styles["optionsListSelected"];

        return GUILayout.Button(LocManager.loc["shadows_" + opt.ToString().ToLower()], result);
	}

    /// <summary>
    /// Apply Adjusted Settings
    /// </summary>
    static void Settings_UpdateOptions()
    {
        // The volume slider runs from 0 to 100, while AudioListener.volume uses 0 to 1. For
        // example, 80 becomes 0.8.
        AudioListener.volume = SettingsManager.Settings.volume_sound / 100f;
        // Shadow distance is pushed only for a custom quality level, so a chosen preset keeps its
        // own distance.
        if(SettingsManager.Settings.isOwnQualityLevel)
            QualitySettings.shadowDistance = SettingsManager.Settings.shadowDistance;

        // The old* fields hold the values seen on the last call, so only the setting that just
        // changed drives the other. For example, with both on, unchecking pixel light clears the
        // dynamic shadow. The second block then sees the shadow change and only records it,
        // because it forces pixel light on only when the shadow becomes true.
        if (SettingsManager.Settings.usePixelLight != oldPixelLight)
        {
            if (SettingsManager.Settings.usePixelLight == false)
                SettingsManager.Settings.useDynamicShadowForPlayer = false;
            oldPixelLight = SettingsManager.Settings.usePixelLight;
        }
        // Turning the player's dynamic shadow on forces pixel lights on. Turning it off leaves
        // pixel lights as they are.
        if (SettingsManager.Settings.useDynamicShadowForPlayer != oldDynamicShadowForPlayer)
        {
            if (SettingsManager.Settings.useDynamicShadowForPlayer == true)
                SettingsManager.Settings.usePixelLight = true;
            oldDynamicShadowForPlayer = SettingsManager.Settings.useDynamicShadowForPlayer;
        }

        // Fixed sizes are applied to the style copies again on every call, so changing the size
        // fields changes the boxes on the next pass.
        Settings_Style_BoxResolution.fixedWidth = Settings_Screen_Width;
        Settings_Style_BoxQuality.fixedHeight = Settings_Quality_Height;
        Settings_Style_BoxQuality.fixedWidth = Settings_Quality_Width;
        Settings_Style_BoxAudio.fixedHeight = Settings_Audio_Height;
        Settings_Style_BoxAudio.fixedWidth = Settings_Quality_Width;    //same width as quality settings
        Settings_Style_Box.fixedWidth = Settings_Other_Width;
	}

    /// <summary>
    /// Controls
    /// Navigation Keys
    /// </summary>
    public static void Controls_Keyboard(int windowID)
    {
        // Shows the bindings of the selected context, 17 per page, and runs the
        // click-then-press-a-key remapping flow.
        GUILayout.Label(LocManager.loc["title.controls"]);

        GUILayout.Space(16);
		
		Controls_ContextToolbar();
		GUILayout.Space(4);

		// The page count rounds up. For example, 40 controls at 17 per page give ceil(2.35) = 3
		// pages, starting at indices 0, 17 and 34.
		Controls_pageCount = Mathf.CeilToInt((float)Controls_Keys.Length / Controls_pageLength);
		Controls_pageControlOffset = Controls_pageOffset * Controls_pageLength;
		GUILayout.BeginVertical(UIStyles.Styles["Controls_Box"]);

        for (int i = 0; i < Controls_pageLength; i++)
        {
			// The last page stops early when the controls run out. For example, page three of 40
			// draws only indices 34 to 39.
			if (Controls_pageControlOffset + i >= Controls_Keys.Length)
			{
				break;
			}
			InputManagerControl control = Controls_Keys[Controls_pageControlOffset + i];
			string name = control.name;
			
			// Controls_keyCode holds the localized text of this control's current binding and is
			// reused by each branch below.
			Controls_keyCode = control.LocalisedMapping;

			if (control.precededByTitle == true)
				GUILayout.Label(LocManager.loc[name.ToString() + ".title"], UIStyles.Styles["Controls_Title"]);

			// The nested if statements without braces give three row kinds. Remappable controls
			// are read-only while a remap is pending, except for the row waiting for input.
			// Remappable controls are clickable when no remap is pending. Controls that do not
			// allow remapping are plain labels.
			if(control.allowRemapping == true)
            if (Controls_RemappingTarget != null)
            {
                if (Controls_RemappingTarget == control)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(LocManager.loc[name.ToString()], UIStyles.Styles["Controls_List"]);
                    GUILayout.Label(LocManager.loc["controls_keyassign"], UIStyles.Styles["Controls_Button"]);
                    GUILayout.Space(0);
                    GUILayout.EndHorizontal();
                    // The new key is read only on a Layout event and only when
                    // InputManager.GetActiveControl reports input. The key comes from
                    // InputManager.lastKeyDown.
                    if (Event.current.type == EventType.Layout && InputManager.GetActiveControl())
                    {
                        KeyCode keyCode = InputManager.lastKeyDown;

                        // KeysOccupied holds the key names in use per context. A free key releases
                        // the target's old name and records the new one. A key already in the set
                        // is refused and the old binding stays.
                        if (!InputManager.KeysOccupied[Controls_CurrentContext].Contains(keyCode.ToString()))
                        {
                            InputManager.KeysOccupied[Controls_CurrentContext].Remove(Controls_RemappingTarget.keyMapping);
                            Controls_RemappingTarget.keyMapping = keyCode.ToString();
                            InputManager.KeysOccupied[Controls_CurrentContext].Add(Controls_RemappingTarget.keyMapping);
                            Controls_Message = LocManager.loc["controls_changed_key"];
                            UIManager.PlaySoundMessageGood();
                        }
                        else
                        {
                            UIManager.PlaySoundMessageBad();
                            Controls_Message = LocManager.loc["controls_occupied"];
                        }

                        // The pending remap ends on both success and refusal, so trying another
                        // key needs a new click.
                        Controls_RemappingTarget = null;
                        Controls_MappingActive = false;
                    }
                }
                else
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(LocManager.loc[name.ToString()], UIStyles.Styles["Controls_List"]);
                    GUILayout.Label(Controls_keyCode, UIStyles.Styles["Controls_Button"]);
                    GUILayout.Space(0);
                    GUILayout.EndHorizontal();
                }
            }
            else
            {
				// An unbound control shows an empty-slot button that starts waiting for a key
				// directly, without going through Controls_StartMapping.
				if(!control.isMapped)
                {
                    GUILayout.BeginHorizontal();
						GUILayout.Label(LocManager.loc[name.ToString()], UIStyles.Styles["Controls_List"]);
                        if (GUILayout.Button(LocManager.loc["controls_empty"], UIStyles.Styles["Controls_Button"]))
                        {
							UIManager.PlaySoundClick();
							Controls_RemappingTarget = control;
							Controls_MappingActive = true;
							Controls_Message = LocManager.loc["controls_press_key"];
                        }
						GUILayout.Space(0);
                    GUILayout.EndHorizontal();
				}
				else if (!control.needsToBeMapped)
				{
					GUILayout.BeginHorizontal();
					GUILayout.Label(LocManager.loc[name.ToString()], UIStyles.Styles["Controls_List"]);
                        if(GUILayout.Button(Controls_keyCode, UIStyles.Styles["Controls_Button"]))
                            Controls_StartMapping(name);
                        if(GUILayout.Button("X", UIStyles.Styles["Controls_xButton"]))
                        {
							UIManager.PlaySoundClick();
							// The key is released from the control's own context, read from
							// controlContext, rather than from the toolbar's current context.
							InputManager.KeysOccupied[control.controlContext].Remove(control.keyMapping);
							control.keyMapping = "";
							Controls_Message = LocManager.loc["controls_removed"];
                        }
					GUILayout.EndHorizontal();
				}
				else
                {
                    GUILayout.BeginHorizontal();
						GUILayout.Label(LocManager.loc[name.ToString()], UIStyles.Styles["Controls_List"]);
                        if(GUILayout.Button(Controls_keyCode, UIStyles.Styles["Controls_Button"]))
                            Controls_StartMapping(name);
						
						GUILayout.Space(0);
                    GUILayout.EndHorizontal();
                }
			}
			else
			{
				GUILayout.BeginHorizontal();
				GUILayout.Label(LocManager.loc[name.ToString()], UIStyles.Styles["Controls_List"]);
				GUILayout.Space(8);
				GUILayout.Label(Controls_keyCode, UIStyles.Styles["Controls_List"]);
				GUILayout.EndHorizontal();
			}
			// followedBySeparator adds a 10-pixel gap after the row. precededByTitle, checked
			// above, adds a group heading before it.
			if (control.followedBySeparator == true)
				GUILayout.Space(10);
        }
		
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();

		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
		
		// Back and Next keep the page between 0 and Controls_pageCount - 1. With only one page, an
		// empty label holds the row's place.
		if(Controls_pageCount > 1)
		{
            if (GUILayout.Button(LocManager.loc["menu.btn.back"], UIStyles.Styles["Controls_pButton"], fixedWidth128))
            {
                UIManager.PlaySoundClick();
                if (Controls_pageOffset > 0)
                    Controls_pageOffset--;
			}
			
			GUILayout.Label(LocManager.loc["menu.controlconfigs.page"] + " " + (Controls_pageOffset + 1).ToString() + "/" + Controls_pageCount.ToString(), UIStyles.Styles["Controls_pButton"]);
			
            if (GUILayout.Button(LocManager.loc["menu.btn.next"], UIStyles.Styles["Controls_pButton"], fixedWidth128))
            {
                UIManager.PlaySoundClick();
                if (Controls_pageOffset < Controls_pageCount - 1)
                    Controls_pageOffset++;
            }
		}
		else
			GUILayout.Label("", UIStyles.Styles["Controls_pButton"]);
			
		GUILayout.Space(-1);
		GUILayout.EndHorizontal();
		
		GUILayout.Space(8);
        GUILayout.Label(Controls_Message, UIStyles.Styles["Controls_Status"]);
        GUILayout.BeginHorizontal();
        if (GUILayout.Button(LocManager.loc["menu.btn.setdefaults"]))
        {
			UIManager.PlaySoundClick();
            // InputManager.ResetControls restores the default bindings. The status line confirms
            // it, and nothing is saved until Back.
            InputManager.ResetControls();
			Controls_Message = LocManager.loc["controls_reset"];
        }
		if (GUILayout.Button(LocManager.loc["menu.btn.controlsback"]))
		{
			UIManager.PlaySoundClick();
            // Bindings are saved on the way out. From the menu state, Back returns to settings. In
            // play, it unpauses when the screen was opened through the shortcut, clearing the
            // flag, and otherwise returns to the pause menu.
            InputManager.SaveControls();
            if (StateMachine.EngineState == EngineState.Menu)
                MenuMain.Current = Settings_Basic;
            else
                if (Controls_ViaShortcut)
                {
                    Controls_ViaShortcut = false;
                    StateTransitions.SetPaused(false, true, false);
                }
                else
                {
                    MenuMain.Current = Ingame_Main;
                }
		}
        GUILayout.EndHorizontal();

		GUILayout.EndVertical();
	}

	//Gamepad axenconfig
    /// <summary>
    /// Controls
    /// Game Controller Axis
    /// </summary>
    public static void Controls_GameController(int WindowID)
    {
		GUILayout.Label(LocManager.loc["title.controls.axis"]);

        GUILayout.Space(16);

		Controls_ContextToolbar();
		GUILayout.Space(10);

		// Page values are computed as on the keyboard screen, but the loop below draws the whole
		// axis list with foreach.
		Controls_pageCount = Controls_Axis.Length / Controls_pageLength;
		Controls_pageControlOffset = Controls_pageOffset * Controls_pageLength;
		GUILayout.BeginVertical(UIStyles.Styles["Controls_Box"]);
        foreach (string current in Controls_Axis)
        {
			// The axis name is the key into the full control map of the current context.
			InputManagerControl control = InputManager.ControlsByContext[Controls_CurrentContext][current];//mapping
			Controls_keyCode = control.LocalisedMapping;
			string currentlyActiveAxis = InputManager.GetActiveAxis() ? InputManager.lastAxis : "";
			
			// While a remap is pending, only the row whose name matches Controls_RemappingAxis
			// waits for input. The other rows show their binding read-only.
			if (Controls_RemappingTarget != null)
			{
				if (Controls_RemappingAxis == current)
				{
					GUILayout.BeginHorizontal();
					GUILayout.Label(LocManager.loc[control.LocalisedName], UIStyles.Styles["Controls_List"]);
					GUILayout.Label(LocManager.loc["controls_axis_assign"], UIStyles.Styles["Controls_Button"]);
					GUILayout.Space(0);
					GUILayout.EndHorizontal();
					if (Event.current.type == EventType.Layout)
					{
						// On a Layout event, any non-empty InputManager.lastAxis becomes the new
						// binding. It is checked against KeysOccupied in the same way as keys.
						if (InputManager.lastAxis != "")
						{
							string articialKey = InputManager.lastAxis;
							
							if (!InputManager.KeysOccupied[Controls_CurrentContext].Contains(articialKey))
							{
								InputManager.KeysOccupied[Controls_CurrentContext].Remove(control.keyMapping);
								control.keyMapping = articialKey;
								InputManager.KeysOccupied[Controls_CurrentContext].Add(articialKey);
								Controls_Message = LocManager.loc["controls_changed_axis"];
                                UIManager.PlaySoundMessageGood();
							}
							else
                            {
                                UIManager.PlaySoundMessageBad();
								Controls_Message = LocManager.loc["controls_axis_occupied"];
                            }

							// Both outcomes end the pending remap by clearing the axis name and
							// the target.
							Controls_RemappingAxis = "";
							Controls_RemappingTarget = null;
						}
						else if (Input.GetKeyDown("escape"))
						{
							Controls_RemappingAxis = "";
							Controls_RemappingTarget = null;
							Controls_MappingActive = false;
							Controls_Message = "";
						}
					}
				}
				else
				{
					GUILayout.BeginHorizontal();
					GUILayout.Label(LocManager.loc[current.ToString()], UIStyles.Styles["Controls_List"]);
					GUILayout.Label(Controls_keyCode, UIStyles.Styles["Controls_Button"]);
					GUILayout.Space(0);
					GUILayout.EndHorizontal();
				}
			}
			else
			{
				GUILayout.BeginHorizontal();
					GUILayout.Label(LocManager.loc[control.LocalisedName], UIStyles.Styles["Controls_List"]);
					// Clicking the binding starts waiting for an axis. The X button frees the axis
					// name in KeysOccupied and clears the binding.
					if (GUILayout.Button(Controls_keyCode, UIStyles.Styles["Controls_Button"]))
						Controls_StartMapping_Axis(current);
                        if(GUILayout.Button("X", UIStyles.Styles["Controls_xButton"]))
                        {
							UIManager.PlaySoundClick();
							InputManager.KeysOccupied[Controls_CurrentContext].Remove(control.keyMapping);
							control.keyMapping = "";
                        }
					GUILayout.Space(0);
				GUILayout.EndHorizontal();
			}
        }
		GUILayout.EndVertical();
		GUILayout.Space(8);

        GUILayout.Label(Controls_Message, UIStyles.Styles["Controls_Status"]);
		
		GUILayout.Space(8);
		
		// A live readout shows the last moved axis and its value. The axis name, prefixed with
		// key_, is the localization key.
		if (InputManager.lastAxis != "")
		{
			GUILayout.Label(string.Format(LocManager.loc["controls_axis_info"], LocManager.loc["key_" + InputManager.lastAxis], InputManager.lastAxisValue), UIStyles.Styles["Admin_Container_Info"]);
		}
		else
		{
			GUILayout.Label(LocManager.loc["controls_axis_info.none"], UIStyles.Styles["Admin_Container_Info"]);
		}
		GUILayout.Space(8);
		
		GUILayout.FlexibleSpace();
		GUILayout.Label(LocManager.loc["controls_axis_help"], UIStyles.Styles["Admin_Container_Info"]);
		
		GUILayout.Space(8);
		
		GUILayout.BeginVertical();

		if (GUILayout.Button(LocManager.loc["menu.btn.back"]))
		{
            UIManager.PlaySoundClick();
			// Back saves the bindings and always returns to the basic settings screen.
			InputManager.SaveControls();
			MenuMain.Current = Settings_Basic;
		}

		GUILayout.EndVertical();
	}

    /// <summary>
    /// Sets the context back to Base, the paging back to zero and the remap flag to false. Nulling
    /// the caches makes Controls_Keys and Controls_Axis rebuild from InputManager on their next
    /// access.
    /// </summary>
    static void Controls_Reset()
    {
        Controls_CurrentContext = ControlContext.Base;
        _Controls_keys = null;
        _Controls_axis = null;
        Controls_pageCount = 0;
        Controls_pageOffset = 0;
        Controls_pageControlOffset = 0;
        Controls_MappingActive = false;
    }

    /// <summary>
    /// Page state: the zero-based page number and the index of that page's first control. The
    /// controls screens recompute the index on each pass.
    /// </summary>
    static int Controls_pageOffset = 0;
    static int Controls_pageControlOffset = 0;
    /// <summary>
    /// Rows per page on the keyboard screen, also used in the page-count division on the axis
    /// screen.
    /// </summary>
    static int Controls_pageLength = 17;
    static int Controls_pageCount = 1;
    /// <summary>
    /// The mapping flag is set when a remap starts and cleared when it ends or is reset. A non-null
    /// Controls_RemappingTarget is what the screens test to show a remap as pending.
    /// </summary>
    static bool Controls_MappingActive = false;
    /// <summary>
    /// Names the axis being remapped on the controller screen. An empty string means no axis remap
    /// is pending.
    /// </summary>
    static string Controls_RemappingAxis = "";
    static string Controls_keyCode;
    /// <summary>
    /// The status line text shown under the binding lists. It keeps its text until another action
    /// replaces it.
    /// </summary>
    static string Controls_Message = "";
    /// <summary>
    /// The context selected in the toolbar. It is the key into InputManager's per-context
    /// dictionaries and KeysOccupied.
    /// </summary>
    static ControlContext Controls_CurrentContext = ControlContext.Base;
    static InputManagerControl Controls_RemappingTarget = null;

    static InputManagerControl[] _Controls_keys = null;
    /// <summary>
    /// Copies the configurable controls of the current context into an array on first access. The
    /// array is reused until Controls_Reset or a toolbar click sets the cache back to null.
    /// </summary>
    static InputManagerControl[] Controls_Keys
    {
        get
        {
            if (_Controls_keys == null)
            {
                _Controls_keys = InputManager.ConfigurableControlsByContext[Controls_CurrentContext].ToArray();
            }
            return _Controls_keys;
        }
    }

    static string[] _Controls_axis = null;
    /// <summary>
    /// Collects, on first access, the names of the current context's controls that are marked
    /// isAxis, in the dictionary's enumeration order.
    /// </summary>
    static string[] Controls_Axis
    {
        get
        {
            if (_Controls_axis == null)
            {
                ArrayList axisList = new ArrayList();
                foreach (string current in InputManager.ControlsByContext[Controls_CurrentContext].Keys)
                {
                    if (!InputManager.ControlsByContext[Controls_CurrentContext][current].isAxis)
                    {
                        continue;
                    }
                    axisList.Add(current);
                }
                // ArrayList.ToArray with a type argument is needed to get a string array instead
                // of an object array.
                _Controls_axis = (string[])axisList.ToArray(typeof(string));
            }
            return _Controls_axis;
        }
    }

    /// <summary>
    /// Looks up the control by its name in the current context and marks it as the remap target.
    /// The keyboard screen then shows its row as waiting for a key.
    /// </summary>
    static void Controls_StartMapping(string key)
    {
        UIManager.PlaySoundClick();
        Controls_RemappingTarget = InputManager.ControlsByContext[Controls_CurrentContext][key];
        Controls_MappingActive = true;
        Controls_Message = LocManager.loc["controls_press_key"];
    }

    /// <summary>
    /// Stores both the axis name, which picks the waiting row, and the control, which marks a remap
    /// as pending.
    /// </summary>
    static void Controls_StartMapping_Axis(string axis)
    {
        UIManager.PlaySoundClick();
        Controls_RemappingAxis = axis;
		Controls_RemappingTarget = InputManager.ControlsByContext[Controls_CurrentContext][axis];
        Controls_MappingActive = true;
        Controls_Message = LocManager.loc["controls_press_axis"];
    }

	/// <summary>
	/// Draws one button per configurable context. A click switches the context, goes back to the
	/// first page and drops both caches, so the lists are rebuilt for the new context.
	/// </summary>
	static void Controls_ContextToolbar()
	{
		GUILayout.BeginHorizontal();
		foreach(ControlContext context in InputManager.ConfigurableControlsByContext.Keys)
		{
			// Naming each button lets FocusControl give keyboard focus to the active context's
			// button on every pass.
			GUI.SetNextControlName(context.ToString());
			if(GUILayout.Button(LocManager.loc[context.ToString().ToLower()], UIStyles.Styles["Controls_Toolbar"]))
			{
				Controls_CurrentContext = context;
				Controls_pageOffset = 0;
				_Controls_keys = null;
				_Controls_axis = null;
			}
			if(Controls_CurrentContext == context)
			{
				GUI.FocusControl(context.ToString());
			}
		}
		GUILayout.EndHorizontal();
	}
	
	/// <summary>
	/// The in-game pause menu. Controls opens the keyboard binding screen after a reset, and Back
	/// to game unpauses through StateTransitions.SetPaused.
	/// </summary>
	public static void Ingame_Main(int windowID)
	{
		GUILayout.BeginVertical();
		
        GUILayout.Label(LocManager.loc["ingame.title.gamemenu"]);
        GUILayout.Space(30);
        GUILayout.Label(LocManager.loc["ingame.txt.gamepaused"], UIStyles.Styles["Menu_Caption"]);
		GUILayout.Space(20);
		if (GUILayout.Button(LocManager.loc["title.controls"], UIStyles.Styles["Menu_Button"]))
        {
            UIManager.PlaySoundClick();
            Controls_Reset();
            MenuMain.Current = Controls_Keyboard;
		}
        GUILayout.Space(8);
        if (GUILayout.Button(LocManager.loc["ingame.btn.exitmission"], UIStyles.Styles["Menu_Button"]))
        {
            UIManager.PlaySoundClick();
            // Both exit buttons lead to confirmation screens first, whose No returns here.
            MenuMain.Current = Ingame_ExitToMenu;
        }
        GUILayout.Space(8);
        if (GUILayout.Button(LocManager.loc["ingame.btn.exitgame"], UIStyles.Styles["Menu_Button"]))
        {
            UIManager.PlaySoundClick();
            MenuMain.Current = Ingame_ExitEngine;
        }
		GUILayout.FlexibleSpace();
        if (GUILayout.Button(LocManager.loc["ingame.btn.backtogame"], UIStyles.Styles["Menu_Button"]))
        {
            UIManager.PlaySoundClick();
            StateTransitions.SetPaused(false, true, false);
        }
		
        GUILayout.EndVertical();
	}
	
    public static void Ingame_ExitToMenu(int windowID)
    {
		GUILayout.BeginVertical();
		
        GUILayout.Label(LocManager.loc["ingame.btn.exitmission"]);
        GUILayout.Space(32);
        GUILayout.Label(LocManager.loc["ingame.txt.exitmission"], UIStyles.Styles["Menu_Caption"]);
		GUILayout.FlexibleSpace();
        if (GUILayout.Button(LocManager.loc["ingame.btn.yes"], UIStyles.Styles["Menu_Button"]))
		{
            UIManager.PlaySoundClick();
            // Yes leaves the mission through StateTransitions.GameExit toward the Admin state.
            StateTransitions.GameExit(EngineState.Admin);
		}
        if (GUILayout.Button(LocManager.loc["ingame.btn.no"], UIStyles.Styles["Menu_Button"]))
		{
            UIManager.PlaySoundClick();
            MenuMain.Current = Ingame_Main;
		}

		GUILayout.Space(4);
        GUILayout.EndVertical();
    }

    public static void Ingame_ExitEngine(int windowID)
    {
		GUILayout.BeginVertical();
		
        GUILayout.Label(LocManager.loc["ingame.btn.exitgame"]);
        GUILayout.Space(32);
        GUILayout.Label(LocManager.loc["ingame.txt.exitgame"], UIStyles.Styles["Menu_Caption"]);
		GUILayout.FlexibleSpace();
        if (GUILayout.Button(LocManager.loc["ingame.btn.yes"], UIStyles.Styles["Menu_Button"]))
		{
            UIManager.PlaySoundClick();
            // Yes here shuts the whole program down through StateTransitions.EngineExit, not just
            // the mission.
            StateTransitions.EngineExit();
		}
        if (GUILayout.Button(LocManager.loc["ingame.btn.no"], UIStyles.Styles["Menu_Button"]))
		{
            UIManager.PlaySoundClick();
            MenuMain.Current = Ingame_Main;
		}

		GUILayout.Space(4);
        GUILayout.EndVertical();
    }

	

	/// <summary>
	/// When true, the controls screen's Back button clears this flag and unpauses the game directly
	/// instead of showing Ingame_Main.
	/// </summary>
	public static bool Controls_ViaShortcut = false;
	
	static GUISkin Skin;
	static bool isInitialized = false;
	

    //Controls
	public static GUILayoutOption fixedWidth128 = new GUILayoutOption(GUILayoutOption.Type.fixedWidth, 128f);
	
	
	
	
    //Profiles
	const int CONST_PROFILE_LENGTH = 24;
    /// <summary>
    /// 0 means no error, 1 a name that is too short and 2 illegal characters. The message used is
    /// Profile_Create_Errors at this value minus one.
    /// </summary>
    static int Profile_Create_Error = 0;
    /// <summary>
    /// The profile name being typed. Profile_Create prefills it, and Profile_Create_CheckInput may
    /// replace it with a filtered copy.
    /// </summary>
    static string Profile_Create_Content;
    /// <summary>
    /// Holds the two formatted error messages. It is allocated on the first visit to the create
    /// screen and reused after that.
    /// </summary>
    static string[] Profile_Create_Errors;
    /// <summary>
    /// When true, the next create pass refills the name with the default text and then clears the
    /// flag.
    /// </summary>
    static bool Profile_Create_Reset = true;




    //Settings
    static GUIStyle Settings_Style_Box;
    /// <summary>
    /// These are copies of the box style. Their fixed sizes are set in Settings_UpdateOptions from
    /// the size fields below.
    /// </summary>
    static GUIStyle Settings_Style_BoxResolution;
    static GUIStyle Settings_Style_BoxQuality;
    static GUIStyle Settings_Style_BoxAudio;
    /// <summary>
    /// Box sizes in pixels: the resolution width, the quality height and width (also used for the
    /// audio width), the width of the advanced-settings boxes, and the audio height.
    /// </summary>
    static int Settings_Screen_Width = 250;
    static int Settings_Quality_Height = 175;
    static int Settings_Quality_Width = 345;
    static int Settings_Other_Width = 300;
    const int Settings_Audio_Height = 172;
    /// <summary>
    /// The resolution list's scroll offset, kept between passes so the list does not jump back to
    /// the top.
    /// </summary>
    static Vector2 Settings_ScrollPosition;

    /// <summary>
    /// The window-mode flag as it was before this pass's toggle. Comparing against it triggers
    /// SetResolution only on an actual change.
    /// </summary>
    static bool Settings_Basic_Resolution_oldWindowMode;

    static bool oldLoading = false;
    static bool messageShown = false;

    //Advanced Settings
    static bool oldPixelLight = false;
    static bool oldDetailMapping = false;
    /// <summary>
    /// The last seen value of the player's dynamic shadow setting. Like oldPixelLight, it starts
    /// false, so a value loaded as true counts as a change on the first Settings_UpdateOptions
    /// call.
    /// </summary>
    static bool oldDynamicShadowForPlayer = false;
}
