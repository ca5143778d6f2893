// Stand-in for the Unity engine and player (Unity 4 API): only the members that the game calls,
// and Engine, the player's loop on simulated time, that the example and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Engine
	{
		public const float frameTime = 0.02f;
		public static List<GameObject> objects = new List<GameObject>();
		public static Action<string> sceneBuilder;
		internal static string pendingLevel;
		internal static List<WWW> downloads = new List<WWW>();
		static List<Routine> routines = new List<Routine>();

		class Routine { public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public float until; public WWW www; }

		/// <summary>Clears every static of the game and of the engine, as a new start of the player does.</summary>
		public static void Reset()
		{
			foreach (Type type in typeof(Engine).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)) {
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, null);
				if (type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
			}
		}

		public static void Run(float seconds)
		{
			for (int i = Math.Max(1, (int)Math.Round(seconds / frameTime)); i > 0; i--) Frame();
		}

		static void Frame()
		{
			Time.deltaTime = frameTime;
			Time.time += frameTime;
			foreach (WWW www in downloads.ToArray()) www.Receive();
			List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started)) {
				b.started = true;
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in behaviours.Where(b => b && b.enabled)) Call(b, "Update");
			foreach (Routine r in routines.ToArray()) {
				if (!r.owner) routines.Remove(r);
				else if ((r.www == null || r.www.isDone) && Time.time + 0.0001f >= r.until && Step(r)) routines.Remove(r);
			}
			if (pendingLevel != null) Load();
		}

		static void Load()
		{
			foreach (GameObject o in objects.Where(o => !o.keep).ToArray()) Destroy(o);
			Application.loadedLevelName = pendingLevel;
			pendingLevel = null;
			Console.WriteLine("scene " + Application.loadedLevelName + " loaded");
			sceneBuilder(Application.loadedLevelName);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Routine r = new Routine { owner = owner };
			r.stack.Push(routine);
			if (!Step(r)) routines.Add(r);
		}

		// Runs the coroutine to its next yield; true when it has ended.
		static bool Step(Routine r)
		{
			r.www = null;
			while (r.stack.Count > 0) {
				IEnumerator top = r.stack.Peek();
				try {
					if (!top.MoveNext()) { r.stack.Pop(); continue; }
				} catch (Exception e) {
					Debug.LogError(e.Message);
					return true;
				}
				if (top.Current is IEnumerator) { r.stack.Push((IEnumerator)top.Current); continue; }
				if (top.Current is WaitForSeconds) r.until = Time.time + ((WaitForSeconds)top.Current).seconds;
				r.www = top.Current as WWW;
				return false;
			}
			return true;
		}

		/// <summary>Calls the named method of a behaviour, public or not, as Unity's messages do.</summary>
		internal static void Call(MonoBehaviour b, string method, params object[] args)
		{
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return;
			try {
				m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException.Message);
			}
		}

		internal static void Destroy(Object o)
		{
			GameObject go = o as GameObject;
			foreach (Component c in go != null ? go.components.ToArray() : new[] { o as Component }) {
				if (c == null) continue;
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				if (c is MonoBehaviour) Call((MonoBehaviour)c, "OnDisable");
			}
			o.destroyed = true;
			// The object is removed at once; Unity waits for the end of the frame. Only OnDisable
			// is sent here, while Unity also sends OnDestroy.
			objects.Remove(go);
		}
	}

	public class Object
	{
		internal bool destroyed;
		private string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		// Unity's test of an object: false when it is missing or destroyed.
		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }
		public static void Destroy(Object o) { Engine.Destroy(o); }
		public static void DontDestroyOnLoad(Object o) { (o as GameObject ?? ((Component)o).gameObject).keep = true; }
	}

	public class GameObject : Object
	{
		public List<Component> components = new List<Component>();
		internal bool keep;
		public Transform transform;

		public GameObject(string name) : this(name, true) { }

		// An asset (a prefab or a bundle's object) is not in the scene.
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			if (inScene) Engine.objects.Add(this);
		}

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		// The scene's object of that name; a blank one stands in for the scene's unscripted objects.
		public static GameObject Find(string name)
		{
			// Unity returns null when no object has that name.
			return Engine.objects.FirstOrDefault(o => o.name == name) ?? new GameObject(name);
		}

		public T GetComponent<T>() where T : Component, new()
		{
			if (destroyed) throw new InvalidOperationException(name + " has been destroyed");
			T found = components.OfType<T>().FirstOrDefault();
			// In this stub a missing component that is not a script is added and returned, while
			// Unity returns null.
			return found != null || typeof(MonoBehaviour).IsAssignableFrom(typeof(T)) ? found : AddComponent<T>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public void SendMessage(string method, object arg = null)
		{
			// A message that no behaviour takes is ignored here. Unity's default options require a
			// receiver and log an error.
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) Engine.Call(b, method, arg);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : Component, new() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component { public bool enabled = true; }

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public static Vector3 zero = new Vector3(0, 0, 0);
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return string.Format("({0:0.#}, {1:0.#}, {2:0.#})", x, y, z); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color Lerp(Color from, Color to, float t)
		{
			return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}
	}

	// A camera whose screen pixels are world units.
	public class Camera : Behaviour
	{
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public class Collider : Component { public bool enabled = true; }

	/// <summary>
	/// Fixed at 1024 here, while Unity reports the real screen's width.
	/// </summary>
	public class Screen { public static int width = 1024; }

	public class Time { public static float time, deltaTime; }

	public class Random
	{
		static System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("error: " + message); }
	}

	public class Resources
	{
		/// <summary>The file of that name in the game's Resources folder: a prefab or a sound.</summary>
		public static Object Load(string name)
		{
			string file = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"), name + ".*").FirstOrDefault();
			if (file == null) return null;
			return file.EndsWith(".prefab") ? new GameObject(name, false) : (Object)new AudioClip { name = name };
		}
	}

	// Kept as key=value lines in a file, so that a later start finds what was saved.
	public class PlayerPrefs
	{
		public static string file = "playerprefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs {
			get {
				if (prefs == null)
					prefs = File.Exists(file) ? File.ReadAllLines(file).ToDictionary(l => l.Split('=')[0], l => l.Split('=')[1]) : new Dictionary<string, string>();
				return prefs;
			}
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue) { return HasKey(key) ? int.Parse(Prefs[key]) : defaultValue; }
		public static void SetInt(string key, int value) { Prefs[key] = "" + value; }
		public static void Save() { File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value)); }
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public enum SystemLanguage { English, Bulgarian }

	public class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string loadedLevelName = "";

		// As in Unity, the scene changes at the end of the frame.
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
	}

	public class AudioClip : Object { }

	public class Texture : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		/// <summary>
		/// Only prints the clip's name, where Unity plays the clip at that point.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Console.WriteLine("sound: " + clip.name); }
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A bundle of the stand-in format: a text file with a line "Type name" for each asset.</summary>
	public class AssetBundle : Object
	{
		string[] assets;
		internal AssetBundle(string text) { assets = text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries); }

		public Object Load(string name)
		{
			string[] asset = assets.Select(a => a.Trim().Split(' ')).FirstOrDefault(a => a.Length == 2 && a[1] == name);
			if (asset == null) return null;
			return asset[0] == "Texture" ? new Texture { name = name } : (Object)new GameObject(name, false);
		}

		/// <summary>
		/// The argument is ignored and only the bundle is marked destroyed. With true, Unity also
		/// destroys the objects loaded from it.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}

	/// <summary>Reads its address with the framework's client, a few bytes each frame as a slow line would.</summary>
	public class WWW
	{
		public string error;
		public bool isDone;
		Stream stream;
		long length;
		MemoryStream received = new MemoryStream();
		AssetBundle bundle;

		public WWW(string url)
		{
			try {
				WebResponse response = WebRequest.Create(url).GetResponse();
				length = response.ContentLength;
				stream = response.GetResponseStream();
				Engine.downloads.Add(this);
			} catch (Exception e) {
				error = e.Message;
				isDone = true;
			}
		}

		internal void Receive()
		{
			byte[] buffer = new byte[8];
			int count = stream.Read(buffer, 0, buffer.Length);
			received.Write(buffer, 0, count);
			if (count == 0) {
				isDone = true;
				stream.Close();
				Engine.downloads.Remove(this);
			}
		}

		public float progress { get { return isDone ? 1 : (float)received.Length / Math.Max(1, length); } }

		public AssetBundle assetBundle {
			get {
				if (bundle == null && isDone && error == null) bundle = new AssetBundle(Encoding.UTF8.GetString(received.ToArray()));
				return bundle;
			}
		}
	}

	public class AndroidJNI { public static void AttachCurrentThread() { } }

	// The Java side: a call on the activity prints the method and its arguments.
	public class AndroidJavaObject
	{
		public void Call(string method, params object[] args) { Console.WriteLine("android: " + method + "(" + string.Join(", ", args) + ")"); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
		/// <summary>
		/// Whatever field is named, this returns a fresh object that prints calls, where Unity
		/// reads the Java static field.
		/// </summary>
		public T GetStatic<T>(string field) { return (T)(object)new AndroidJavaObject(); }
	}
}
