/*
 * Draws the embedded admin navigation column. It shows the account balance, an optional drive time
 * with a rest button, and buttons that switch AdminUI.Content to a management, game or depot page.
 * Initialize must run once AdminUI.Instance exists, because it builds the button styles from that
 * skin; it also initializes the mission and vehicle windows. Each click plays a sound and assigns
 * a new delegate, which OnGUI starts drawing on its next pass.
 */
using UnityEngine;
using System;

namespace AdminWindows
{
	public static partial class BaseEmbedded
	{
		private static GUIStyle buttonSelected;
		private static GUIStyle buttonOff;

		private static Rect posTop;
		private static Rect posBottom;
		private static Rect posNavigation;

		public static bool isInitialized;



		public static void Initialize()
		{
			// A copy of the skin's button, with its on-state background and text moved into normal
			// and its hover background removed, so it always looks pressed.
			buttonSelected= new GUIStyle(AdminUI.Instance.mainSkin.GetStyle("button"));
			buttonSelected.normal.background= buttonSelected.onNormal.background;
			buttonSelected.normal.textColor= buttonSelected.onNormal.textColor;
			buttonSelected.hover.background= null;
			buttonSelected.hover.textColor= buttonSelected.onHover.textColor;

			// Not a copy: this is the skin's own style object.
			buttonOff= AdminUI.Instance.mainSkin.GetStyle("button");

			isInitialized= true;

			Missions.Initialize();
			Vehicles.Initialize();
		}



		private static void Draw_Navigation()
		{
			GUILayout.BeginArea(posNavigation, UIStyles.Styles["Admin_Window"]);

			//Account
			GUILayout.Label(LocManager.loc["admin.account"], UIStyles.Styles["Admin_Caption"]);
			GUILayout.Space(-4.0f);

			// Admin_Money is a shared style, so its background is set again on every pass; a
			// balance below zero turns it red.
			if(AdminUI.Profile.money<0) UIStyles.Styles["Admin_Money"].normal.background= (Texture2D)UIStyles.Icons["button_red"];
			else UIStyles.Styles["Admin_Money"].normal.background= (Texture2D)UIStyles.Icons["button_dark"];

			GUILayout.Label(LocManager.GetCurrency(AdminUI.Profile.money), UIStyles.Styles["Admin_Money"]);


			//Drive time
			if(Gameplay.k_UseDriveTime)
			{
				GUILayout.Space(4.0f);
				GUILayout.Label(LocManager.loc["admin.drivetime"], UIStyles.Styles["Admin_Caption"]);
				GUILayout.Space(-4.0f);

				// The same shared style turns red once more than six hours have been driven.
				if(AdminUI.Profile.drivetime.TotalHours>6) UIStyles.Styles["Admin_Money"].normal.background= (Texture2D)UIStyles.Icons["button_red"];
				else UIStyles.Styles["Admin_Money"].normal.background= (Texture2D)UIStyles.Icons["button_dark"];

				GUILayout.Label(string.Format(LocManager.loc["admin.drivetime.value"], AdminUI.Profile.drivetime.ToString().Substring(0, 5)), UIStyles.Styles["Admin_Money"]);

				if(GUILayout.Button(LocManager.loc["admin.rest"], AdminUI.Instance.mainSkin.button))
				{
					UIManager.PlaySoundClick();

					// With less than 3600 seconds of drive time, a message is shown instead of the
					// rest dialog.
					if(Profile.Current.drivetime.TotalSeconds<3600) UIMessage.Display(LocManager.loc["admin.rest.msg.nodrivetime"]);
					else UIDialog.ShowDialog(new UIManager.UIElement(Dialogs.Dialog_DrivetimeRest));
				}
			}


			//Management
			GUILayout.Space(16.0f);
			GUILayout.Label(LocManager.loc["admin.management"], UIStyles.Styles["Admin_Caption"]);

			// Each button's style comes from GetScreenStyle, given the same delegate that a click
			// would install.
			if(GUILayout.Button(LocManager.loc["admin.company"], GetScreenStyle(new AdminUI.DrawingFunction(Management.Company))))
			{
				UIManager.PlaySoundClick();
				AdminUI.Content= new AdminUI.DrawingFunction(Management.Company);
			}

			// The button is laid out only when BaseProduct is Muell, because the && stops before
			// GUILayout.Button is called.
			if(BuildManager.BaseProduct==Product.Muell && GUILayout.Button(LocManager.loc["admin.garbagerules"], GetScreenStyle(new AdminUI.DrawingFunction(GameplaySettings_Garbage.AdminWindows_GarbageConfigurator))))
			{
				UIManager.PlaySoundClick();
				AdminUI.Content= new AdminUI.DrawingFunction(GameplaySettings_Garbage.AdminWindows_GarbageConfigurator);
			}

			if(GUILayout.Button(LocManager.loc["admin.driver"], GetScreenStyle(new AdminUI.DrawingFunction(Management.PlayerCharacter))))
			{
				UIManager.PlaySoundClick();
				AdminUI.Content= new AdminUI.DrawingFunction(Management.PlayerCharacter);
			}

			if(GUILayout.Button(LocManager.loc["admin.marketplace"], GetScreenStyle(new AdminUI.DrawingFunction(Vehicles.MarketplaceList))))
			{
				UIManager.PlaySoundClick();
				AdminUI.Content= new AdminUI.DrawingFunction(Vehicles.MarketplaceList);
			}


			//Game
			GUILayout.Space(8.0f);
			GUILayout.Label(LocManager.loc["admin.game"], UIStyles.Styles["Admin_Caption"]);

			if(GUILayout.Button(LocManager.loc["admin.quickstart"], GetScreenStyle(new AdminUI.DrawingFunction(Management.Quickstart))))
			{
				UIManager.PlaySoundClick();
				AdminUI.Content= new AdminUI.DrawingFunction(Management.Quickstart);
			}

			GUILayout.Space(8.0f);

			if(GUILayout.Button(LocManager.loc["admin.vehicles"], GetScreenStyle(new AdminUI.DrawingFunction(Vehicles.CarparkList))))
			{
				UIManager.PlaySoundClick();
				// The carpark filter is applied again before the list is shown.
				Vehicles.ApplyFilter();
				AdminUI.Content= new AdminUI.DrawingFunction(Vehicles.CarparkList);
			}

			if(GUILayout.Button(LocManager.loc["admin.depots"], GetScreenStyle(new AdminUI.DrawingFunction(Depots.List))))
			{
				UIManager.PlaySoundClick();
				AdminUI.Content= new AdminUI.DrawingFunction(Depots.List);
			}

			if(GUILayout.Button(LocManager.loc["admin.missions"], GetScreenStyle(new AdminUI.DrawingFunction(Missions.List))))
			{
				UIManager.PlaySoundClick();

				// With an empty vehicle hangar, the mission filter is set to 1 before filtering.
				if(Profile.Current.vehicleHangar.Count<1) Missions.List_Options_FilterID= 1;

				Missions.ApplyFilter();
				AdminUI.Content= new AdminUI.DrawingFunction(Missions.List);
			}


			//Exit
			GUILayout.FlexibleSpace();
			GUILayout.Space(8.0f);
			GUILayout.Label(LocManager.loc["admin.exit.caption"], UIStyles.Styles["Admin_Caption"]);

			// The button is still drawn while a dialog is visible, but its click is ignored, so a
			// second exit coroutine cannot be started on top of an open dialog.
			if(GUILayout.Button(LocManager.loc["admin.exit"]) && !UIDialog.Visible)
			{
				UIManager.PlaySoundClick();
				AdminUI.Instance.StartCoroutine(AdminUI.Dialog_ExitToMenu());
			}

			if(GUILayout.Button(LocManager.loc["menu.btn.exit"]) && !UIDialog.Visible)
			{
				UIManager.PlaySoundClick();
				AdminUI.Instance.StartCoroutine(AdminUI.Dialog_ExitEngine());
			}

			GUILayout.EndArea();
		}
	}
}
