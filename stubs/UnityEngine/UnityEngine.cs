// Stand-in for the Unity engine, which is not here: only the members that the scripts, the start and
// the tests call, and one frame loop (Engine.Frame) that does the engine's part. A terminal stands in
// for screen, keyboard and gamepad, and AndroidJavaObject for the device's Java side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static void Destroy(Object a_object)
		{
			a_object.destroyed = true;
			GameObject gameObject = a_object as GameObject;
			if (gameObject == null) {
				((Component)a_object).gameObject.components.Remove((Component)a_object);
				return;
			}
			foreach (Component component in gameObject.components)
				component.destroyed = true;
			GameObject.scene.Remove(gameObject);
		}

		/// <summary>
		/// Clones the original component's GameObject (new components of the same types) into the scene.
		/// </summary>
		public static Object Instantiate(Object a_original, Vector3 a_position, Quaternion a_rotation)
		{
			Component original = (Component)a_original;
			GameObject clone = new GameObject(original.name + "(Clone)");
			foreach (Component component in original.gameObject.components)
				if (!(component is Transform))
					clone.AddComponent(component.GetType());
			clone.transform.position = a_position;
			clone.transform.rotation = a_rotation;
			return clone.GetComponent(original.GetType());
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void StartCoroutine(IEnumerator a_routine)
		{
			Engine.Resume(new Engine.Routine { owner = this, body = a_routine });
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string a_name)
		{
			name = a_name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public static GameObject Find(string a_name)
		{
			return scene.Find(g => g.name == a_name);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type a_type)
		{
			Component component = (Component)Activator.CreateInstance(a_type);
			component.gameObject = this;
			component.name = name;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type a_type)
		{
			return components.Find(a_type.IsInstanceOfType);
		}

		/// <summary>
		/// Calls the named method, public or not, on every component that has it.
		/// </summary>
		public void SendMessage(string a_methodName, object a_value)
		{
			foreach (Component component in components.ToArray())
				Engine.Invoke(component, a_methodName, a_value);
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		public Transform parent;

		public Transform Find(string a_name)
		{
			GameObject child = GameObject.scene.Find(g => g.transform.parent == this && g.name == a_name);
			return child == null ? null : child.transform;
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public bool fixedAngle;
		private float mTorque;

		public void AddTorque(float a_torque)
		{
			mTorque += a_torque;
		}

		/// <summary>
		/// One physics step: the torque turns only a body whose angle is free, gravity pulls, the body moves.
		/// </summary>
		internal void Step(float a_deltaTime)
		{
			if (!fixedAngle)
				angularVelocity += mTorque;
			mTorque = 0f;
			velocity.y -= 9.81f * a_deltaTime;
			transform.position.x += velocity.x * a_deltaTime;
			transform.position.y += velocity.y * a_deltaTime;
		}
	}

	public class Animator : Component
	{
		private Dictionary<string, bool> mBools = new Dictionary<string, bool>();

		public void SetBool(string a_name, bool a_value)
		{
			mBools[a_name] = a_value;
		}

		public bool GetBool(string a_name)
		{
			return mBools.ContainsKey(a_name) && mBools[a_name];
		}
	}

	public class ParticleSystem : Component {}
	public class Collider2D : Component {}

	public class Renderer : Component
	{
		public string sortingLayerName;
	}

	public class AudioSource : Component
	{
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}
	}

	public class Collision2D
	{
		public Vector2 relativeVelocity;
		public Collider2D collider;
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float a_x, float a_y)
		{
			x = a_x;
			y = a_y;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float a_x, float a_y, float a_z)
		{
			x = a_x;
			y = a_y;
			z = a_z;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float a_x, float a_y, float a_width, float a_height)
		{
			x = a_x;
			y = a_y;
			width = a_width;
			height = a_height;
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public static Color red { get { return new Color { r = 1f, a = 1f }; } }
		public static Color white { get { return new Color { r = 1f, g = 1f, b = 1f, a = 1f }; } }
	}

	/// <summary>
	/// No art here: every path loads a blank placeholder of that type, with a Renderer, outside the scene.
	/// </summary>
	public static class Resources
	{
		public static Object Load(string a_path, Type a_type)
		{
			GameObject placeholder = new GameObject(a_path);
			GameObject.scene.Remove(placeholder);
			placeholder.AddComponent<Renderer>();
			return placeholder.AddComponent(a_type);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float a_seconds)
		{
			seconds = a_seconds;
		}
	}

	/// <summary>
	/// A real HTTP GET, begun at construction; header names are kept in upper case.
	/// </summary>
	public class WWW : IDisposable
	{
		private static HttpClient mClient = new HttpClient();
		private volatile bool mDone;
		public float progress;
		public string text;
		public string error;
		public Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
		public bool isDone { get { return mDone; } }

		public WWW(string a_url)
		{
			Task.Run(() => Load(a_url));
		}

		private async Task Load(string a_url)
		{
			try {
				using (HttpResponseMessage response = await mClient.GetAsync(a_url, HttpCompletionOption.ResponseHeadersRead)) {
					foreach (var header in response.Headers)
						responseHeaders[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
					long length = response.Content.Headers.ContentLength ?? 0;
					MemoryStream body = new MemoryStream();
					Stream stream = await response.Content.ReadAsStreamAsync();
					byte[] buffer = new byte[16384];
					int read;
					while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0) {
						body.Write(buffer, 0, read);
						if (length > 0)
							progress = (float)body.Length / length;
					}
					text = Encoding.UTF8.GetString(body.ToArray());
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			}
			progress = 1f;
			mDone = true;
		}

		public void Dispose() {}
	}

	public static class Debug
	{
		public static void Log(object a_message)
		{
			Console.WriteLine(a_message);
		}
	}

	public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, Android }

	public static class Application
	{
		/// <summary>
		/// The setting UNITY_PLATFORM (e.g. Android); a desktop platform by default.
		/// </summary>
		public static RuntimePlatform platform = Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out platform) ? platform : RuntimePlatform.LinuxPlayer;

		public static void Quit()
		{
			Engine.quit = true;
		}
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class Mathf
	{
		public static float Ceil(float a_value)
		{
			return (float)Math.Ceiling(a_value);
		}
	}

	public static class Time
	{
		public static float time;
	}

	public enum KeyCode { A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	/// <summary>
	/// One typed line is one frame's input: a single letter is that key's GetKeyUp and inputString,
	/// "Horizontal 1" holds that axis, and any other line is the label of the button it presses.
	/// </summary>
	public static class Input
	{
		internal static string line = "";
		private static Dictionary<string, float> mAxes = new Dictionary<string, float>();
		public static Vector3 mousePosition;
		public static string inputString { get { return line.Length == 1 ? line : ""; } }

		public static float GetAxis(string a_name)
		{
			return mAxes.ContainsKey(a_name) ? mAxes[a_name] : 0f;
		}

		public static bool GetKeyUp(KeyCode a_key)
		{
			return inputString == a_key.ToString().ToLowerInvariant();
		}

		internal static void Set(string a_line)
		{
			line = a_line ?? "";
			mAxes.Clear();
			string[] parts = line.Split(' ');
			float value;
			if (parts.Length == 2 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				mAxes[parts[0]] = value;
		}
	}

	/// <summary>
	/// Prints a label when its text changes and the button drawn in red when it changes.
	/// </summary>
	public static class GUI
	{
		public static Color color = Color.white;
		private static Dictionary<Rect, string> mLabels = new Dictionary<Rect, string>();
		private static string mSelected;

		public static void Label(Rect a_rect, string a_text)
		{
			string shown;
			if (mLabels.TryGetValue(a_rect, out shown) && shown == a_text)
				return;
			mLabels[a_rect] = a_text;
			Console.WriteLine("label at " + a_rect.x + "," + a_rect.y + ": " + a_text);
		}

		public static bool Button(Rect a_rect, string a_text)
		{
			if (color.Equals(Color.red) && a_text != mSelected) {
				mSelected = a_text;
				Console.WriteLine("selected: " + a_text);
			}
			return Input.line == a_text;
		}
	}

	/// <summary>
	/// The device's Java side is not here: each object made and each call is printed, with the class,
	/// the method and the arguments in order.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		protected string mClassName;

		public AndroidJavaObject(string a_className, params object[] a_args)
		{
			mClassName = a_className;
			Console.WriteLine("new " + a_className + "(" + string.Join(", ", a_args) + ")");
		}

		public void Call(string a_methodName, params object[] a_args)
		{
			Console.WriteLine(mClassName + "." + a_methodName + "(" + string.Join(", ", a_args) + ")");
		}

		public override string ToString()
		{
			return mClassName;
		}

		public void Dispose() {}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string a_className) : base(a_className) {}

		public T GetStatic<T>(string a_fieldName)
		{
			return (T)(object)new AndroidJavaObject(mClassName + "." + a_fieldName);
		}
	}

	/// <summary>
	/// The engine's part: one frame runs Start once for each new MonoBehaviour, a physics step for each
	/// Rigidbody2D, FixedUpdate, Update, the waiting coroutines (null, WaitForSeconds, WWW) and OnGUI,
	/// then advances Time.time by a thirtieth of a second.
	/// </summary>
	public static class Engine
	{
		public const float deltaTime = 1f / 30f;
		public static bool quit;
		private static List<Routine> mRoutines = new List<Routine>();

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public float until;
		}

		public static void Frame(string a_input)
		{
			Input.Set(a_input);
			ForEach(c => {
				MonoBehaviour behaviour = c as MonoBehaviour;
				if (behaviour != null && !behaviour.started) {
					behaviour.started = true;
					Invoke(behaviour, "Start", null);
				}
			});
			ForEach(c => {
				if (c is Rigidbody2D)
					((Rigidbody2D)c).Step(deltaTime);
			});
			ForEach(c => Invoke(c, "FixedUpdate", null));
			ForEach(c => Invoke(c, "Update", null));
			foreach (Routine routine in mRoutines.ToArray()) {
				WWW request = routine.body.Current as WWW;
				if (routine.owner.destroyed || (request == null || request.isDone) && Time.time >= routine.until) {
					mRoutines.Remove(routine);
					if (!routine.owner.destroyed)
						Resume(routine);
				}
			}
			ForEach(c => Invoke(c, "OnGUI", null));
			Time.time += deltaTime;
		}

		private static void ForEach(Action<Component> a_action)
		{
			foreach (GameObject gameObject in GameObject.scene.ToArray())
				foreach (Component component in gameObject.components.ToArray())
					if (!component.destroyed)
						a_action(component);
		}

		internal static void Resume(Routine a_routine)
		{
			try {
				if (!a_routine.body.MoveNext())
					return;
			} catch (Exception e) {
				Console.WriteLine(e);
				return;
			}
			WaitForSeconds wait = a_routine.body.Current as WaitForSeconds;
			a_routine.until = wait == null ? 0f : Time.time + wait.seconds;
			mRoutines.Add(a_routine);
		}

		internal static void Invoke(Component a_component, string a_methodName, object a_value)
		{
			MethodInfo method = a_component.GetType().GetMethod(a_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return;
			try {
				method.Invoke(a_component, method.GetParameters().Length == 0 ? null : new object[] { a_value });
			} catch (TargetInvocationException e) {
				Console.WriteLine(e.InnerException);
			}
		}
	}
}
