// Stands in for UnityEngine.UI: graphics, selectables, scrolling and layout components.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Text : Graphic
	{
		public string text { get; set; }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
	}

	// value stays within [0, maxValue].
	public class Slider : Selectable
	{
		/// <summary>
		/// Unity's Slider also has a settable minValue and wholeNumbers rounding; here the lower
		/// bound is always 0.
		/// </summary>
		float _value, _maxValue = 1f;

		public float maxValue { get => _maxValue; set { _maxValue = value; this.value = _value; } }
		public float value { get => _value; set => _value = Mathf.Clamp(value, 0, maxValue); }
	}

	public class ScrollRect : Behaviour
	{
		public float horizontalNormalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; }
	}

	public class HorizontalLayoutGroup : Behaviour
	{
		public float spacing { get; set; }
	}

	public class LayoutElement : Behaviour
	{
		public float preferredWidth { get; set; }
	}

	public class GraphicRaycaster : Behaviour
	{
	}
}
