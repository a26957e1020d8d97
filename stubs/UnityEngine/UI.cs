// Stand-in for Unity's engine: UnityEngine.UI components and UnityEngine.Events.UnityEvent.
// Host-side: UnityEvent.AddPersistentListener (what the editor's inspector sets) and Graphic.alpha.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public abstract class UnityEventBase
	{
		internal List<(Object target, string method)> persistent = new List<(Object, string)> ();

		internal UnityEventBase CloneRemapped (Dictionary<Object, Object> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance (GetType ());
			foreach (var (target, method) in persistent)
				copy.persistent.Add ((target != null && map.TryGetValue (target, out Object t) ? t : target, method));
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction> ();

		/// <summary>Host-side: a listener as the inspector stores it, a target object and a public method name.</summary>
		public void AddPersistentListener (Object target, string methodName)
		{
			persistent.Add ((target, methodName));
		}

		public void AddListener (UnityAction call)
		{
			listeners.Add (call);
		}

		public void RemoveAllListeners ()
		{
			listeners.Clear ();
		}

		public void Invoke ()
		{
			foreach (var (target, method) in persistent.ToArray ()) {
				if (!target)
					continue;
				// Only public methods with no parameters can be called, while Unity's inspector
				// listeners may also pass one argument.
				MethodInfo m = target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
				if (m != null)
					Engine.Invoke (m, target, null);
			}
			foreach (UnityAction call in listeners.ToArray ()) {
				try {
					call ();
				} catch (Exception e) {
					Engine.LogException (e);
				}
			}
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		[SerializeField] Color m_Color = Color.white;
		float fadeFrom = 1f, fadeTo = 1f;
		double fadeStart, fadeDuration;

		public Color color {
			get { return m_Color; }
			set { m_Color = value; }
		}

		/// <summary>Host-side: the alpha that CrossFadeAlpha has reached by now.</summary>
		public float alpha {
			get {
				if (fadeDuration <= 0 || Engine.time - fadeStart >= fadeDuration)
					return fadeTo;
				return fadeFrom + (fadeTo - fadeFrom) * (float)((Engine.time - fadeStart) / fadeDuration);
			}
		}

		public void CrossFadeAlpha (float alpha, float duration, bool ignoreTimeScale)
		{
			// ignoreTimeScale is ignored, and only the host-side alpha fades; color stays as it
			// was.
			fadeFrom = this.alpha;
			fadeTo = alpha;
			fadeStart = Engine.time;
			fadeDuration = duration;
		}
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = string.Empty;

		public string text {
			get { return m_Text; }
			set { m_Text = value; }
		}
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;

		public Sprite sprite {
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}
	}

	public class Selectable : Behaviour
	{
		[SerializeField] bool m_Interactable = true;

		public bool interactable {
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent ();

		public ButtonClickedEvent onClick {
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}
	}

	public class InputField : Selectable
	{
		[SerializeField] string m_Text = string.Empty;

		public string text {
			get { return m_Text; }
			set { m_Text = value; }
		}
	}

	public class GridLayoutGroup : Behaviour
	{
		public int constraintCount = 1;
		public Vector2 cellSize = new Vector2 (100f, 100f);
		public Vector2 spacing;
	}
}
