/*
 * Draws the management-mode and in-game modal dialogs with Unity's immediate-mode GUILayout:
 * buying vehicles and tows, selling, refuelling, repairing, moving a vehicle between depots,
 * changing engine, colour or ads, depot upgrades, resting, and the mission end and failure
 * screens. Each Show_ method stores its target in static fields and passes a drawing delegate to
 * UIDialog.ShowDialog. That delegate then runs on every GUI pass, reading and updating the same
 * statics until a button sets UIDialog.Result and calls UIDialog.Clear. Yes/no confirmations run
 * instead as coroutines on AdminUI.Instance; they poll UIDialog.Result each frame and apply the
 * purchase after a yes (1). In game state, repairs, modifications and rest run through coroutines
 * on StateMachine.instance that lock gameplay and fade the screen before changing the vehicle or
 * the clock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;


//Functions to show depending dialogs (Yes/No)
public static class Dialogs
{
	//Currently active vehicle (buy dialog)
	static VehicleDefinition Vehicle_Buy_Vehicle = null;
	//Currently selected depot (buy dialog for vehicles)
	static int Vehicle_Buy_DepotID = 0;
	//Currently active vehicle ID
	static string Vehicle_Buy_VehicleID = "";
	//Currently active tow (buy dialog)
	static TowDefinition Tow_Buy_Tow = null;
	//Currently active tow ID
	static string Tow_Buy_TowID = "";

	//Currently active vehicle (refuel dialog)
	static VehicleHangarEntry Vehicle_Tank_Vehicle = null;
	//Refuel target value
	static float Vehicle_Tank_TargetVolume = 0;
	//Amount of fuel refueled (per second)
	static float Vehicle_Tank_TankedVolume_New = 0;
	//Fuel price
	static float Vehicle_Tank_Price = 0;
	//Total fuel refueled
	public static float Vehicle_Tank_TankedVolume = 0;
	//Total price
	static string Vehicle_Tank_PriceTag;
	//Name of used fuel
	public static string Vehicle_Tank_FuelName;
	//Description of total amount refueled
	public static string Vehicle_Tank_Desc_Total;
	//Description of total price
	public static string Vehicle_Tank_Desc_Price;
	//Displayed error message
	static string Vehicle_Tank_Message;
	//Is the refueling active?
	static bool Vehicle_Tank_Enabled;
	//Size of refuel dialog
	static Rect Vehicle_Tank_Rect;

	//Currently active vehicle (repair dialog)
	static VehicleHangarEntry Vehicle_Repair_Vehicle = null;
	//Price to repair
	static float Vehicle_Repair_Price = 0;
	//Is the "repair" button enabled?
	static bool Vehicle_Repair_Enabled;

	//Selected Vehicle (Change depot)
	static VehicleHangarEntry Vehicle_MoveLocation_Vehicle = null;
	//Selected depot (Change depot)
	static LocationDepotInfo Vehicle_MoveLocation_Depot = null;
	//Scroll position (Change depot)
	static Vector2 Vehicle_MoveLocation_Scroll = Vector2.zero;
	//All possible, free depots (Change depot)
	static int[] Vehicle_MoveLocation_Depots;

	//Vehicle to modify (modify dialog)
	static VehicleHangarEntry Vehicle_Modify_Vehicle = null;
	//Vehicle definition (modify dialog)
	static VehicleDefinition Vehicle_Modify_VehicleDef = null;
	//Current screen (modify dialog)
	static int Vehicle_Modify_ScreenID;
	//Engine modify costs
	static float Vehicle_Modify_EngineCosts = 0;
	//Color modify costs
	static float Vehicle_Modify_ColorCosts = 0;
	//Screen button list (modify dialog)
    static GUIContent[] Vehicle_Modify_ScreenBtns;
    //Scroll position (modify dialog)
    static Vector2 Vehicle_Modify_Scroll = Vector2.zero;

	//The time the truck should be reset to on next iteration.
	static int Dialog_DrivetimeRest_TargetTime = 10*60*60;

	//Text colors (mission statistics)
	static Color DarkGray = new Color(0.25f,0.25f,0.25f);
	/// <summary>
	/// MissionEnd_Calculation draws the damages and fines rows in this colour; DarkGray is used for
	/// the money row, the overall row and every statistics row.
	/// </summary>
	static Color DarkRed = new Color(0.5f,0,0);




	/// <summary>
	/// Read again from AdminUI.Instance on each access; it only supplies the scrollbar styles for
	/// the depot list and the colour list scroll views.
	/// </summary>
	static GUISkin Skin
	{
		get { return AdminUI.Instance.mainSkin; }
	}


	//Buy dialog for vehicles
	private static void Content_Vehicle_Buy ()
	{
		//Base GUI
		GUILayout.BeginArea (UIDialog.SizeTall, "", UIStyles.Styles ["Menu_Window"]);
		// The delegate runs on every GUI event while the dialog is open, so each Begin call must
		// be matched by its End on every path, including the passes where a button was just
		// clicked.
		GUILayout.BeginVertical ();

		//Titles
		GUILayout.Label (LocManager.loc ["admin.marketplace.buy.title"]);
		GUILayout.Space (8);
		GUILayout.Space(20);

		//Big description text
		GUILayout.Label (LocManager.loc ["admin.marketplace.buy"], UIStyles.Styles ["Ingame_Dialog"]);
		GUILayout.Space (20);
		
		//Vehicle info display
		GUILayout.BeginVertical (UIStyles.Styles ["AdminUI_VehicleDetails"]);
		// Depends on Show_Vehicle_Buy having filled Vehicle_Buy_Vehicle before the delegate was
		// registered.
		GUILayout.Label (Vehicle_Buy_Vehicle.ToString (), UIStyles.Styles ["AdminUI_VehicleList_Title"]);
		
		GUILayout.Space (8);

		//Call menu to generate vehicly info.
		AdminWindows.Vehicles.MarketplaceDetails_Overall (Vehicle_Buy_Vehicle);
		
		GUILayout.EndVertical ();
		
        //Depot selection box
		GUILayout.Space(20);
		GUILayout.Label(LocManager.loc["admin.marketplace.buy.depot"],UIStyles.Styles["Admin_BoldText"]);

		// depots_open and LocationDepotInfo.Depots are indexed in step, so index i names the same
		// depot in both arrays and doubles as the depot ID passed to BuyVehicle.
		for (int i=0;i<Profile.Current.depots_open.Length;i++)
		{
			//Check if bought!
			if (!Profile.Current.depots_open[i])
			{
				continue;
			}

			// Full depots are still listed but greyed out, so they cannot be chosen; the value
			// stays in force for the marker label and the button of this row.
			GUI.enabled = LocationDepotInfo.Depots[i].hasFreeParkinglots;

			GUILayout.BeginHorizontal();
			//Insert arrow for selected depot
			if ( Vehicle_Buy_DepotID == i )
			{
				// Only the selected row gets the arrow label in front of its button.
				GUILayout.Label(">", UIStyles.Styles["AdminUI_DepotList_Marker"]);
			}
			if ( GUILayout.Button (new GUIContent (LocationDepotInfo.Depots [i].LocalisedName, UIStyles.Icons ["iconCarpark"]), UIStyles.Styles ["AdminUI_DepotList_Entry"]) )
			{
				//Apply selection
				UIManager.PlaySoundClick ();
				// Kept in a static field, so the choice survives from one GUI pass to the next
				// until the dialog closes or Show_Vehicle_Buy runs again.
				Vehicle_Buy_DepotID = i;
			}
			GUILayout.EndHorizontal();
		}

		// Reset after the loop because the last depot row may have left GUI.enabled false, which
		// would otherwise grey out the button bar below.
		GUI.enabled = true;
		
		GUILayout.Space (20);	
		
		GUILayout.FlexibleSpace ();
		
		//Dialog button bar
		GUILayout.BeginHorizontal();
			// Vehicle_Buy_DepotID stays -1 when Show_Vehicle_Buy found no opened depot with a free
			// lot, so Yes cannot be pressed in that case; a later click on a free depot enables
			// it.
			GUI.enabled = Vehicle_Buy_DepotID>-1;
			//Yes button: Apply vehicle and depot, end dialog
			if (GUILayout.Button (LocManager.loc ["admin.marketplace.buy.yes"]))
			{
				UIManager.PlaySoundClick ();
				// The vehicle is bought by its name key together with the depot index chosen
				// above.
				AdminUI.Profile.BuyVehicle (Vehicle_Buy_VehicleID, Vehicle_Buy_DepotID);
				// Result carries the chosen depot index (0 or more) so the caller can tell which
				// depot got the vehicle; No reports -1 instead.
				UIDialog.Result = Vehicle_Buy_DepotID;
				UIDialog.Clear ();
			}
			GUI.enabled = true;

			//No button: Close dialog
			if (GUILayout.Button (LocManager.loc ["admin.marketplace.buy.no"]))
			{
				UIManager.PlaySoundClick ();
				// -1 marks a cancelled purchase, distinct from any depot index.
				UIDialog.Result = -1;
				UIDialog.Clear ();
			}
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
		
		GUILayout.EndArea();
	}

    /// <summary>
    /// Opens the buy dialog for the vehicle stored under this name in
    /// VehicleDefinition.VehiclesByName.
    /// </summary>
    public static void Show_Vehicle_Buy(string vehicle)
    {
		// The price check comes before any field is written, so when CheckMoney refuses, the
		// previous dialog state is untouched and no dialog opens.
		if ( !AdminUI.Profile.CheckMoney(VehicleDefinition.VehiclesByName[vehicle].priceComplete) )
		{
			return;
		}
		
		Vehicle_Buy_Vehicle = VehicleDefinition.VehiclesByName [vehicle];
		Vehicle_Buy_VehicleID = vehicle;
		
		//Set first "free" depot as default.
		Vehicle_Buy_DepotID = -1;
		// Preselects the first opened depot that still has a free lot; for example, with
		// depots_open {false, true, true}, depot 1 full and depot 2 free, the loop skips 0 and 1
		// and picks 2. If none qualifies the ID stays -1.
		for (int i=0;i<Profile.Current.depots_open.Length;i++)
		{
			//Check if bought!
			if (!Profile.Current.depots_open[i])
			{
				continue;
			}

			if ( LocationDepotInfo.Depots[i].hasFreeParkinglots )
			{
				Vehicle_Buy_DepotID = i;
				// break keeps the lowest matching index rather than the last one.
				break;
			}
		}

        UIDialog.ShowDialog(new UIManager.UIElement(Content_Vehicle_Buy));
    }



	//Buy dialog for a tow.
	private static void Content_Tow_Buy ()
    {
		//Base GUI
        GUILayout.BeginArea(UIDialog.SizeTall, "", UIStyles.Styles["Menu_Window"]);
		GUILayout.BeginVertical ();
		
		GUILayout.Label(LocManager.loc["admin.marketplace.buy.title"]);
		GUILayout.Space(8);
		GUILayout.Space(20);

		//Big description text
		GUILayout.Label(LocManager.loc["admin.marketplace.buy"], UIStyles.Styles["Ingame_Dialog"]);
		GUILayout.Space(20);

		//Tow displayer (details)
		GUILayout.BeginVertical(UIStyles.Styles["AdminUI_VehicleDetails"]);
			// Tow_Buy_Tow is set by Show_Tow_Buy before this delegate is registered.
			GUILayout.Label(Tow_Buy_Tow.ToString(), UIStyles.Styles["AdminUI_VehicleList_Title"]);
			GUILayout.Space (8);
			// The marketplace window draws the tow's detail lines inside the framed box opened
			// above.
			AdminWindows.Vehicles.MarketplaceDetails_Overall_Tow(Tow_Buy_Tow);
		GUILayout.EndVertical();

		GUILayout.Space(20);
		GUILayout.FlexibleSpace ();

		//Button bar
		GUILayout.BeginHorizontal();
			//Yes button: Reset cars menu with new tow. End Dialog.
			if (GUILayout.Button(LocManager.loc["admin.marketplace.buy.yes"]))
			{
				UIManager.PlaySoundClick ();
				// Only the tow's name key is passed; the purchase and payment are left to BuyTow.
				AdminUI.Profile.BuyTow(Tow_Buy_TowID);
				// Replaces the admin window content with a fresh marketplace list so it is redrawn
				// after the purchase.
				AdminUI.Content = new AdminUI.DrawingFunction (AdminWindows.Vehicles.MarketplaceList);
				// Result 1 means bought, -1 (from No) means cancelled.
				UIDialog.Result = 1;
				UIDialog.Clear ();
			}
			
			//No button: Close dialog
			if (GUILayout.Button(LocManager.loc["admin.marketplace.buy.no"]))
			{
				UIManager.PlaySoundClick ();
				UIDialog.Result = -1;
				UIDialog.Clear ();
			}
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();

		GUILayout.EndArea ();
	}

    public static void Show_Tow_Buy(string tow)
    {
		// The definition is looked up before the money check, so Tow_Buy_Tow changes even when the
		// purchase is refused, while Tow_Buy_TowID keeps its old value in that case.
		Tow_Buy_Tow = TowDefinition.TowsByName [tow];

		if ( !AdminUI.Profile.CheckMoney(Tow_Buy_Tow.priceComplete) )
		{
			return;
		}

		Tow_Buy_TowID = tow;

		// Reached only when the profile can afford priceComplete.
		UIDialog.ShowDialog(new UIManager.UIElement(Content_Tow_Buy));
    }



	//Sell dialog for vehicles
	public static void Show_Vehicle_Sell (VehicleHangarEntry v)
	{
		// The confirmation needs to wait across frames for the answer, so it runs as a coroutine
		// on AdminUI.Instance and this method returns at once.
		AdminUI.Instance.StartCoroutine (Vehicle_Sell_Routine (v));
	}
	
	/// <summary>
	/// Shows a generic yes/no dialog with the vehicle's current value, waits for the answer, and on
	/// yes removes the vehicle from its depot and from the hangar and credits the value.
	/// </summary>
	static IEnumerator Vehicle_Sell_Routine(VehicleHangarEntry v)
	{
		string description;
		
		//Base information for dialog
		description = string.Format( LocManager.loc["admin.carpark.sell.dialog"], LocManager.GetCurrency(v.currentValue) );
		
		//Display dialog ...
		UIDialog.ShowDialog( LocManager.loc["admin.carpark.sell"], description, new string[2] {LocManager.loc["menu.btn.yes"],LocManager.loc["menu.btn.no"]}); //yes no
		// Polls once per frame while Result is negative; any non-negative value ends the wait, but
		// only 1 is acted on, so No or any other answer leaves the vehicle untouched.
		while ( 
		       UIDialog.Result<0 
		       )
		{
			yield return null;
		}
		
		//Depending on user input ...
		if ( UIDialog.Result == 1 ) //YES
		{
			// Switches the admin window back to the car park list before the vehicle is removed.
			AdminUI.Content = new AdminUI.DrawingFunction (AdminWindows.Vehicles.CarparkList);
			
			//Remove vehicle from carpark, and hangar
			if ( v.depotID != "" )
			{
				// Skipped when depotID is empty, in which case the vehicle is not registered with
				// any depot.
				LocationDepotInfo.DepotsByName[v.depotID].RemoveVehicle(v);
			}
			
			//Add value to bank
			Profile.Current.money += v.currentValue;
			// The sale is counted both in the balance and in moneyMade, each by the full
			// currentValue.
			Profile.Current.moneyMade += v.currentValue;
			
			//Remove from hangar
			Profile.Current.vehicleHangar.Remove(v);
			
			// Re-filters the vehicle list so the sold vehicle no longer appears.
			AdminWindows.Vehicles.ApplyFilter();
			
			// Raised after the hangar has been changed, so listeners see the list without the sold
			// vehicle.
			Profile.Current.Event_ChangeCarpark();
			UIMessage.Display(string.Format(LocManager.loc["admin.carpark.sell.msg"],v.name));
		}
	}





	//Refuel dialog for vehicles
	public static void Show_Vehicle_Tank(VehicleHangarEntry v) {
		// Starts a fresh refuel session: the tanked amount, the step value, the enabled flag and
		// the message are all cleared before the dialog opens.
		Vehicle_Tank_Vehicle = v;
		Vehicle_Tank_TankedVolume = 0;
		Vehicle_Tank_TankedVolume_New = 0;
		Vehicle_Tank_Enabled = true;
		Vehicle_Tank_Message = "";

		//Read vehicle motor to detect details
		Vehicle_Tank_TargetVolume = v.engine.fuelMax - v.fuel;
		// Unit price for the vehicle's motor type; with the free tank space computed above (for
		// example fuelMax 400 and fuel 150 leave 250 to fill) it bounds the most this session can
		// charge.
		Vehicle_Tank_Price = GameplayLibrary.GetFuelPriceForMotor(v.engine.motorType);
		// Formatted once here and reused on every GUI pass of the dialog.
		Vehicle_Tank_PriceTag = LocManager.GetCurrencyDetail (Vehicle_Tank_Price);
		Vehicle_Tank_FuelName = GameplayLibrary.GetFuelForMotor(v.engine.motorType);

		//Suppress bg in game
		UIDialog.SuppressBG = true;

		//Show dialog!
		UIDialog.ShowDialog(new UIManager.UIElement(Content_Vehicle_Tank));
	}



	/// <summary>
	/// Clears the refuel session after the close button; the public description fields are rebuilt
	/// from the zeroed values so anything reading them afterwards sees a zero price and total.
	/// </summary>
	public static void Hide_Vehicle_Tank ()
	{
		//Reset current refill status
		Vehicle_Tank_TankedVolume = 0;
		Vehicle_Tank_TankedVolume_New = 0;
		Vehicle_Tank_Price = 0;
		// Price is already 0 here, so the tag and the price description are built from zero.
		Vehicle_Tank_PriceTag = LocManager.GetCurrencyDetail (0);
		Vehicle_Tank_FuelName = "0";
		Vehicle_Tank_Desc_Price = string.Format( LocManager.loc["admin.tank.price"], Vehicle_Tank_PriceTag );
		// Always a zero amount, since the volume was reset above.
		Vehicle_Tank_Desc_Total = LocManager.GetCurrency (Vehicle_Tank_TankedVolume * Vehicle_Tank_Price);
	}




	//Content for refuel dialog
	private static void Content_Vehicle_Tank ()
	{
		//Base area
		Rect rect_window;
		// In game state the dialog uses the left-hand tall rectangle, elsewhere the standard tall
		// one; the assignment after the branch stores whichever was picked.
		if ( StateMachine.EngineState == EngineState.Game ) {	
			rect_window = UIDialog.SizeTall_left;
		} else {
			rect_window = UIDialog.SizeTall;
			Vehicle_Tank_Rect = rect_window;
		}
		Vehicle_Tank_Rect = rect_window;

		GUILayout.BeginArea (Vehicle_Tank_Rect, "", UIStyles.Styles ["Menu_Window"]);
		GUILayout.BeginVertical ();

		GUILayout.Label(LocManager.loc["admin.tank.title"]);
		GUILayout.Space(8);
		// A second, styled title with the tank icon sits under the plain window title.
		GUILayout.Label(new GUIContent(LocManager.loc["admin.tank.title"], UIStyles.Icons["iconTank"]), UIStyles.Styles["AdminUI_DialogTitle"]);

		//Phase box
		GUILayout.BeginVertical(UIStyles.Styles["AdminUI_DialogBG"]);
			
		//Details about refuelling ...
		GUILayout.BeginHorizontal ();
			//Fuel name
			GUILayout.BeginVertical ();
			GUILayout.Label (LocManager.loc ["admin.tank.box1"], UIStyles.Styles ["AdminUI_DialogItem"]);
			GUILayout.Label (Vehicle_Tank_FuelName, UIStyles.Styles ["AdminUI_DialogBox"]);
			GUILayout.EndVertical ();
			//Price
			GUILayout.BeginVertical ();
			// Rebuilt on each pass and stored in a public field, so the price text stays readable
			// from outside the dialog.
			Vehicle_Tank_Desc_Price = string.Format( LocManager.loc["admin.tank.price"], Vehicle_Tank_PriceTag );
			GUILayout.Label (LocManager.loc ["admin.tank.box2"], UIStyles.Styles ["AdminUI_DialogItem"]);
			GUILayout.Label (Vehicle_Tank_Desc_Price, UIStyles.Styles ["AdminUI_DialogBox"]);
			GUILayout.EndVertical ();
			//Volume
			GUILayout.BeginVertical ();
			GUILayout.Label (LocManager.loc ["admin.tank.box3"], UIStyles.Styles ["AdminUI_DialogItem"]);
			// Shows the running total filled in this session, not the vehicle's tank level.
			GUILayout.Label (string.Format(LocManager.loc["admin.tank.volume"],Vehicle_Tank_TankedVolume), UIStyles.Styles ["AdminUI_DialogBox"]);
			GUILayout.EndVertical ();
			//Total price
			GUILayout.BeginVertical ();
			GUILayout.Label (LocManager.loc ["admin.tank.box4"], UIStyles.Styles ["AdminUI_DialogItem"]);
			// Total cost is volume times unit price; for example 12.5 units at 1.4 give 17.5,
			// formatted as currency.
			Vehicle_Tank_Desc_Total = LocManager.GetCurrency (Vehicle_Tank_TankedVolume * Vehicle_Tank_Price);
			GUILayout.Label (Vehicle_Tank_Desc_Total, UIStyles.Styles ["AdminUI_DialogBox"]);
			GUILayout.EndVertical ();
		GUILayout.EndHorizontal();
		
		//Error message box
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(Vehicle_Tank_Message, UIStyles.Styles["AdminUI_DialogMessage"]);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		//Dialog button bar
		GUI.enabled = Vehicle_Tank_Enabled;

		//Refill over time button
		if (GUILayout.RepeatButton(LocManager.loc["admin.tank.btn"], UIStyles.Styles["AdminUI_DialogButton"]) || Input.GetKey("space"))
		{
			// Checked again because holding the space key reaches this block even when the button
			// itself is disabled.
			if ( Vehicle_Tank_Enabled )
			{
				// The amount grows by Time.deltaTime for each GUI pass in which the button or
				// space key is held.
				Vehicle_Tank_TankedVolume_New = Vehicle_Tank_TankedVolume + Time.deltaTime * 1.0f;
				
				// The whole amount so far is checked against the balance, not just this step, so
				// filling stops at the first step the profile cannot pay for.
				if ( Profile.Current.CheckMoneySilent(Vehicle_Tank_TankedVolume_New*Vehicle_Tank_Price, true) )
				{
					// Compares the amount before this step, so the step that first reaches the
					// target is still applied unclamped; with target 250 and 249.99 filled, the
					// amount becomes about 250.01, and the next pass clamps it to 250, disables
					// filling and shows the full message.
					if ( Vehicle_Tank_TankedVolume < Vehicle_Tank_TargetVolume )
					{
						UIManager.PlaySoundClick();
						Vehicle_Tank_TankedVolume = Vehicle_Tank_TankedVolume_New;
					} else {
						UIManager.PlaySoundInput();
						Vehicle_Tank_TankedVolume = Mathf.Min(Vehicle_Tank_TankedVolume_New, Vehicle_Tank_TargetVolume);
						Vehicle_Tank_Enabled = false;
						
						Vehicle_Tank_Message = LocManager.loc["admin.tank.full"];
					}
				} else {
					// Filling stops at the last affordable amount, which is kept and will be
					// charged on close.
					Vehicle_Tank_Enabled = false;
					UIManager.PlaySoundError();
					
					Vehicle_Tank_Message = LocManager.loc["admin.tank.nomoney"];
				}
			}
		}

		//Instant refill button
		if (GUILayout.Button(LocManager.loc["admin.tank.full.btn"], UIStyles.Styles["AdminUI_DialogButton"]))
		{
			//Check for money -> 2 stage.
			Vehicle_Tank_TankedVolume_New = Vehicle_Tank_TargetVolume;
			
			// Checks the cost of the whole free space, and on success replaces the running amount
			// with it rather than adding to it.
			if ( Profile.Current.CheckMoney(Vehicle_Tank_TankedVolume_New*Vehicle_Tank_Price, true) )
			{
				UIManager.PlaySoundInput();
				
				//Full
				Vehicle_Tank_TankedVolume = Vehicle_Tank_TankedVolume_New;
				// Both outcomes disable the fill controls for the rest of this session.
				Vehicle_Tank_Enabled = false;
				
				//Message
				Vehicle_Tank_Message = LocManager.loc["admin.tank.full"];
			} else {						
				//No money ...
				Vehicle_Tank_Enabled = false;
				UIManager.PlaySoundError();
				//Message
				Vehicle_Tank_Message = LocManager.loc["admin.tank.nomoney"];
			}
		}

		// Re-enables the GUI so the close button stays usable after filling stopped.
		GUI.enabled = true;
		
		GUILayout.EndVertical();

		GUILayout.FlexibleSpace();
		
		if (GUILayout.Button(LocManager.loc["admin.dialog.close"], UIStyles.Styles["Dialog_ButtonSmall"]))
		{
			//Fill up tank by amount refilled ...
			if ( Profile.Current.BuySomething( Vehicle_Tank_TankedVolume*Vehicle_Tank_Price, true ) )
			{
				// Payment happens only here; the fill buttons merely check the balance. Fuel is
				// added only when BuySomething succeeds, and a session with nothing filled charges
				// zero.
				Vehicle_Tank_Vehicle.fuel += Vehicle_Tank_TankedVolume;
			}

			UIManager.PlaySoundClick ();
			// The dialog closes whether or not the payment went through.
			UIDialog.Result = 0;
			UIDialog.Clear();

			//Kill values
			Hide_Vehicle_Tank();
		}
		
		// Closes the outer vertical group opened at the top of the window.
		GUILayout.EndVertical();

		GUILayout.EndArea();
	}





	//Repair dialog for vehicles
	public static void Show_Vehicle_Repair (VehicleHangarEntry v)
	{
		// The hangar entry is held by reference and its damage is written directly once a repair
		// is paid.
		Vehicle_Repair_Vehicle = v;
		UIDialog.ShowDialog( new UIManager.UIElement(Content_Vehicle_Repair) );
	}
	
	/// <summary>
	/// Draws the repair dialog; price, damage list and button state are derived from the vehicle's
	/// current damage on every pass.
	/// </summary>
	private static void Content_Vehicle_Repair ()
	{
		GUILayout.BeginArea (UIDialog.SizeTall, "", UIStyles.Styles ["Menu_Window"]);
		GUILayout.BeginVertical ();
		
		//Titles
		GUILayout.Label (LocManager.loc ["admin.repair"]);
		GUILayout.Space (8);
		GUILayout.Label (new GUIContent (LocManager.loc ["admin.repair"], UIStyles.Icons ["iconRepair"]), UIStyles.Styles ["AdminUI_DialogTitle"]);
		GUILayout.BeginVertical (UIStyles.Styles ["AdminUI_DialogBG"]);
		
		// Repair price is currentValue times damage divided by 400; for example a vehicle worth
		// 20000 with damage 30 costs 1500. It is recomputed each pass, so it drops to zero once
		// damage is cleared.
		Vehicle_Repair_Price = Vehicle_Repair_Vehicle.currentValue * Vehicle_Repair_Vehicle.damage / 400;
		
		//Repair items
		GUILayout.BeginHorizontal ();
		GUILayout.Label (LocManager.loc ["admin.repair.list"], UIStyles.Styles ["AdminUI_DialogMessage"]);
		GUILayout.FlexibleSpace ();

		//List misc. damages, if any
		GUILayout.BeginVertical ();
		if (Vehicle_Repair_Vehicle.damage > 0) {
			//List up to 10 problems available
			for (int i=0; i<(int)(Vehicle_Repair_Vehicle.damage /10) + 1; i++) {
				// One entry per started ten points of damage: damage 30 gives (int)(30/10)+1 = 4
				// entries, keys damage0 to damage3, and damage 5 gives one entry.
				GUILayout.Label (LocManager.loc ["admin.repair.damage" + i.ToString ()], UIStyles.Styles ["AdminUI_DialogItem"]);
			}
		} else {
			GUILayout.Label (LocManager.loc ["admin.repair.damage.none"], UIStyles.Styles ["AdminUI_DialogItem"]);
		}
		GUILayout.EndVertical ();
		GUILayout.EndHorizontal ();
		
		GUILayout.Space (10);
		
		//Costs
		GUILayout.BeginHorizontal ();
		GUILayout.Label (LocManager.loc ["admin.repair.costs"], UIStyles.Styles ["AdminUI_DialogMessage"]);
		GUILayout.FlexibleSpace ();
		// Shows the price computed at the top of this pass.
		GUILayout.Label (LocManager.GetCurrency (Vehicle_Repair_Price), UIStyles.Styles ["AdminUI_DialogBox"]);
		GUILayout.EndHorizontal ();
		
		GUILayout.Space (20);
		
		//Repair button
		Vehicle_Repair_Enabled = Vehicle_Repair_Vehicle.damage > 0;

		//Set button state
		GUI.enabled = Vehicle_Repair_Enabled;
		
		// The button is greyed out while damage is zero.
		if ( GUILayout.Button (LocManager.loc ["admin.repair.btn"], UIStyles.Styles ["AdminUI_DialogButton"]) )
		{
			// Checked again so a click is ignored if the vehicle has no damage.
			if ( Vehicle_Repair_Enabled )
			{
				// Charges the full price up front; the damage is cleared only after a successful
				// charge.
				if ( Profile.Current.BuySomething (Vehicle_Repair_Price, true) )
				{
					UIManager.PlaySoundInput ();
					
					// In game state the repair is applied after a fade cutscene that also closes
					// this dialog; elsewhere damage is cleared at once and the dialog stays open,
					// showing zero cost.
					if (StateMachine.EngineState == EngineState.Game) {
						StateMachine.instance.StartCoroutine (Dialog_Modify_Apply_Repair ());
					} else {
						Vehicle_Repair_Vehicle.damage = 0;
						UIMessage.Display (LocManager.loc ["admin.repair.msg"]);
					}
				} else {
					UIManager.PlaySoundError ();
				}
			}
		}
		GUI.enabled = true;
		GUILayout.EndVertical ();
		
		GUILayout.FlexibleSpace ();
		
		//Button bar
		if (GUILayout.Button(LocManager.loc["admin.dialog.close"], UIStyles.Styles["Dialog_ButtonSmall"]))
		{
			UIManager.PlaySoundClick();
			
			// Result 0 marks a plain close.
			UIDialog.Result = 0;
			UIDialog.Clear();
		}
		
		GUILayout.EndVertical ();
		GUILayout.EndArea ();
	}




	//Select change depot for vehicles
	public static void Show_Vehicle_MoveLocation (VehicleHangarEntry v) 
	{
		// The list of depot indices with a free lot is computed once when the dialog opens and is
		// not refreshed while it stays open.
		Vehicle_MoveLocation_Vehicle = v;
		Vehicle_MoveLocation_Depots = Profile.Current.FindFreeParkinglotInDepots();

		UIDialog.ShowDialog( new UIManager.UIElement(Content_Vehicle_MoveLocation) );
	}


	private static void Content_Vehicle_MoveLocation () 
	{
		
		GUILayout.BeginArea (UIDialog.SizeTall, "", UIStyles.Styles ["Menu_Window"]);
		GUILayout.BeginVertical ();
		
		//Titles
		GUILayout.Label (LocManager.loc ["admin.movelocation"]);
		GUILayout.Space (8);
		GUILayout.Label(new GUIContent(LocManager.loc["admin.movelocation"], UIStyles.Icons["iconMove"]), UIStyles.Styles["AdminUI_DialogTitle"]);

		//Selection list
		GUILayout.Label (LocManager.loc ["admin.movelocation.text"], UIStyles.Styles["AdminUI_DialogItem"]);
		GUILayout.Space (5);
		// The scroll position is kept in a static field so it survives between GUI passes.
		Vehicle_MoveLocation_Scroll = GUILayout.BeginScrollView (Vehicle_MoveLocation_Scroll, false, true, Skin.horizontalScrollbar, Skin.verticalScrollbar, UIStyles.Styles ["AdminUI_VehicleList"]);

		// Each entry is an index into LocationDepotInfo.Depots; the static
		// Vehicle_MoveLocation_Depot is reassigned per row, so after the loop it holds the last
		// row's depot.
		for (int i=0; i<Vehicle_MoveLocation_Depots.Length; i++) {
			//Extract depot
			Vehicle_MoveLocation_Depot = LocationDepotInfo.Depots [Vehicle_MoveLocation_Depots [i]];

			//Check if the depot is the current depot ...
			if (Vehicle_MoveLocation_Depot.locationID == Vehicle_MoveLocation_Vehicle.depotID) {
				// The vehicle's current depot is listed but greyed out, so it cannot be picked as
				// a destination.
				GUI.enabled = false;
			}

			GUILayout.BeginHorizontal (UIStyles.Styles["AdminUI_VehicleList_Entry"]);
			GUILayout.Label (UIStyles.Icons["iconCarpark"], UIStyles.Styles["AdminUI_VehicleList_Image"]);
			GUILayout.Space (10);
			GUILayout.BeginVertical ();
			GUILayout.Space (-3);
			GUILayout.Label (Vehicle_MoveLocation_Depot.LocalisedName, UIStyles.Styles["AdminUI_VehicleList_Title"]);
			GUILayout.Label(Vehicle_MoveLocation_Depot.AreaName, UIStyles.Styles["AdminUI_VehicleList_Text"]);
			// Shows how many vehicles the depot holds against its number of parking lots.
			GUILayout.Label (string.Format (LocManager.loc ["admin.depots.vehicles2"], Vehicle_MoveLocation_Depot.vehicles.Count, Vehicle_MoveLocation_Depot.currentParkinglots), UIStyles.Styles["AdminUI_VehicleList_Text"]);
			GUILayout.EndVertical ();
			GUILayout.FlexibleSpace ();
			GUILayout.Space (10);
			// Runs inside the row, so Vehicle_MoveLocation_Depot is the depot of the row whose
			// button was clicked.
			if (GUILayout.Button (">", UIStyles.Styles ["AdminUI_VehicleList_GotoButton"])) {
				UIManager.PlaySoundClick ();
				
				//Apply settings changes ...
				Profile.Current.MoveVehicleToParkinglot (ref Vehicle_MoveLocation_Vehicle, Vehicle_MoveLocation_Depot.locationID);
				
				// The move takes the vehicle field by ref, so this message and the jump below use
				// whatever the field holds after the call.
				UIMessage.Display (string.Format (LocManager.loc ["admin.movelocation.msg"], Vehicle_MoveLocation_Vehicle.name, Vehicle_MoveLocation_Depot.LocalisedName));
				
				//Jump to depot ...
				AdminWindows.Vehicles.CarparkDetails_Show (Vehicle_MoveLocation_Depot.vehicles, Vehicle_MoveLocation_Vehicle);
			}
			// Each row opens and closes its own horizontal group.
			GUILayout.EndHorizontal ();
			// Re-enabled per row so a disabled current-depot row does not grey out the rows after
			// it.
			GUI.enabled = true;
		}
		
		GUILayout.EndScrollView ();
		GUILayout.Space (5);

		//Footer: Close
		if (GUILayout.Button(LocManager.loc["admin.dialog.close"]))
		{
			UIManager.PlaySoundClick();
			UIDialog.Result = 0;
			// Only the close button ends this dialog; choosing a depot leaves it open.
			UIDialog.Clear();
		}
		
		GUILayout.EndVertical ();
		GUILayout.EndArea ();
	}




	//Modify dialog for vehicles
	public static void Show_Vehicle_Modify(VehicleHangarEntry v)
	{
		// Both the hangar entry and its definition are kept, since choices are staged on the
		// definition's active fields and applied to the entry only after payment.
		Vehicle_Modify_Vehicle = v;
		Vehicle_Modify_VehicleDef = v.definition;
		// Writes the entry's current engine and colour into the definition's active fields, so the
		// dialog starts with the present setup selected.
		Vehicle_Modify_VehicleDef.activeVariation = v.engineID;
		Vehicle_Modify_VehicleDef.activeColor = v.colorID;
		Vehicle_Modify_ScreenID = 0;

		//Get prices for stuffs
		Vehicle_Modify_EngineCosts = Vehicle_Modify_VehicleDef.priceBase / 10f;
		// Base fees are a tenth of priceBase for an engine change and a thirtieth for a repaint;
		// for example priceBase 30000 gives 3000 and 1000.
		Vehicle_Modify_ColorCosts = Vehicle_Modify_VehicleDef.priceBase / 30f;

		//Instanciate buttons list
		Vehicle_Modify_ScreenBtns = new GUIContent[3];
		// Button order matches the screen IDs used below: 0 engine, 1 colour, 2 ads.
		Vehicle_Modify_ScreenBtns [0] = new GUIContent (LocManager.loc ["admin.modify.engine"], UIStyles.Icons ["iconEngine"]);
		Vehicle_Modify_ScreenBtns [1] = new GUIContent (LocManager.loc ["admin.modify.color"], UIStyles.Icons ["iconColor"]);
		Vehicle_Modify_ScreenBtns [2] = new GUIContent (LocManager.loc ["admin.modify.ads"], UIStyles.Icons ["iconAds"]);

		UIDialog.ShowDialog(new UIManager.UIElement(Content_Vehicle_Modify));
	}
	
	private static void Content_Vehicle_Modify()
	{	
		// The modify dialog uses the large rectangle to fit the tab column beside the body.
		GUILayout.BeginArea(UIDialog.SizeLarge, "", UIStyles.Styles["Menu_Window"]);
		GUILayout.BeginVertical();
		
		//Titles
		GUILayout.Label(LocManager.loc["admin.modify"]);
		GUILayout.Space(8);
		
		GUILayout.BeginHorizontal();

		//Buttons
		Vehicle_Modify_ScreenID = GUILayout.SelectionGrid(Vehicle_Modify_ScreenID,Vehicle_Modify_ScreenBtns,1,UIStyles.Styles["AdminUI_DialogTitleButton"],GUILayout.Width(136));
		// Read right after the grid, and only labels are drawn before it, so a click on another
		// tab plays the click sound.
		if ( GUI.changed )
		{
			UIManager.PlaySoundClick();
		}

		//Body space
		GUILayout.BeginVertical();

		GUILayout.Space(8);

		//Screens!
		if ( Vehicle_Modify_ScreenID < 1 ) //ENGINE
		{
			// Screen ID 0 (anything below 1) shows the engine screen.
			GUILayout.Label(LocManager.loc["admin.modify"] + ": " + LocManager.loc["admin.modify.engine"],UIStyles.Styles["AdminUI_DialogItem"]);
			GUILayout.Space(-5);

			GUILayout.BeginVertical(UIStyles.Styles["AdminUI_DialogBG"]);
			
				GUILayout.Space(-2);
				GUILayout.Label(string.Format (LocManager.loc ["admin.modify.costs"], LocManager.GetCurrency (Vehicle_Modify_EngineCosts)), UIStyles.Styles ["Admin_BoldText"]);

				GUILayout.Space(8);
				GUILayout.Label(LocManager.loc["admin.modify.engine.new"],UIStyles.Styles ["Admin_BoldText"]);
				GUILayout.Space(4);
				//Offer all tank sizes ... start with smallest, not current
				int anEngine;
				// Offers every variation from index 0; the button of the engine already fitted is
				// greyed out.
				for (anEngine=0;anEngine<Vehicle_Modify_VehicleDef.variations.Length;anEngine++)
				{
					//Disable if selected
					if ( anEngine == Vehicle_Modify_Vehicle.engineID )
					{
						GUI.enabled = false;
					}
					
					// Named so the focus call below can mark the staged variation as the selected
					// button.
					GUI.SetNextControlName("engine" + anEngine.ToString());

					//Apply variant to vehicle colors
					if ( GUILayout.Button(Vehicle_Modify_VehicleDef.variations[anEngine].displayNameAndCosts,UIStyles.Styles["AdminUI_Variation_Button"]) )
					{
						UIManager.PlaySoundClick();
						// Only stages the choice on the definition; nothing is charged or applied
						// until the submit button.
						Vehicle_Modify_VehicleDef.activeVariation = anEngine;
					}

					//Activate?
					GUI.enabled = true;

					//Apply focus fix for selection grid
					if ( !Cheats.Visible && Vehicle_Modify_VehicleDef.activeVariation == anEngine )
					{
						// Focus follows the staged variation on each pass, but is left alone while
						// the cheats view is visible.
						GUI.FocusControl("engine" + anEngine.ToString());
					}

					GUILayout.Space(-1);
				}
				
			GUILayout.Space(8);

			//Calculate new sum - basic is base given cost!
			float SumEngine = Vehicle_Modify_EngineCosts;
			// The extra cost is added only when a different variation is staged; for example a
			// 3000 base fee plus extraCosts of 1200 shows 4200. Staying on the current engine
			// disables the submit button instead.
			if ( Vehicle_Modify_VehicleDef.activeVariation != Vehicle_Modify_Vehicle.engineID )
			{
				SumEngine += Vehicle_Modify_VehicleDef.variations[Vehicle_Modify_VehicleDef.activeVariation].extraCosts;
			} else {
				GUI.enabled = false;
			}
			GUILayout.Label(string.Format( LocManager.loc["admin.modify.overall"], LocManager.GetCurrency(SumEngine) ),UIStyles.Styles["Admin_BoldText"]);
			
			GUILayout.Space(8);

			//Submit button
			if (GUILayout.Button(LocManager.loc["admin.modify.engine.btn"], UIStyles.Styles["AdminUI_DialogButton"]))
			{
				// Charges the shown sum; in game state the change is applied after the fade
				// cutscene, elsewhere immediately with the dialog left open.
				if ( Profile.Current.BuySomething(SumEngine) )
				{
					UIManager.PlaySoundInput();
					
					if (StateMachine.EngineState == EngineState.Game) {
						StateMachine.instance.StartCoroutine (Dialog_Modify_Apply_Engine ());
					} else {
						UIMessage.Display( string.Format (LocManager.loc["admin.modify.engine.msg"], Vehicle_Modify_Vehicle.name) );
						Vehicle_Modify_Vehicle.ChangeEngine (Vehicle_Modify_VehicleDef.activeVariation);
					}
				} else {
					UIManager.PlaySoundError();
				}
			}

			// Undoes the disable from the unchanged-engine case so the close button stays usable.
			GUI.enabled = true;

			GUILayout.EndVertical();
			
		} else if ( Vehicle_Modify_ScreenID == 1 ) { //COLORS			
			GUILayout.Label(LocManager.loc["admin.modify"] + ": " + LocManager.loc["admin.modify.color"],UIStyles.Styles["AdminUI_DialogItem"]);
			GUILayout.Space(-5);
			
			GUILayout.BeginVertical(UIStyles.Styles["AdminUI_DialogBG"]);
				// Scroll position for the colour list is kept between passes in its own static
				// field.
				Vehicle_Modify_Scroll = GUILayout.BeginScrollView(Vehicle_Modify_Scroll, false, true, Skin.horizontalScrollbar, Skin.verticalScrollbar, UIStyles.Styles["AdminUI_VehicleColor_List"]);
					GUILayout.Space(-5);
					//Offer all colors
					Vehicle_Modify_VehicleDef.activeColor = GUILayout.SelectionGrid(Vehicle_Modify_VehicleDef.activeColor, VehicleColor.DisplayColors, 1, UIStyles.Styles["AdminUI_VehicleColor_BtnSml"]);
				GUILayout.EndScrollView();
				GUILayout.Space(8);

				//Calculate new sum - basic is base given cost!
				float SumColor = Vehicle_Modify_ColorCosts;
				if ( Vehicle_Modify_VehicleDef.activeColor != Vehicle_Modify_Vehicle.colorID )
				{
					// ChassisColors is indexed with the same value as the DisplayColors grid, so
					// the grid position picks the surcharge; for example a 1000 base fee plus 500
					// extra shows 1500.
					SumColor += GameplayLibrary.ChassisColors[Vehicle_Modify_VehicleDef.activeColor].extraCosts;
				} else {
					GUI.enabled = false;
				}
				GUILayout.Label( string.Format( LocManager.loc["admin.modify.overall"], LocManager.GetCurrency(SumColor) ),UIStyles.Styles["Admin_BoldText"]);
				
				GUILayout.Space(8);

				//Submit button
				if ( GUILayout.Button(LocManager.loc["admin.modify.color.btn"],UIStyles.Styles["AdminUI_DialogButton"]) )
				{
					// The repaint is charged before it is applied, and the colour comes from the
					// staged activeColor on the definition.
					if ( Profile.Current.BuySomething(SumColor) )
					{
						UIManager.PlaySoundInput();

						if (StateMachine.EngineState == EngineState.Game) {
							// The cutscene coroutine closes this dialog before applying the
							// colour.
							StateMachine.instance.StartCoroutine (Dialog_Modify_Apply_Colors ());
						} else {
							UIMessage.Display( string.Format (LocManager.loc["admin.modify.color.msg"], Vehicle_Modify_Vehicle.name) );
							Vehicle_Modify_Vehicle.ChangeColor(Vehicle_Modify_VehicleDef.activeColor);
						}
					} else {
						UIManager.PlaySoundError();
					}
				}
				
				// Re-enabled after the case where the staged colour equals the current one.
				GUI.enabled = true;
			GUILayout.EndVertical();
		} else { //ADS
			GUILayout.Label(LocManager.loc["admin.modify"] + ": " + LocManager.loc["admin.modify.ads"],UIStyles.Styles["AdminUI_DialogItem"]);
			GUILayout.Space(-5);
			
			GUILayout.BeginVertical(UIStyles.Styles["AdminUI_DialogBG"]);
				// Vehicles without ad surfaces get only a notice and no buttons.
				if ( !Vehicle_Modify_VehicleDef.hasAdSurfces )
				{
					GUILayout.Label(LocManager.loc["admin.modify.ads.none"],UIStyles.Styles["Admin_BoldText"]);
				} else {
					// Ads cost a flat 150, shown here and charged by both the enable and the
					// disable button.
					GUILayout.Label(string.Format(LocManager.loc["admin.modify.overall"], LocManager.GetCurrency(150)),UIStyles.Styles["Admin_BoldText"]);
					GUILayout.Space(8);

					if ( Vehicle_Modify_Vehicle.adsActive )
					{
						GUILayout.Label(LocManager.loc["admin.modify.ads.enabled"],UIStyles.Styles["Admin_BoldText"]);
					} else {
						GUILayout.Label(LocManager.loc["admin.modify.ads.disabled"],UIStyles.Styles["Admin_BoldText"]);
					}
					
					GUILayout.Space(8);
					
					//Submit button
					GUI.enabled = !Vehicle_Modify_Vehicle.adsActive;
					// Enable is only clickable while ads are off, disable only while they are on.
					if ( GUILayout.Button(LocManager.loc["admin.modify.ads.enable"],UIStyles.Styles["AdminUI_DialogButton"]) )
					{
						if ( Profile.Current.BuySomething(150) )
						{
							UIManager.PlaySoundInput();
							
							if (StateMachine.EngineState == EngineState.Game) {
								// Both ad buttons start the same coroutine; it picks the direction
								// from the vehicle's current adsActive value.
								StateMachine.instance.StartCoroutine (Dialog_Modify_Apply_Ads ());
							} else {
								UIMessage.Display( string.Format (LocManager.loc["admin.modify.ads.enable.msg"], Vehicle_Modify_Vehicle.name) );
								Vehicle_Modify_Vehicle.ChangeAds(true);
							}
						} else {
							UIManager.PlaySoundError();
						}
					}
					GUI.enabled = true;

					GUILayout.Space(8);
					
					// Enables the disable button only while ads are active.
					GUI.enabled = Vehicle_Modify_Vehicle.adsActive;
					if ( GUILayout.Button(LocManager.loc["admin.modify.ads.disable"],UIStyles.Styles["AdminUI_DialogButton"]) )
					{
						if ( Profile.Current.BuySomething(150) )
						{
							UIManager.PlaySoundInput();

							if (StateMachine.EngineState == EngineState.Game) {
								StateMachine.instance.StartCoroutine (Dialog_Modify_Apply_Ads ());
							} else {
								UIMessage.Display( string.Format (LocManager.loc["admin.modify.ads.disable.msg"], Vehicle_Modify_Vehicle.name) );
								Vehicle_Modify_Vehicle.ChangeAds(false);
							}
						} else {
							UIManager.PlaySoundError();
						}
					}
					GUI.enabled = true;
				}
			GUILayout.EndVertical();
		}

		GUILayout.FlexibleSpace();
		
		GUILayout.EndVertical();

		GUILayout.EndHorizontal();

		//Button bar
		GUILayout.Space(5);
		// The close button sits below both the tab column and the body.
		if (GUILayout.Button(LocManager.loc["admin.dialog.close"]))
		{
			UIManager.PlaySoundClick();
			
			UIDialog.Result = 0;
			UIDialog.Clear();
		}
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Shared cutscene for applying a change in game state: locks gameplay, hides actors, shows the
	/// progress text and frames the player's truck, fades to black, waits three seconds, fades back
	/// and restores everything.
	/// </summary>
	private static IEnumerator Dialog_Modify_Apply (string title)
	{
		//Brief, runtime impaction
		Gameplay.LockGameplayByFunction = true;
		Actor.ActorsVisible = false;
		
		// title is looked up in LocManager.loc to get the text shown on the fader.
		UIFader.DisplayText = LocManager.loc[title];
		CameraControl.SetCutscene (ActorPlayer.Truck.transform, 45, 35, 5);

		UIManager.ShowBrick("fader_black");
		// Waits each frame while GetBrickAlpha reports true for the fader brick.
		while ( UIManager.GetBrickAlpha("fader_black") )
		{
			yield return null;
		}
		
		// The screen holds for three seconds before the fade back starts.
		yield return new WaitForSeconds(3);
		
		UIManager.HideBrick("fader_black");
		// Waits each frame while GetBrickState reports true before restoring the scene.
		while ( UIManager.GetBrickState("fader_black") )
		{
			yield return null;
		}
		
		// Actors, gameplay, fader text and the camera are restored only after the fade has
		// finished.
		Actor.ActorsVisible = true;
		Gameplay.LockGameplayByFunction = false;
		UIFader.DisplayText = "";
		CameraControl.SetState_Last();
	}




	//VC dialog: Change vehicle colors
	private static IEnumerator Dialog_Modify_Apply_Colors ()
	{
		//Black screen + wait for timeout
		UIDialog.Clear();
		// The dialog is cleared first, then the change waits for the whole cutscene to finish
		// before the colour is applied.
		yield return StateMachine.instance.StartCoroutine(Dialog_Modify_Apply("admin.modify.color.progress"));

		//Apply modified color and save them ...
		UIMessage.Display( string.Format (LocManager.loc["admin.modify.color.msg"], Vehicle_Modify_Vehicle.name) );
		// Applies the colour still staged on the definition, so it must not be changed during the
		// wait.
		Vehicle_Modify_Vehicle.ChangeColor(Vehicle_Modify_VehicleDef.activeColor);
	}
	
	
	
	
	//VC dialog: Change vehicle engine (with timeout)
	private static IEnumerator Dialog_Modify_Apply_Engine ()
	{
		//Black screen + wait for timeout
		UIDialog.Clear();
		// Same order as the colour path: clear, run the cutscene to its end, then apply.
		yield return StateMachine.instance.StartCoroutine(Dialog_Modify_Apply("admin.modify.engine.progress"));
		
		//Apply modified engine and save them ...
		UIMessage.Display( string.Format (LocManager.loc["admin.modify.engine.msg"], Vehicle_Modify_Vehicle.name) );
		// Applies the variation staged on the definition when the submit button was pressed.
		Vehicle_Modify_Vehicle.ChangeEngine(Vehicle_Modify_VehicleDef.activeVariation);
	}
	
	
	//VC dialog: Enable / disable ads (with timeout)
	private static IEnumerator Dialog_Modify_Apply_Ads ()
	{
		//Black screen + wait for timeout
		UIDialog.Clear();
		// Picks the progress text from the state before the change: enabling text while ads are
		// off, disabling text while they are on.
		if ( !Vehicle_Modify_Vehicle.adsActive )
		{
			// The ads title is built from the enable or disable label with "..." appended and
			// handed to Dialog_Modify_Apply as its title.
			yield return StateMachine.instance.StartCoroutine(Dialog_Modify_Apply(LocManager.loc["admin.modify.ads.enable"]+"..."));
		} else {
			yield return StateMachine.instance.StartCoroutine(Dialog_Modify_Apply(LocManager.loc["admin.modify.ads.disable"]+"..."));
		}

		//Apply modified values and save them privately.
		if ( Vehicle_Modify_Vehicle.adsActive )
		{
			// The direction is read again after the cutscene and the current state is flipped.
			UIMessage.Display( string.Format (LocManager.loc["admin.modify.ads.disable.msg"], Vehicle_Modify_Vehicle.name) );
			Vehicle_Modify_Vehicle.ChangeAds(false);
		} else {
			UIMessage.Display( string.Format (LocManager.loc["admin.modify.ads.enable.msg"], Vehicle_Modify_Vehicle.name) );
			Vehicle_Modify_Vehicle.ChangeAds(true);
		}
	}






	//VC dialog: Repair vehicle (with timeout)
	private static IEnumerator Dialog_Modify_Apply_Repair ()
	{
		//Black screen + wait for timeout
		UIDialog.Clear();
		// Damage is cleared only after the cutscene has finished.
		yield return StateMachine.instance.StartCoroutine (Dialog_Modify_Apply ("admin.repair.progress"));
		
		//Apply repair ...
		Vehicle_Repair_Vehicle.damage = 0;
		// Same message as the immediate repair path outside game state.
		UIMessage.Display (LocManager.loc ["admin.repair.msg"]);
	}


	//Open a new depot for an agency
	public static void Show_Depot_Open (LocationDepotInfo depot)
	{
		// Refuses before the dialog opens when the profile cannot cover the opening costs.
		if ( !AdminUI.Profile.CheckMoney(depot.CostsToOpen) )
		{
			return;
		}
		
		// The confirmation waits for an answer over several frames, so it runs as a coroutine.
		AdminUI.Instance.StartCoroutine (Depot_Open_Routine (depot));
	}


	/// <summary>
	/// Asks for confirmation with the depot name and its opening cost, then opens the depot after a
	/// yes.
	/// </summary>
	static IEnumerator Depot_Open_Routine (LocationDepotInfo depot)
	{
		string description;
		
		//Base information for dialog
		description = string.Format(LocManager.loc["admin.depots.dialog.open"],depot.LocalisedName,LocManager.GetCurrency(depot.CostsToOpen));
		
		//Display dialog ...
		UIDialog.ShowDialog( LocManager.loc["admin.depots.open"], description, new string[2] {LocManager.loc["menu.btn.yes"],LocManager.loc["menu.btn.no"]}); //yes no
		while ( 
		       UIDialog.Result<0 
		       )
		{
			// Polls each frame until a non-negative result arrives; only 1 counts as yes.
			yield return null;
		}
		
		//Depending on user input ...
		if ( UIDialog.Result == 1 ) //YES
		{
			// The cost is charged only after yes, and the depot opens only when BuySomething
			// returns true.
			if ( Profile.Current.BuySomething(depot.CostsToOpen) )
			{
				// The depot is opened for the current profile.
				depot.Open(Profile.Current);
			}
		}
	}



	//Buy a new parkinglot for an agency
	public static void Show_Depot_AddParkinglot (LocationDepotInfo depot)
	{
		// No balance check is made before this dialog; affordability is decided by BuySomething
		// after the answer.
		AdminUI.Instance.StartCoroutine (Depot_AddParkinglot_Routine (depot));
	}
	
	
	/// <summary>
	/// Confirms and sells one extra parking lot for the given depot at its extension cost.
	/// </summary>
	static IEnumerator Depot_AddParkinglot_Routine (LocationDepotInfo depot)
	{
		string description;
		
		//Base information for dialog
		description = string.Format(LocManager.loc["admin.depots.parkinglots.dialog"],LocManager.GetCurrency(depot.costForParkinglotExtension));
		
		//Display dialog ...
		UIDialog.ShowDialog( LocManager.loc["admin.depots.parkinglot"], description, new string[2] {LocManager.loc["menu.btn.yes"],LocManager.loc["menu.btn.no"]}); //yes no
		while ( 
		       UIDialog.Result<0 
		       )
		{
			// Waits a frame at a time until UIDialog.Result is zero or more.
			yield return null;
		}
		
		//Depending on user input ...
		if ( UIDialog.Result == 1 ) //YES
		{
			if ( Profile.Current.BuySomething(depot.costForParkinglotExtension) )
			{
				// Each purchase adds exactly one lot; the depot change is raised only when the
				// payment went through.
				depot.currentParkinglots += 1;
				Profile.Current.Event_ChangeDepots();
				
				UIMessage.Display(LocManager.loc["admin.depots.parkinglots.add.msg"]);
			}
		}
	}




	//Buy a new vehicle refilling station for an agency
	public static void Show_Depot_AddGasstation (LocationDepotInfo depot)
	{
		// Like the parking lot dialog, the balance is checked only when buying.
		AdminUI.Instance.StartCoroutine (Depot_AddGasstation_Routine (depot));
	}
	
	
	/// <summary>
	/// Confirms and sells a gas station for the given depot.
	/// </summary>
	static IEnumerator Depot_AddGasstation_Routine (LocationDepotInfo depot)
	{
		string description;
		
		//Base information for dialog
		description = string.Format(LocManager.loc["admin.depots.gasstation.dialog"],LocManager.GetCurrency(depot.costsForGasstation));
		
		//Display dialog ...
		UIDialog.ShowDialog( LocManager.loc["admin.depots.gasstation"], description, new string[2] {LocManager.loc["menu.btn.yes"],LocManager.loc["menu.btn.no"]}); //yes no
		while ( 
		       UIDialog.Result<0 
		       )
		{
			yield return null;
		}
		
		//Depending on user input ...
		if ( UIDialog.Result == 1 ) //YES
		{
			if ( Profile.Current.BuySomething(depot.costsForGasstation) )
			{
				// The flag is set after payment; nothing checks whether the depot already had one.
				depot.hasGasstation = true;
				
				UIMessage.Display(LocManager.loc["admin.depots.gasstation.add.msg"]);
			}
		}
	}




	//Buy a new repair shop for an agency
	public static void Show_Depot_AddRepairshop (LocationDepotInfo depot)
	{
		// Starts the repair shop confirmation coroutine and returns at once.
		AdminUI.Instance.StartCoroutine (Depot_AddRepairshop_Routine (depot));
	}
	
	
	/// <summary>
	/// Confirms and sells a repair shop for the given depot.
	/// </summary>
	static IEnumerator Depot_AddRepairshop_Routine (LocationDepotInfo depot)
	{
		string description;
		
		//Base information for dialog
		description = string.Format(LocManager.loc["admin.depots.repairshop.dialog"],LocManager.GetCurrency(depot.costsForRepairshop));
		
		//Display dialog ...
		UIDialog.ShowDialog( LocManager.loc["admin.depots.repairshop"], description, new string[2] {LocManager.loc["menu.btn.yes"],LocManager.loc["menu.btn.no"]}); //yes no
		while ( 
		       UIDialog.Result<0 
		       )
		{
			yield return null;
		}
		
		//Depending on user input ...
		if ( UIDialog.Result == 1 ) //YES
		{
			if ( Profile.Current.BuySomething(depot.costsForRepairshop) )
			{
				// Set only after the repair shop cost has been charged.
				depot.hasRepairshop = true;
				
				UIMessage.Display(LocManager.loc["admin.depots.repairshop.add.msg"]);
			}
		}
	}


	//Rest now, or wait?
	public static void Dialog_DrivetimeRest ()
	{
		// Drawing delegate for the rest dialog: shows the drive time so far and a fixed ten-hour
		// rest, and resets the drive time when Rest is pressed.
		GUILayout.BeginArea(UIDialog.SizeTall, "", UIStyles.Styles["Menu_Window"]);
		GUILayout.BeginVertical();
		
		//Titles
		GUILayout.Label(LocManager.loc["admin.rest"]);
		GUILayout.FlexibleSpace();
		GUILayout.Label(new GUIContent(LocManager.loc["admin.rest"], UIStyles.Icons["iconRest"]), UIStyles.Styles["AdminUI_DialogTitle"]);

		GUILayout.FlexibleSpace();

		GUILayout.BeginHorizontal();
		GUILayout.Space(40);

		GUILayout.BeginVertical();
			//Show stats - drivetime
			GUILayout.Label(LocManager.loc["admin.drivetime"],UIStyles.Styles["Admin_Caption"]);
			
			// More than six hours of driving turns the value's background red.
			if ( AdminUI.Profile.drivetime.TotalHours > 6)
			{
				// This changes the shared Admin_Money style itself, so it is set back to dark
				// below before the rest-time label is drawn.
				UIStyles.Styles["Admin_Money"].normal.background = (Texture2D)UIStyles.Icons["button_red"];
			} else {
				UIStyles.Styles["Admin_Money"].normal.background = (Texture2D)UIStyles.Icons["button_dark"];
			}

			// TimeSpan.ToString gives hh:mm:ss for less than a day, and the first five characters
			// keep hh:mm; for example 07:45:12 shows 07:45.
			GUILayout.Label(string.Format(LocManager.loc["admin.drivetime.value"],AdminUI.Profile.drivetime.ToString().Substring(0,5)),UIStyles.Styles["Admin_Money"]);

			GUILayout.Space(8);

			GUILayout.Label(LocManager.loc["admin.resttime"],UIStyles.Styles["Admin_Caption"]);
			
			UIStyles.Styles["Admin_Money"].normal.background = (Texture2D)UIStyles.Icons["button_dark"];

			// The rest time shown is always ten hours, formatted the same way as 10:00.
			GUILayout.Label(string.Format(LocManager.loc["admin.drivetime.value"],TimeSpan.FromHours(10.0).ToString().Substring(0,5)),UIStyles.Styles["Admin_Money"]);

		GUILayout.Space(16);

		GUILayout.BeginVertical(UIStyles.Styles["AdminUI_DialogBG"]);
			//Rest button
			GUI.enabled = Profile.Current.drivetime.TotalHours > 0.0f;
			// Rest is clickable only when some drive time has accumulated.
			if ( GUILayout.Button(LocManager.loc["admin.rest.btn"], UIStyles.Styles["AdminUI_DialogButton"]) )
			{
				//Reset bez ...
				Dialog_DrivetimeRest_ResetTime ();
				
				UIManager.PlaySoundClick();
				UIDialog.Result = 0;
				UIDialog.Clear();
			}
			GUI.enabled = true;
		GUILayout.EndVertical();
		// Closes the vertical group that holds the stats and the rest button.
		GUILayout.EndVertical();

		GUILayout.Space(40);
		
		GUILayout.EndHorizontal();
		
		GUILayout.FlexibleSpace();
		
		//Close button ...
		if (GUILayout.Button(LocManager.loc["admin.dialog.close"], UIStyles.Styles["Dialog_ButtonSmall"]))
		{
			UIManager.PlaySoundClick();
			
			UIDialog.Result = 0;
			UIDialog.Clear();
		}
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}


	/// <summary>
	/// Clears the drive time and advances the clock by ten hours, at once outside game state or
	/// through a timed cutscene in game state.
	/// </summary>
	static void Dialog_DrivetimeRest_ResetTime ()
	{
		//Reset truck drivetime
		Dialog_DrivetimeRest_TargetTime = 10*60*60;
		// The target is refilled to 36000 seconds on each call, so every rest advances a full ten
		// hours.
		Profile.Current.drivetime = TimeSpan.Zero;
		
		//Set to 08:00 in morning in 3 seconds in gameplay to keep safed 10h required in jungle, reset game time at ones in admin mode
		if (StateMachine.EngineState != EngineState.Game) {
				// Outside game state the profile's elapsed time and the time of day both jump by
				// ten hours at once.
				Profile.Current.timePassed = Profile.Current.timePassed.Add(TimeSpan.FromHours(10.0));
				Gameplay.time_secondsOfDay += Dialog_DrivetimeRest_TargetTime;
				// Both paths pass the constant 8 as the message argument.
				UIMessage.Display( string.Format (LocManager.loc["admin.rest.msg"], 8) );
		} else {
				// In game state the same ten hours are added gradually by the cutscene coroutine.
				StateMachine.instance.StartCoroutine (Dialog_DrivetimeRest_Cycle ());
		}
	}
	
	
	/// <summary>
	/// Rest cutscene: darkens the screen to a partial fade, advances the clock in steps until the
	/// ten-hour target is used up, then fades back and restores the previous fade target.
	/// </summary>
	static IEnumerator Dialog_DrivetimeRest_Cycle ()
	{
		// Remembers the fader's target so other fades keep their own darkness afterwards.
		float oldAlphaTarget = 0.0f;
		
		//Brief, runtime impaction ...
		Gameplay.LockGameplayByFunction = true;
		Actor.ActorsVisible = false;
		UIFader.DisplayText = LocManager.loc["actionmark.rest.progress"];
		CameraControl.SetCutscene (ActorPlayer.Truck.transform, 225, 35, 5);
		
		//Initialize screen blending time
		oldAlphaTarget = UIManager.GetBrick("fader_black").alphaTarget;
		// A 0.75 target leaves the scene partly visible while time runs.
		UIManager.GetBrick("fader_black").alphaTarget = 0.75f;
		UIManager.ShowBrick("fader_black");
		// Waits for the fader to reach that alpha before the clock starts to move.
		while ( UIManager.GetBrick("fader_black").alpha < 0.75f )
		{
			yield return null;
		}
		
		// Each step adds 360 seconds, so 36000 seconds take 100 steps and the countdown lands
		// exactly on zero.
		while ( Dialog_DrivetimeRest_TargetTime > 0 )
		{
			//Increase time on daytime scale, wait a bit before next iteration
			Gameplay.time_secondsOfDay += 3*120;
			// The target counts down by the same amount that is added to the time of day and the
			// profile's elapsed time.
			Dialog_DrivetimeRest_TargetTime -= 3*120;
			Profile.Current.timePassed = Profile.Current.timePassed.Add(TimeSpan.FromSeconds(3*120));

			// One step per fixed update, so at Unity's default fixed step of 0.02 s the 100 steps
			// take about two seconds.
			yield return new WaitForFixedUpdate();
		}
		
		//Turn off brick for cutscenes
		yield return new WaitForSeconds(3);
		
		// The fade back starts after a further three-second hold.
		UIManager.HideBrick("fader_black");
		
		while ( UIManager.GetBrickState("fader_black") )
		{
			yield return null;
		}
		
		//Brick out ...
		UIManager.GetBrick("fader_black").alphaTarget = oldAlphaTarget;
		
		Actor.ActorsVisible = true;
		Gameplay.LockGameplayByFunction = false;
		UIFader.DisplayText = "";
		CameraControl.SetState_Last();

		// The message is shown after gameplay is unlocked and the camera restored.
		UIMessage.Display( string.Format (LocManager.loc["admin.rest.msg"], 8) );
	}

	//Mission end)/aad statistics
	private static void MissionEnd_Calculation (bool good)
	{
		// Without a mission result nothing is drawn, not even the section title.
		if ( Mission.Result == null )
		{
			return;
		}

		GUILayout.Label(LocManager.loc["mission.stats.money.title"],UIStyles.Styles["AdminUI_FailText"]);
		GUILayout.BeginVertical(UIStyles.Styles["AdminUI_DialogBG"]);
		// Earnings appear only for a successful mission; failures show just the deductions and the
		// total.
		if ( good )
		{
			GUILayout.BeginHorizontal();
			UI_Label(LocManager.loc["mission.stats.money"], "Arial_Bold_14", DarkGray);
			GUILayout.FlexibleSpace();
			UI_Label(LocManager.GetCurrency(Mission.Result.money), "Arial_Bold_14", DarkGray);
			GUILayout.EndHorizontal();
			GUILayout.Space(4);
		}
		GUILayout.BeginHorizontal();
		UI_Label(LocManager.loc["mission.stats.damages"], "Arial_Bold_14", DarkRed);
		GUILayout.FlexibleSpace();
		// Damages and fines are shown negated so they read as deductions; the total below is
		// Result.sum as stored, not recomputed here.
		UI_Label(LocManager.GetCurrency(-Mission.Result.damages), "Arial_Bold_14", DarkRed);
		GUILayout.EndHorizontal();
		GUILayout.Space(4);
		GUILayout.BeginHorizontal();
		UI_Label(LocManager.loc["mission.stats.fines"], "Arial_Bold_14", DarkRed);
		GUILayout.FlexibleSpace();
		UI_Label(LocManager.GetCurrency(-Mission.Result.fines), "Arial_Bold_14", DarkRed);
		GUILayout.EndHorizontal();
		
		GUILayout.Space(8);
		
		GUILayout.BeginHorizontal();
		UI_Label(LocManager.loc["mission.stats.overall"], "Arial_Bold_18", DarkGray);
		GUILayout.FlexibleSpace();
		UI_Label(LocManager.GetCurrency(Mission.Result.sum), "Arial_Bold_18", DarkGray);
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
	}
	
	private static void MissionEnd_Statistics ()
	{
		// Skips the whole statistics block when there is no mission result.
		if ( Mission.Result == null )
		{
			return;
		}

		GUILayout.Label(LocManager.loc["mission.stats.title"],UIStyles.Styles["AdminUI_FailText"]);
		GUILayout.BeginVertical(UIStyles.Styles["AdminUI_DialogBG"]);
		GUILayout.BeginHorizontal();
		UI_Label(LocManager.loc["admin.statistics.traffic.offenses"], "Arial_12", DarkGray);
		GUILayout.FlexibleSpace();
		UI_Label(Mission.Result.trafficOffenses.ToString(), "Arial_12", DarkGray);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		UI_Label(LocManager.loc["admin.statistics.traffic.redlights"], "Arial_12", DarkGray);
		GUILayout.FlexibleSpace();
		// Shows the red-light count and its fine, count times k_Fine_Redlight; for example 3 red
		// lights show 3 and three times that fine.
		UI_Label(Mission.Result.trafficRedlights.ToString() + " / " + LocManager.GetCurrency(Mission.Result.trafficRedlights * MissionStatistics.k_Fine_Redlight), "Arial_12", DarkGray);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		UI_Label(LocManager.loc["admin.statistics.traffic.speeding"], "Arial_12", DarkGray);
		GUILayout.FlexibleSpace();
		UI_Label(Mission.Result.trafficSpeedViolations.ToString(), "Arial_12", DarkGray);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		UI_Label(LocManager.loc["admin.statistics.traffic.damage"], "Arial_12", DarkGray);
		GUILayout.FlexibleSpace();
		// The damage count is shown beside Result.damages, the same money figure used in the
		// calculation block.
		UI_Label(Mission.Result.trafficDamage.ToString() + " / " + LocManager.GetCurrency(Mission.Result.damages), "Arial_12", DarkGray);
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
	}


	//Dialog: Mission end (good)
	public static void Dialog_MissionEnd ()
	{
		// Success screen: money calculation with earnings, statistics, and buttons to return to
		// the admin screen or keep driving.
		GUILayout.BeginArea(UIDialog.SizeTall,"",UIStyles.Styles["Menu_Window"]);
		GUILayout.BeginVertical();
		
		//Titles
		GUILayout.Label(LocManager.loc["mission.end.good"]);
		GUILayout.Space(4);
		GUILayout.FlexibleSpace();
		GUILayout.Label(new GUIContent(LocManager.loc["mission.end.good"], UIStyles.Icons["iconGood"]), UIStyles.Styles["AdminUI_FailTitle"]);
		GUILayout.Space(8);
		GUILayout.Label(LocManager.loc["mission.end.good.text"], UIStyles.Styles["AdminUI_FailText"]);
		
		GUILayout.Space(16);
		// true adds the earnings row to the calculation block.
		MissionEnd_Calculation(true);
		
		//Statistics
		MissionEnd_Statistics();

		GUILayout.FlexibleSpace();
		
		//Button: Close game
		if (GUILayout.Button(LocManager.loc["mission.end.menu"], UIStyles.Styles["Dialog_ButtonSmall"]))
		{
			UIManager.PlaySoundClick();
			
			//Remove running mission
			UIDialog.Result = 0;
			
			UIDialog.Clear();
			// Order is clear the dialog, leave the game for the admin state, then remove the
			// mission.
			StateTransitions.GameExit(EngineState.Admin);

			// Both buttons of this dialog set Result 0 before closing.
			Mission.Remove ();
		}

		GUILayout.Space(4);

		//Button: Keep driving
		GUI.enabled = Mission.AllowToContinueGame;
		// Keep driving is offered only when Mission.AllowToContinueGame is true; it removes the
		// mission but stays in the game.
		if (GUILayout.Button(LocManager.loc["mission.end.close"], UIStyles.Styles["Dialog_ButtonSmall"]))
		{
			UIManager.PlaySoundClick();
			
			//Remove running mission
			UIDialog.Result = 0;
			
			UIDialog.Clear();

			//Remove mission, so traffic won't be disturbed ...
			Mission.Remove ();
		}
		GUI.enabled = true;
		
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	//Dialog: Mission end (fail)
	public static void Dialog_MissionFail()
	{
		// Failure screen; unlike the success screen it reports 1 for the menu button and 2 for
		// keep driving.
		GUILayout.BeginArea(UIDialog.SizeTall,"",UIStyles.Styles["Menu_Window"]);
		GUILayout.BeginVertical();
		
		//Titles
		GUILayout.Label(LocManager.loc["mission.fail"]);
		GUILayout.Space(4);
		GUILayout.FlexibleSpace();
		GUILayout.Label(new GUIContent(LocManager.loc["mission.fail"], UIStyles.Icons["iconBad"]), UIStyles.Styles["AdminUI_FailTitle"]);
		GUILayout.Space(8);
		// Chooses between two failure texts depending on whether Mission.CurrentItemID is below 2.
		if (Mission.CurrentItemID < 2) {
			GUILayout.Label (LocManager.loc ["mission.fail.text2"], UIStyles.Styles ["AdminUI_FailText"]);
		} else {
			GUILayout.Label(LocManager.loc["mission.fail.text"], UIStyles.Styles["AdminUI_FailText"]);
		}
		GUILayout.Space(16);

		// false leaves out the earnings row, so only damages, fines and the total are shown.
		MissionEnd_Calculation (false);

		//Statistics
		MissionEnd_Statistics();

		GUILayout.FlexibleSpace();
		
		//Button: Close game
		if (GUILayout.Button(LocManager.loc["mission.end.menu"], UIStyles.Styles["Dialog_ButtonSmall"]))
		{
			UIManager.PlaySoundClick();
			
			//Remove running mission
			UIDialog.Result = 1;
			
			// Same exit order as the success screen: clear, leave for admin, remove the mission.
			UIDialog.Clear();
			StateTransitions.GameExit(EngineState.Admin);
			
			// Result 1 marks the return to the admin screen.
			Mission.Remove ();
		}
		
		//Button: Keep driving
		GUI.enabled = Mission.AllowToContinueGame;
		if (GUILayout.Button(LocManager.loc["mission.end.close"], UIStyles.Styles["Dialog_ButtonSmall"]))
		{
			UIManager.PlaySoundClick();
			
			//Remove running mission
			UIDialog.Result = 2;
			
			// Result 2 marks keep driving; the mission is removed so it no longer runs.
			UIDialog.Clear();
			
			//Remove mission, so traffic won't be disturbed ...
			Mission.Remove ();
		}
		GUI.enabled = true;
		
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	//Fail dialog - drive only
	public static void Dialog_DriveFail()
	{
		// Driving failure screen with two paid ways out: continue from where the vehicle is, or
		// reset it; Result 1 is continue and 2 is reset.
		GUILayout.BeginArea(UIDialog.SizeLargeHalf, "", UIStyles.Styles["Menu_Window"]);
		GUILayout.BeginVertical();
		
		//Titles
		GUILayout.Label(LocManager.loc["dialog.drivefail.title"]);
		GUILayout.Space(4);
		GUILayout.FlexibleSpace();
		GUILayout.Label(new GUIContent(Gameplay.FailMode_Title, UIStyles.Icons["iconRepair"]), UIStyles.Styles["AdminUI_FailTitle"]);
		GUILayout.Space(8);
		GUILayout.Label(Gameplay.FailMode_Description, UIStyles.Styles["AdminUI_FailText"]);
		
		GUILayout.FlexibleSpace();
		
		//Buttons
		if ( UI_ItemWithButton( Gameplay.failMode != FailMode.Water, LocManager.loc["dialog.drivefail.continue.btn"], string.Format( LocManager.loc["dialog.fail.costs"], LocManager.GetCurrency(Gameplay.Fail_ResolveCosts_Continue)),""))
		{
			//Get back to track, pay up
			UIDialog.Result = 1;
			
			UIDialog.Clear();
			// Continue is greyed out when the fail mode is Water; reset is always offered.
			Gameplay.ContinueFail();
		}

		if ( UI_ItemWithButton( true, LocManager.loc["dialog.drivefail.reset.btn"], string.Format( LocManager.loc["dialog.fail.costs"], LocManager.GetCurrency(Gameplay.Fail_ResolveCosts_Reset)),""))
		{
			//Reset by vehicle yard
			UIDialog.Result = 2;
			
			UIDialog.Clear();
			// The reset option is enabled in every fail mode.
			Gameplay.ResetFail();
		}
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	//Fail dialog - issues with cops
	public static void Dialog_PoliceFail()
	{
		// Same layout and results as the driving failure screen, with police texts and icon.
		GUILayout.BeginArea(UIDialog.SizeLargeHalf, "", UIStyles.Styles["Menu_Window"]);
		GUILayout.BeginVertical();
		
		//Titles
		GUILayout.Label(LocManager.loc["dialog.policefail.title"]);
		GUILayout.Space(4);
		GUILayout.FlexibleSpace();
		GUILayout.Label(new GUIContent(Gameplay.FailMode_Title, UIStyles.Icons["iconPolice"]), UIStyles.Styles["AdminUI_FailTitle"]);
		GUILayout.Space(8);
		GUILayout.Label(Gameplay.FailMode_Description, UIStyles.Styles["AdminUI_FailText"]);
		
		GUILayout.FlexibleSpace();
		
		//Buttons
		if ( UI_ItemWithButton( Gameplay.failMode != FailMode.Water, LocManager.loc["dialog.policefail.continue.btn"], string.Format( LocManager.loc["dialog.fail.costs"], LocManager.GetCurrency(Gameplay.Fail_ResolveCosts_Continue)),""))
		{
			//Get back to track, pay up
			UIDialog.Result = 1;
			
			UIDialog.Clear();
			// Continue is disabled here too when the fail mode is Water.
			Gameplay.ContinueFail();
		}
		
		if ( UI_ItemWithButton( true, LocManager.loc["dialog.policefail.reset.btn"], string.Format( LocManager.loc["dialog.fail.costs"], LocManager.GetCurrency(Gameplay.Fail_ResolveCosts_Reset)),""))
		{
			//Reset by vehicle yard
			UIDialog.Result = 2;
			
			UIDialog.Clear();
			// Reset is always available and reports Result 2.
			Gameplay.ResetFail();
		}
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	//Item
	public static bool UI_ItemWithButton( bool enabled, string title, string desc, string icon)
	{
		// The enabled flag covers the whole row, including its button.
		GUI.enabled = enabled;
		GUILayout.BeginHorizontal(UIStyles.Styles["AdminUI_ItemBG"], GUILayout.Height(52));
		// An empty icon name skips the image label, as in every call in this class.
		if (icon != "") {
			GUILayout.Label (UIStyles.Icons [icon], UIStyles.Styles ["AdminUI_VehicleList_Image"]);
		}
		GUILayout.Space(8);
		
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace ();
		GUILayout.Label(title, UIStyles.Styles["AdminUI_VehicleList_Title"]);
		GUILayout.Label(desc, UIStyles.Styles["AdminUI_VehicleList_Text"]);
		GUILayout.FlexibleSpace ();
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		
		// Returns true on the pass in which the button was clicked, false otherwise.
		if (GUILayout.Button(">", UIStyles.Styles["Dialog_GotoButton"]))
		{
			UIManager.PlaySoundClick();
			return true;
		}
		
		GUILayout.EndHorizontal();
		// Restores GUI.enabled for the controls drawn after an unclicked row.
		GUI.enabled = true;

		return false;
	}
	
	public static void UI_Label(string text, string font, Color color)
	{
		// One style is created lazily from the current skin's label and then shared, so every call
		// sets both the font and the colour before drawing.
		if (UI_Label_Style == null) UI_Label_Style = new GUIStyle(GUI.skin.label);
		UI_Label_Style.font = UIStyles.Fonts[font];
		UI_Label_Style.normal.textColor = color;
		GUILayout.Label(text, UI_Label_Style);
	}

	/// <summary>
	/// Shared by every UI_Label call.
	/// </summary>
	public static GUIStyle UI_Label_Style = null;
}
