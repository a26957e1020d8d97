// Stand-in for Unity's engine: art, sound and animation components, AssetBundle and WWW.
// Art is blank: a sprite has a name and a size, a texture has blank pixels. See Engine.cs for the host-side API.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D (int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D (int width, int height, TextureFormat format, bool mipChain) : this (width, height)
		{
		}

		/// <summary>
		/// This stub copies nothing into the texture, unlike Unity, which reads screen pixels into
		/// it here.
		/// </summary>
		public void ReadPixels (Rect source, int destX, int destY)
		{
		}

		public void Apply ()
		{
		}

		/// <summary>A real PNG of the texture's blank (black) pixels.</summary>
		public byte[] EncodeToPNG ()
		{
			var png = new MemoryStream ();
			png.Write (new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new MemoryStream ();
			WriteInt (header, width);
			WriteInt (header, height);
			header.Write (new byte[] { 8, 2, 0, 0, 0 });
			Chunk (png, "IHDR", header.ToArray ());
			var raw = new MemoryStream ();
			using (var z = new ZLibStream (raw, CompressionLevel.Fastest, true))
				for (int y = 0; y < height; y++)
					z.Write (new byte[1 + width * 3]);
			Chunk (png, "IDAT", raw.ToArray ());
			Chunk (png, "IEND", new byte[0]);
			return png.ToArray ();
		}

		static void WriteInt (Stream s, int v)
		{
			s.Write (new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
		}

		static void Chunk (Stream s, string type, byte[] data)
		{
			WriteInt (s, data.Length);
			byte[] body = Encoding.ASCII.GetBytes (type).Concat (data).ToArray ();
			s.Write (body);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) {
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			WriteInt (s, (int)~crc);
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; }
		public Texture2D texture { get; private set; }

		internal Vector3 size {
			get { return new Vector3 (rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f); }
		}

		/// <summary>
		/// The pivot is ignored in this stub, unlike Unity, which stores it and places the sprite
		/// around it.
		/// </summary>
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;

		public Sprite sprite {
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public Color color {
			get { return m_Color; }
			set { m_Color = value; }
		}

		/// <summary>
		/// Bounds here are centered on the transform position and ignore rotation and pivot, unlike
		/// Unity's world-space bounds, which account for both.
		/// </summary>
		public Bounds bounds {
			get { return new Bounds (transform.position, m_Sprite == null ? Vector3.zero : Vector3.Scale (m_Sprite.size, transform.lossyScale)); }
		}
	}

	public class Canvas : Behaviour
	{
	}

	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		public bool loop;
		bool playing;
		double startTime;

		public AudioClip clip {
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		public float volume {
			get { return m_Volume; }
			set { m_Volume = value; }
		}

		/// <summary>True from Play while the clip's length runs (always, when looping), until Stop.</summary>
		public bool isPlaying {
			get { return playing && m_Clip != null && (loop || Engine.time - startTime < m_Clip.length); }
		}

		public void Play ()
		{
			playing = true;
			startTime = Engine.time;
		}

		public void Stop ()
		{
			playing = false;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string state;

		public bool IsName (string name)
		{
			return state == name;
		}
	}

	public class Animator : Behaviour
	{
		[SerializeField] string m_State = string.Empty;

		public void Play (string stateName)
		{
			m_State = stateName;
		}

		/// <summary>
		/// The layer index is ignored here, so every layer reports the one state last passed to
		/// Play.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex)
		{
			return new AnimatorStateInfo { state = m_State };
		}
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe (float time, float value) : this (time, value, 0f, 0f)
		{
		}

		public Keyframe (float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve (params Keyframe[] keys)
		{
			this.keys = keys;
		}

		/// <summary>Cubic Hermite between the two keys around t; clamped outside the first and last key.</summary>
		public float Evaluate (float t)
		{
			if (keys.Length == 0)
				return 0f;
			if (t <= keys [0].time)
				return keys [0].value;
			if (t >= keys [keys.Length - 1].time)
				return keys [keys.Length - 1].value;
			int i = 1;
			while (keys [i].time < t)
				i++;
			Keyframe a = keys [i - 1], b = keys [i];
			float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}

	/// <summary>A stand-in bundle file is text naming the registered asset that is its main asset.</summary>
	public class AssetBundle : Object
	{
		public Object mainAsset { get; private set; }

		internal static AssetBundle FromText (string text)
		{
			return new AssetBundle { mainAsset = Resources.Load (text.Trim ()) };
		}

		public static AssetBundle LoadFromFile (string path)
		{
			if (!File.Exists (path)) {
				Debug.LogError ("Unable to open archive file: " + path);
				return null;
			}
			return FromText (File.ReadAllText (path));
		}

		public Object[] LoadAllAssets ()
		{
			return mainAsset == null ? new Object[0] : new[] { mainAsset };
		}

		public void Unload (bool unloadAllLoadedObjects)
		{
		}
	}

	/// <summary>A real HTTP GET.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (10) };
		readonly Task task;
		byte[] data = new byte[0];
		string failure;

		public WWW (string url)
		{
			task = Fetch (url);
		}

		async Task Fetch (string url)
		{
			try {
				HttpResponseMessage response = await client.GetAsync (url);
				data = await response.Content.ReadAsByteArrayAsync ();
				if (!response.IsSuccessStatusCode)
					failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				failure = e.Message;
			}
		}

		/// <summary>
		/// The version is ignored and nothing is cached in this stub, so each call downloads again,
		/// unlike Unity.
		/// </summary>
		public static WWW LoadFromCacheOrDownload (string url, int version)
		{
			return new WWW (url);
		}

		internal void WaitDone ()
		{
			task.Wait (TimeSpan.FromSeconds (15));
		}

		public bool isDone {
			get { return task.IsCompleted; }
		}

		public string error {
			get { return isDone ? failure : null; }
		}

		public byte[] bytes {
			get { return data; }
		}

		public string text {
			get { return Encoding.UTF8.GetString (data); }
		}

		public AssetBundle assetBundle {
			get { return error == null ? AssetBundle.FromText (text) : null; }
		}

		public void Dispose ()
		{
		}
	}

	public class WWWForm
	{
		readonly List<(string field, byte[] data, string file)> fields = new List<(string, byte[], string)> ();

		public void AddBinaryData (string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			fields.Add ((fieldName, contents, fileName));
		}

		/// <summary>
		/// This stub joins only the raw contents with no field names, file names or multipart
		/// boundaries, unlike Unity, which builds a multipart form body.
		/// </summary>
		public byte[] data {
			get { return fields.SelectMany (f => f.data).ToArray (); }
		}
	}
}
