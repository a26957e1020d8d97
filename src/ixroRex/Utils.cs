/*
 * Static helpers for scene lookup, component access, typed reads of JSONObject fields, time
 * formatting and filling level-goal UI. The lookups log a message rather than throw when nothing
 * is found, while the JSON readers throw when a field has the wrong type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Security.Cryptography;

namespace ixroRex
{
	public class Utils
	{
		public Utils ()
		{
		}

		public static GameObject FindGO (string name)
		{
			// Returns null after logging when no active object has that name.
			GameObject go = GameObject.Find (name);
			if (go == null) {
				Debug.Log ("Can not find game object named [" + name + "]");
			}
			return go;
		}

		public static GameObject FindGO (GameObject goParent, string name)
		{
			// transform.Find looks at direct children of goParent, or a slash-separated path below
			// it, not at deeper descendants by name alone.
			Transform transfrom = goParent.transform.Find (name);
			if (transfrom == null) {
				Debug.Log ("Can not find game object named  [" + name + "]  with parent  [" + goParent.name + "]");
				return null;
			}
			return transfrom.gameObject;
		}

		public static T GetCom<T> (GameObject go) where T:Component
		{
			T result = go.GetComponent<T> ();
			if (result == null) {
				Debug.Log ("Can not find component with type  [" + typeof(T).ToString () + "]  in game object  [" + go.name + "]");
			}
			return result;
		}

		public static T AddComponent<T> (GameObject go) where T:Component
		{
			// Returns the existing component of type T and only adds one when none is present.
			T result = go.GetComponent<T> ();
			if (result == null) {
				result = go.AddComponent<T> ();
			}
			return result;
		}

		public static int JValueInt (JSONObject jObject, string key)
		{
			if (!jObject.GetField (key).IsNumber) {
				throw new Exception ("JValueInt error: " + key + " is not number");
			}
			// The cast truncates toward zero, so 3.7 reads as 3.
			return (int)jObject.GetField (key).n;
		}

		public static long JValueLong (JSONObject jObject, string key)
		{
			if (!jObject.GetField(key).IsNumber) {
				throw new Exception ("JValueLong error: " + key + " is not number");
			}
			return (long)jObject.GetField (key).n;
		}

		public static float JValueFloat (JSONObject jObject, string key)
		{
			if (!jObject.GetField (key).IsNumber) {
				throw new Exception ("JValueFloat error: " + key + " is not number");
			}
			return (float)jObject.GetField (key).n;
		}

		public static string JValueStr (JSONObject jObject, string key)
		{
			if (!jObject.GetField (key).IsString) {
				throw new Exception ("JValueStr error: " + key + " is not string");
			}
			return jObject.GetField (key).str;
		}

		public static bool JValueBool (JSONObject jObject, string key)
		{
			if (!jObject.GetField (key).IsBool) {
				throw new Exception ("JValueBool error: " + key + " is not bool");
			}
			return jObject.GetField (key).b;
		}

		public static List<JSONObject> JValueList (JSONObject jObject, string key)
		{
			if (!jObject.GetField (key).IsArray) {
				throw new Exception ("JValueList error: " + key + " is not list");
			}
			return jObject.GetField (key).list;
		}

		public static string RemainingTimeToString (int remainingTime)
		{
			// Anything under one second returns "0" rather than a mm:ss string.
			if (remainingTime < 1) {
				return "0";
			}
			// Converts seconds to zero-padded mm:ss: 125 gives 2 minutes and 5 seconds, "02:05";
			// minutes are not capped, so 6000 gives "100:00".
			int minute = remainingTime / 60;
			int second = remainingTime - minute * 60;
			string result = (minute >= 10) ? minute.ToString () : ("0" + minute.ToString ());
			result = result + ":" + ((second >= 10) ? second.ToString () : ("0" + second.ToString ()));
			return result;
		}

		public static void SetRequireDataToUI (List<Image> lstBeeTargetImage, List<Text> lstBeeTargetText, List<LeveDataRequireTile2> requireTile)
		{
			// Every slot is hidden first so slots beyond requireTile.Count stay hidden;
			// requireTile must not have more entries than there are images and texts.
			for (int i = 0; i < lstBeeTargetImage.Count; i++) {
				lstBeeTargetImage [i].transform.parent.gameObject.SetActive (false);
			}

			for (int i = 0; i < requireTile.Count; i++) {
				LeveDataRequireTile2 leveDataRequireTile3 = requireTile [i];
				lstBeeTargetImage [i].transform.parent.gameObject.SetActive (true);
				// The bee sprite comes from the shared MatchAtlasScr.instance, which must exist
				// when this runs.
				lstBeeTargetImage [i].sprite = MatchAtlasScr.instance.GetBeeByEmotion (leveDataRequireTile3.tile);
				lstBeeTargetText [i].text = leveDataRequireTile3.require.ToString ();
			}
		}
	}
}
