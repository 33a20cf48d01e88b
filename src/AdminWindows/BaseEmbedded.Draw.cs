using UnityEngine;

namespace AdminWindows
{
	public static partial class BaseEmbedded
	{
		/// <summary>
		/// Space between the screen edges, the navigation and the content, in pixels.
		/// </summary>
		const float k_Margin = 16.0f;
		const float k_NavigationWidth = 200.0f;

		/// <summary>
		/// The frame of the office inside the menu: the navigation column on the left and the
		/// content area (AdminUI.posContent) right of it, between a top margin (posTop) and the
		/// footer of the menu (posBottom). The layout follows the screen size on every frame.
		/// </summary>
		public static void Draw()
		{
			if(!isInitialized) Initialize();

			posTop= new Rect(0.0f, 0.0f, Screen.width, k_Margin);
			posBottom= new Rect(0.0f, Screen.height - MenuLogo.FooterHeight - k_Margin, Screen.width, MenuLogo.FooterHeight + k_Margin);

			posNavigation= new Rect(k_Margin, posTop.height, k_NavigationWidth, posBottom.y - posTop.height);
			AdminUI.posContent= new Rect(posNavigation.x + posNavigation.width + k_Margin, posTop.height,
				Screen.width - posNavigation.x - posNavigation.width - 2.0f * k_Margin, posNavigation.height);

			Draw_Navigation();
		}

		/// <summary>
		/// The style of a navigation button: selected while its screen is the content shown.
		/// </summary>
		private static GUIStyle GetScreenStyle(AdminUI.DrawingFunction screen)
		{
			return (AdminUI.Content == screen) ? buttonSelected : buttonOff;
		}
	}
}
