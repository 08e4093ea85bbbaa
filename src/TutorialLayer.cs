/*
 * Runs the on-screen tutorial for the current quote. Start builds a hidden message box and a
 * hidden arrow from prefabs. StartTutorial or ContinueTutorial sets a flag, and Update acts only
 * while that flag is set. Each frame Update fetches the quote's tutorial from TutorialManager,
 * advances its command state, shows the command's message, and in the waiting state bobs the arrow
 * above the named control. PauseTutorial clears the flag and hides both visuals.
 */
using UnityEngine;
using Evrerel.Interface;
using Evrerel.Network;

public class TutorialLayer : Control {
	public Message MainMessage;

	public Control vArrow;
	/// <summary>
	/// Bob offset in the range -1 to +1, with its own target and its velocity; SmoothDamp needs the
	/// velocity to carry over between frames.
	/// </summary>
	float arrowAddDelta = 0.0f;
	float arrowAddDeltaTarget = 1.0f;
	float arrowAddDeltaSpeed = 0.0f;

	bool tutorialActive = false;

	public TutorialLayer() {}

	public void Start() {
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;

		// MainMessage init
		GameObject tmplMainMessage = WTQUtils.CreateTemplate("Message");
		MainMessage = ((GameObject)GameObject.Instantiate(tmplMainMessage)).GetComponent<Message>();
		MainMessage.gameObject.transform.parent = transform;
		// The tutorial is looked up when the click happens, so the handler acts on whichever quote
		// is current then.
		MainMessage.OnMessageClick = delegate() { 
			Debug.Log("Tutorial Message clicked");
			MainMessage.gameObject.SetActive(false);
			Tutorial tutorial = TutorialManager.Instance.GetTutorialByQuote(GameManager.currentQuote);
			tutorial.CloseMessage();
		};
		MainMessage.gameObject.SetActive(false);

		GameObject tmplVArrow = WTQUtils.CreateTemplate("vArrow");
		vArrow = ((GameObject)GameObject.Instantiate(tmplVArrow)).GetComponent<Control>();
		vArrow.transform.parent = transform;
		vArrow.SetActive(false);
	}

	public void StartTutorial(int tutorialCommand) {
		Tutorial tutorial = TutorialManager.Instance.GetTutorialByQuote(GameManager.currentQuote);
		if (tutorial != null) {
			tutorial.Reset(tutorialCommand);	
		}
		// The flag is set only when a tutorial exists for the quote, and only then is the tutorial
		// reset.
		tutorialActive = tutorial != null;
	}

	public void PauseTutorial() {
		tutorialActive = false;
		vArrow.SetActive(false);
		MainMessage.gameObject.SetActive(false);
	}
	public void ContinueTutorial() {
		// Unlike StartTutorial, this does not reset the tutorial, so it resumes from its current
		// command.
		if (tutorialActive) return;
		if (TutorialManager.Instance.QuoteHasTutorial(GameManager.currentQuote)) {
			tutorialActive = true;
		}
	}

	public void Update() {
		if (!tutorialActive) return;
		Application.targetFrameRate = 40;

		Tutorial tutorial = TutorialManager.Instance.GetTutorialByQuote(GameManager.currentQuote);

		if (tutorial.state == CommandState.CommandNext) {
			tutorial.NextCommand();
		}

		if (tutorial.state == CommandState.CommandShow) {
			// A command with an empty message goes straight to CommandWait, so the arrow code
			// below runs in the same frame.
			if (tutorial.GetMessage().Length > 0) {
				MainMessage.gameObject.SetActive(true);
				MainMessage.MessageText.Text = tutorial.GetMessage();
			} else {
				tutorial.state = CommandState.CommandWait;
			}
		} else {
			MainMessage.gameObject.SetActive(false);
		}

		// If the named object is missing or has no Control, vArrow is left as it was.
		if (tutorial.state == CommandState.CommandWait && tutorial.GetObjectName() != string.Empty) {
			GameObject target = GameObject.Find(tutorial.GetObjectName());
			Control targetControl = target == null ? null : target.GetComponent<Control>();
			if (targetControl != null) {
				if (SmoothDamp(
					ref arrowAddDelta,
					arrowAddDeltaTarget,
					ref arrowAddDeltaSpeed,
					0.25f)) {
					// Flipping the target's sign when it is reached makes the offset swing between
					// +1 and -1.
					arrowAddDeltaTarget = -arrowAddDeltaTarget;
				}

				float arrowHeight = vArrow.DesignSize.y;
				float setHeight = targetControl.get_size(false).y;

				Vector3 arrowSetTo = targetControl.get_position() / targetControl.PixelScale;
				Debug.Log("Point: " + arrowSetTo);

				// The target position is converted to design units and shifted by half the screen
				// in this layer's units, and the arrow is centred horizontally. It sits half the
				// target's height above its centre, and the bob adds up to ±arrowHeight/8, which
				// is ±10 for an arrow 80 units high.
				vArrow.BorderMin.x = arrowSetTo.x - vArrow.DesignSize.x / 2f + Screen.width / (2f * PixelScale);
				vArrow.BorderMin.y = arrowSetTo.y + setHeight / 2f + arrowAddDelta * arrowHeight / 8f + Screen.height / (2f * PixelScale);

				vArrow.SetActive(true);
			}
		} else {
			vArrow.SetActive(false);
			// The bob restarts from rest the next time the arrow appears.
			arrowAddDelta = arrowAddDeltaTarget;
			arrowAddDeltaSpeed = 0;
		}

		if (tutorial.state == CommandState.Finished) {
			tutorialActive = false;
		}

		tutorial.ChangeTimePassed();
	}

	/// <summary>
	/// Returns true only when val already equals target exactly, and then zeroes speed. Otherwise
	/// the damping time is scaled by the relative gap: val 0.5 and target 1 give 0.5/1 = 0.5, so
	/// the time is 0.125. A gap of 0.01 or less snaps val to target and returns false, so the next
	/// call returns true. When target is 0, val itself is used as the relative gap.
	/// </summary>
	public static bool SmoothDamp(ref float val, float target, ref float speed, float time) {
		if (val == target) {
			speed = 0f;
			return true;
		}
		float relative = Mathf.Abs(val - target) / Mathf.Max(Mathf.Abs(val), Mathf.Abs(target));
		if (target == 0f) {
			relative = val;
		}
		if (relative > 0.01f) {
			val = Mathf.SmoothDamp(val, target, ref speed, time * relative);
		} else {
			val = target;
		}
		return false;
	}
}
