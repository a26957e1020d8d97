// The host: stands in for the Unity player. It sets up the engine stand-in, registers the scenes and
// prefabs built in code, loads Splash and takes commands, one a line, from standard input:
//   wait S | click PATH | type PATH TEXT | tap PATH | key Escape | friends A,B,C | fberror TEXT | show [PATH] | quit
using System;
using System.IO;
using System.Linq;
using System.Text;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
	/// <summary>The folder that holds src/, found upwards from the program.</summary>
	public static string Root {
		get {
			var dir = new DirectoryInfo (AppContext.BaseDirectory);
			while (dir != null && !Directory.Exists (Path.Combine (dir.FullName, "src", "Resources")))
				dir = dir.Parent;
			return dir == null ? Directory.GetCurrentDirectory () : dir.FullName;
		}
	}

	/// <summary>A fresh engine with the game's scenes and prefabs, and the first scene loaded (none when null).</summary>
	public static void Boot (string dataDir, string firstScene = "Splash")
	{
		Engine.TrackStatics (typeof(SplashScr).Assembly);
		Engine.Reset ();
		Engine.SetPaths (Path.Combine (Root, "src"), Path.GetFullPath (dataDir));
		Engine.SetScreen (720, 1280);
		Prefabs.Register ();
		Scenes.Register ();
		if (firstScene != null)
			Engine.LoadScene (firstScene);
	}

	public static int Main (string[] args)
	{
		int i = Array.IndexOf (args, "--data");
		string data = i >= 0 && i + 1 < args.Length ? args [i + 1] : Path.Combine (Root, "player", "data", "device");
		Engine.printLog = args.Contains ("--log");
		Boot (data);
		string line;
		while ((line = Console.ReadLine ()) != null) {
			if (!Execute (line, Console.Out))
				break;
		}
		return 0;
	}

	static GameObject Find (string path, TextWriter output)
	{
		GameObject go = GameObject.Find (path);
		if (go == null)
			output.WriteLine ("no active object at " + path);
		return go;
	}

	/// <summary>Runs one command; false once the game has quit or the input says quit.</summary>
	public static bool Execute (string line, TextWriter output)
	{
		string[] words = line.Trim ().Split (new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		string arg = words.Length > 1 ? words [1] : null;
		GameObject go;
		switch (words [0]) {
		case "wait":
			Engine.Run (float.Parse (arg, System.Globalization.CultureInfo.InvariantCulture));
			break;
		case "click":
			if ((go = Find (arg, output)) == null)
				break;
			Button button = go.GetComponent<Button> ();
			if (button == null || !button.enabled || !button.interactable) {
				output.WriteLine ("refused: " + arg + " is not an interactable button");
				break;
			}
			button.onClick.Invoke ();
			Engine.Frame ();
			break;
		case "type":
			if ((go = Find (arg, output)) == null)
				break;
			InputField input = go.GetComponent<InputField> ();
			if (input == null || !input.interactable) {
				output.WriteLine ("refused: " + arg + " is not an input field that takes text");
				break;
			}
			input.text = words.Length > 2 ? words [2] : string.Empty;
			break;
		case "tap":
			if ((go = Find (arg, output)) == null)
				break;
			Engine.FeedClick (UnityEngine.Camera.main.WorldToScreenPoint (go.transform.position));
			Engine.Frame ();
			break;
		case "key":
			Engine.FeedKey ((KeyCode)Enum.Parse (typeof(KeyCode), arg));
			Engine.Frame ();
			break;
		case "friends":
			FB.nextRecipients = (arg ?? string.Empty).Split (new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList ();
			break;
		case "fberror":
			FB.nextError = words.Length > 1 ? line.Trim ().Substring (words [0].Length).Trim () : null;
			break;
		case "show":
			if (arg == null) {
				foreach (GameObject root in Engine.Roots ())
					Show (root.transform, 0, output);
			} else if ((go = Find (arg, output)) != null) {
				Show (go.transform, 0, output);
			}
			break;
		case "quit":
			return false;
		default:
			output.WriteLine ("unknown command: " + words [0]);
			break;
		}
		if (Engine.quitRequested) {
			output.WriteLine ("Application.Quit");
			return false;
		}
		return true;
	}

	/// <summary>The active objects under t, each with its text, sprite, button state, input text and playing clip.</summary>
	static void Show (Transform t, int depth, TextWriter output)
	{
		if (!t.gameObject.activeInHierarchy)
			return;
		var line = new StringBuilder (new string (' ', depth * 2) + t.name);
		foreach (Component c in t.gameObject.GetComponents<Component> ()) {
			switch (c) {
			case Text text:
				line.Append (" text=\"" + text.text + "\"" + Colour (text));
				break;
			case Image image:
				line.Append (" image=" + (image.sprite ? image.sprite.name : "none") + (image.color.a < 1f ? " (dim)" : "") + Colour (image));
				break;
			case SpriteRenderer sr:
				line.Append (" sprite=" + (sr.sprite ? sr.sprite.name : "none"));
				break;
			case Button button:
				line.Append (button.interactable ? " [button]" : " [button off]");
				break;
			case InputField input:
				line.Append (" input=\"" + input.text + "\"" + (input.interactable ? "" : " (locked)"));
				break;
			case AudioSource source:
				if (source.isPlaying)
					line.Append (" playing=" + source.clip.name + (source.volume < 1f ? " volume=" + source.volume : ""));
				break;
			}
		}
		output.WriteLine (line);
		for (int i = 0; i < t.childCount; i++)
			Show (t.GetChild (i), depth + 1, output);
	}

	/// <summary>" color=#RRGGBB" when the graphic is not white; its alpha shows as (dim).</summary>
	static string Colour (Graphic graphic)
	{
		Color32 c = graphic.color;
		if (c.r == 255 && c.g == 255 && c.b == 255)
			return "";
		return string.Format (" color=#{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
	}
}
