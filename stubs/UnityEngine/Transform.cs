// Stands in for UnityEngine's Transform and RectTransform: translation and scale; rotation is kept, not applied.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }

		public Transform parent { get => _parent; set => SetParent(value, true); }
		public int childCount => _children.Count;
		public Transform GetChild(int index) => _children[index];

		public Vector3 lossyScale => _parent == null ? localScale : Mul(_parent.lossyScale, localScale);

		public Vector3 position
		{
			get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
			set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}

		public Vector3 TransformPoint(Vector3 point) => position + Mul(lossyScale, point);

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 d = point - position, s = lossyScale;
			return new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			_parent?._children.Remove(this);
			_parent = parent;
			parent?._children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				var s = parent == null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(scale.x / s.x, scale.y / s.y, scale.z / s.z);
			}
			Engine.Wake(gameObject);
		}

		public void SetAsLastSibling()
		{
			_parent?._children.Remove(this);
			_parent?._children.Add(this);
		}

		static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}

	// The pivot is the centre; anchoredPosition is the local position's x and y.
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
		/// <summary>
		/// Always sizeDelta around the centre here; in Unity sizeDelta equals the rect's size only
		/// when the anchors meet at one point.
		/// </summary>
		public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);

		public Vector2 anchoredPosition
		{
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
	}
}
