// Stands in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool _destroyed;

		public virtual string name { get; set; }

		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o._destroyed;

		// Unity's fake null: a destroyed object compares equal to null.
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!Alive(a) && !Alive(b));
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);

		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);

		// Takes effect at once; a GameObject leaves its parent, its whole tree is destroyed.
		public static void Destroy(Object obj)
		{
			// Unity delays destruction until after the current Update loop; here the object
			// compares equal to null at once.
			if (!obj)
				return;
			if (obj is GameObject go)
			{
				go.transform._parent?._children.Remove(go.transform);
				go.transform._parent = null;
				Engine.Kill(go);
			}
			else if (obj is Component c)
			{
				if (c._awoken)
					Engine.Send(c, "OnDestroy");
				c._destroyed = true;
				c.gameObject._components.Remove(c);
			}
			else
				obj._destroyed = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _active = true;

		public Transform transform { get; private set; }
		public bool activeSelf => _active;
		public bool activeInHierarchy => _active && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

		public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
		{
			foreach (var type in components)
				if (!typeof(Transform).IsAssignableFrom(type))
					AddComponent(type);
		}

		internal GameObject(string name, bool rect)
		{
			this.name = name;
			transform = rect ? new RectTransform() : new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			_components.Add(c);
		}

		public void SetActive(bool value)
		{
			_active = value;
			// Unity also sends OnEnable and OnDisable when activation changes; this stub only
			// sends Awake to components not yet awoken.
			Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Awaken(c);
			return c;
		}

		// T may be an interface.
		public T GetComponent<T>()
		{
			foreach (var c in _components)
				if (c is T t)
					return t;
			return default;
		}
	}

	public class Component : Object
	{
		internal bool _awoken, _started;

		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs to the first yield now; yield null resumes next frame.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// The yielded value is never read, so a WaitForSeconds or a nested coroutine also just
			// resumes next frame, unlike Unity.
			var c = new Coroutine { owner = this, routine = routine };
			Engine.Step(c);
			return c;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int frame;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}
}
