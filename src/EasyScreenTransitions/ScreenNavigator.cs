using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EasyScreenTransitions
{
	/// <summary>
	/// Moves between the screens, keeping the screens left (with their parameters) on a back stack.
	/// </summary>
	public class ScreenNavigator : MonoBehaviour
	{
		public static ScreenNavigator current;

		/// <summary>
		/// Every screen; the first is shown at start.
		/// </summary>
		public GUIScreen[] screens;

		/// <summary>
		/// When set, the next change leaves the current screen off the back stack; it then resets.
		/// </summary>
		public bool nextScreenReplacesCurrent;

		/// <summary>
		/// Fired before a change, with the screen left (null at start) and the screen shown.
		/// </summary>
		public event Action<GUIScreen, GUIScreen> ScreenWillChange;

		private readonly Stack<KeyValuePair<GUIScreen, object>> _backStack = new Stack<KeyValuePair<GUIScreen, object>>();
		private GUIScreen _currentScreen;
		private object _currentParameter;

		private void Awake()
		{
			current = this;
		}

		private void Start()
		{
			foreach (GUIScreen screen in screens.Skip(1))
			{
				screen.gameObject.SetActive(false);
			}

			ChangeScreen(screens[0], null, false);
		}

		public void GoToScreen<T>(object parameter) where T : GUIScreen
		{
			Navigate(screens.OfType<T>().First(), parameter);
		}

		public void GoToScreen(GUIScreen screen)
		{
			Navigate(screen, null);
		}

		public void GoBack()
		{
			if (_backStack.Count > 0)
			{
				KeyValuePair<GUIScreen, object> previous = _backStack.Pop();
				ChangeScreen(previous.Key, previous.Value, true);
			}
		}

		/// <summary>
		/// Turns the canvas off while none of the screens on it is active.
		/// </summary>
		public void DisableCanvasIfNotActive(Canvas canvas)
		{
			canvas.enabled = screens.Any(s => s.gameObject.activeSelf && s.parentCanvas == canvas);
		}

		private void Navigate(GUIScreen screen, object parameter)
		{
			if (!nextScreenReplacesCurrent)
			{
				_backStack.Push(new KeyValuePair<GUIScreen, object>(_currentScreen, _currentParameter));
			}

			nextScreenReplacesCurrent = false;
			ChangeScreen(screen, parameter, false);
		}

		private void ChangeScreen(GUIScreen screen, object parameter, bool isNavBack)
		{
			if (ScreenWillChange != null)
			{
				ScreenWillChange(_currentScreen, screen);
			}

			if (_currentScreen != null)
			{
				_currentScreen.Hide(isNavBack);
			}

			_currentScreen = screen;
			_currentParameter = parameter;
			screen.parentCanvas.enabled = true;
			screen.Show(parameter, isNavBack);
		}
	}
}
