/*
 * Builds every tutorial once, in the private constructor of the eagerly created singleton, and
 * files each under a quote ID from 1001 to 1008. Lookups return nothing in multiplayer, so
 * tutorials run only in single-player games. Each Tutorial gets an ordered command list and a subs
 * string, which Tutorial.Reset passes to ChangeSubstitutes before the first command.
 */
using System.Collections.Generic;
using Evrerel.Interface;

public class TutorialManager
{
	/// <summary>
	/// Created when the type initializes, so Localization.Localize runs for every message then, and
	/// the stored strings do not follow later language changes.
	/// </summary>
	private static readonly TutorialManager instance = new TutorialManager ();

	public Dictionary<int, Tutorial> tutorials = new Dictionary<int, Tutorial> ();

	public static TutorialManager Instance {
		get {
			return TutorialManager.instance;
		}
	}

	/// <summary>
	/// Returns null both in multiplayer and for a quote without a tutorial, so one null check
	/// covers either case.
	/// </summary>
	public Tutorial GetTutorialByQuote (int quoteID)
	{
		if (GameManager.Instance.multiplayer) {
			return null;
		}
		if (this.tutorials.ContainsKey (quoteID)) {
			return this.tutorials [quoteID];
		}
		return null;
	}

	public bool QuoteHasTutorial (int quoteID)
	{
		return !GameManager.Instance.multiplayer && this.tutorials.ContainsKey (quoteID);
	}

	private TutorialManager ()
	{
		// Each command holds a message, the name of the object to point at, the action string
		// ActionCheck expects, and whether leaving it saves progress. An empty action string lets
		// the step end when its message is closed.
		Tutorial tutorial = new Tutorial ();
		tutorial.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_01_01"), string.Empty, string.Empty, false));
		tutorial.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_01_02"), string.Empty, string.Empty, false));
		tutorial.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_01_03"), string.Empty, string.Empty, false));
		// Leaving this fourth command stores index 4, so a resumed game starts at TUTORIAL_01_05.
		tutorial.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_01_04"), string.Empty, string.Empty, true));
		tutorial.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_01_05"), string.Empty, string.Empty, false));
		tutorial.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_01_06"), "E_key", "E_key pressed", false));
		// The last command is synced, so finishing stores 7, the command count, and a later
		// Reset(7) finishes at once.
		tutorial.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_01_07"), "O_key", "O_key pressed", true));
		tutorial.subs = "abcdofghijklmnepqrstuvwxyz";
		this.tutorials.Add (1001, tutorial);
		Tutorial tutorial2 = new Tutorial ();
		// Seventeen commands; progress is saved on leaving indices 4, 7, 11 and 16.
		tutorial2.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_02_01"), string.Empty, string.Empty, false));
		tutorial2.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_02_02"), string.Empty, string.Empty, false));
		tutorial2.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_02_03"), string.Empty, string.Empty, false));
		tutorial2.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_02_04"), "X_key", "X_key pressed", false));
		tutorial2.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_02_05"), "I_key", "I_key pressed", true));
		tutorial2.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_02_06"), string.Empty, string.Empty, false));
		// "I_key longpress" differs from "I_key pressed", so ActionCheck accepts only the
		// long-press action here.
		tutorial2.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_02_07"), "I_key", "I_key longpress", false));
		tutorial2.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_02_08"), string.Empty, string.Empty, true));
		tutorial2.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_02_09"), string.Empty, string.Empty, false));
		tutorial2.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_02_10"), "Z_key", "Z_key pressed", false));
		// With an empty message, GetMessage returns an empty string while this step waits for the
		// "A_key pressed" action.
		tutorial2.commands.Add (new TutorialCommand (string.Empty, "A_key", "A_key pressed", false));
		tutorial2.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_02_12"), string.Empty, string.Empty, true));
		tutorial2.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_02_13"), string.Empty, string.Empty, false));
		tutorial2.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_02_14"), "E_key", "E_key pressed", false));
		tutorial2.commands.Add (new TutorialCommand (string.Empty, "G_key", "G_key pressed", false));
		tutorial2.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_02_16"), "W_key", "W_key pressed", false));
		tutorial2.commands.Add (new TutorialCommand (string.Empty, "N_key", "N_key pressed", true));
		tutorial2.subs = "zbcdgfehxjklmwopqrstuvniya";
		this.tutorials.Add (1002, tutorial2);
		Tutorial tutorial3 = new Tutorial ();
		tutorial3.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_03_01"), string.Empty, string.Empty, false));
		tutorial3.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_03_02"), string.Empty, string.Empty, false));
		tutorial3.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_03_03"), "O_key", "O_key pressed", false));
		tutorial3.commands.Add (new TutorialCommand (string.Empty, "T_key", "T_key pressed", false));
		tutorial3.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_03_05"), string.Empty, string.Empty, true));
		tutorial3.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_03_06"), "A_key", "A_key pressed", false));
		tutorial3.commands.Add (new TutorialCommand (string.Empty, "O_key", "O_key pressed", true));
		tutorial3.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_03_08"), "Y_key", "Y_key pressed", false));
		tutorial3.commands.Add (new TutorialCommand (string.Empty, "B_key", "B_key pressed", false));
		tutorial3.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_03_10"), "K_key", "K_key pressed", false));
		tutorial3.commands.Add (new TutorialCommand (string.Empty, "U_key", "U_key pressed", false));
		tutorial3.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_03_12"), string.Empty, string.Empty, true));
		tutorial3.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_03_13"), string.Empty, string.Empty, false));
		tutorial3.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_03_14"), "J_key", "J_key pressed", false));
		tutorial3.commands.Add (new TutorialCommand (string.Empty, "L_key", "L_key pressed", true));
		tutorial3.subs = "tycdefghilujmnapqrsokvwxbz";
		this.tutorials.Add (1003, tutorial3);
		Tutorial tutorial4 = new Tutorial ();
		tutorial4.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_04_01"), string.Empty, string.Empty, false));
		tutorial4.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_04_02"), string.Empty, string.Empty, false));
		tutorial4.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_04_03"), string.Empty, string.Empty, false));
		tutorial4.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_04_04"), string.Empty, string.Empty, false));
		// These steps wait for action strings from hint controls, pointed at by go_name such as
		// Button_Hint, rather than letter keys.
		tutorial4.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_04_05"), "Button_Hint", "hint_btn pressed", false));
		tutorial4.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_04_06"), string.Empty, string.Empty, false));
		tutorial4.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_04_07"), "Hint1Button", "hint1_button pressed", false));
		tutorial4.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_04_08"), "J_key", "J_key pressed", false));
		tutorial4.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_04_09"), string.Empty, string.Empty, true));
		tutorial4.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_04_10"), "Button_Hint", "hint_btn pressed", false));
		tutorial4.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_04_11"), "Hint2Button", "hint2_button pressed", false));
		tutorial4.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_04_12"), "T_key", "T_key pressed", false));
		tutorial4.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_04_13"), string.Empty, string.Empty, true));
		tutorial4.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_04_14"), "N_key", "N_key pressed", false));
		tutorial4.commands.Add (new TutorialCommand (string.Empty, "R_key", "R_key pressed", true));
		tutorial4.subs = "abcdjfghieklmropqnswuvtxyz";
		this.tutorials.Add (1004, tutorial4);
		Tutorial tutorial5 = new Tutorial ();
		// A single synced command: closing its message and the one-second delay finish the
		// tutorial and store 1.
		tutorial5.commands.Add (new TutorialCommand (Localization.Localize ("TUTORIAL_05_01"), string.Empty, string.Empty, true));
		tutorial5.subs = "ubcdofghijklmnapqrstevwxyz";
		this.tutorials.Add (1005, tutorial5);
		Tutorial tutorial6 = new Tutorial ();
		// With no commands, Reset(-1) applies the substitutes, finds index 0 at the end of the
		// empty list, stores 0 and finishes, so only the substitutes take effect.
		tutorial6.subs = "obcnefmhijkldgapqrstuvwxyz";
		this.tutorials.Add (1006, tutorial6);
		Tutorial tutorial7 = new Tutorial ();
		tutorial7.subs = "nbcdifesajklmhopqgrtuvwxyz";
		this.tutorials.Add (1007, tutorial7);
		Tutorial tutorial8 = new Tutorial ();
		tutorial8.subs = "tbcdefghijvomnlpqrsaukwxyz";
		this.tutorials.Add (1008, tutorial8);
	}
}
