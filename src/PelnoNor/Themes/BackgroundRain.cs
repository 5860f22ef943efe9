using UnityEngine;

namespace PelnoNor.Themes
{
	/// <summary>
	/// The decorative background behind the menus, hidden while a puzzle is played.
	/// </summary>
	public class BackgroundRain : MonoBehaviour
	{
		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
