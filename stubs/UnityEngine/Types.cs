// Stand-in for Unity's engine: math structs, enums and the static services (Time, Random, Debug,
// Application, Screen, Input, Resources, PlayerPrefs, Camera, Physics). See Engine.cs for the host-side API.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero {
			get { return new Vector2 (0f, 0f); }
		}

		public static implicit operator Vector3 (Vector2 v)
		{
			return new Vector3 (v.x, v.y, 0f);
		}

		public static implicit operator Vector2 (Vector3 v)
		{
			return new Vector2 (v.x, v.y);
		}

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3 (float x, float y) : this (x, y, 0f)
		{
		}

		public static Vector3 zero {
			get { return new Vector3 (0f, 0f, 0f); }
		}

		public static Vector3 one {
			get { return new Vector3 (1f, 1f, 1f); }
		}

		public float magnitude {
			get { return (float)Math.Sqrt (x * x + y * y + z * z); }
		}

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d)
		{
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator / (Vector3 a, float d)
		{
			return new Vector3 (a.x / d, a.y / d, a.z / d);
		}

		public static bool operator == (Vector3 a, Vector3 b)
		{
			return (a - b).magnitude < 1e-5f;
		}

		public static bool operator != (Vector3 a, Vector3 b)
		{
			return !(a == b);
		}

		public override bool Equals (object other)
		{
			return other is Vector3 v && this == v;
		}

		public override int GetHashCode ()
		{
			return x.GetHashCode () ^ y.GetHashCode () << 2 ^ z.GetHashCode () >> 2;
		}

		public static Vector3 Scale (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static float Distance (Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		public static Vector3 LerpUnclamped (Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * t;
		}

		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			if (m <= maxDistanceDelta || m == 0f)
				return target;
			return current + d / m * maxDistanceDelta;
		}

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white {
			get { return new Color (1f, 1f, 1f, 1f); }
		}

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32 (byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color (Color32 c)
		{
			return new Color (c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}

		public static implicit operator Color32 (Color c)
		{
			// Each channel is scaled and rounded with no clamping, unlike Unity, which clamps
			// every channel to 0..1 first.
			return new Color32 ((byte)Math.Round (c.r * 255f), (byte)Math.Round (c.g * 255f), (byte)Math.Round (c.b * 255f), (byte)Math.Round (c.a * 255f));
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 size {
			get { return new Vector2 (width, height); }
		}
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds (Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 extents {
			get { return size * 0.5f; }
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }

		public Transform transform {
			get { return collider == null ? null : collider.transform; }
		}
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
		public const float PI = (float)Math.PI;
	}

	public enum KeyCode
	{
		None = 0,
		Return = 13,
		Escape = 27,
		Space = 32
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsEditor = 7,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}

	public static class Time
	{
		public static float deltaTime {
			get { return Engine.step; }
		}

		public static float time {
			get { return (float)Engine.time; }
		}

		public static int frameCount {
			get { return Engine.frame; }
		}
	}

	public static class Random
	{
		static System.Random rng = new System.Random ();

		public static void InitState (int seed)
		{
			rng = new System.Random (seed);
		}

		public static int Range (int min, int max)
		{
			return max <= min ? min : rng.Next (min, max);
		}

		public static float Range (float min, float max)
		{
			// Never returns max, because NextDouble stays below 1, unlike Unity, whose float Range
			// includes both ends.
			return min + (float)rng.NextDouble () * (max - min);
		}
	}

	public class Logger
	{
		public bool logEnabled = true;
	}

	public static class Debug
	{
		public static readonly Logger logger = new Logger ();

		public static void Log (object message)
		{
			Engine.Write (message?.ToString (), false);
		}

		public static void LogError (object message)
		{
			Engine.Write (message?.ToString (), true);
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform {
			// Always Android in this stub, unlike Unity, which reports the platform actually
			// running.
			get { return RuntimePlatform.Android; }
		}

		public static string dataPath {
			get { return Engine.dataPath; }
		}

		public static string streamingAssetsPath {
			get { return Path.Combine (Engine.dataPath, "StreamingAssets"); }
		}

		public static string persistentDataPath {
			get { return Engine.persistentDataPath; }
		}

		public static void Quit ()
		{
			Engine.quitRequested = true;
		}

		public static void OpenURL (string url)
		{
			// Hands the URL to the host hook Engine.onOpenURL instead of opening it as Unity does.
			Engine.onOpenURL (url);
		}

		public static void LoadLevel (string name)
		{
			SceneManagement.SceneManager.LoadScene (name);
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier {
			get { return Engine.deviceId; }
		}
	}

	public static class Screen
	{
		public static int width {
			get { return Engine.screenWidth; }
		}

		public static int height {
			get { return Engine.screenHeight; }
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition {
			get { return Engine.mousePosition; }
		}

		public static bool GetKeyDown (KeyCode key)
		{
			// Only the key equal to Engine.keyDown reads as pressed, so one key at a time, unlike
			// Unity.
			return Engine.keyDown == key;
		}

		public static bool GetMouseButtonUp (int button)
		{
			// Only button 0 can report here; Unity also reports buttons 1 and 2.
			return button == 0 && Engine.mouseUp;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		public TextAsset (string text)
		{
			this.text = text;
		}
	}

	public static class Resources
	{
		public static Object Load (string path)
		{
			if (Engine.assets.TryGetValue (path, out Object asset))
				return asset;
			string file = Path.Combine (Engine.dataPath, "Resources", path + ".txt");
			return File.Exists (file) ? new TextAsset (File.ReadAllText (file)) { name = Path.GetFileName (path) } : null;
		}

		public static T Load<T> (string path) where T : Object
		{
			return Load (path) as T;
		}

		public static ResourceRequest LoadAsync (string path)
		{
			// Loads at once and is already done when returned, unlike Unity's asynchronous
			// request.
			var request = new ResourceRequest { asset = Load (path) };
			request.progress = 1f;
			request.isDone = true;
			return request;
		}
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> cache;

		static string File_ {
			get { return Path.Combine (Engine.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, string> Prefs {
			get {
				if (cache == null)
					cache = File.Exists (File_) ? JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (File_)) : new Dictionary<string, string> ();
				return cache;
			}
		}

		static void Set (string key, string value)
		{
			Prefs [key] = value;
			Directory.CreateDirectory (Engine.persistentDataPath);
			// Every Set rewrites the whole JSON file at once, where Unity keeps changes in memory
			// until PlayerPrefs.Save or quit.
			File.WriteAllText (File_, JsonSerializer.Serialize (Prefs));
		}

		public static bool HasKey (string key)
		{
			return Prefs.ContainsKey (key);
		}

		public static void SetInt (string key, int value)
		{
			Set (key, value.ToString (CultureInfo.InvariantCulture));
		}

		public static void SetFloat (string key, float value)
		{
			Set (key, value.ToString ("R", CultureInfo.InvariantCulture));
		}

		public static void SetString (string key, string value)
		{
			Set (key, value);
		}

		public static int GetInt (string key, int defaultValue = 0)
		{
			return Prefs.TryGetValue (key, out string v) && int.TryParse (v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : defaultValue;
		}

		public static float GetFloat (string key, float defaultValue = 0f)
		{
			return Prefs.TryGetValue (key, out string v) && float.TryParse (v, NumberStyles.Float, CultureInfo.InvariantCulture, out float r) ? r : defaultValue;
		}

		public static string GetString (string key, string defaultValue = "")
		{
			return Prefs.TryGetValue (key, out string v) ? v : defaultValue;
		}
	}

	/// <summary>An orthographic camera looking along +z.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic = true;

		public static Camera main {
			get {
				return Engine.objects.Where (o => o.tag == "MainCamera" && o.activeInHierarchy)
					.Select (o => o.GetComponent<Camera> ()).FirstOrDefault (c => c != null && c.enabled);
			}
		}

		float UnitsPerPixel {
			get { return orthographicSize * 2f / Screen.height; }
		}

		public Ray ScreenPointToRay (Vector3 screen)
		{
			Vector3 p = transform.position;
			// Uses only the camera position and always points along +z, unlike Unity, which
			// applies the camera's rotation and handles perspective cameras.
			var origin = new Vector3 (p.x + (screen.x - Screen.width / 2f) * UnitsPerPixel, p.y + (screen.y - Screen.height / 2f) * UnitsPerPixel, p.z);
			return new Ray (origin, new Vector3 (0f, 0f, 1f));
		}

		public Vector3 WorldToScreenPoint (Vector3 world)
		{
			Vector3 p = transform.position;
			return new Vector3 ((world.x - p.x) / UnitsPerPixel + Screen.width / 2f, (world.y - p.y) / UnitsPerPixel + Screen.height / 2f, world.z - p.z);
		}
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
	}

	public static class Physics
	{
		/// <summary>Rays run along +z; the nearest box whose x-y extent holds the ray is hit.</summary>
		public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance)
		{
			// Unlike Unity, only enabled BoxColliders are tested, ray.direction and layers are
			// ignored, and the distance is measured to the box's near z face.
			hit = default(RaycastHit);
			BoxCollider best = null;
			float bestDistance = maxDistance;
			foreach (GameObject go in Engine.objects.Where (o => o.activeInHierarchy).ToList ()) {
				foreach (BoxCollider box in go.components.OfType<BoxCollider> ()) {
					if (!box.enabled)
						continue;
					Vector3 s = Vector3.Scale (box.size, box.transform.lossyScale);
					Vector3 c = box.transform.position + Vector3.Scale (box.center, box.transform.lossyScale);
					if (s.x == 0f || s.y == 0f)
						continue;
					if (Math.Abs (ray.origin.x - c.x) > Math.Abs (s.x) / 2f || Math.Abs (ray.origin.y - c.y) > Math.Abs (s.y) / 2f)
						continue;
					float distance = c.z - Math.Abs (s.z) / 2f - ray.origin.z;
					if (distance < 0f || distance > bestDistance)
						continue;
					if (best == null || distance < bestDistance) {
						best = box;
						bestDistance = distance;
					}
				}
			}
			if (best == null)
				return false;
			hit = new RaycastHit { collider = best, distance = bestDistance };
			return true;
		}
	}
}
