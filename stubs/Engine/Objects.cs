// Stand-in for the Unity engine's object model (UnityEngine namespace): Object, GameObject,
// Component, Transform with a real hierarchy, Behaviour/MonoBehaviour with coroutines and
// SendMessage. Only the members the program calls; the frame loop that drives them is Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;
		public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		/// <summary>
		/// Destruction happens at once here and the delay t is ignored, whereas Unity waits until
		/// the end of the current frame, or t seconds, before destroying.
		/// </summary>
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			GameObject go = obj as GameObject;
			if (go != null) { foreach (Transform child in go.transform.Children.ToArray()) Destroy(child.gameObject); go.transform.SetParent(null); }
			Component c = obj as Component;
			// A Transform passed in here is marked destroyed but stays in its object's component
			// list, whereas Unity refuses to destroy a Transform and logs an error.
			if (c != null && !(c is Transform)) c.gameObject.components.Remove(c);
			if (go != null) { foreach (Component comp in go.components) comp.destroyed = true; Engine.Remove(go); }
			obj.destroyed = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Engine.Clone(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : (copy is Component ? ((Component)copy).transform : null);
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}

		/// <summary>
		/// Components on inactive objects are included here, whereas Unity's FindObjectOfType skips
		/// objects that are not active.
		/// </summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.Objects)
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		Transform t;
		bool activeSelf_ = true;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			t = new Transform();
			t.gameObject_ = this;
			components.Add(t);
			Engine.Add(this);
		}
		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelf_; } }
		public bool activeInHierarchy
		{
			get { return activeSelf_ && (t.parent == null || t.parent.gameObject.activeInHierarchy); }
		}
		public bool active { set { SetActive(value); } }
		/// <summary>
		/// Deactivating notifies nothing in this stub, whereas Unity calls OnDisable on the
		/// object's enabled scripts.
		/// </summary>
		public void SetActive(bool value)
		{
			if (activeSelf_ == value) return;
			bool was = activeInHierarchy;
			activeSelf_ = value;
			if (!was && activeInHierarchy) Engine.Activated(this);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal void Attach(Component c)
		{
			c.gameObject_ = this;
			components.Add(c);
			Engine.FillSerialized(c);
			Engine.Added(c);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type) return c;
			return null;
		}

		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		// Reaches public and non-public methods of every component, as the engine does.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MethodInfo m = Engine.FindMethod(c.GetType(), methodName, value);
				if (m == null) continue;
				received = true;
				object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
				object r = m.Invoke(c, args);
				if (r is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
			foreach (Transform ch in t.Children.ToArray()) ch.gameObject.BroadcastMessage(methodName, options);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject go in Engine.Objects)
					if (go.name == parts[0] && go.transform.parent == null && go.activeInHierarchy)
					{
						Transform f = go.transform.Find(string.Join("/", parts.Skip(1)));
						if (parts.Length == 1) return go;
						if (f != null && f.gameObject.activeInHierarchy) return f.gameObject;
					}
				return null;
			}
			foreach (GameObject go in Engine.Objects) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject gameObject_;
		public GameObject gameObject { get { return gameObject_; } }
		public Transform transform { get { return gameObject_ == null ? null : gameObject_.transform; } }
		public override string name { get { return gameObject_ == null ? base.name : gameObject_.name; } set { if (gameObject_ != null) gameObject_.name = value; else base.name = value; } }
		public Component GetComponent(Type type) { return gameObject_.GetComponent(type); }
		public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject_.GetComponent(type); }
		public Renderer renderer { get { return gameObject_.renderer; } }
		public Camera camera { get { return gameObject_.camera; } }
		public void SendMessage(string methodName) { gameObject_.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject_.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool enabled_ = true;
		public bool enabled
		{
			get { return enabled_; }
			// Turning enabled off notifies nothing here, whereas Unity calls OnDisable.
			set { if (enabled_ == value) return; enabled_ = value; if (value) Engine.Enabled(this); }
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal float waitUntil;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parent_;
		internal List<Transform> Children = new List<Transform>();
		Vector3 localPosition_ = Vector3.zero;
		Quaternion localRotation_ = Quaternion.identity;
		Vector3 localScale_ = Vector3.one;

		public Vector3 localPosition { get { return localPosition_; } set { localPosition_ = value; } }
		public Quaternion localRotation { get { return localRotation_; } set { localRotation_ = value; } }
		public Vector3 localScale { get { return localScale_; } set { localScale_ = value; } }
		public Vector3 localEulerAngles { get { return localRotation_.eulerAngles; } set { localRotation_ = Quaternion.Euler(value); } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition_, localRotation_, localScale_);
				return parent_ == null ? local : parent_.localToWorldMatrix * local;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
		public Vector3 position
		{
			get { return parent_ == null ? localPosition_ : parent_.TransformPoint(localPosition_); }
			set { localPosition_ = parent_ == null ? value : parent_.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parent_ == null ? localRotation_ : parent_.rotation * localRotation_; }
			set { localRotation_ = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get { return parent_ == null ? localScale_ : Vector3.Scale(parent_.lossyScale, localScale_); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }

		public Transform parent { get { return parent_; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			if (parent_ != null) parent_.Children.Remove(this);
			parent_ = p;
			if (p != null) p.Children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale_ = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }
		public IEnumerator GetEnumerator() { return Children.ToArray().GetEnumerator(); }
		public Transform Find(string path)
		{
			Transform cur = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in cur.Children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}
}
