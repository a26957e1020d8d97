// Stand-in for Unity's engine: the object tree (Object, GameObject, Component, MonoBehaviour, Transform)
// and Instantiate, which copies what Unity serializes. See Engine.cs for the host-side API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public readonly string header;

		public HeaderAttribute (string header)
		{
			this.header = header;
		}
	}

	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID ()
		{
			return id;
		}

		public static bool operator == (Object a, Object b)
		{
			bool aNull = a is null || a.destroyed;
			bool bNull = b is null || b.destroyed;
			if (aNull || bNull)
				return aNull == bNull;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool (Object o)
		{
			return !(o is null) && !o.destroyed;
		}

		public override bool Equals (object other)
		{
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode ()
		{
			return id;
		}

		public override string ToString ()
		{
			return name + " (" + GetType ().Name + ")";
		}

		public static void Destroy (Object obj)
		{
			Engine.QueueDestroy (obj, 0f);
		}

		public static void Destroy (Object obj, float t)
		{
			Engine.QueueDestroy (obj, t);
		}

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.kept = true;
		}

		public static Object Instantiate (Object original)
		{
			return Cloner.Clone (original);
		}

		public static T Instantiate<T> (T original) where T : Object
		{
			return (T)Cloner.Clone (original);
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool isAsset, kept;
		bool active = true;
		public string tag = "Untagged";

		public Transform transform { get; private set; }

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name, params Type[] types)
		{
			this.name = name;
			isAsset = Engine.buildingAsset;
			transform = types.Contains (typeof(RectTransform)) ? new RectTransform () : new Transform ();
			transform.gameObject = this;
			components.Add (transform);
			if (!isAsset)
				Engine.objects.Add (this);
			foreach (Type t in types)
				if (t != typeof(RectTransform) && t != typeof(Transform))
					AddComponent (t);
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			if (active == value)
				return;
			active = value;
			if (value)
				Engine.Wake (this);
		}

		public T GetComponent<T> ()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed)
					return t;
			return default(T);
		}

		public T[] GetComponents<T> ()
		{
			return components.Where (c => !c.destroyed).OfType<T> ().ToArray ();
		}

		public Component GetComponent (Type type)
		{
			return components.FirstOrDefault (c => type.IsInstanceOfType (c) && !c.destroyed);
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		public Component AddComponent (Type type)
		{
			if (type == typeof(RectTransform)) {
				if (!(transform is RectTransform))
					ReplaceTransform (new RectTransform ());
				return transform;
			}
			var c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			if (activeInHierarchy && !isAsset && !Engine.buildingScene)
				Engine.WakeOne (c);
			return c;
		}

		void ReplaceTransform (Transform t)
		{
			Transform old = transform;
			t.gameObject = this;
			t.CopyFrom (old);
			t.parent = old.parent;
			if (old.parent != null)
				old.parent.children [old.parent.children.IndexOf (old)] = t;
			foreach (Transform child in old.children)
				child.parent = t;
			t.children.AddRange (old.children);
			components [0] = t;
			transform = t;
		}

		/// <summary>
		/// A name that no component answers is silently ignored here, unlike Unity, whose default
		/// RequireReceiver option logs an error.
		/// </summary>
		public void SendMessage (string methodName, object value = null)
		{
			foreach (Component c in components.ToList ()) {
				if (!(c is MonoBehaviour))
					continue;
				MethodInfo m = Engine.FindMethod (c.GetType (), methodName, 1);
				if (m != null) {
					Engine.Invoke (m, c, new[] { value });
					continue;
				}
				m = Engine.FindMethod (c.GetType (), methodName, 0);
				if (m != null)
					Engine.Invoke (m, c, null);
			}
		}

		public static GameObject Find (string name)
		{
			if (name.Contains ("/")) {
				string[] parts = name.TrimStart ('/').Split (new[] { '/' }, 2);
				foreach (GameObject root in Engine.objects.Where (o => o.transform.parent == null && o.name == parts [0])) {
					Transform t = root.transform.Find (parts [1]);
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				return null;
			}
			return Engine.objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag)
		{
			return Engine.objects.FirstOrDefault (o => o.tag == tag && o.activeInHierarchy);
		}

		internal void MarkDestroyed ()
		{
			foreach (Transform child in transform.children.ToList ())
				child.gameObject.MarkDestroyed ();
			destroyed = true;
			foreach (Component c in components)
				c.destroyed = true;
			Engine.objects.Remove (this);
		}
	}

	public class Component : Object
	{
		GameObject owner;

		public GameObject gameObject {
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform {
			get { return owner.transform; }
		}

		public override string name {
			get { return owner.name; }
			set { owner.name = value; }
		}

		public string tag {
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public T GetComponent<T> ()
		{
			return owner.GetComponent<T> ();
		}

		public Component GetComponent (Type type)
		{
			return owner.GetComponent (type);
		}

		public void SendMessage (string methodName, object value = null)
		{
			owner.SendMessage (methodName, value);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal bool IsRunning {
			get { return enabled && !destroyed && gameObject.activeInHierarchy; }
		}

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			var co = new Coroutine { owner = this };
			co.stack.Push (routine);
			if (!gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				co.done = true;
				return co;
			}
			co.Step ();
			if (!co.done)
				Engine.coroutines.Add (co);
			return co;
		}

		public void StopCoroutine (Coroutine routine)
		{
			if (routine != null)
				routine.done = true;
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance (string className)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies ().Select (a => a.GetType (className)).FirstOrDefault (t => t != null);
			return type == null ? null : (ScriptableObject)Activator.CreateInstance (type);
		}

		public static T CreateInstance<T> () where T : ScriptableObject, new()
		{
			return new T ();
		}
	}

	public class Transform : Component
	{
		internal Transform parent_;
		internal readonly List<Transform> children = new List<Transform> ();
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;
		[SerializeField] Vector3 m_LocalEuler;

		public Transform parent {
			get { return parent_; }
			set { SetParent (value, true); }
		}

		public Transform root {
			get { return parent_ == null ? this : parent_.root; }
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild (int index)
		{
			return children [index];
		}

		public void SetAsLastSibling ()
		{
			if (parent_ == null)
				return;
			parent_.children.Remove (this);
			parent_.children.Add (this);
		}

		public void SetParent (Transform p)
		{
			SetParent (p, true);
		}

		public void SetParent (Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			Vector3 worldEuler = eulerAngles;
			SetParentInternal (p);
			if (worldPositionStays) {
				position = world;
				eulerAngles = worldEuler;
			}
			if (p != null && p.gameObject.activeInHierarchy)
				Engine.Wake (gameObject);
		}

		internal void SetParentInternal (Transform p)
		{
			if (parent_ != null)
				parent_.children.Remove (this);
			parent_ = p;
			if (p != null)
				p.children.Add (this);
		}

		public Transform Find (string path)
		{
			Transform t = this;
			foreach (string part in path.Split ('/')) {
				t = t.children.FirstOrDefault (c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Vector3 localPosition {
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 localScale {
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles {
			get { return m_LocalEuler; }
			set { m_LocalEuler = value; }
		}

		public Vector3 lossyScale {
			get { return parent_ == null ? m_LocalScale : Vector3.Scale (parent_.lossyScale, m_LocalScale); }
		}

		/// <summary>
		/// Parent rotation is ignored here, so the world position is only the parent's position
		/// plus the scaled local offset, unlike Unity, which also rotates the offset by the parent.
		/// </summary>
		public Vector3 position {
			get { return parent_ == null ? m_LocalPosition : parent_.position + Vector3.Scale (parent_.lossyScale, m_LocalPosition); }
			set {
				if (parent_ == null) {
					m_LocalPosition = value;
					return;
				}
				Vector3 s = parent_.lossyScale, d = value - parent_.position;
				m_LocalPosition = new Vector3 (s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}

		/// <summary>
		/// Euler angles are added component by component here, unlike Unity, which composes the
		/// parent and local rotations as quaternions.
		/// </summary>
		public Vector3 eulerAngles {
			get { return parent_ == null ? m_LocalEuler : parent_.eulerAngles + m_LocalEuler; }
			set { m_LocalEuler = parent_ == null ? value : value - parent_.eulerAngles; }
		}

		internal virtual void CopyFrom (Transform other)
		{
			m_LocalPosition = other.m_LocalPosition;
			m_LocalScale = other.m_LocalScale;
			m_LocalEuler = other.m_LocalEuler;
		}
	}

	public class RectTransform : Transform
	{
		[SerializeField] Vector2 m_SizeDelta = new Vector2 (100f, 100f);

		public Vector2 sizeDelta {
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		/// <summary>
		/// The rect is always centered on the transform in this stub, unlike Unity, where the pivot
		/// sets its offset.
		/// </summary>
		public Rect rect {
			get { return new Rect (-m_SizeDelta.x / 2f, -m_SizeDelta.y / 2f, m_SizeDelta.x, m_SizeDelta.y); }
		}

		public Vector2 anchoredPosition {
			get { return new Vector2 (localPosition.x, localPosition.y); }
			set { localPosition = new Vector3 (value.x, value.y, localPosition.z); }
		}

		internal override void CopyFrom (Transform other)
		{
			base.CopyFrom (other);
			if (other is RectTransform rt)
				m_SizeDelta = rt.m_SizeDelta;
		}
	}

	/// <summary>Instantiate: copies the tree and what Unity serializes, pointing references inside the tree at the copies.</summary>
	static class Cloner
	{
		internal static Object Clone (Object original)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// An Object that is neither a GameObject nor a Component, such as a ScriptableObject,
			// also lands here and throws, unlike Unity, which copies it.
			if (src == null)
				throw new ArgumentException ("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object> ();
			bool wasAsset = Engine.buildingAsset, wasScene = Engine.buildingScene;
			Engine.buildingAsset = false;
			Engine.buildingScene = true;
			GameObject copy;
			try {
				copy = CloneTree (src, map);
				copy.name = src.name + "(Clone)";
				foreach (var pair in map.ToList ())
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyFields (pair.Key, pair.Value, map);
			} finally {
				Engine.buildingAsset = wasAsset;
				Engine.buildingScene = wasScene;
			}
			Engine.Wake (copy);
			return map [original];
		}

		static GameObject CloneTree (GameObject src, Dictionary<Object, Object> map)
		{
			Type[] types = src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0];
			var go = new GameObject (src.name, types);
			go.tag = src.tag;
			go.SetActive (src.activeSelf);
			go.transform.CopyFrom (src.transform);
			map [src] = go;
			map [src.transform] = go.transform;
			foreach (Component c in src.components) {
				if (c is Transform)
					continue;
				var nc = (Component)Activator.CreateInstance (c.GetType ());
				nc.gameObject = go;
				go.components.Add (nc);
				map [c] = nc;
			}
			foreach (Transform child in src.transform.children) {
				GameObject cc = CloneTree (child.gameObject, map);
				cc.transform.SetParentInternal (go.transform);
			}
			return go;
		}

		static void CopyFields (Object src, Object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType (); t != typeof(Component) && t != null; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined (typeof(SerializeField))))
						continue;
					if (!Serializable (f.FieldType))
						continue;
					f.SetValue (dst, CopyValue (f.GetValue (src), map));
				}
			}
		}

		static bool Serializable (Type t)
		{
			if (t.IsPrimitive || t == typeof(string) || t.IsEnum)
				return true;
			if (typeof(Object).IsAssignableFrom (t) || typeof(UnityEventBase).IsAssignableFrom (t) || t == typeof(AnimationCurve))
				return true;
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly)
				return true;
			if (t.IsArray)
				return Serializable (t.GetElementType ());
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof(List<>))
				return Serializable (t.GetGenericArguments () [0]);
			// Fields of user classes or structs marked Serializable fall through to here and are
			// not copied, so the clone keeps their defaults, unlike Unity, which copies them.
			return false;
		}

		static object CopyValue (object v, Dictionary<Object, Object> map)
		{
			switch (v) {
			case null:
				return null;
			case Object o:
				return map.TryGetValue (o, out Object copy) ? copy : o;
			case UnityEventBase e:
				return e.CloneRemapped (map);
			case AnimationCurve curve:
				return new AnimationCurve ((Keyframe[])curve.keys.Clone ());
			case Array a:
				Array na = Array.CreateInstance (a.GetType ().GetElementType (), a.Length);
				for (int i = 0; i < a.Length; i++)
					na.SetValue (CopyValue (a.GetValue (i), map), i);
				return na;
			case IList list when v.GetType ().IsGenericType:
				var nl = (IList)Activator.CreateInstance (v.GetType ());
				foreach (object item in list)
					nl.Add (CopyValue (item, map));
				return nl;
			}
			return v;
		}
	}
}
