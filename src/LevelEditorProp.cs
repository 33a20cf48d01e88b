/*
 * Adds a component-menu entry and edit-mode execution to LevelObjectModifier without adding any
 * members.
 */
using UnityEngine;

[AddComponentMenu("Level/Generic Objects/Prop")]
[ExecuteInEditMode]
public class LevelEditorProp : LevelObjectModifier {
	
}
