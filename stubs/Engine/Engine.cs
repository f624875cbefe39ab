// Stand-in for the Unity engine's player loop. Not part of Unity's API: the host calls
// Engine.BeginLoad/EndLoad around building a scene and Engine.Frame() for each frame. It runs
// Awake, OnEnable, Start, Update, coroutines, LateUpdate, OnGUI and the audio callback
// (OnAudioFilterRead on the AudioListener's GameObject), and OnApplicationQuit on Quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> Objects = new List<GameObject>();
		static List<Component> pendingAwake = new List<Component>();
		static HashSet<Component> awoken = new HashSet<Component>();
		static HashSet<Component> started = new HashSet<Component>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static bool loading;
		public static int FrameCount;
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// Clears every object, coroutine, key and the clock: a fresh scene.
		public static void Reset()
		{
			Objects.Clear(); pendingAwake.Clear(); awoken.Clear(); started.Clear(); coroutines.Clear();
			Time.time = 0f; FrameCount = 0;
			Input.Reset();
			Application.quitting = false;
		}

		public static void BeginLoad() { loading = true; }
		/// Ends a scene load: Awake then OnEnable for every component on an active object.
		public static void EndLoad()
		{
			loading = false;
			foreach (Component c in pendingAwake.ToArray()) Wake(c);
			pendingAwake.Clear();
		}

		/// Takes an object out of the scene as a prefab asset: not updated, found or hit, only copied.
		public static void MakeAsset(GameObject go)
		{
			Objects.Remove(go);
			foreach (Component c in go.components) pendingAwake.Remove(c);
			foreach (Transform ch in go.transform.Children) MakeAsset(ch.gameObject);
		}

		internal static void Add(GameObject go) { Objects.Add(go); }
		internal static void Remove(GameObject go) { Objects.Remove(go); }
		internal static void Added(Component c)
		{
			if (loading || !c.gameObject.activeInHierarchy) pendingAwake.Add(c);
			else Wake(c);
		}
		internal static void Activated(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (!awoken.Contains(c) && !loading) { pendingAwake.Remove(c); Wake(c); }
				else if (c is Behaviour && ((Behaviour)c).enabled && awoken.Contains(c)) Call(c, "OnEnable");
			foreach (Transform ch in go.transform.Children.ToArray())
				if (ch.gameObject.activeSelf) Activated(ch.gameObject);
		}
		internal static void Enabled(Behaviour b)
		{
			if (awoken.Contains(b) && b.gameObject != null && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}
		static void Wake(Component c)
		{
			if (awoken.Contains(c) || c.destroyed || !c.gameObject.activeInHierarchy) return;
			awoken.Add(c);
			Call(c, "Awake");
			if (!(c is Behaviour) || ((Behaviour)c).enabled) Call(c, "OnEnable");
		}

		internal static MethodInfo FindMethod(Type type, string name, object arg)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(All | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					int n = m.GetParameters().Length;
					if (n == 0 || (n == 1 && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))) return m;
				}
			return null;
		}
		static object Call(Component c, string name, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, null);
			if (m == null || m.GetParameters().Length != args.Length) return null;
			object r;
			try { r = m.Invoke(c, args.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			if (r is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
			return r;
		}

		static bool Live(Component c)
		{
			return !c.destroyed && c.gameObject != null && c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled);
		}
		static IEnumerable<Component> LiveComponents()
		{
			foreach (GameObject go in Objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && Live(c) && awoken.Contains(c)) yield return c;
		}

		/// One frame: Start for new components, Update, coroutines, LateUpdate, OnGUI, audio.
		public static void Frame()
		{
			foreach (Component c in LiveComponents()) if (!started.Contains(c)) { started.Add(c); Call(c, "Start"); }
			foreach (Component c in LiveComponents()) if (started.Contains(c)) Call(c, "Update");
			ResumeCoroutines();
			foreach (Component c in LiveComponents()) if (started.Contains(c)) Call(c, "LateUpdate");
			// OnGUI runs once per frame here, with no event. Unity calls it at least twice per
			// frame, for layout and repaint, and again for each input event.
			foreach (Component c in LiveComponents()) if (started.Contains(c)) Call(c, "OnGUI");
			AudioPass();
			Input.EndFrame();
			Time.time += Time.deltaTime * Time.timeScale;
			FrameCount++;
		}

		/// Quitting: OnApplicationQuit on every live component, as when the window closes.
		public static void Quit()
		{
			Application.quitting = true;
			foreach (Component c in LiveComponents()) Call(c, "OnApplicationQuit");
		}

		// The audio device: one buffer of this frame's samples through the filters on the listener's object.
		static void AudioPass()
		{
			AudioListener listener = (AudioListener)Object.FindObjectOfType(typeof(AudioListener));
			if (listener == null || !Live(listener)) return;
			// Here the buffer is filled on the main thread once per frame, sized from the frame
			// time, fixed at two channels and starting silent. Unity calls OnAudioFilterRead on
			// its audio thread in fixed-size blocks, with the speaker mode's channel count and the
			// sources' mix already in the data.
			int channels = 2;
			int frames = (int)Math.Round(AudioSettings.outputSampleRate * Time.deltaTime);
			float[] data = new float[frames * channels];
			foreach (Component c in listener.gameObject.components.ToArray())
				if (c is MonoBehaviour && Live(c))
				{
					MethodInfo m = c.GetType().GetMethod("OnAudioFilterRead", All);
					if (m == null) continue;
					try { m.Invoke(c, new object[] { data, channels }); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				}
			AudioListener.LastBuffer = data;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner };
			if (routine == null) { co.done = true; return co; }
			co.stack.Push(routine);
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static bool Waiting(Coroutine co)
		{
			object w = co.waitingOn;
			if (w is WaitForSeconds) return Time.time < co.waitUntil;
			if (w is Coroutine) return !((Coroutine)w).done;
			if (w is WWW) return !((WWW)w).isDone;
			return false;
		}
		static void ResumeCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed) { co.done = true; continue; }
				if (!Waiting(co)) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}
		// Runs the routine up to its next yield; a yielded IEnumerator runs nested.
		static void Step(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				IEnumerator it = co.stack.Peek();
				bool more;
				try { more = it.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.stack.Clear(); break; }
				if (!more) { co.stack.Pop(); continue; }
				object y = it.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				// A yielded value that Waiting does not check resumes in the next frame's
				// coroutine pass. In Unity a WaitForEndOfFrame resumes at the end of the current
				// frame.
				co.waitingOn = y;
				if (y is WaitForSeconds) co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				if (y is Coroutine && ((Coroutine)y).done) continue;
				return;
			}
			co.done = true;
		}

		/// Runs frames until the condition holds or the count runs out; true when it held.
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Frame(); }
			return condition();
		}

		// The engine gives every serialized list, array and [Serializable] field an empty
		// instance when a scene loads or a component is added.
		internal static void FillSerialized(object target) { FillSerialized(target, 0); }
		static void FillSerialized(object target, int depth)
		{
			// Nesting deeper than six levels is left null here, while Unity's serializer goes down
			// to ten levels.
			if (depth > 6) return;
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
				{
					if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					Type ft = f.FieldType;
					object v = f.GetValue(target);
					if (v != null)
					{
						if (depth < 6 && !ft.IsValueType && !typeof(Object).IsAssignableFrom(ft) && ft.IsSerializable && ft.Assembly != typeof(object).Assembly && !ft.IsArray && !(v is Object))
							FillSerialized(v, depth + 1);
						continue;
					}
					if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
					else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsSerializable && ft != typeof(string)
						&& !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null && ft.Assembly != typeof(object).Assembly)
					{
						object inst = Activator.CreateInstance(ft);
						f.SetValue(target, inst);
						FillSerialized(inst, depth + 1);
					}
				}
		}

		// Instantiate: copies a GameObject with its components and children; references inside
		// the copied hierarchy point at the copies, as the engine does.
		internal static Object Clone(Object original)
		{
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object o = (Object)typeof(object).GetMethod("MemberwiseClone", All).Invoke(original, null);
				o.name = original.name + "(Clone)";
				return o;
			}
			GameObject src = go ?? comp.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			bool was = loading;
			loading = true;
			GameObject copy = CopyTree(src, null, map);
			copy.name = src.name + "(Clone)";
			foreach (Object o in map.Values.ToArray()) if (o is Component && !(o is Transform)) Remap(o, map);
			loading = was;
			if (!loading)
			{
				foreach (Object o in map.Values) if (o is Component) { pendingAwake.Remove((Component)o); Wake((Component)o); }
			}
			return go != null ? copy : map[comp];
		}
		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name);
			dst.layer = src.layer; dst.tag = src.tag;
			map[src] = dst; map[src.transform] = dst.transform;
			if (parent != null) dst.transform.SetParent(parent, false);
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				// MemberwiseClone copies every field, private and non-serialized ones too, and
				// shares lists, arrays and nested objects with the original. Unity's Instantiate
				// copies only serialized data and gives the copy its own lists.
				Component cc = (Component)typeof(object).GetMethod("MemberwiseClone", All).Invoke(c, null);
				map[c] = cc;
				cc.gameObject_ = dst;
				dst.components.Add(cc);
				CopyOwnedAssets(cc);
				pendingAwake.Add(cc);
			}
			foreach (Transform ch in src.transform.Children.ToArray()) CopyTree(ch.gameObject, dst.transform, map);
			if (!src.activeSelf) dst.SetActive(false);
			return dst;
		}
		// Per-instance assets (a renderer's material, a filter's mesh) are not shared by copies.
		static void CopyOwnedAssets(Component c)
		{
			Renderer r = c as Renderer;
			if (r != null && r.material_ != null) r.material_ = new Material(r.material_);
			MeshFilter mf = c as MeshFilter;
			if (mf != null && mf.mesh_ != null) mf.mesh_ = mf.mesh_.Copy();
		}
		static void Remap(Object o, Dictionary<Object, Object> map)
		{
			for (Type t = o.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
				{
					if (f.IsStatic || !typeof(Object).IsAssignableFrom(f.FieldType)) continue;
					Object v = f.GetValue(o) as Object;
					Object m;
					// Only fields typed directly as Object are redirected here, not elements of
					// lists or arrays, which Unity's Instantiate also redirects.
					if (!ReferenceEquals(v, null) && map.TryGetValue(v, out m)) f.SetValue(o, m);
				}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
