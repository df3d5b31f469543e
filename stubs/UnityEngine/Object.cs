// Stand-in for Unity's UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour (plain C#, no engine).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal bool pending;
		internal int id = ++EngineHost.nextId;
		string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && destroyed; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (IsNull(obj) || obj.pending) return;
			obj.pending = true;
			EngineHost.toDestroy.Add(obj);
		}

		/// <summary>
		/// This marks the GameObject to keep whether or not it is a root, unlike Unity, which keeps
		/// only root objects and warns when given a child.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.keep = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineHost.Clone(original, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Clone(original, false, Vector3.zero, Quaternion.identity); }

		/// <summary>The first live one on an active object, in creation order.</summary>
		public static Object FindObjectOfType(System.Type type)
		{
			foreach (Component c in EngineHost.components)
				if (!c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) return c;
			return null;
		}

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool selfActive = true;
		internal bool keep;
		internal bool prefab;

		public Transform transform { get; internal set; }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name)
		{
			this.name = name;
			EngineHost.objects.Add(this);
			transform = new Transform();
			Attach(transform);
		}

		public GameObject(string name, params System.Type[] components) : this(name)
		{
			foreach (System.Type t in components) AddComponent(t);
		}

		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			bool was = activeInHierarchy;
			selfActive = value;
			EngineHost.ActiveChanged(was, activeInHierarchy);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			comps.Add(c);
			if (!prefab) EngineHost.components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Awake runs at once when the object is active (deferred while a scene builder runs).</summary>
		public Component AddComponent(System.Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
				return transform;
			}
			Component c = (Component)System.Activator.CreateInstance(componentType, true);
			EngineHost.FillSerialized(c);
			Attach(c);
			if (!EngineHost.Deferred && activeInHierarchy) EngineHost.AwakeAll();
			return c;
		}

		public T GetComponent<T>() { object c = GetComponent(typeof(T)); return c == null ? default(T) : (T)c; }

		public Component GetComponent(System.Type type)
		{
			foreach (Component c in comps)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		/// <summary>The component whose class has this name.</summary>
		public Component GetComponent(string type)
		{
			foreach (Component c in comps)
				if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in comps)
				if (!c.destroyed && c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		/// <summary>Self first, then the children depth first; skips objects set inactive below this one.</summary>
		public T GetComponentInChildren<T>()
		{
			if (!selfActive) return default(T);
			T found = GetComponent<T>();
			if (found != null) return found;
			foreach (Transform child in transform.children)
			{
				found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		/// <summary>Calls the named method (public or not) on every MonoBehaviour of this object; logs when none has it.</summary>
		public void SendMessage(string methodName) { Send(methodName, false, null, true); }
		public void SendMessage(string methodName, object value) { Send(methodName, true, value, true); }

		/// <summary>
		/// This sends even while the object is inactive and checks only that it is not destroyed,
		/// unlike Unity, which sends no message to an inactive object. A missing receiver is only
		/// logged with Debug.Log here, where Unity logs it as an error.
		/// </summary>
		internal void Send(string methodName, bool hasArg, object arg, bool requireReceiver)
		{
			if (destroyed) return;
			bool received = false;
			foreach (Component c in comps.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				MethodInfo m = hasArg ? EngineHost.Method(mb.GetType(), methodName, 1) : null;
				if (m == null || (arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))) m = EngineHost.Method(mb.GetType(), methodName, 0);
				if (m == null) continue;
				received = true;
				EngineHost.Call(mb, m, m.GetParameters().Length == 1 ? new object[] { arg } : null);
			}
			if (!received && requireReceiver) Debug.Log("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// This compares the whole name only, so a path such as Parent/Child, which Unity's Find
		/// follows down the hierarchy, matches only an object named exactly that.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineHost.objects)
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		/// <summary>
		/// The setter only stores the flag, while Unity also calls OnEnable or OnDisable when the
		/// value changes on an active object.
		/// </summary>
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		/// <summary>Calls the named method (no parameters) after time seconds, unless this is destroyed.</summary>
		public void Invoke(string methodName, float time)
		{
			EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, at = Time.time + time });
		}

		/// <summary>Drops this behaviour's pending Invokes of the named method.</summary>
		public void CancelInvoke(string methodName)
		{
			EngineHost.invokes.RemoveAll(inv => inv.owner == this && inv.method == methodName);
		}

		/// <summary>Runs to the first yield at once; stops when the object is deactivated or destroyed.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			EngineHost.coroutines.Add(c);
			EngineHost.Step(c);
			return c;
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal object wait;
		internal int waitFrame;
		internal int waitTick;
		internal float resumeAt;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		internal int frame;
		internal float prog;
		internal bool done;
		public float progress { get { return prog; } }
		public bool isDone { get { return done; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class HeaderAttribute : System.Attribute { public HeaderAttribute(string header) { } }

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class SerializeField : System.Attribute { }

	[System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : System.Attribute { public ContextMenu(string itemName) { } }

	[System.AttributeUsage(System.AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : System.Attribute { }
}
