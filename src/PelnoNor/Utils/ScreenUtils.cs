using UnityEngine;

namespace PelnoNor.Utils
{
	public static class ScreenUtils
	{
		/// <summary>
		/// The world-space width and height an orthographic camera sees.
		/// </summary>
		public static Vector2 GetOrthographicCameraWorldSize(Camera camera)
		{
			return new Vector2(2f * camera.orthographicSize * camera.aspect, 2f * camera.orthographicSize);
		}
	}
}
