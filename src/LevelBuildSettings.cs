/*
 * Holds one LevelBuildSetting reference, addable from the Level component menu.
 */
using System;
using UnityEngine;

[AddComponentMenu("Level/Object Components/Build Settings")]
public class LevelBuildSettings : MonoBehaviour
{
  public LevelBuildSetting target;
}
