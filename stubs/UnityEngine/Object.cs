// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, with Unity's activation and lifecycle rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		public virtual string name { get { return _name; } set { _name = value; } }
		internal bool destroyed;

		// Unity's "fake null": a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static GameObject Instantiate(GameObject original) { return Instantiate(original, null); }

		public static GameObject Instantiate(GameObject original, Transform parent)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(original, map);
			foreach (Component c in map.Values.OfType<Component>())
			{
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						// Only fields holding a single Object are remapped to the copy, so
						// references inside lists or arrays still point at the original's objects,
						// whereas Unity remaps those too.
						Object v = f.GetValue(c) as Object, mapped;
						if (v != null && map.TryGetValue(v, out mapped)) f.SetValue(c, mapped);
					}
				}
			}
			copy.name = original.name + "(Clone)";
			if (parent != null) copy.transform.Attach(parent);
			Lifecycle.Refresh(copy);
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			Component c = original as Component;
			if (c != null) return (T)(Object)Instantiate(c.gameObject).GetComponent(c.GetType());
			return (T)(Object)Instantiate((GameObject)(Object)original);
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, true);
			go.activeSelfValue = source.activeSelf;
			map[source] = go;
			RectTransform from = source.transform as RectTransform, to = go.transform as RectTransform;
			to.CopyLayout(from);
			map[from] = to;
			foreach (Component c in source.components.Where(x => !(x is Transform)))
			{
				// MemberwiseClone copies every field, non-serialized ones too, where Unity copies
				// only serialized fields.
				var copy = (Component)c.MemberwiseClone();
				copy.gameObject = go;
				copy.ResetState();
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in from.children)
			{
				CloneTree(child.gameObject, map).transform.Attach(to);
			}
			return go;
		}

		/// <summary>
		/// Destruction takes effect at once here, while Unity defers it to the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				// A component destroyed on its own gets OnDisable but no OnDestroy here, unlike
				// Unity.
				Component c = (Component)obj;
				c.gameObject.components.Remove(c);
				c.Disable();
				c.destroyed = true;
				return;
			}
			go.transform.Attach(null);
			go.inScene = false;
			go.DestroyTree();
		}

		/// <summary>
		/// This does nothing in this stub, and PlayerLoop.Reset destroys such objects with the rest
		/// of the scene, while in Unity they survive a scene load.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
	}

	public sealed class GameObject : Object
	{
		// Every object of the scene, in creation order (the player loop runs them in this order).
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		// Scene objects take part in the player loop; prefab assets loaded from Resources don't.
		internal bool inScene;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			if (inScene) scene.Add(this);
			var t = new RectTransform();
			t.gameObject = this;
			components.Add(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return activeSelfValue && inScene && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			Lifecycle.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Lifecycle.Refresh(this);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		/// <summary>
		/// Calls the method on every MonoBehaviour of this object that has it; an inactive object gets
		/// no message, as in Unity. A string argument is parsed to the parameter's type, so a host can
		/// pass what it reads.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (Component c in activeInHierarchy ? components.ToArray() : new Component[0])
			{
				MethodInfo m = Lifecycle.Find(c.GetType(), methodName, value == null ? 0 : 1);
				if (m == null) continue;
				received = true;
				object[] args = new object[m.GetParameters().Length];
				if (args.Length == 1)
				{
					Type p = m.GetParameters()[0].ParameterType;
					args[0] = value is string && p != typeof(string)
						? (p.IsEnum ? Enum.Parse(p, (string)value) : Convert.ChangeType(value, p, System.Globalization.CultureInfo.InvariantCulture))
						: value;
				}
				Lifecycle.Invoke(c, m, args);
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal void DestroyTree()
		{
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
			foreach (Component c in components) { c.Disable(); c.destroyed = true; }
			// OnDestroy goes to every MonoBehaviour here, even one never awoken, while Unity calls
			// it only for objects that were once active.
			Lifecycle.Call(components.OfType<MonoBehaviour>(), "OnDestroy");
			destroyed = true;
			scene.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		internal virtual void ResetState() { }
		internal virtual void Disable() { }
	}

	public class Behaviour : Component
	{
		internal bool awoken, live;
		internal override void ResetState() { awoken = live = false; }

		internal override void Disable()
		{
			if (!live) return;
			live = false;
			Lifecycle.Call(new[] { this }, "OnDisable");
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> coroutines = new List<Coroutine>();
		internal bool started;

		internal override void ResetState()
		{
			base.ResetState();
			coroutines = new List<Coroutine>();
			started = false;
		}

		internal override void Disable()
		{
			base.Disable();
			if (!gameObject.activeInHierarchy) StopAllCoroutines();
		}

		/// <summary>Runs the routine at once up to its first yield; refused on an inactive object, as in Unity.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(routine);
			coroutines.Add(co);
			co.Advance(true);
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines) co.done = true;
			coroutines.Clear();
		}
	}

	public class Transform : Component
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return _parent; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// worldPositionStays is ignored and nothing is repositioned, whereas Unity keeps the world
		/// position when it is true.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			Attach(parent);
			Lifecycle.Refresh(gameObject);
		}

		internal void Attach(Transform parent)
		{
			if (_parent != null) _parent.children.Remove(this);
			_parent = parent;
			if (parent != null) parent.children.Add(this);
		}

		public void SetAsLastSibling()
		{
			if (_parent == null) return;
			_parent.children.Remove(this);
			_parent.children.Add(this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100, 100);

		/// <summary>The size is the sizeDelta alone (no layout against the parent is computed).</summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }

		internal void CopyLayout(RectTransform from)
		{
			anchorMin = from.anchorMin;
			anchorMax = from.anchorMax;
			anchoredPosition = from.anchoredPosition;
			sizeDelta = from.sizeDelta;
			localScale = from.localScale;
		}
	}
}
