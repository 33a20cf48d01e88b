/*
 * Keeps a queue of draw callbacks and paints only the head each GUI pass, so dialogs appear one at
 * a time in the order they were shown. The Show methods enqueue a callback, reset Result to -1 and
 * show the "dialog" brick. The built-in callbacks read the shared static title, message and
 * buttons, so every queued generic dialog draws whatever the most recent Show call wrote. A
 * pressed button stores its number in Result and calls Clear, which dequeues the head and hides
 * the brick once the queue is empty. Callers poll Result, Visible or IsVisible to learn the
 * outcome.
 */
using System.Collections.Generic;
using UnityEngine;
using Locman = LocManager;
using Uistyles = UIStyles;

[AddComponentMenu("UI/UI Dialog")]
public class UIDialog : UIBrick {

    private static string title = "Title";
    private static string message = "Message Message Message Message Message Message Message Message Message Message Message Message Message Message Message";
    /// <summary>
    /// -1 means no button has been pressed yet; every Show call resets it, and a button sets it to
    /// its index in the buttons array plus one.
    /// </summary>
    public static int Result = -1;			// stores the buttons pressed
    /// <summary>
    /// Reading this before Initalize has created the queue throws a NullReferenceException.
    /// </summary>
    public static bool Visible { get { return Dialogs.Count > 0; } }
    /// <summary>
    /// True while the given draw callback is the dialog on screen, the head of the queue.
    /// </summary>
    public static bool IsVisible(UIManager.UIElement dialog) { return Visible && Dialogs.Peek() == dialog; }
	
    /// <summary>
    /// These rects are computed once, from the screen size when the class is initialized, and are
    /// centred by integer division: a 1024-wide screen puts SizeNormal at x = (1024-461)/2 = 281. A
    /// later resolution change does not move them.
    /// </summary>
    public static Rect SizeNormal   = new Rect((Screen.width-461)/2, (Screen.height-186)/2, 461, 186);    // standard size, used for short messages
	public static Rect SizeSmall    = new Rect((Screen.width-275)/2, (Screen.height-140)/2, 275, 140);
	public static Rect SizeSmallHalf	= new Rect((Screen.width-275)/2, (int) ((Screen.height-140)/2) + 70, 275, 70);
	public static Rect SizeTall	    = new Rect((Screen.width-275)/2, (Screen.height-358)/2, 275, 358);
	/// <summary>
	/// Not centred: its right edge sits 20 pixels left of 24% of the screen width, e.g. on a
	/// 1024-wide screen x = 245 - 275 - 20 = -50.
	/// </summary>
	public static Rect SizeTall_left = new Rect(((int)(Screen.width*0.24f))-275-20, ((Screen.height-560)/2), 275, 560);
    public static Rect SizeLarge    = new Rect((Screen.width - 734)/2, (Screen.height-470)/2, 734, 470);
    public static Rect SizeLargeHalf    = new Rect((Screen.width - 450)/2, (int) ((Screen.height-135)/2), 300, 260);
    public static Rect SizeWide     = new Rect((Screen.width-580)/2, (Screen.height-186)/2, 580, 186); // used for DialogWithCheckbox

    /// <summary>
    /// Holds the draw callbacks, and the head is the dialog on screen. It is created only in
    /// Initalize, so any Show, Clear or Visible call made before that fails.
    /// </summary>
    private static Queue<UIManager.UIElement> Dialogs;
    /// <summary>
    /// Callers set this around a Show call; Clear sets it back to false each time a dialog is
    /// dismissed.
    /// </summary>
    public static bool SuppressBG;
    /// <summary>
    /// Drawn over the whole screen behind the dialog unless SuppressBG is set.
    /// </summary>
    public Texture2D background;
	
	public override void Initalize()
    {
        Dialogs = new Queue<UIManager.UIElement>(16);
    }

    /// <summary>
    /// Draws the head of the queue (its callback draws the title, text and buttons; a pressed
    /// button sets Result and calls Clear).
    /// </summary>
    private void OnGUI()
    {
        // isReady and alpha come from UIBrick. With an empty queue nothing is drawn, even if the
        // brick is still active.
        if (!gameObject.active || !isReady || !Visible) return;

        GUI.skin = mainSkin;
        uiColor.a = alpha;
        GUI.color = uiColor;
        GUI.depth = uiLayer;

        if (!SuppressBG)
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background, ScaleMode.StretchToFill);

        // The callback may call Clear while drawing, which removes it from the queue; the next
        // queued dialog is then drawn from the following GUI pass.
        Dialogs.Peek()();
    }

	/// <summary>
	/// Each read looks the key up in LocManager.loc again, so the text reflects whatever that table
	/// holds at the time.
	/// </summary>
	public static string DefaultYes { get { return Locman.loc["menu.btn.yes"]; } }
	public static string DefaultNo { get { return Locman.loc["menu.btn.no"]; } }
	public static string DefaultOK { get { return Locman.loc["menu.btn.ok"]; } }
	
	
   
    /// <summary>
    /// Drops every queued dialog at once without touching Result or SuppressBG.
    /// </summary>
    public static void ClearAll()
    {
        Dialogs.Clear();
        UIManager.HideBrick("dialog");
    }
    /// <summary>
    /// A dialog's own button handler calls this to dismiss it. Queue.Dequeue on an empty queue
    /// throws InvalidOperationException, so each Clear must match one queued dialog.
    /// </summary>
    public static void Clear()
    {
        SuppressBG = false;
		Dialogs.Dequeue();
        if (Dialogs.Count < 1)
            UIManager.HideBrick("dialog");
    }

    /// <summary>
    /// Queues a custom draw callback. That callback must call Clear itself to be dismissed, and it
    /// may set Result.
    /// </summary>
    public static void ShowDialog(UIManager.UIElement dialog)
    {
        Dialogs.Enqueue(dialog);
        Result = -1;
        UIManager.ShowBrick("dialog");
    }

    public static void ShowDialog(string ptitle, string msg)
    {
        // Delegates for the same static method compare equal, so IsVisible(new
        // UIManager.UIElement(GenericDialog)) recognises this entry.
        Dialogs.Enqueue(new UIManager.UIElement(GenericDialog));
        title = ptitle;
        message = msg;
        // There is a single OK button, so Result becomes 1 when it is pressed.
        buttons = new[] { DefaultOK };
        Result = -1;
        UIManager.ShowBrick("dialog");
    }

    public static void ShowDialog(string ptitle, string msg, params string[] btns)
    {
        Dialogs.Enqueue(new UIManager.UIElement(GenericDialog));
        title = ptitle;
        message = msg;
        buttons = btns;
        Result = -1;
        UIManager.ShowBrick("dialog");
    }

    /// <summary>
    /// Shows text with no buttons. GenericStatus offers no way to close it, so the caller must
    /// remove it with Clear or ClearAll.
    /// </summary>
    public static void ShowStatus(string ptitle, string msg)
    {
        Dialogs.Enqueue(new UIManager.UIElement(GenericStatus));
        title = ptitle;
        message = msg;
        buttons = null;
        Result = -1;
        UIManager.ShowBrick("dialog");
    }

    /// <summary>
    /// waitWindowProgress is the fraction of the bar set by callers and is clamped when drawn;
    /// waitWindowProgress_actual is the pixel width last drawn.
    /// </summary>
    public static float waitWindowProgress = 0;
    public static float waitWindowProgress_actual = 0;
    public static void ShowProgressBar(string pTitle, string pMessage)
    {
        // Delegates for the same static method are equal, so a repeat call only updates the text
        // and progress of the bar already queued instead of queuing a second one.
        if(!Dialogs.Contains(new UIManager.UIElement(GenericProgressBar)))
            Dialogs.Enqueue(new UIManager.UIElement(GenericProgressBar));
        title = pTitle;
        message = pMessage;
        Result = -1;
        // This overload restarts the bar at 0; the other overload sets it to the given fraction.
        waitWindowProgress = 0;
        UIManager.ShowBrick("dialog");
    }
    public static void ShowProgressBar(string pTitle, string pMessage, float prg)
    {
        if (!Dialogs.Contains(new UIManager.UIElement(GenericProgressBar)))
            Dialogs.Enqueue(new UIManager.UIElement(GenericProgressBar));
        title = pTitle;
        message = pMessage;
        Result = -1;
        waitWindowProgress = prg;
        UIManager.ShowBrick("dialog");
    }

    static Rect GenericProgressBar_Rect;
    static Rect GenericProgressBar_Bg;
    static float GenericProgressBar_minPrg;
    public static void GenericProgressBar()
    {
        GUILayout.BeginArea(SizeNormal, "", Uistyles.Styles["waitWindow"]);
        GUILayout.BeginVertical();   
        {   
            GUILayout.FlexibleSpace();
            GUILayout.Label(title, Uistyles.Styles["waitCaption"]);
            GUILayout.Label(message, Uistyles.Styles["waitText"]);
            
            GUILayout.Space(8);
            GenericProgressBar_Bg = GUILayoutUtility.GetRect(344, 12, Uistyles.Styles["waitBarBG"]);
            GenericProgressBar_Rect = GenericProgressBar_Bg;
            GenericProgressBar_minPrg = 12;

            // The width is the fraction times the reserved bar width, kept between 12 pixels and
            // the full bar so that a bar at 0 still shows a stub. With a 344-pixel bar, 0.5 gives
            // 172 and 0 gives 12.
            waitWindowProgress_actual = Mathf.Clamp(GenericProgressBar_Bg.width * waitWindowProgress, GenericProgressBar_minPrg, GenericProgressBar_Bg.width);
            GenericProgressBar_Rect.width = waitWindowProgress_actual;
            GUI.Box(GenericProgressBar_Rect, "", Uistyles.Styles["waitBar"]);
            GUI.Box(GenericProgressBar_Bg, "", Uistyles.Styles["waitBarBG"]);
            GUILayout.FlexibleSpace();
        }
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    public static void GenericStatus()
    {
        GUILayout.BeginArea(SizeNormal, "", Uistyles.Styles["waitWindow"]);
        GUILayout.BeginVertical();
        {	// Start Vertical
            GUILayout.FlexibleSpace();
            GUILayout.Label(title, Uistyles.Styles["waitCaption"]);
            GUILayout.Label(message, Uistyles.Styles["waitText"]);
            GUILayout.FlexibleSpace();

        }
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Labels for GenericDialog and GenericDialogWithCheckbox. In the checkbox dialog, element 0 is
    /// the checkbox label, not a button.
    /// </summary>
    static string[] buttons;

    public static void GenericDialog()
    {
        GUILayout.BeginArea(SizeNormal, "", Uistyles.Styles["Menu_Window"]);
        GUILayout.BeginVertical();
        {	// Start Vertical
            GUILayout.Label(title);
            GUILayout.Space(8);
            GUILayout.Label(message, Uistyles.Styles["Ingame_Dialog"]);

            GUILayout.BeginHorizontal();
            // Result is i + 1, so the first button yields 1 and the second yields 2.
            for (int i = 0; i < buttons.Length;i++ )
                if (GUILayout.Button(buttons[i]))
                {
                    UIManager.PlaySoundClick();
                    Result = i + 1;
                    Clear();
                }
            GUILayout.EndHorizontal();
        }
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    public static bool CheckboxValue;
    /// <summary>
    /// btns must hold at least one entry, because btns[0] labels the checkbox and only the rest
    /// become buttons.
    /// </summary>
    public static void ShowDialogWithCheckbox(string pTitle, string pMessage, bool check, params string[] btns)
    {
        Dialogs.Enqueue(new UIManager.UIElement(GenericDialogWithCheckbox));
        title = pTitle;
        message = pMessage;
        Result = -1;
        buttons = btns;
        CheckboxValue = check;
        UIManager.ShowBrick("dialog");
    }

    public static void GenericDialogWithCheckbox()
    {
        GUILayout.BeginArea(SizeWide, "", Uistyles.Styles["Menu_Window"]);
        GUILayout.BeginVertical();
        {	// Start Vertical
            GUILayout.Label(title);
            GUILayout.Space(8);
            GUILayout.FlexibleSpace();
            GUILayout.Label(message, Uistyles.Styles["Ingame_Dialog"]);

            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
                // Word wrap is switched off only for this toggle so its label stays on one line,
                // then set back to true for the rest of the skin.
                GUI.skin.toggle.wordWrap = false;
                CheckboxValue = GUILayout.Toggle(CheckboxValue, buttons[0]); 
                GUI.skin.toggle.wordWrap = true;
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();

            GUILayout.BeginHorizontal();
            // The loop starts at 1 to skip the checkbox label, and Result is i + 1, so the first
            // real button gives 2 and the second gives 3. Read CheckboxValue together with Result.
            for (int i = 1; i < buttons.Length; i++)
                if (GUILayout.Button(buttons[i]))
                {
                    UIManager.PlaySoundClick();
                    Result = i + 1;
                    Clear();
                }
            GUILayout.EndHorizontal();
        }
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }
}
