/*
 * Tracks a mission's money, fines, environment damages and traffic-violation counts, and reports a
 * net result of money minus fines and damages. A new instance starts zeroed through Reset,
 * instances are accumulated with Add, and GetCopy builds a copy by adding the original into a
 * zeroed instance. The static addStats_ methods record single events directly on Mission.stats,
 * each raising counters and adding either a fixed fine from the constants below or a computed
 * amount.
 */
using UnityEngine;

[System.Serializable]
public class MissionStatistics
{
	public float money; // total mission money + tips
	public float fines; // total amount of fines caused by violations
	public float damages; // caused damages towards the environment
	public float reward; // reward if the mission is accomplished
	public int transportedItems; // transported item count

	public float transportedVolume; // transported item volume

	public int trafficOffenses; // count of violations (incorrect overtakes, speeding, redlight drive)
	public int trafficRedlights; // count of red-lights passed
	public int trafficSpeedViolations; // count of speed limit violations
	public int trafficDamage; // count of damages

	public static readonly float k_Fine_PassantHit = 100f;
	public static readonly float k_Fine_Redlight = 50f;
	public static readonly float k_Fine_Offense = 25f;
	public static readonly float k_Fine_Damage = 25f;

	public MissionStatistics(){
		Reset ();
	}

	/// <summary>
	/// Net earnings: money 300, fines 50 and damages 25 give 225; reward is not part of this sum.
	/// </summary>
	public float sum{
		get{ return money - (fines + damages); }
	}

	public void Reset (){
		money=0f;
		fines=0f;
		damages=0f;
		reward=0f;
		transportedItems=0;

		trafficOffenses=0;
		trafficRedlights=0;
		trafficSpeedViolations=0;
		trafficDamage=0;
	}

	public void Add ( MissionStatistics stats ){
		Debug.Log ("Add Statistics()");

		money += stats.money; 
		damages += stats.damages;
		fines += stats.fines;
		reward += stats.reward;
		transportedItems += stats.transportedItems;

		trafficOffenses += stats.trafficOffenses;
		trafficRedlights += stats.trafficRedlights;
		trafficSpeedViolations += stats.trafficSpeedViolations;
		trafficDamage += stats.trafficDamage;
	}

	/// <summary>
	/// The copy is made by adding the original into a freshly reset instance, so only the fields
	/// that Add sums carry over.
	/// </summary>
	public static MissionStatistics GetCopy ( MissionStatistics original ){
		MissionStatistics copy = new MissionStatistics ();
		copy.Add (original);
		return copy;
	}

	public static void addStats_Items ( int val ){
		Mission.stats.transportedItems += val;
		Debug.LogWarning( "addMissionStats() Items");
	}

	/// <summary>
	/// Recorded as a general offense with a 100 fine; it has no counter of its own.
	/// </summary>
	public static void addStats_PassantHit ( ){
		Mission.stats.trafficOffenses++;
		Mission.stats.fines+=k_Fine_PassantHit;
		Debug.LogWarning( "addMissionStats() PassantHit: fines +" + k_Fine_PassantHit.ToString() );
	}

	/// <summary>
	/// The damage is made positive and clamped to 10..200, so -250 becomes 200; the return adds the
	/// flat 25 fine, here 225.
	/// </summary>
	public static float addStats_Damage ( float val ){
		val = Mathf.Clamp( Mathf.Abs(val), 10f,200f );

		Mission.stats.trafficOffenses++;
		Mission.stats.trafficDamage++;
		Mission.stats.damages+=val;
		Mission.stats.fines+=k_Fine_Damage;

		Debug.LogWarning( "addMissionStats() Damage: damages +" + val.ToString()+" fines +" + k_Fine_Damage.ToString() );
		return val+k_Fine_Damage;
	}

	public static void addStats_Redlights ( ){
		Mission.stats.trafficOffenses++;
		Mission.stats.trafficRedlights++;
		Mission.stats.fines+=k_Fine_Redlight;

		Debug.LogWarning( "addMissionStats() Redlight: fines +" + k_Fine_Redlight.ToString() );
	}

	public static void addStats_Offense (){
		Mission.stats.trafficOffenses++;
		Mission.stats.fines+=k_Fine_Offense;
		Debug.LogWarning( "addMissionStats() Offense: fines +" + k_Fine_Offense.ToString() );
	}

	/// <summary>
	/// Fines 5 per unit of val with the sign ignored, so 12 or -12 gives 60, which is added to
	/// fines and returned; it counts as both a speed violation and an offense.
	/// </summary>
	public static float addStats_Speeding ( int val ){
		Mission.stats.trafficSpeedViolations++;
		Mission.stats.trafficOffenses++;
		float fine = Mathf.Abs(val*5f);
		Mission.stats.fines+=fine;

		Debug.LogWarning( "addMissionStats() Speeding: fines +" + fine.ToString() );

		return fine;
	}
}
