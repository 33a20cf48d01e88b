using UnityEngine;

namespace AdminWindows
{
	/// <summary>
	/// The frame of an office screen shown on its own (the "admin" brick, without the menu): no
	/// navigation, the content in the middle of the screen.
	/// </summary>
	public static class BaseStandalone
	{
		/// <summary>
		/// Space between the screen edges and the content, in pixels.
		/// </summary>
		const float k_Margin = 16.0f;

		/// <summary>
		/// Sets AdminUI.posContent to the whole screen less the margins; the content draws itself
		/// there.
		/// </summary>
		public static void Draw()
		{
			AdminUI.posContent= new Rect(k_Margin, k_Margin, Screen.width - 2.0f * k_Margin, Screen.height - 2.0f * k_Margin);
		}
	}
}
