// Stand-in for the Unity engine's player loop; EngineHost is the host's side (plain C#, no engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>One thing OnGUI drew: a label (text) or a texture (text null).</summary>
	public class GUIDraw
	{
		public Rect rect;
		public string text;
		public Color color;
		internal int depth;
	}

	/// <summary>
	/// The host's side of the engine: scenes and prefabs, frames, pointer. A frame runs: pending scene
	/// load, Start, 2D triggers, Update, due Invokes, coroutines, OnGUI, end-of-frame coroutines,
	/// pending Destroys, then Time.time moves on by FrameTime.
	/// </summary>
	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;
		/// <summary>Every Debug.Log / print line (and logged exceptions) since the last TakeLog.</summary>
		public static List<string> Log = new List<string>();
		/// <summary>What OnGUI drew in the last frame, back to front.</summary>
		public static List<GUIDraw> Drawn = new List<GUIDraw>();

		internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

		internal static int nextId, frame, building, running, tick;
		internal static string activeScene = string.Empty;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<Collider2D[]> contacts = new List<Collider2D[]>();
		static Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
		static GameObject pressed;
		static Vector2 pointer;

		/// <summary>Awake waits while a scene builder runs, and while the host (not a frame) is running code.</summary>
		internal static bool Deferred { get { return building > 0 || running == 0; } }

		/// <summary>Live scene objects in creation order (prefabs excluded).</summary>
		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

		public static List<string> TakeLog()
		{
			List<string> lines = new List<string>(Log);
			Log.Clear();
			return lines;
		}

		/// <summary>The builder creates the scene's objects; Awake runs after it returns, as for a loaded scene.</summary>
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Takes the hierarchy out of the world; Resources.Load(path) returns it and Instantiate clones it.</summary>
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			foreach (GameObject go in Tree(prefab))
			{
				go.prefab = true;
				objects.Remove(go);
				foreach (Component c in go.comps) components.Remove(c);
			}
			prefabs[path] = prefab;
		}

		public static void Run(float seconds)
		{
			int n = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < n; i++) Frame();
		}

		public static void Frame()
		{
			running++;
			try
			{
				Input.NextFrame();
				AwakeAll();
				foreach (AsyncOperation op in loads.ToArray())
				{
					if (op.prog < 0.9f && frame > op.frame) op.prog = 0.9f;
					if (op.prog >= 0.9f && op.allowSceneActivation)
					{
						loads.Remove(op);
						LoadNow(op.scene);
						op.prog = 1f;
						op.done = true;
					}
				}
				for (int i = 0; i < components.Count; i++)
				{
					MonoBehaviour mb = components[i] as MonoBehaviour;
					if (mb == null || mb.started || !mb.awoken || !Runs(mb)) continue;
					mb.started = true;
					IEnumerator routine = Call(mb, Method(mb.GetType(), "Start", 0), null) as IEnumerator;
					if (routine != null) mb.StartCoroutine(routine);
				}
				Triggers();
				// Only Update and OnGUI are sent by name each frame, so FixedUpdate and LateUpdate
				// never run here, unlike Unity, which calls both every frame.
				Each("Update");
				foreach (Invocation inv in invokes.ToArray())
				{
					if (!invokes.Contains(inv)) continue;
					if (inv.owner.destroyed) invokes.Remove(inv);
					else if (Time.time >= inv.at - 1e-4f)
					{
						invokes.Remove(inv);
						MethodInfo m = Method(inv.owner.GetType(), inv.method, 0);
						if (m == null) Debug.Log("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
						Call(inv.owner, m, null);
					}
				}
				Resume(false);
				Drawn.Clear();
				// OnGUI is called once per frame here, unlike Unity, which calls it at least twice
				// per frame (for the layout and repaint events) and again for each input event.
				Each("OnGUI");
				List<GUIDraw> sorted = Drawn.OrderByDescending(d => d.depth).ToList();
				Drawn.Clear();
				Drawn.AddRange(sorted);
				Resume(true);
				while (toDestroy.Count > 0)
				{
					Object[] list = toDestroy.ToArray();
					toDestroy.Clear();
					foreach (Object o in list) DestroyNow(o);
				}
				frame++;
			}
			finally { running--; }
		}

		/// <summary>Destroys every object; clears scenes, prefabs, time, input, log, Application and Screen settings.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.Concat(prefabs.Values.SelectMany(Tree)).ToArray())
			{
				go.destroyed = true;
				foreach (Component c in go.comps) c.destroyed = true;
			}
			objects.Clear(); components.Clear(); toDestroy.Clear(); invokes.Clear(); coroutines.Clear();
			loads.Clear(); contacts.Clear(); scenes.Clear(); prefabs.Clear(); Resources.cache.Clear();
			activeScene = string.Empty;
			frame = building = running = 0;
			pressed = null;
			Input.Reset();
			Log.Clear();
			Drawn.Clear();
			Application.Reset();
			Screen.Reset();
			GUI.color = Color.white;
			GUI.depth = 0;
		}

		// ---- pointer ----

		/// <summary>Presses at the centre of target's RectTransform: a touch (finger 0) on a phone, else mouse button 0.</summary>
		public static void PointerDown(GameObject target)
		{
			running++;
			try
			{
				Vector3 p = target.transform.position;
				pointer = new Vector2(p.x, p.y);
				Press(true);
				PointerEventData data = new PointerEventData(EventSystem.current) { position = pointer };
				// The press goes straight to target or the nearest parent with an enabled handler,
				// with no raycast, so a UI element lying over target does not block it here as it
				// would through Unity's EventSystem.
				pressed = Handler<IPointerDownHandler>(target);
				if (pressed == null) pressed = Handler<IPointerClickHandler>(target);
				else foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(pressed)) Try(() => h.OnPointerDown(data));
			}
			finally { running--; }
		}

		public static void PointerMove(Vector2 delta)
		{
			pointer += delta;
			Press(true);
		}

		/// <summary>Releases: OnPointerUp on the pressed object, then OnPointerClick if the pointer is still over it.</summary>
		public static void PointerUp()
		{
			running++;
			try
			{
				Press(false);
				GameObject go = pressed;
				pressed = null;
				if (go == null) return;
				PointerEventData data = new PointerEventData(EventSystem.current) { position = pointer };
				foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(go)) Try(() => h.OnPointerUp(data));
				RectTransform rt = go.transform as RectTransform;
				if (rt == null || rt.Holds(pointer))
					foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(go)) Try(() => h.OnPointerClick(data));
			}
			finally { running--; }
		}

		static void Press(bool held)
		{
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if (held) Input.SetTouch(0, pointer);
				else Input.EndTouch(0);
			}
			else Input.SetMouse(pointer, held);
		}

		static List<T> Handlers<T>(GameObject go)
		{
			return go.GetComponents<T>().Where(h => !(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled).ToList();
		}

		static GameObject Handler<T>(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
			return null;
		}

		// ---- engine internals ----

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform c in go.transform.children.ToArray())
				foreach (GameObject g in Tree(c.gameObject)) yield return g;
		}

		internal static List<GameObject> HierarchyOrder()
		{
			return objects.Where(go => go.transform.parent == null).SelectMany(Tree).ToList();
		}

		static bool Runs(MonoBehaviour mb)
		{
			if (mb.destroyed || mb.pending || !mb.isActiveAndEnabled) return false;
			for (Transform t = mb.transform; t != null; t = t.parent)
				if (t.gameObject.pending) return false;
			return true;
		}

		static void Each(string name)
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				MethodInfo m = mb == null ? null : Method(mb.GetType(), name, 0);
				if (m == null || !mb.started || !Runs(mb)) continue;
				GUI.color = Color.white;
				GUI.depth = 0;
				Call(mb, m, null);
			}
		}

		internal static void Draw(Rect rect, string text, Color color)
		{
			Drawn.Add(new GUIDraw { rect = rect, text = text, color = color, depth = GUI.depth });
		}

		/// <summary>Awake for every component on an active object that has not had it, in creation order.</summary>
		internal static void AwakeAll()
		{
			for (int i = 0; i < components.Count; i++)
			{
				MonoBehaviour mb = components[i] as MonoBehaviour;
				if (mb == null || mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
				mb.awoken = true;
				Call(mb, Method(mb.GetType(), "Awake", 0), null);
			}
		}

		internal static void ActiveChanged(bool was, bool now)
		{
			if (was && !now)
			{
				foreach (Coroutine c in coroutines.ToArray())
					if (!c.owner.gameObject.activeInHierarchy) Stop(c);
			}
			else if (!was && now && !Deferred) AwakeAll();
		}

		static void LoadNow(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.Log("Scene '" + name + "' couldn't be loaded: it is not registered.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
			activeScene = name;
			building++;
			try { build(); }
			catch (Exception e) { LogException(e); }
			finally { building--; }
			AwakeAll();
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (Component c in go.comps) { c.destroyed = true; components.Remove(c); }
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (o is Transform) o.pending = false;
			else if (o is Component)
			{
				Component c = (Component)o;
				c.gameObject.comps.Remove(c);
				components.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner.destroyed) Stop(c);
		}

		/// <summary>Instantiate: the hierarchy cloned, references into it remapped, UnityEvents new and empty.</summary>
		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null)
			{
				Object o = original.ShallowCopy();
				o.id = ++nextId;
				o.destroyed = o.pending = false;
				return o;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneObject(src, null, map);
			copy.name = src.name + "(Clone)";
			if (place)
			{
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			}
			foreach (object n in map.Values.ToArray())
				if (n is Component && !(n is Transform)) Remap(n, map);
			if (!Deferred && copy.activeInHierarchy) AwakeAll();
			return original is Component ? (Object)map[original] : copy;
		}

		static GameObject CloneObject(GameObject s, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(s.name);
			g.selfActive = s.selfActive;
			if (s.transform is RectTransform)
			{
				g.transform.ReplaceWith(new RectTransform());
				((RectTransform)g.transform).sizeDelta = ((RectTransform)s.transform).sizeDelta;
			}
			Transform t = g.transform;
			t.localPos = s.transform.localPos;
			t.localRot = s.transform.localRot;
			t.localScl = s.transform.localScl;
			t.parentTransform = parent;
			if (parent != null) parent.children.Add(t);
			map[s] = g;
			map[s.transform] = t;
			foreach (Component c in s.comps)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)c.ShallowCopy();
				n.id = ++nextId;
				n.destroyed = n.pending = false;
				MonoBehaviour mb = n as MonoBehaviour;
				if (mb != null) mb.awoken = mb.started = false;
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in s.transform.children.ToArray()) CloneObject(child.gameObject, t, map);
			return g;
		}

		static void Remap(object n, Dictionary<object, object> map)
		{
			for (Type t = n.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(n), r;
					if (v == null || f.IsInitOnly) continue;
					// Each UnityEvent field becomes a new, empty event here, so even persistent
					// listeners are lost, unlike Unity's Instantiate, which keeps persistent
					// (serialized) listeners and drops only those added at run time.
					if (v is UnityEvent) f.SetValue(n, Activator.CreateInstance(v.GetType()));
					else if (map.TryGetValue(v, out r)) f.SetValue(n, r);
					else if (v is Array && ((Array)v).Rank == 1)
					{
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++)
							if (a.GetValue(i) != null && map.TryGetValue(a.GetValue(i), out r)) a.SetValue(r, i);
						f.SetValue(n, a);
					}
					else if (v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						IList l = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in (IList)v) l.Add(e != null && map.TryGetValue(e, out r) ? r : e);
						f.SetValue(n, l);
					}
				}
		}

		/// <summary>As Unity's serializer leaves a new component: null public (or [SerializeField]) strings, arrays and lists made empty.</summary>
		internal static void FillSerialized(Component c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(c, string.Empty);
					else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
				}
		}

		// ---- 2D triggers ----

		/// <summary>
		/// Two enabled colliders of different active objects, at least one a trigger, whose world boxes
		/// (position + offset * lossyScale, size * |lossyScale|) overlap: OnTriggerEnter2D once on both
		/// objects; OnTriggerExit2D once they part, or one is disabled, deactivated or destroyed.
		/// </summary>
		static void Triggers()
		{
			// Trigger pairs are checked once per frame, before Update, as boxes aligned to the
			// axes and built from Size and offset, so rotation and shape play no part and no
			// Rigidbody2D is needed; Unity's 2D physics tests the real shapes in its fixed-step
			// update and sends trigger messages only when one of the pair has a Rigidbody2D.
			List<Collider2D> live = components.OfType<Collider2D>().Where(c => !c.destroyed && c.isActiveAndEnabled).ToList();
			List<Collider2D[]> now = new List<Collider2D[]>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider2D a = live[i], b = live[j];
					if (!ReferenceEquals(a.gameObject, b.gameObject) && (a.isTrigger || b.isTrigger) && Overlap(a, b)) now.Add(new Collider2D[] { a, b });
				}
			List<Collider2D[]> old = contacts;
			contacts = now;
			foreach (Collider2D[] p in old)
				if (!now.Any(q => ReferenceEquals(q[0], p[0]) && ReferenceEquals(q[1], p[1])))
				{
					p[0].gameObject.Send("OnTriggerExit2D", true, p[1], false);
					p[1].gameObject.Send("OnTriggerExit2D", true, p[0], false);
				}
			foreach (Collider2D[] p in now)
				if (!old.Any(q => ReferenceEquals(q[0], p[0]) && ReferenceEquals(q[1], p[1])))
				{
					p[0].gameObject.Send("OnTriggerEnter2D", true, p[1], false);
					p[1].gameObject.Send("OnTriggerEnter2D", true, p[0], false);
				}
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			Vector3 pa = a.transform.position, sa = a.transform.lossyScale, pb = b.transform.position, sb = b.transform.lossyScale;
			float dx = Math.Abs(pa.x + a.offset.x * sa.x - pb.x - b.offset.x * sb.x);
			float dy = Math.Abs(pa.y + a.offset.y * sa.y - pb.y - b.offset.y * sb.y);
			return dx < (Math.Abs(a.Size.x * sa.x) + Math.Abs(b.Size.x * sb.x)) / 2f - 1e-4f
				&& dy < (Math.Abs(a.Size.y * sa.y) + Math.Abs(b.Size.y * sb.y)) / 2f - 1e-4f;
		}

		// ---- coroutines ----

		static void Resume(bool endOfFrame)
		{
			tick++;
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				bool ready;
				if (c.wait is WaitForEndOfFrame) ready = endOfFrame && c.waitTick != tick;
				else if (endOfFrame) ready = false;
				else if (c.wait is WaitForSeconds) ready = frame > c.waitFrame && Time.time >= c.resumeAt - 1e-4f;
				else if (c.wait is Coroutine) ready = ((Coroutine)c.wait).done;
				else ready = frame > c.waitFrame;
				if (ready) Step(c);
			}
		}

		/// <summary>Runs the coroutine to its next yield; a yielded IEnumerator starts as a nested coroutine.</summary>
		internal static void Step(Coroutine c)
		{
			if (c.done) return;
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Stop(c); return; }
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (c.done) return;
			if (!more)
			{
				Stop(c);
				foreach (Coroutine w in coroutines.ToArray())
					if (ReferenceEquals(w.wait, c)) Step(w);
				return;
			}
			object y = c.routine.Current;
			c.waitFrame = frame;
			c.waitTick = tick;
			if (y is IEnumerator) y = c.owner.StartCoroutine((IEnumerator)y);
			if (y is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
			c.wait = y;
		}

		internal static void Stop(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		// ---- reflection ----

		/// <summary>The instance method (public or not) of that name taking n parameters, searched up to MonoBehaviour.</summary>
		internal static MethodInfo Method(Type type, string name, int n)
		{
			Tuple<Type, string, int> key = Tuple.Create(type, name, n);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == n);
			return methods[key] = found;
		}

		/// <summary>Calls m; an exception is logged (as Unity does) and the frame goes on.</summary>
		internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			if (m == null) return null;
			try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { LogException(e); return null; }
		}

		static void Try(Action a)
		{
			try { a(); }
			catch (Exception e) { LogException(e); }
		}

		static void LogException(Exception e)
		{
			Log.Add(e.GetType().Name + ": " + e.Message);
			Console.Error.WriteLine(e);
		}
	}
}
