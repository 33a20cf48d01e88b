/*
 * Base traffic rule component; subclasses set ruleType in Awake, starting from Undefined.
 */
using UnityEngine;
using Pathfinding;

[AddComponentMenu("Traffic System/Rule")]
public class Rule : MonoBehaviour
{
	public ruleType ruleType = ruleType.Undefined;

	public Rule()
	{
	}

}
