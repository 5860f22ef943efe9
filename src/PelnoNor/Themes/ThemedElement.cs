using System;
using UnityEngine;
using UnityEngine.UI;

namespace PelnoNor.Themes
{
	/// <summary>
	/// A UI element whose graphic takes the colour of the theme group it is set to.
	/// </summary>
	public class ThemedElement : MonoBehaviour
	{
		[Serializable]
		public struct TargetGroupProperty
		{
			public Color color;
		}

		public void SetTargetGroup(TargetGroupProperty group)
		{
			// Looked up on each call: callers may set a group from their own Awake, before this
			// one's.
			GetComponent<Graphic>().color = group.color;
		}
	}
}
