// Stand-in for Unity's engine (UnityEngine), which no registry serves and these machines cannot run.
// Only what the game's scripts, stubs/Plugins and player/ use, behaving as Unity does.
//
// Host-side API (what the Unity player itself would do), all static on Engine:
//   Engine.Reset()                          forget every object, asset, scene, coroutine, input, log and the
//                                           PlayerPrefs cache, restore tracked static fields, time back to 0
//   Engine.TrackStatics(assembly)           remember the assembly's static fields so Reset puts them back
//   Engine.SetPaths(dataPath, persistent)   Application.dataPath / persistentDataPath (streaming assets
//                                           are dataPath/StreamingAssets)
//   Engine.SetScreen(width, height)         Screen.width / Screen.height
//   Engine.RegisterScene(name, build)       a scene builder; SceneManager.LoadScene runs it
//   Engine.BuildAsset(build)                builds a GameObject tree held as an asset (a prefab): it is in
//                                           no scene, never wakes and never updates
//   Engine.RegisterAsset(path, asset)       what Resources.Load(path) returns
//   Engine.LoadScene(name)                  loads a scene at once (the player's first scene)
//   Engine.Frame() / Engine.Run(seconds)    runs one frame / frames for so many seconds of game time
//   Engine.FeedKey(key), FeedClick(screen)  input that holds for the next frame only
//   Engine.Roots()                          the root objects, oldest first
//   Engine.quitRequested, Engine.log        Application.Quit was called; every line that was logged
//   Engine.printLog                         print Debug output even while Debug.logger.logEnabled is off
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame adds exactly this much game time, so a run repeats the same way. In Unity,
		/// the time between frames varies with the device and the load.
		/// </summary>
		public const float step = 0.02f;
		public static readonly List<string> log = new List<string> ();
		public static bool quitRequested;
		public static bool printLog;
		public static Action<string> onOpenURL = url => Console.WriteLine ("OpenURL: " + url);

		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		internal static readonly List<(Object obj, double time)> destroyQueue = new List<(Object, double)> ();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object> ();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation> ();
		internal static string pendingScene;
		internal static string activeScene = string.Empty;
		internal static bool buildingAsset, buildingScene;
		internal static double time;
		internal static int frame;
		internal static bool inEndOfFrame;
		/// <summary>
		/// Only one key can be down in a frame here, while Unity reports every key pressed during
		/// that frame.
		/// </summary>
		internal static KeyCode keyDown = KeyCode.None;
		internal static bool mouseUp;
		internal static Vector3 mousePosition;
		internal static string dataPath = ".", persistentDataPath = ".";
		/// <summary>
		/// The screen keeps these sizes unless SetScreen changes them, whereas Unity reports the
		/// real display or window size.
		/// </summary>
		internal static int screenWidth = 720, screenHeight = 1280;
		internal static string deviceId = Guid.NewGuid ().ToString ("N");

		static readonly HashSet<Assembly> trackedAssemblies = new HashSet<Assembly> ();
		static readonly List<(FieldInfo field, object value)> statics = new List<(FieldInfo, object)> ();

		public static void TrackStatics (Assembly assembly)
		{
			if (!trackedAssemblies.Add (assembly))
				return;
			foreach (Type t in assembly.GetTypes ()) {
				if (t.ContainsGenericParameters)
					continue;
				foreach (FieldInfo f in t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsLiteral || f.IsInitOnly)
						continue;
					statics.Add ((f, Copy (f.GetValue (null))));
				}
			}
		}

		public static void Reset ()
		{
			foreach (GameObject go in objects.ToList ())
				go.MarkDestroyed ();
			objects.Clear ();
			coroutines.Clear ();
			destroyQueue.Clear ();
			assets.Clear ();
			scenes.Clear ();
			pendingLoads.Clear ();
			pendingScene = null;
			activeScene = string.Empty;
			time = 0;
			frame = 0;
			keyDown = KeyCode.None;
			mouseUp = false;
			quitRequested = false;
			log.Clear ();
			Debug.logger.logEnabled = true;
			PlayerPrefs.cache = null;
			Random.InitState (Environment.TickCount);
			deviceId = Guid.NewGuid ().ToString ("N");
			foreach (var (field, value) in statics)
				field.SetValue (null, Copy (value));
		}

		/// <summary>A new list or dictionary with the same items, so a static collection starts as it was.</summary>
		static object Copy (object value)
		{
			if ((value is IList && !(value is Array)) || value is IDictionary)
				return Activator.CreateInstance (value.GetType (), value);
			return value;
		}

		public static void SetPaths (string data, string persistent)
		{
			dataPath = data;
			persistentDataPath = persistent;
			PlayerPrefs.cache = null;
		}

		public static void SetScreen (int width, int height)
		{
			screenWidth = width;
			screenHeight = height;
		}

		public static void RegisterScene (string name, Action build)
		{
			scenes [name] = build;
		}

		public static void RegisterAsset (string path, Object asset)
		{
			assets [path] = asset;
		}

		public static GameObject BuildAsset (Func<GameObject> build)
		{
			bool was = buildingAsset;
			buildingAsset = true;
			try {
				return build ();
			} finally {
				buildingAsset = was;
			}
		}

		public static void FeedKey (KeyCode key)
		{
			keyDown = key;
		}

		public static void FeedClick (Vector3 screenPoint)
		{
			mouseUp = true;
			mousePosition = screenPoint;
		}

		/// <summary>The root objects of the scene and those kept across loads, oldest first.</summary>
		public static List<GameObject> Roots ()
		{
			return objects.Where (o => o.transform.parent == null).ToList ();
		}

		public static void Run (float seconds)
		{
			int frames = (int)Math.Round (seconds / step);
			for (int i = 0; i < frames && !quitRequested; i++)
				Frame ();
		}

		public static void Frame ()
		{
			frame++;
			time += step;
			// Start runs before the first Update of every enabled component, then Update runs.
			List<MonoBehaviour> live = LiveBehaviours ();
			foreach (MonoBehaviour mb in live) {
				if (!mb.started && mb.IsRunning) {
					mb.started = true;
					object r = Call (mb, "Start");
					if (r is IEnumerator routine)
						mb.StartCoroutine (routine);
				}
			}
			// A frame calls only Start and Update on behaviours. Unity also runs FixedUpdate and
			// LateUpdate, which this loop never calls.
			foreach (MonoBehaviour mb in live) {
				if (mb.started && mb.IsRunning)
					Call (mb, "Update");
			}
			RunCoroutines (false);
			inEndOfFrame = true;
			RunCoroutines (true);
			inEndOfFrame = false;
			keyDown = KeyCode.None;
			mouseUp = false;
			foreach (var entry in destroyQueue.ToList ()) {
				if (entry.time <= time + 1e-6) {
					destroyQueue.Remove (entry);
					DestroyNow (entry.obj);
				}
			}
			foreach (AsyncOperation op in pendingLoads.ToList ()) {
				op.framesLeft--;
				// Progress climbs by 0.3 a frame up to 0.9, and the scene loads once framesLeft
				// (3) runs out, so every async load takes three frames. There is no
				// allowSceneActivation to hold a load back. In Unity, progress and timing follow
				// the real loading work.
				op.progress = Math.Min (0.9f, op.progress + 0.3f);
				if (op.framesLeft <= 0) {
					pendingLoads.Remove (op);
					LoadScene (op.sceneName);
					op.progress = 1f;
					op.isDone = true;
				}
			}
			if (pendingScene != null) {
				string name = pendingScene;
				pendingScene = null;
				LoadScene (name);
			}
		}

		static List<MonoBehaviour> LiveBehaviours ()
		{
			var list = new List<MonoBehaviour> ();
			foreach (GameObject go in objects.ToList ()) {
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.components.ToList ())
					if (c is MonoBehaviour mb && mb.awoken)
						list.Add (mb);
			}
			return list;
		}

		static void RunCoroutines (bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList ()) {
				if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) {
					co.done = true;
					coroutines.Remove (co);
					continue;
				}
				if (co.Ready (endOfFrame))
					co.Step ();
				if (co.done)
					coroutines.Remove (co);
			}
		}

		public static void LoadScene (string name)
		{
			if (!scenes.TryGetValue (name, out Action build)) {
				Debug.LogError ("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			foreach (GameObject go in objects.ToList ())
				if (go.transform.parent == null && !go.kept)
					DestroyNow (go);
			activeScene = name;
			buildingScene = true;
			try {
				build ();
			} finally {
				buildingScene = false;
			}
			foreach (GameObject go in objects.ToList ())
				if (go.transform.parent == null)
					Wake (go);
		}

		internal static void QueueDestroy (Object obj, float t)
		{
			if (obj is null)
				return;
			destroyQueue.Add ((obj, time + t));
		}

		internal static void DestroyNow (Object obj)
		{
			if (obj is null || obj.destroyed)
				return;
			if (obj is GameObject go) {
				go.transform.SetParentInternal (null);
				go.MarkDestroyed ();
			} else if (obj is Component c && !(c is Transform)) {
				c.gameObject.components.Remove (c);
				c.destroyed = true;
			} else if (!(obj is Component)) {
				obj.destroyed = true;
			}
		}

		/// <summary>Awake on every component under go that is active in the hierarchy and not yet awake.</summary>
		internal static void Wake (GameObject go)
		{
			if (go.isAsset || buildingScene || buildingAsset || !go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToList ())
				WakeOne (c);
			foreach (Transform child in go.transform.children.ToList ())
				Wake (child.gameObject);
		}

		internal static void WakeOne (Component c)
		{
			if (c is MonoBehaviour mb && !mb.awoken && !c.destroyed) {
				mb.awoken = true;
				Call (mb, "Awake");
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();

		internal static MethodInfo FindMethod (Type type, string name, int args)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo m = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault (x => x.Name == name && x.GetParameters ().Length == args);
				if (m != null)
					return m;
			}
			return null;
		}

		internal static object Call (object target, string name)
		{
			var key = (target.GetType (), name);
			if (!methods.TryGetValue (key, out MethodInfo m))
				methods [key] = m = FindMethod (target.GetType (), name, 0);
			if (m == null)
				return null;
			return Invoke (m, target, null);
		}

		internal static object Invoke (MethodInfo m, object target, object[] args)
		{
			try {
				return m.Invoke (target, args);
			} catch (TargetInvocationException e) {
				LogException (e.InnerException);
			}
			return null;
		}

		internal static void LogException (Exception e)
		{
			Write (e.GetType ().Name + ": " + e.Message + "\n" + e.StackTrace, true);
		}

		internal static void Write (string line, bool error)
		{
			log.Add (line);
			if (Debug.logger.logEnabled || printLog) {
				if (error)
					Console.Error.WriteLine (line);
				else
					Console.WriteLine (line);
			}
		}
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal bool done;
		object waitOn;
		int minFrame;
		double until;
		bool endOfFrame;

		internal bool Ready (bool endOfFramePhase)
		{
			if (endOfFrame)
				return endOfFramePhase && Engine.frame >= minFrame;
			if (endOfFramePhase || Engine.frame < minFrame || Engine.time + 1e-6 < until)
				return false;
			switch (waitOn) {
			case Coroutine co:
				return co.done;
			case AsyncOperation op:
				return op.isDone;
			case WWW www:
				www.WaitDone ();
				return true;
			}
			return true;
		}

		internal void Step ()
		{
			waitOn = null;
			until = 0;
			endOfFrame = false;
			while (true) {
				IEnumerator top = stack.Peek ();
				bool more;
				try {
					more = top.MoveNext ();
				} catch (Exception e) {
					Engine.LogException (e);
					done = true;
					return;
				}
				if (!more) {
					stack.Pop ();
					if (stack.Count == 0) {
						done = true;
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) {
					stack.Push (nested);
					continue;
				}
				minFrame = Engine.frame + 1;
				if (y is WaitForSeconds ws) {
					minFrame = 0;
					until = Engine.time + ws.seconds;
				} else if (y is WaitForEndOfFrame) {
					endOfFrame = true;
					minFrame = Engine.inEndOfFrame ? Engine.frame + 1 : Engine.frame;
				} else {
					waitOn = y;
				}
				return;
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		internal int framesLeft = 3;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		/// <summary>
		/// A Scene here carries only its name. Unity's Scene also exposes members such as
		/// buildIndex, path and isLoaded.
		/// </summary>
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene (string sceneName)
		{
			Engine.pendingScene = sceneName;
		}

		public static void LoadScene (string sceneName, LoadSceneMode mode)
		{
			// The mode is ignored, so an additive load replaces the scene just as a single load
			// does, unlike Unity, which keeps the loaded scenes.
			LoadScene (sceneName);
		}

		public static AsyncOperation LoadSceneAsync (string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (!Engine.scenes.ContainsKey (sceneName)) {
				Engine.LoadScene (sceneName);
				return null;
			}
			var op = new AsyncOperation { sceneName = sceneName };
			Engine.pendingLoads.Add (op);
			return op;
		}

		public static Scene GetActiveScene ()
		{
			return new Scene { name = Engine.activeScene };
		}
	}
}
