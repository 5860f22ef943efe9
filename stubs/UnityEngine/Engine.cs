// Stands in for the Unity player loop: messages, frames, coroutines, cloning (stand-in only API: RunFrame, Reset).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

		// One frame: time, input edges, Start (pending), Update, coroutines, then GoKit's tweens.
		public static void RunFrame(float deltaTime)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.Frame();
			foreach (var c in Live())
				if (c._awoken && !c._started && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
				{
					c._started = true;
					Send(c, "Start");
				}
			foreach (var c in Live())
				if (c._started && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
					Send(c, "Update");
			foreach (var co in _coroutines.ToArray())
				if (!co.owner || !co.owner.gameObject.activeInHierarchy)
					_coroutines.Remove(co);
				else if (co.frame < Time.frameCount)
					Step(co);
			Go.UpdateTweens(deltaTime);
		}

		// Destroys every object and clears the engine's statics, for a fresh start.
		public static void Reset()
		{
			foreach (var go in objects.ToArray())
				Object.Destroy(go);
			objects.Clear();
			_coroutines.Clear();
			Time.time = Time.deltaTime = 0;
			Time.frameCount = 0;
			Input.Clear();
			Camera.main = null;
			AudioSource.played.Clear();
			Go.Clear();
			MNPopup.Clear();
			PlayerPrefs.Clear();
		}

		// Components of active objects, snapshot taken lazily per object so changes mid-frame are safe.
		static IEnumerable<Component> Live() =>
			objects.ToArray().Where(go => go.activeInHierarchy).SelectMany(go => go._components.ToArray()).Where(c => c);

		// Calls a Unity message by name: any visibility, the most derived declaration.
		internal static void Send(Component c, string message)
		{
			var key = (c.GetType(), message);
			if (!_messages.TryGetValue(key, out var method))
			{
				for (var t = key.Item1; method == null && t != null; t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				_messages[key] = method;
			}
			method?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		internal static void Awaken(Component c)
		{
			if (!c._awoken && !c._destroyed && c.gameObject.activeInHierarchy)
			{
				c._awoken = true;
				Send(c, "Awake");
			}
		}

		// Awake, once, on every component of the tree that is now active.
		internal static void Wake(GameObject go)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (var c in go._components.ToArray())
				Awaken(c);
			foreach (var child in go.transform._children.ToArray())
				Wake(child.gameObject);
		}

		internal static void Kill(GameObject go)
		{
			foreach (var c in go._components)
				if (c._awoken)
					Send(c, "OnDestroy");
			foreach (var child in go.transform._children.ToArray())
				Kill(child.gameObject);
			foreach (var c in go._components)
				c._destroyed = true;
			go._destroyed = true;
			objects.Remove(go);
		}

		// Runs the routine to its next yield, which resumes it next frame.
		internal static void Step(Coroutine co)
		{
			if (co.routine.MoveNext())
			{
				co.frame = Time.frameCount;
				if (!_coroutines.Contains(co))
					_coroutines.Add(co);
			}
			else
				_coroutines.Remove(co);
		}

		// Instantiate: clones the whole tree of the original's GameObject and returns the matching clone.
		internal static Object Clone(Object original, Transform parent)
		{
			var map = new Dictionary<Object, Object>();
			var root = original as GameObject ?? ((Component)original).gameObject;
			var pairs = new List<(Component, Component)>();
			var copy = CloneTree(root, map, pairs);
			copy.name = root.name + "(Clone)";
			foreach (var (from, to) in pairs)
				for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || t.Assembly == typeof(Engine).Assembly))
							f.SetValue(to, Remap(f.GetValue(from), map));
			if (parent != null)
				copy.transform.SetParent(parent, false);
			Wake(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var copy = new GameObject(source.name, source.transform is RectTransform) { _active = source._active };
			map[source] = copy;
			foreach (var c in source._components)
			{
				var clone = c is Transform ? copy.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (clone != copy.transform)
					copy.Attach(clone);
				map[c] = clone;
				pairs.Add((c, clone));
			}
			foreach (var child in source.transform._children)
			{
				var childCopy = CloneTree(child.gameObject, map, pairs).transform;
				childCopy._parent = copy.transform;
				copy.transform._children.Add(childCopy);
			}
			return copy;
		}

		// References into the cloned tree point to the clones.
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			return value is Object o && map.TryGetValue(o, out var m) ? m : value;
		}
	}
}
