using System.Collections.Generic;
using UnityEngine;
using Evrerel.Interface;

/// <summary>
/// Drives the registered controls from the pointer once a frame: a press goes to the topmost
/// control under it, a scrollable one only where no other is hit (OnBegin); moving past its
/// ClickLimit makes it a drag (OnMove, handed to the control that scrolls); a release is OnClick
/// when it never moved, OnSlide after a drag of a scrollable control, then OnEnd.
/// </summary>
public class MouseManager
{
	static List<Control> controls = new List<Control>();
	static Control current; // receives the events of the press in progress
	static bool moved;
	static Vector2 startPos, lastPos;
	static float startTime;

	/// <summary>
	/// The control being dragged as a scroll, null otherwise.
	/// </summary>
	public static Control ScrolledControl { get; private set; }

	public static void Register(Control c)
	{
		if (!controls.Contains(c))
			controls.Add(c);
	}

	/// <summary>
	/// A control leaving during its press loses focus and the press ends.
	/// </summary>
	public static void Unregister(Control c)
	{
		controls.Remove(c);
		if (c == current)
		{
			current = ScrolledControl = null;
			c.OnLoseFocus();
		}
	}

	public static void Update()
	{
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
			Begin(pos);

		if (current != null && Input.GetMouseButton(0))
		{
			if (!moved && (pos - startPos).magnitude > current.ClickLimit())
			{
				moved = true;
				var scrolled = FindScrolled(current);
				if (scrolled != null && scrolled != current)
				{
					current.OnLoseFocus();
					current = scrolled;
					current.OnBegin(startPos);
				}
				ScrolledControl = scrolled;
			}
			if (moved && pos != lastPos)
			{
				current.OnMove(pos, pos - lastPos);
				lastPos = pos;
			}
		}

		if (current != null && Input.GetMouseButtonUp(0))
		{
			var c = current;
			current = ScrolledControl = null;
			if (!moved)
				c.OnClick(pos);
			else if (c.IsScrollable())
				c.OnSlide(pos, pos - startPos, Time.time - startTime);
			c.OnEnd();
		}
	}

	static void Begin(Vector2 pos)
	{
		// A press that never saw its release (focus lost) is dropped.
		if (current != null)
			current.OnLoseFocus();
		current = ScrolledControl = null;
		List<int> currentPath = null;
		foreach (var c in controls)
		{
			if (!c.gameObject.activeInHierarchy || !c.HitTest(pos))
				continue;
			var path = DrawPath(c.transform);
			if (current == null || (current.IsScrollable() && !c.IsScrollable())
				|| (current.IsScrollable() == c.IsScrollable() && DrawnAfter(path, currentPath)))
			{
				current = c;
				currentPath = path;
			}
		}
		if (current == null)
			return;
		moved = false;
		startPos = lastPos = pos;
		startTime = Time.time;
		current.OnBegin(pos);
	}

	/// <summary>
	/// From the pressed control up through its registered ancestors: a scrollable one with
	/// ScrollMousePriority scrolls itself and stops the search; one without hands the scroll to its
	/// ScrolledControl unless a scrollable ancestor takes it.
	/// </summary>
	static Control FindScrolled(Control pressed)
	{
		Control scrolled = null;
		for (var t = pressed.transform; t != null; t = t.parent)
		{
			var c = t.GetComponent<Control>();
			if (c == null || !controls.Contains(c) || !c.IsScrollable())
				continue;
			if (c.ScrollMousePriority)
				return c;
			scrolled = c.ScrolledControl;
		}
		return scrolled;
	}

	// Topmost is drawn last: the later in depth-first hierarchy order (children after their parent, later siblings after earlier).
	static List<int> DrawPath(Transform t)
	{
		var path = new List<int>();
		for (; t.parent != null; t = t.parent)
			for (int i = 0; i < t.parent.childCount; i++)
				if (t.parent.GetChild(i) == t)
				{
					path.Insert(0, i);
					break;
				}
		return path;
	}

	static bool DrawnAfter(List<int> a, List<int> b)
	{
		for (int i = 0; i < a.Count && i < b.Count; i++)
			if (a[i] != b[i])
				return a[i] > b[i];
		return a.Count > b.Count;
	}
}
