using System;
using UnityEngine;

/// <summary>
/// Turns the pointer over a grid into taps, clicks and drags on its cells.
/// </summary>
public class GridInputHandler : MonoBehaviour
{
	public bool enableClicks;

	public event Func<LetterCell,bool> DragStarted;
	/// <summary>Returns true when the drag is done (a word was found).</summary>
	public event Func<LetterCell,Vector3,bool> Dragging;
	public event Action DragFinished;
	public event Action<LetterCell> Clicked;
	public event Action<Vector3> ClickedOutside;
	public event Action<LetterCell> Tapped;

	LetterCell _pressedCell;
	Vector3 _lastPos;
	bool _pressed;
	bool _dragged;
	bool _dragging;

	/// <summary>
	/// With colliders, the cell whose collider holds the point; otherwise the grid's own lookup.
	/// </summary>
	public LetterCell WorldPointToCell(Vector3 worldPos, bool useColliders)
	{
		if (!useColliders)
			return GetComponent<IGridWorldConverter<LetterCell>>().WorldPointToCell(worldPos);

		var hit = Physics2D.OverlapPoint(worldPos);
		return hit != null ? hit.GetComponent<LetterCell>() : null;
	}

	void Update()
	{
		var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		if (Input.GetMouseButtonDown(0))
		{
			_pressed = true;
			_dragged = _dragging = false;
			_lastPos = pos;
			_pressedCell = WorldPointToCell(pos, false);
			if (_pressedCell != null && Tapped != null)
				Tapped(_pressedCell);
		}
		else if (_pressed && Input.GetMouseButtonUp(0))
		{
			_pressed = false;
			if (_dragged)
			{
				if (DragFinished != null)
					DragFinished();
			}
			else if (_pressedCell == null)
			{
				if (ClickedOutside != null)
					ClickedOutside(pos);
			}
			else if (enableClicks && Clicked != null)
				Clicked(_pressedCell);
		}
		else if (_pressed && _pressedCell != null && Input.GetMouseButton(0))
		{
			// Leaving the pressed cell starts the drag; the pointer has moved, so it drags at once.
			if (!_dragged && WorldPointToCell(pos, false) != _pressedCell)
			{
				_dragged = true;
				_dragging = DragStarted != null && DragStarted(_pressedCell);
			}

			if (_dragging && pos != _lastPos)
			{
				_lastPos = pos;
				_dragging = Dragging == null || !Dragging(_pressedCell, pos);
			}
		}
	}
}
