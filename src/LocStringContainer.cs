using UnityEngine;

/// <summary>
/// Text entries kept on a level object, e.g. the shown name of a location; in the editor
/// LocationInfo fills the first entry from the language file.
/// </summary>
[AddComponentMenu("Level/Components/Loc String Container")]
public class LocStringContainer : MonoBehaviour
{
	/// <summary>
	/// One text entry.
	/// </summary>
	[System.Serializable]
	public class LocString
	{
		/// <summary>
		/// The text.
		/// </summary>
		public string content = "";
	}

	/// <summary>
	/// The entries; the first is the object's name.
	/// </summary>
	public LocString[] strings;
}
