// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI), written for this game: only the members its
// scripts and the example call, and in place of the engine's own player loop a simulated one (Engine) that
// the host steps frame by frame. No rendering, physics engine or sound device: a sound is a line on stdout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => !Dead(o);

		static bool Dead(Object o) => o is null || o.destroyed;

		/// <summary>
		/// Destruction takes effect at once here, with OnDestroy called immediately. Unity defers
		/// destroying the object until the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if(obj is GameObject g){
				g.transform.Siblings.Remove(g.transform);
				g.Kill();
			}else if(obj is Component c){
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
		}

		public static Object Instantiate(Object original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy((GameObject)original, null, map);
			// Field values are copied, the engine's own state excepted; a reference into the original points to its copy.
			foreach(KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform))){
				// Every instance field is copied, private and non-serialized ones included. Unity
				// clones only serialized fields, so a template's runtime private state reaches its
				// clone here but not in Unity.
				for(Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType){
					foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
						object v = f.GetValue(pair.Key);
						f.SetValue(pair.Value, v is Object o && map.ContainsKey(o) ? map[o] : v);
					}
				}
			}
			copy.name += "(Clone)";
			return copy;
		}

		/// <summary>
		/// The rotation argument is ignored here, whereas Unity applies it to the clone.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = (GameObject)Instantiate(original);
			copy.transform.position = position;
			return copy;
		}

		static GameObject Copy(GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject c = new GameObject(g.name);
			c.active = g.active;
			if(!(parent is null)){
				c.transform.parent = parent;
			}
			c.transform.localPosition = g.transform.localPosition;
			c.transform.localScale = g.transform.localScale;
			map[g] = c;
			map[g.transform] = c.transform;
			foreach(Component k in g.components.Where(k => !(k is Transform))){
				Component n = (Component)Activator.CreateInstance(k.GetType());
				n.gameObject = c;
				c.components.Add(n);
				map[k] = n;
			}
			foreach(Transform child in g.transform.children){
				Copy(child.gameObject, c.transform, map);
			}
			return c;
		}

		/// <summary>
		/// Does nothing here, while Unity keeps the object alive across scene loads; Engine.Unload
		/// destroys every root regardless.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.roots.Add(transform);
		}

		public GameObject gameObject => this;

		public bool activeSelf => active;

		internal bool Live => !destroyed && active && (transform.parent is null || transform.parent.gameObject.Live);

		public void SetActive(bool value)
		{
			bool was = Live;
			active = value;
			if(was == Live){
				return;
			}
			foreach(MonoBehaviour b in Tree().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.awoken).ToList()){
				if(!value){
					Engine.StopCoroutines(b);
				}
				Engine.Call(b, value ? "OnEnable" : "OnDisable");
			}
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.components).OfType<T>().ToArray();

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach(Component c in components.ToList()){
				received |= Engine.Call(c, methodName, value);
			}
			if(!received){
				Debug.Log("SendMessage " + methodName + " has no receiver!", "", LogType.Error);
			}
		}

		public static GameObject Find(string name) => Engine.All().FirstOrDefault(g => g.name == name);

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach(Transform child in transform.children.ToList().Where(c => c.gameObject.active)){
				foreach(GameObject g in child.gameObject.Tree()){
					yield return g;
				}
			}
		}

		internal void Kill()
		{
			components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList().ForEach(b => Engine.Call(b, "OnDestroy"));
			destroyed = true;
			components.ForEach(c => c.destroyed = true);
			transform.children.ForEach(c => c.gameObject.Kill());
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		Transform p;
		internal List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			// World position is the sum of local positions up the chain, ignoring parent scale and
			// rotation, which Unity applies.
			get { return p is null ? localPosition : p.position + localPosition; }
			set { localPosition = p is null ? value : value - p.position; }
		}

		public Transform parent
		{
			get { return p; }
			set { SetParent(value); }
		}

		internal List<Transform> Siblings => p is null ? Engine.roots : p.children;

		public void SetParent(Transform parent)
		{
			Vector3 world = position;
			Siblings.Remove(this);
			p = parent;
			Siblings.Add(this);
			position = world;
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken;
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Engine.After(this, time, () => Engine.Call(this, methodName));
		}

		public void StartCoroutine(string methodName)
		{
			StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
		}

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Resume(new Engine.Timer { owner = this, routine = routine });
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	/// <summary>
	/// The player loop, driven by the host: one Frame is 1/30 s of game time; Unload clears the scene.
	/// </summary>
	public static class Engine
	{
		internal class Timer
		{
			public Component owner;
			public float at;
			public Action action;
			public IEnumerator routine;
		}

		internal static List<Transform> roots = new List<Transform>();
		static List<Timer> timers = new List<Timer>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static GameObject pressed;
		internal static int frame;
		public static GameObject pointer;
		public static bool quit;

		public static IEnumerable<GameObject> All() => roots.ToList().Where(r => r.gameObject.active).SelectMany(r => r.gameObject.Tree());

		public static void Frame()
		{
			foreach(MonoBehaviour b in Behaviours().Where(b => !b.awoken)){
				if(Live(b)){
					b.awoken = true;
					Call(b, "Awake");
					Call(b, "OnEnable");
				}
			}
			foreach(MonoBehaviour b in Behaviours().Where(b => b.awoken && !b.started)){
				if(Live(b)){
					b.started = true;
					Call(b, "Start");
				}
			}
			if(Input.mouseDown){
				pressed = pointer;
				Mouse(pressed, "OnMouseDown");
			}
			if(Input.mouseUp && pressed != null){
				Mouse(pressed, "OnMouseUp");
				if(pointer == pressed){
					Mouse(pressed, "OnMouseUpAsButton");
				}
				pressed = null;
			}
			foreach(MonoBehaviour b in Behaviours().Where(b => b.started)){
				if(Live(b)){
					Call(b, "Update");
				}
			}
			foreach(Timer t in timers.Where(t => t.at <= Time.time + 0.0001f).OrderBy(t => t.at).ToList()){
				if(timers.Remove(t) && !(t.owner is { destroyed: true })){
					if(t.action != null){
						t.action();
					}else{
						Resume(t);
					}
				}
			}
			foreach(Rigidbody2D body in All().SelectMany(g => g.components).OfType<Rigidbody2D>().ToList()){
				body.velocity.y -= 9.81f * body.gravityScale / 30;
				body.transform.position += new Vector3(body.velocity.x, body.velocity.y, 0) * (1 / 30f);
			}
			Input.mouseDown = Input.mouseUp = false;
			Input.key = null;
			frame++;
		}

		public static void Unload()
		{
			roots.ToList().ForEach(r => Object.Destroy(r.gameObject));
			timers.Clear();
			frame = 0;
			quit = false;
			pointer = pressed = null;
			AudioListener.volume = 1;
			Application.callback = null;
			Prime31.AdMobAndroid.Clear();
		}

		static List<MonoBehaviour> Behaviours() => All().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

		static bool Live(Component c) => !c.destroyed && c.gameObject.Live;

		static void Mouse(GameObject target, string message)
		{
			if(target != null && target.Live){
				target.components.OfType<MonoBehaviour>().ToList().ForEach(b => Call(b, message));
			}
		}

		internal static void After(Component owner, float delay, Action action)
		{
			timers.Add(new Timer { owner = owner, at = Time.time + delay, action = action });
		}

		internal static void Resume(Timer t)
		{
			try{
				if(t.routine.MoveNext()){
					t.at = Time.time + (t.routine.Current is WaitForSeconds w ? w.seconds : 0);
					timers.Add(t);
				}
			}catch(Exception e){
				Debug.Log(e.Message, e.StackTrace, LogType.Exception);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			timers.RemoveAll(t => t.owner == owner && t.routine != null);
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if(!methods.TryGetValue((type, name), out MethodInfo m)){
				methods[(type, name)] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			return m;
		}

		/// <summary>
		/// Calls a method by name, private ones included, as the engine calls messages; false where there is none.
		/// </summary>
		internal static bool Call(object target, string name, object value = null)
		{
			MethodInfo m = Method(target.GetType(), name);
			if(m == null){
				return false;
			}
			try{
				m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
			}catch(TargetInvocationException e){
				Debug.Log(e.InnerException.Message, e.InnerException.StackTrace, LogType.Exception);
			}
			return true;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up => new Vector3(0, 1, 0);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static float Distance(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 right => new Vector2(1, 0);

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);

		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Mathf
	{
		public static float Sin(float f) => (float)Math.Sin(f);
	}

	public static class Time
	{
		/// <summary>
		/// Advances exactly 1/30 s per Engine.Frame; in Unity it follows real elapsed time.
		/// </summary>
		public static float time => Engine.frame / 30f;

		public static float fixedTime => time;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public enum KeyCode
	{
		Escape
	}

	public enum LogType
	{
		Error,
		Log,
		Exception
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	/// <summary>
	/// Kept in prefs.txt in the working folder, a key=value line each, so they last from one launch to the next.
	/// </summary>
	public static class PlayerPrefs
	{
		const string file = "prefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs
		{
			get
			{
				if(prefs == null){
					prefs = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(l => l[0], l => l[1]) : new Dictionary<string, string>();
				}
				return prefs;
			}
		}

		public static bool HasKey(string key) => Prefs.ContainsKey(key);

		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;

		public static string GetString(string key) => Prefs.TryGetValue(key, out string v) ? v : "";

		public static void SetInt(string key, int value) => SetString(key, value.ToString());

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
			File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll()
		{
			prefs = new Dictionary<string, string>();
			File.Delete(file);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Plain settable fields defaulting to 1024×768; in Unity these are read-only and report
		/// the actual window.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
		public static int sleepTimeout;
	}

	/// <summary>
	/// Set by the host for one frame.
	/// </summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseDown;
		public static bool mouseUp;
		public static KeyCode? key;

		public static bool GetKeyDown(KeyCode k) => key == k;

		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
	}

	public enum SystemLanguage
	{
		English,
		Russian,
		Unknown
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback callback;

		public static SystemLanguage systemLanguage => Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out SystemLanguage l) ? l : SystemLanguage.Unknown;

		public static void Quit()
		{
			Engine.quit = true;
		}

		public static void RegisterLogCallback(LogCallback handler)
		{
			callback = handler;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Log("" + message, "", LogType.Log);
		}

		internal static void Log(string message, string stackTrace, LogType type)
		{
			Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
			Application.callback?.Invoke(message, stackTrace, type);
		}
	}

	/// <summary>
	/// Orthographic, 5 world units from the centre to the top of the screen.
	/// </summary>
	public class Camera : Component
	{
		public static Camera main;

		public Camera()
		{
			main = this;
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, 0) * (10f / Screen.height) + new Vector3(0, 0, p.z);
	}

	public class AudioClip : Object
	{
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	/// <summary>
	/// Play writes the clip and the volume heard to stdout, in place of a speaker.
	/// </summary>
	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;

		public void Play()
		{
			Console.WriteLine("sound " + clip.name + " " + volume * AudioListener.volume);
		}
	}

	/// <summary>
	/// clips: the states of its controller, each with the animation event of its clip (message, time) or none.
	/// Play of a state the controller lacks changes nothing, as in the engine.
	/// </summary>
	public class Animator : Component
	{
		public string state;
		public Dictionary<string, (string message, float time)> clips = new Dictionary<string, (string, float)>();

		public void Play(string stateName)
		{
			if(clips.TryGetValue(stateName, out (string message, float time) clip)){
				state = stateName;
				if(clip.message != null){
					Engine.After(this, clip.time, () => gameObject.SendMessage(clip.message));
				}
			}
		}
	}

	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public int sortingOrder;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1;
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}
}
