/*
 * Runtime stop rule for utility vehicles. SetTimer records the vehicle and starts a countdown from
 * the static waitTime of 15 seconds, shared by all instances. DoUpdate lowers the countdown by the
 * frame time while the game runs unpaused, and clamps it at zero.
 */
using UnityEngine;
using Pathfinding;

public class RuleRuntime_UtilityStop : RuleRuntime
{
	public AI_Utility_Control lastBus;
	public float remainingTime;
	public static float waitTime = 15.0f;

	public RuleRuntime_UtilityStop()
	{
	}

	public override void DoUpdate ()
	{
		if(!StateMachine.GameRunning || StateMachine.GamePaused){ return; }

		// TIMER
		// if waiting
		if(this.remainingTime>0){
			// timer tick
			this.remainingTime -= Time.deltaTime;
			// round 0
			if(this.remainingTime<=0){
				this.remainingTime = 0;
			}
		}
	}

	public void SetTimer(AI_Utility_Control pBus){
		this.remainingTime = waitTime;
		this.lastBus = pBus;
	}
}
