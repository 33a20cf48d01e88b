/*
 * Hosts the admin screen's immediate-mode GUI. Show picks a base layout and a content delegate,
 * OnGUI calls both on every GUI pass, and Hide clears them. The delegates are static, so any
 * window can change the page by assigning Content. The static Instance, set in Awake, lets static
 * code start coroutines such as the exit dialogs.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("GameUI/Admin UI")]
public class AdminUI : UIBrick
{
	public const bool AllowFunctionsInDetails = true;

	public static AdminUI Instance;


	public enum AdminUIMode {NotValid, Embedded, Standalone}

	public static AdminUIMode Mode= AdminUIMode.NotValid;

	public static DrawingFunction Base= new DrawingFunction(AdminWindows.BaseEmbedded.Draw);
	public static DrawingFunction Content= null;

	public delegate void DrawingFunction();

	public static Rect posContent;

	public static Profile Profile { get {return Profile.Current;}}

	public Material PlayerCharacter_Material;
	public RenderTexture PlayerCharacter_RenderImage;	


	public static IEnumerator Dialog_ExitToMenu()
	{
		UIDialog.ShowDialog(LocManager.loc["admin.exit.title"], LocManager.loc["admin.dialog.exit"], new string[]{LocManager.loc["menu.btn.yes"], LocManager.loc["menu.btn.no"]});
		
		// Result stays negative while the dialog is open, so this polls once per frame until it
		// has been answered.
		while(UIDialog.Result<0){
			yield return null;
		}
		
		if(UIDialog.Result==1){
			StateTransitions.AdminExit(EngineState.Menu);
		}
	}


	public static IEnumerator Dialog_ExitEngine()
	{
		UIDialog.ShowDialog(LocManager.loc["title.exit"], LocManager.loc["menu.txt.exit"], new string[]{LocManager.loc["menu.btn.yes"], LocManager.loc["menu.btn.no"]});
		
		while(UIDialog.Result<0){
			yield return null;
		}
		
		if(UIDialog.Result==1){
			Instance.StartCoroutine(StateMachine.EngineExit());
		}
	}


	public static void Show(AdminUIMode mode, DrawingFunction content)
	{

		Mode= mode;
		Content= content;


		// Any mode other than Embedded, NotValid included, takes the standalone branch.
		if(Mode==AdminUIMode.Embedded){
			Base= new DrawingFunction(AdminWindows.BaseEmbedded.Draw);

			UIManager.ShowSectorAndDepentands("adminmenu");

		}
		else{
			UIManager.HideSectorAndAllChilds("adminmenu");
			UIManager.ShowBrick("admin");

			Base= new DrawingFunction(AdminWindows.BaseStandalone.Draw);

		}
	}

	public static void Hide()
	{
		UIManager.HideBrick("admin");
		UIManager.HideSectorAndAllChilds("adminmenu");

		Mode= AdminUIMode.NotValid;
		Base= null;
		Content= null;

	}



	void Awake()
	{
		Instance=this;
	}




	void OnGUI()
	{
		if(!gameObject.active || !isReady) return;

		
		uiColor.a= alpha;
		GUI.skin= mainSkin;
		GUI.depth= uiLayer;
		GUI.color= uiColor;


		// Base is drawn before Content, so the page is painted on top of the frame.
		if(Base!=null) Base();
		if(Content!=null) Content();


		if (UIManager.tooltip!="") UIManager.DrawTooltip();
	}

}
