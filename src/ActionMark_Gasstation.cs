/*
 * Gas station mark shown in truck mode near the vehicle. Its one button turns on the model's
 * detail view, moves the camera to the cutscene view and opens the tank dialog for the truck's
 * vehicle. A coroutine then restores the camera and hides the details.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Game Play/Action Mark Gas Station")]
public class ActionMark_Gasstation : ActionMark
{
	// Fields
	public Transform view;
	public Prop_Gasstation model;
	static private string[] buttons;
	/// <summary>
	/// Static, so every gas station mark shares these states; Draw sets the single button enabled
	/// each time.
	/// </summary>
	static bool[] buttonState = new bool[] { true };
	int result;
  
	// Methods
	public override void Activate()
	{
		base.Activate();
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
	}

	public override void Draw()
	{
		buttonState[0] = true;
		this.result = ActionMark.DrawScreenAdvanced(LocManager.loc["actionmark.gasstation.title"], buttons, buttonState);
		if (this.result == 1)
		{
			this.model.Details = true;
			CameraControl.SetCutscene(this.view);
			Dialogs.Show_Vehicle_Tank(ActorPlayer.Truck.hangarVehicle);
			base.StartCoroutine(ResetCamera());
		}
	}

	private IEnumerator ResetCamera() {
		// Checks once per frame until the dialog closes, then waits one more second before the
		// camera returns.
		while (UIDialog.Visible) {
			yield return 0;
		}
		yield return new WaitForSeconds(1f);
		CameraControl.SetState_Last();
		this.model.Details = false;
	}

	private void Start()
	{
		this.Range = 1f;
		base.TargetGameMode = GameMode.Truck;
		this.Check = base.CheckVehicle;
		matOff = mat_Action_off;
		matOn = mat_Action_on;
		this.Initialize();
		// If no view was assigned, uses the child named "view".
		if (this.view == null) {
			this.view = base.transform.FindChild("view");
		}
		buttons = new string[] { LocManager.loc["actionmark.gasstation.button"] };
	}

}
