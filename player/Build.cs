// The player's part of the editor: small helpers that build scene and prefab objects in code, with
// blank placeholder art and sound named after what they show.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
	static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite> ();

	/// <summary>A blank sprite, one per name; 80 pixels make 0.8 world units.</summary>
	public static Sprite Art (string name, int width = 80, int height = 80)
	{
		if (!sprites.TryGetValue (name, out Sprite sprite) || !sprite) {
			sprite = Sprite.Create (new Texture2D (width, height), new Rect (0, 0, width, height), new Vector2 (0.5f, 0.5f), 100f);
			sprite.name = name;
			sprites [name] = sprite;
		}
		return sprite;
	}

	public static AudioClip Sound (string name, float seconds)
	{
		return AudioClip.Create (name, (int)(seconds * 44100), 1, 44100, false);
	}

	public static GameObject Go (string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
	{
		var go = new GameObject (name);
		go.transform.SetParent (parent, false);
		go.transform.localPosition = new Vector3 (x, y, z);
		return go;
	}

	public static GameObject Ui (string name, Transform parent, float x = 0f, float y = 0f, float width = 100f, float height = 40f)
	{
		var go = new GameObject (name, typeof(RectTransform));
		go.transform.SetParent (parent, false);
		go.transform.localPosition = new Vector3 (x, y, 0f);
		((RectTransform)go.transform).sizeDelta = new Vector2 (width, height);
		return go;
	}

	public static T Add<T> (GameObject go) where T : Component
	{
		return go.AddComponent<T> ();
	}

	public static Text Label (string name, Transform parent, string text = "", float x = 0f, float y = 0f)
	{
		Text label = Ui (name, parent, x, y, 300f, 40f).AddComponent<Text> ();
		label.text = text;
		return label;
	}

	public static Image Img (string name, Transform parent, string sprite, float x = 0f, float y = 0f)
	{
		Image image = Ui (name, parent, x, y).AddComponent<Image> ();
		image.sprite = Art (sprite);
		return image;
	}

	/// <summary>A button with its image and a "Text" label; a click calls target's method, as the inspector wires it.</summary>
	public static T Btn<T> (string name, Transform parent, UnityEngine.Object target, string method, string label = "", float x = 0f, float y = 0f) where T : Button
	{
		GameObject go = Ui (name, parent, x, y, 200f, 60f);
		go.AddComponent<Image> ().sprite = Art ("button");
		T button = go.AddComponent<T> ();
		Label ("Text", go.transform, label);
		if (target != null)
			button.onClick.AddPersistentListener (target, method);
		return button;
	}

	public static Button Btn (string name, Transform parent, UnityEngine.Object target, string method, string label = "", float x = 0f, float y = 0f)
	{
		return Btn<Button> (name, parent, target, method, label, x, y);
	}

	public static GameObject Canvas (string name, Transform parent = null)
	{
		GameObject go = Ui (name, parent, 0f, 0f, Screen.width, Screen.height);
		go.AddComponent<Canvas> ();
		// A screen-space camera canvas: 100 pixels make one world unit.
		go.transform.localScale = new Vector3 (0.01f, 0.01f, 1f);
		return go;
	}

	public static void Camera ()
	{
		GameObject go = Go ("Main Camera", null, 0f, 0f, -10f);
		go.tag = "MainCamera";
		go.AddComponent<Camera> ().orthographicSize = Screen.height / 200f;
	}

	public static SpriteRenderer Renderer (string name, Transform parent, string sprite, float x = 0f, float y = 0f, float z = 0f)
	{
		SpriteRenderer sr = Go (name, parent, x, y, z).AddComponent<SpriteRenderer> ();
		sr.sprite = Art (sprite);
		return sr;
	}

	/// <summary>A prefab held as an asset under its Resources path.</summary>
	public static GameObject Prefab (string path, Func<GameObject> build)
	{
		GameObject prefab = Engine.BuildAsset (build);
		Engine.RegisterAsset (path, prefab);
		return prefab;
	}

	/// <summary>Goal slots "Goal1".."Goal4", each with a "Bee" image and a "Count" text.</summary>
	public static void Goals (Transform parent, List<Image> images, List<Text> texts)
	{
		for (int i = 1; i <= 4; i++) {
			GameObject goal = Ui ("Goal" + i, parent, i * 120f - 300f, -60f);
			images.Add (Img ("Bee", goal.transform, "bee"));
			texts.Add (Label ("Count", goal.transform, "0", 0f, -40f));
		}
	}

	public static void Stars (Transform parent, out Image left, out Image middle, out Image right)
	{
		GameObject stars = Ui ("Stars", parent, 0f, 200f);
		left = Img ("Star1", stars.transform, "star", -80f);
		middle = Img ("Star2", stars.transform, "star");
		right = Img ("Star3", stars.transform, "star", 80f);
	}
}
