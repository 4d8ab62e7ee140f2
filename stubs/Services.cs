// Plain stand-in of the Unity engine: PlayerPrefs kept in a file, input from the host's touches, the
// immediate-mode GUI, Application, WWW, the screen and camera, renderers, audio, and the Android
// activity that hosts the game (its answers are read from environment variables).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> store;
		static string path { get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt"; } }

		static Dictionary<string, string> data
		{
			get
			{
				if (store != null) return store;
				store = new Dictionary<string, string>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) store[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				return store;
			}
		}

		public static void SetInt(string key, int value) { data[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { data[key] = value.ToString("R", CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { data[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return data.TryGetValue(key, out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return data.TryGetValue(key, out string s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return data.TryGetValue(key, out string s) ? s : defaultValue; }
		public static void DeleteAll() { data.Clear(); }
		public static void Save() { File.WriteAllLines(path, data.Select(kv => kv.Key + "\t" + kv.Value)); }
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
	}

	public static class Input
	{
		internal static bool down, held, up;
		internal static Vector2 position;
		/// <summary>
		/// At most one touch exists in this stub (the host's single pointer), unlike Unity, which
		/// reports each finger on the screen.
		/// </summary>
		public static int touchCount { get { return held ? 1 : 0; } }
		public static Touch GetTouch(int index) { return new Touch { fingerId = index, position = position }; }
		/// <summary>
		/// The button number is ignored here, so every button reads the one pointer, unlike Unity,
		/// which tells left, right and middle apart.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return down; }
		public static bool GetMouseButtonUp(int button) { return up; }
		public static bool GetMouseButton(int button) { return held; }
		public static Vector3 mousePosition { get { return position; } }
	}

	public static class GUI
	{
		/// <summary>
		/// Nothing is drawn in this stub: the text is only recorded by the host and the rect is
		/// ignored.
		/// </summary>
		public static void Label(Rect position, string text) { Host.guiLabels.Add(text); }
		public static bool Button(Rect position, string text) { return Host.click is Vector2 p && position.Contains(p); }
	}

	public static class Application
	{
		public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
		public static void Quit() { Host.Quit(); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 720 by 1280 here, unlike Unity, which gives the real screen size.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	/// <summary>Loads file:// paths and http(s) URLs; the load is finished when the constructor returns.</summary>
	public class WWW
	{
		byte[] bytes;
		public string error;
		public bool isDone { get { return true; } }

		public WWW(string url)
		{
			try
			{
				if (url.StartsWith("file://")) bytes = File.ReadAllBytes(new Uri(url).LocalPath);
				else using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) })
					bytes = http.GetByteArrayAsync(url).GetAwaiter().GetResult();
			}
			catch (Exception e) { error = e.Message; }
		}

		/// <summary>The size comes from the PNG header; other data gives Unity's 8x8 error texture.</summary>
		public Texture2D texture
		{
			get
			{
				bool png = bytes != null && bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
				return new Texture2D { width = png ? bigEndian(16) : 8, height = png ? bigEndian(20) : 8 };
			}
		}

		int bigEndian(int at) { return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3]; }
	}

	public class Texture2D : Object
	{
		public int width, height;
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		/// <summary>
		/// The rect and pivot are ignored in this stub; only the texture is kept.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		/// <summary>
		/// The first active object with a Camera is used here, unlike Unity, which takes an enabled
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Host.all().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// Every camera is treated as orthographic and unrotated in this stub.
			float unit = orthographicSize * 2 / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { color = source.color; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool ownMaterial;
		/// <summary>The renderer's own copy of its material, made at first use.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial) sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
				ownMaterial = true;
				return sharedMaterial;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class TrailRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		/// <summary>
		/// Only sets the flag, which stays true here, unlike Unity, where isPlaying turns false
		/// when the system stops.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound: " + clip.name); }
	}

	public class Canvas : Behaviour { }

	/// <summary>Stand-in of the Android activity that hosts the game.</summary>
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>The activity answers the environment variable of the method's name, or "0" when unset.</summary>
		public T Call<T>(string methodName) { return (T)(object)(Environment.GetEnvironmentVariable(methodName) ?? "0"); }
		/// <summary>No Java reference is held here, so there is nothing to release.</summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(); }
	}
}
