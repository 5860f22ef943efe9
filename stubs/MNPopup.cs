// Stands in for the native dialog plugin: Show prints the popup and keeps it open until an action is chosen.
using System;
using System.Collections.Generic;

public class MNPopup
{
	public static MNPopup current;

	public string title;
	public string message;
	public readonly List<string> actions = new List<string>();
	private readonly List<Action> _handlers = new List<Action>();

	public MNPopup(string title, string message)
	{
		this.title = title;
		this.message = message;
	}

	public void AddAction(string name, Action action)
	{
		actions.Add(name);
		_handlers.Add(action);
	}

	public void Show()
	{
		Console.WriteLine("Popup: " + title + " | " + message + (actions.Count > 0 ? " [" + string.Join("] [", actions) + "]" : ""));
		current = this;
	}

	// Closes the popup, then runs the named action (which may show another).
	public void Choose(string actionName)
	{
		current = null;
		_handlers[actions.IndexOf(actionName)]();
	}

	internal static void Clear()
	{
		current = null;
	}
}
