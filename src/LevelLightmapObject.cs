/*
 * Holds an array of game objects, addable from the Level component menu.
 */
using System;
using UnityEngine;

[AddComponentMenu("Level/Object Components/Lightmap Object")]
public class LevelLightmapObject : MonoBehaviour
{
  public GameObject[] container;
}
