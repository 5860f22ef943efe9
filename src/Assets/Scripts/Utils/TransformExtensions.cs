using UnityEngine;

namespace Assets.Scripts.Utils
{
	public static class TransformExtensions
	{
		/// <summary>
		/// The nearest parent, not the transform itself, active or not, that holds a T; null if none.
		/// </summary>
		public static T GetComponentInParentOnlyAlways<T>(this Transform transform) where T : Component
		{
			for (Transform parent = transform.parent; parent != null; parent = parent.parent)
			{
				T component = parent.GetComponent<T>();
				if (component != null)
				{
					return component;
				}
			}

			return null;
		}
	}
}
