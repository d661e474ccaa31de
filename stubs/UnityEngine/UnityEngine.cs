// A stand-in for the Unity engine, which is not here: only the members that the scripts in src/
// call, and a plain frame step (Engine) that runs them the way the engine would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public record struct Vector3(float x, float y, float z)
	{
		public static readonly Vector3 zero = default, forward = new(0, 0, 1), right = new(1, 0, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
		internal static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public float magnitude => MathF.Sqrt(Dot(this, this));
		public Vector3 normalized => magnitude == 0 ? zero : this * (1 / magnitude);
		public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
	}

	public record struct Quaternion(float x, float y, float z, float w)
	{
		public static readonly Quaternion identity = new(0, 0, 0, 1);

		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 a = from.normalized, b = to.normalized, c = Vector3.Cross(a, b);
			var q = new Vector3(c.x, c.y, 1 + Vector3.Dot(a, b));
			float n = MathF.Sqrt(Vector3.Dot(c, c) + q.z * q.z);
			return new(c.x / n, c.y / n, c.z / n, q.z / n);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var u = new Vector3(q.x, q.y, q.z);
			var t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}

	public record struct Matrix4x4(Vector3 position, Quaternion rotation, Vector3 scale)
	{
		public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale) => new(position, rotation, scale);
	}

	public record struct Rect(float x, float y, float width, float height);

	public struct Ray
	{
		private Vector3 forward;
		public Vector3 origin;
		public Vector3 direction { get => forward; set => forward = value.normalized; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; forward = direction.normalized; }
	}

	public struct RaycastHit { }

	public class RequireComponentAttribute : Attribute
	{
		/// <summary>
		/// The required type is ignored here, whereas Unity adds the required component to the
		/// object.
		/// </summary>
		public RequireComponentAttribute(Type type) { }
	}

	public class Object
	{
		public virtual string name { get; set; }

		public override string ToString() => name + " (" + GetType().Name + ")";

		/// <summary>
		/// This only checks for null, whereas Unity's conversion also gives false for an object
		/// that has been destroyed.
		/// </summary>
		public static implicit operator bool(Object o) => o != null;

		/// <summary>Clones the original's whole object into the scene; a component gives the clone's matching one.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var copy = (GameObject)source.MemberwiseClone();
			copy.name = source.name + "(Clone)";
			copy.components = source.components.Select(c => (Component)c.MemberwiseClone()).ToList();
			foreach (var c in copy.components)
			{
				c.gameObject = copy;
				if (c is Animation a) a.states = new(a.states);
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.scene.Add(copy);
			return original is GameObject ? copy : copy.components[source.components.IndexOf((Component)original)];
		}

		/// <summary>
		/// A component passed in casts to null, so nothing is removed, whereas Unity destroys just
		/// that component. A GameObject also leaves the scene at once here, while Unity waits until
		/// the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) => Engine.scene.Remove(obj as GameObject);
	}

	public class GameObject : Object
	{
		public bool active = true;
		public string tag = "Untagged";
		internal List<Component> components = new();

		/// <summary>An object with a Transform and the given components; the host adds it to Engine.scene, or keeps it as a prefab.</summary>
		public GameObject(string name, params Component[] parts)
		{
			this.name = name;
			foreach (var c in parts.Prepend(new Transform()))
			{
				c.gameObject = this;
				components.Add(c);
			}
		}

		public Transform transform => GetComponent<Transform>();
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(string type) => components.Find(c => c.GetType().Name == type);
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag => gameObject.tag;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Animation animation => GetComponent<Animation>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Collider collider => GetComponent<Collider>();
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
		public void StartCoroutine_Auto(IEnumerator routine) => Engine.Resume(this, routine);
	}

	/// <summary>Every collider is a sphere of this radius.</summary>
	public class Collider : Component
	{
		public float radius = 0.5f;
	}

	public class CharacterController : Collider
	{
		public bool isGrounded;
		private float fall;

		/// <summary>Moves by the vector and stands on the ground plane y = 0.</summary>
		public void Move(Vector3 motion)
		{
			var p = transform.position + motion;
			isGrounded = p.y <= 0;
			if (isGrounded) p.y = 0;
			transform.position = p;
		}

		/// <summary>Moves by speed per second, falling under gravity while off the ground.</summary>
		public void SimpleMove(Vector3 speed)
		{
			fall = isGrounded ? 0 : fall + 9.81f * Time.deltaTime;
			Move((speed - new Vector3(0, fall, 0)) * Time.deltaTime);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class AnimationState
	{
		public float speed = 1;
	}

	public enum WrapMode { Default, PingPong }

	public class Animation : Component
	{
		internal Dictionary<string, AnimationState> states = new();
		public WrapMode wrapMode;
		/// <summary>The animation that plays, for the host to read.</summary>
		public string playing;
		public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState();
		public void Play(string name) => playing = name;
		/// <summary>
		/// The new animation plays at once here, while Unity blends into it over a short fade.
		/// </summary>
		public void CrossFade(string name) => playing = name;
	}

	/// <summary>Plays a blank clip of the given length.</summary>
	public class AudioSource : Component
	{
		public float length = 1;
		private float end;
		public bool isPlaying => Time.time < end;
		public void Play() => end = Time.time + length;
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	/// <summary>A perspective camera with a 60 degree vertical field of view.</summary>
	public class Camera : Component
	{
		public static Camera mainCamera => Engine.scene.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		public Ray ScreenPointToRay(Vector3 position)
		{
			float k = 2 * MathF.Tan(MathF.PI / 6) / Screen.height;
			var local = new Vector3((position.x - Screen.width / 2f) * k, (position.y - Screen.height / 2f) * k, 1);
			return new Ray(transform.position, transform.TransformDirection(local));
		}
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> ignored = new(), touching = new();

		/// <summary>True when the ray meets a collider in the scene.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			// The hit is left empty, whereas Unity fills in the point, the collider and the
			// distance.
			hit = default;
			return Engine.Colliders().Any(c =>
			{
				var to = c.transform.position - ray.origin;
				float along = Vector3.Dot(to, ray.direction);
				return along >= 0 && (to - ray.direction * along).magnitude <= c.radius;
			});
		}

		public static void IgnoreCollision(Collider a, Collider b)
		{
			ignored.Add((a, b));
			ignored.Add((b, a));
		}
	}

	public enum TouchPhase { Began, Ended }

	public record struct Touch(TouchPhase phase, Vector3 position);

	/// <summary>Input state that the host sets.</summary>
	public static class Input
	{
		public static bool mouseButton;
		public static Vector3 mousePosition;
		public static List<Touch> touches = new();
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];
		/// <summary>
		/// Only button 0 can be down in this stub, while Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && mouseButton;
	}

	public static class Time
	{
		public static float time, timeScale = 1;
		public static float deltaTime => Engine.step * timeScale;
	}

	public static class Random
	{
		private static System.Random source = new();
		public static int seed { set => source = new System.Random(value); }
		/// <summary>Either bound may come up.</summary>
		public static float Range(float min, float max) => min + (max - min) * source.Next(1000001) / 1000000f;
		/// <summary>The upper bound is excluded.</summary>
		public static int Range(int min, int max) => source.Next(min, max);
	}

	public class WaitForSeconds
	{
		public readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Application
	{
		public static string loadedLevelName;
		public static int loadedLevel;

		/// <summary>Records the level and clears the scene; the host builds that level.</summary>
		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			loadedLevel = -1;
			Engine.scene.Clear();
		}

		public static void LoadLevel(int index)
		{
			loadedLevelName = null;
			loadedLevel = index;
			Engine.scene.Clear();
		}
	}

	public static class Screen
	{
		public static int width = 420, height = 630;
	}

	public class GUISkin : Object { }

	/// <summary>Keeps what is drawn in a frame for the host; Button is true once for the text or style that the host clicked.</summary>
	public static class GUI
	{
		public static GUISkin skin;
		public static Matrix4x4 matrix;
		public static readonly List<(string kind, string text, string style)> drawn = new();
		public static string clicked;

		public static bool Button(Rect position, string text, string style = null)
		{
			drawn.Add(("Button", text, style));
			bool hit = clicked != null && (clicked == text || clicked == style);
			if (hit) clicked = null;
			return hit;
		}

		public static void Label(Rect position, string text, string style) => drawn.Add(("Label", text, style));
		public static void Box(Rect position, string text) => drawn.Add(("Box", text, null));
		/// <summary>
		/// The group does nothing here, while Unity offsets and clips the controls drawn inside it
		/// to the group's rectangle.
		/// </summary>
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
	}

	/// <summary>The engine's frame step, kept plain.</summary>
	public static class Engine
	{
		public const float step = 0.02f;
		public static readonly List<GameObject> scene = new();
		private static readonly List<(MonoBehaviour owner, IEnumerator routine, float wake)> routines = new();
		private static readonly HashSet<MonoBehaviour> started = new();

		/// <summary>Calls the named message on each behaviour of the object that has it.</summary>
		public static void Send(GameObject target, string message, params object[] args)
		{
			foreach (var b in target.components.OfType<MonoBehaviour>().ToList())
				Call(b, message, args);
		}

		private static object Call(MonoBehaviour b, string message, params object[] args) => b.GetType().GetMethod(message)?.Invoke(b, args);

		private static IEnumerable<MonoBehaviour> Behaviours() =>
			scene.Where(g => g.active).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList().Where(b => scene.Contains(b.gameObject));

		internal static IEnumerable<Collider> Colliders() => scene.Where(g => g.active).SelectMany(g => g.components.OfType<Collider>());

		/// <summary>Runs the coroutine to its next yield and keeps it until it is due.</summary>
		internal static void Resume(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
				routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		/// <summary>One frame: Main and Start on a behaviour's first frame, Update, OnGUI, due coroutines, then motion and triggers.</summary>
		public static void Step()
		{
			var waiting = routines.ToList();
			Time.time += Time.deltaTime;
			foreach (var b in Behaviours())
			{
				if (started.Add(b))
				{
					Call(b, "Main");
					if (Call(b, "Start") is IEnumerator routine) Resume(b, routine);
				}
				Call(b, "Update");
			}
			GUI.drawn.Clear();
			foreach (var b in Behaviours()) Call(b, "OnGUI");
			GUI.clicked = null;
			foreach (var r in waiting.Where(r => Time.time >= r.wake))
			{
				routines.Remove(r);
				if (scene.Contains(r.owner.gameObject)) Resume(r.owner, r.routine);
			}
			routines.RemoveAll(r => !scene.Contains(r.owner.gameObject));
			foreach (var body in scene.Where(g => g.active).Select(g => g.GetComponent<Rigidbody>()).Where(r => r != null))
				body.transform.position += body.velocity * Time.deltaTime;
			var colliders = Colliders().ToList();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = 0; j < i; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if ((a.transform.position - b.transform.position).magnitude > a.radius + b.radius) Physics.touching.Remove((a, b));
					else if (Physics.touching.Add((a, b)) && !Physics.ignored.Contains((a, b)))
					{
						Send(a.gameObject, "OnTriggerEnter", b);
						Send(b.gameObject, "OnTriggerEnter", a);
					}
				}
		}
	}
}
