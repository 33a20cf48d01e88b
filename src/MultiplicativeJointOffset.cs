/*
 * Scales each listed target's local Euler angles in LateUpdate. Each axis is multiplied by one
 * plus that offset's per-axis weights times the shared horizontal and vertical angle values.
 */
using UnityEngine;

[AddComponentMenu("Actor/Multiplicative Joint Offset")]
public class MultiplicativeJointOffset : MonoBehaviour 
{
	public JointOffset[] offsets;
	
	public float angleVertical;	
	public float angleHorizontal;
	
	// Use this for initialization
	void Start () {
		
		
	}
	
	Vector3 v = new Vector3();
	// Update is called once per frame
	void LateUpdate () 
	{
		if (Time.deltaTime == 0) return;
		foreach (var o in offsets)
		{
			
			
			if (o.target == null) continue;
			
			
			Transform target = o.target;
			
			v = target.localEulerAngles;
			// Unity reports Euler angles in the range 0..360. DeltaAngle maps them to -180..180,
			// so 350 degrees scales as -10.
			v.x = Mathf.DeltaAngle(0f, v.x);
			v.y = Mathf.DeltaAngle(0f, v.y);
			v.z = Mathf.DeltaAngle(0f, v.z);
			
			v.Scale(Vector3.one + (o.horizontal * angleHorizontal));
			v.Scale(Vector3.one + (o.vertical * angleVertical));
			


			target.localEulerAngles = v;
			

		}
		


	}
}
