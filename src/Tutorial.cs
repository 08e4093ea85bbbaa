/*
 * Steps through a tutorial's commands as a state machine. A command is shown first, and closing
 * its message either waits for a matching action string or marks the command executed. One second
 * after execution the state moves to CommandNext, and NextCommand then advances or finishes.
 * Commands flagged syncWithLevels save the next index to the game state, so Reset can resume from
 * there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialCommand
{
	public string message;

	public string go_name;

	public string desc;

	public bool syncWithLevels;

	public TutorialCommand (string _message, string _go_name, string _desc, bool _syncWithLevels)
	{
		this.message = _message;
		this.go_name = _go_name;
		this.desc = _desc;
		this.syncWithLevels = _syncWithLevels;
	}
}

public class Tutorial
{
	private DateTime executedTime;

	public List<TutorialCommand> commands = new List<TutorialCommand> ();

	/// <summary>
	/// Starts at -1, outside the list, so GetMessage, GetObjectName and SyncWithLevels give null or
	/// false until Reset runs.
	/// </summary>
	private int currentCommand = -1;

	public CommandState state = CommandState.CommandNext;

	public string subs;

	public void Reset (int command)
	{
		// -1 means start from scratch: substitutes are applied and the index moves to 0. An index
		// at or past the end, including 0 on an empty list, is saved and marks the tutorial
		// Finished.
		this.currentCommand = command;
		if (this.currentCommand == -1) {
			GameManager.Instance.gameState.ChangeSubstitutes (this.subs);
			this.currentCommand++;
		}
		if (this.currentCommand >= this.commands.Count) {
			GameManager.Instance.gameState.tutorialCommand = this.currentCommand;
			this.state = CommandState.Finished;
		} else {
			this.state = CommandState.CommandShow;
		}
		if (this.currentCommand == 0 && this.state != CommandState.Finished) {
			GameManager.Instance.gameState.ChangeSubstitutes (this.subs);
		}
	}

	public bool ActionCheck (string action)
	{
		// Only an exact string match counts; once finished every action is allowed, and in any
		// other state a mismatch returns false.
		if (this.state == CommandState.CommandWait && action == this.commands [this.currentCommand].desc) {
			this.state = CommandState.CommandExecuted;
			this.executedTime = DateTime.Now;
			return true;
		}
		return this.state == CommandState.Finished;
	}

	public void CloseMessage ()
	{
		if (this.state != CommandState.CommandShow) {
			return;
		}
		if (this.commands [this.currentCommand].desc != null && this.commands [this.currentCommand].desc != string.Empty) {
			this.state = CommandState.CommandWait;
		} else {
			this.state = CommandState.CommandExecuted;
			this.executedTime = DateTime.Now;
		}
	}

	public void ChangeTimePassed ()
	{
		if (this.state != CommandState.CommandExecuted) {
			return;
		}
		// Meant to be polled; it changes state only once more than a second has passed since
		// executedTime.
		double totalSeconds = DateTime.Now.Subtract (this.executedTime).TotalSeconds;
		if (totalSeconds > 1.0) {
			this.state = CommandState.CommandNext;
		}
	}

	public void NextCommand ()
	{
		// The flag is read from the command being left, so leaving a synced command at index 3
		// stores 4.
		if (this.SyncWithLevels) {
			this.currentCommand++;
			GameManager.Instance.gameState.tutorialCommand = this.currentCommand;
			GameManager.Instance.SyncGameState ();
		} else {
			this.currentCommand++;
		}
		if (this.currentCommand <= this.commands.Count - 1) {
			this.state = CommandState.CommandShow;
		} else {
			this.state = CommandState.Finished;
			GameManager.Instance.CheckSolved ();
		}
	}

	public string GetMessage ()
	{
		if (this.currentCommand >= 0 && this.currentCommand < this.commands.Count) {
			return this.commands [this.currentCommand].message;
		}
		return null;
	}

	public string GetObjectName ()
	{
		if (this.currentCommand >= 0 && this.currentCommand < this.commands.Count) {
			return this.commands [this.currentCommand].go_name;
		}
		return null;
	}

	public bool SyncWithLevels {
		get {
			return this.currentCommand >= 0 && this.currentCommand < this.commands.Count && this.commands [this.currentCommand].syncWithLevels;
		}
	}
}
