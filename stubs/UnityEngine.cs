// Stand-in for the Unity engine, which cannot run here: only the members that the project's files
// call, and the frame loop (Engine) that a host needs to run them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static implicit operator bool ( Object o )
		{
			return o != null;
		}

		// Copies a GameObject with its components and children; references inside the copy that
		// pointed into the original point into the copy.
		public static Object Instantiate ( Object original, Vector3 position, Quaternion rotation )
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object> ();
			GameObject copy = copyTree ( (GameObject) original, null, copies );
			copy.name += "(Clone)";
			foreach ( Object part in copies.Values )
				for ( Type type = part.GetType (); type != typeof ( Component ) && part is Component; type = type.BaseType )
					foreach ( FieldInfo field in type.GetFields ( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
					{
						object value = field.GetValue ( part );
						if ( value is Object[] array )
						{
							array = (Object[]) array.Clone ();
							for ( int i = 0; i < array.Length; i++ )
								if ( array [ i ] != null && copies.ContainsKey ( array [ i ] ) )
									array [ i ] = copies [ array [ i ] ];
							field.SetValue ( part, array );
						}
						else if ( value is Object o && copies.ContainsKey ( o ) )
							field.SetValue ( part, copies [ o ] );
					}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static GameObject copyTree ( GameObject original, Transform parent, Dictionary<Object, Object> copies )
		{
			GameObject copy = new GameObject ( original.name );
			copies [ original ] = copy;
			copies [ original.transform ] = copy.transform;
			copy.SetActive ( original.activeSelf );
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			copy.transform.parent = parent;
			foreach ( Component part in original.components )
				if ( !( part is Transform ) )
				{
					Component partCopy = (Component) part.MemberwiseClone ();
					partCopy.gameObject = copy;
					copy.components.Add ( partCopy );
					copies [ part ] = partCopy;
				}
			foreach ( Transform child in original.transform.children )
				copyTree ( child.gameObject, copy.transform, copies );
			return copy;
		}

		public static Object FindObjectOfType ( Type type )
		{
			foreach ( GameObject go in Engine.scene )
				if ( Engine.active ( go ) )
					foreach ( Component part in go.components )
						if ( type.IsInstanceOfType ( part ) )
							return part;
			return null;
		}

		public static T[] FindObjectsOfType<T> () where T : Component
		{
			List<T> found = new List<T> ();
			foreach ( GameObject go in Engine.scene )
				if ( Engine.active ( go ) )
					foreach ( Component part in go.components )
						if ( part is T t )
							found.Add ( t );
			return found.ToArray ();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		bool active = true;

		public GameObject ( string name )
		{
			this.name = name;
			AddComponent<Transform> ();
			Engine.scene.Add ( this );
		}

		public Transform transform { get { return (Transform) components [ 0 ]; } }
		public bool activeSelf { get { return active; } }

		public void SetActive ( bool value )
		{
			// Only the flag changes in this stub; Unity also calls OnEnable or OnDisable, and
			// Awake on first activation.
			active = value;
		}

		public T AddComponent<T> () where T : Component, new()
		{
			// Awake waits for the next Engine.runFrame here, while Unity calls it inside
			// AddComponent on an active GameObject.
			T part = new T ();
			part.gameObject = this;
			components.Add ( part );
			return part;
		}

		public T GetComponent<T> () where T : Component
		{
			foreach ( Component part in components )
				if ( part is T t )
					return t;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component
	{
		Vector3 place;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();
		/// <summary>
		/// A plain field in this stub: setting it turns no children, unlike Unity, where a
		/// Transform's rotation carries its children round.
		/// </summary>
		public Quaternion rotation = Quaternion.Euler ( 0, 0, 0 );

		// Setting the position moves the children along.
		public Vector3 position
		{
			get { return place; }
			set
			{
				Vector3 shift = value - place;
				place = value;
				foreach ( Transform child in children )
					child.position += shift;
			}
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				parentTransform?.children.Remove ( this );
				parentTransform = value;
				value?.children.Add ( this );
			}
		}

		public Transform GetChild ( int index )
		{
			return children [ index ];
		}

		public Transform FindChild ( string name )
		{
			// Only direct children are matched here, by exact name; Unity's lookup also takes a
			// path such as a/b.
			return children.Find ( child => child.gameObject.name == name );
		}
	}

	/// <summary>
	/// No gravity, mass or collision here: runFrame just moves a non-kinematic body by its
	/// velocity, while Unity applies gravity by default.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
	}

	public class MonoBehaviour : Component
	{
		public void Invoke ( string methodName, float time )
		{
			InvokeRepeating ( methodName, time, 0 );
		}

		public void InvokeRepeating ( string methodName, float time, float repeatRate )
		{
			Engine.invokes.Add ( new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate } );
		}

		public void StartCoroutine ( IEnumerator routine )
		{
			Engine.step ( new Engine.Routine { body = routine } );
		}

		public static void print ( object message )
		{
			Debug.Log ( message );
		}
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;

		/// <summary>
		/// Only logs the clip name here; no sound is made.
		/// </summary>
		public void Play ()
		{
			Debug.Log ( gameObject.name + " plays " + ( clip == null ? "nothing" : clip.name ) );
		}

		public void Stop ()
		{
			Debug.Log ( gameObject.name + " stops" );
		}

		public void PlayOneShot ( AudioClip clip )
		{
			Debug.Log ( gameObject.name + " plays " + clip.name + " once" );
		}
	}

	public class AudioClip : Object { }
	public class Texture : Object { }

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float time;
		public static float deltaTime;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept in memory only, so values last until the process ends; Unity saves them to disk.
		/// </summary>
		static Dictionary<string, int> ints = new Dictionary<string, int> ();

		public static int GetInt ( string key )
		{
			return ints.TryGetValue ( key, out int value ) ? value : 0;
		}

		public static void SetInt ( string key, int value )
		{
			ints [ key ] = value;
		}

		public static void DeleteAll ()
		{
			ints.Clear ();
		}
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		// The keys that the host presses for the next frame.
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();

		public static bool GetKeyDown ( KeyCode key )
		{
			return keysDown.Contains ( key );
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed sizes in this stub; Unity reports the real screen or window size.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect ( float x, float y, float width, float height )
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class GUI
	{
		// What the last frame drew, for the host to show.
		public static List<(Rect rect, Texture image)> drawn = new List<(Rect, Texture)> ();

		public static void DrawTexture ( Rect position, Texture image )
		{
			drawn.Add ( ( position, image ) );
		}
	}

	public static class Debug
	{
		public static void Log ( object message )
		{
			Console.WriteLine ( message );
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 ( float x, float y, float z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + ( Vector3 a, Vector3 b ) { return new Vector3 ( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator - ( Vector3 a, Vector3 b ) { return new Vector3 ( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator * ( Vector3 a, float d ) { return new Vector3 ( a.x * d, a.y * d, a.z * d ); }

		public override string ToString ()
		{
			return string.Format ( System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z );
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		// Degrees, turned about z, then x, then y.
		public static Quaternion Euler ( float x, float y, float z )
		{
			double r = Math.PI / 360;
			double cx = Math.Cos ( x * r ), sx = Math.Sin ( x * r );
			double cy = Math.Cos ( y * r ), sy = Math.Sin ( y * r );
			double cz = Math.Cos ( z * r ), sz = Math.Sin ( z * r );
			return new Quaternion
			{
				x = (float) ( sx * cy * cz + cx * sy * sz ),
				y = (float) ( cx * sy * cz - sx * cy * sz ),
				z = (float) ( cx * cy * sz - sx * sy * cz ),
				w = (float) ( cx * cy * cz + sx * sy * sz )
			};
		}

		// The degrees that Euler takes back.
		public Vector3 eulerAngles
		{
			get
			{
				double d = 180 / Math.PI;
				// Angles come out between -180 and 180 here (x between -90 and 90), whereas Unity
				// gives each in 0 to 360.
				return new Vector3 ( (float) ( Math.Asin ( Math.Clamp ( 2 * ( w * x - y * z ), -1, 1 ) ) * d ), (float) ( Math.Atan2 ( 2 * ( x * z + w * y ), 1 - 2 * ( x * x + y * y ) ) * d ), (float) ( Math.Atan2 ( 2 * ( x * y + w * z ), 1 - 2 * ( x * x + z * z ) ) * d ) );
			}
		}
	}

	public class HideInInspector : Attribute { }

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute ( string header ) { }
	}

	public class WaitForSeconds
	{
		public float seconds;

		public WaitForSeconds ( float seconds )
		{
			this.seconds = seconds;
		}
	}

	public class AsyncOperation
	{
		public int level;
		public bool isDone;
	}

	public static class Application
	{
		public static int loadedLevel;
		// The scene load asked for last, which the host completes.
		public static AsyncOperation loading;

		public static void LoadLevelAdditive ( string name )
		{
			// Loads nothing in this stub; Unity adds the named scene's objects.
			Debug.Log ( "The content scene " + name + " is added" );
		}

		public static AsyncOperation LoadLevelAsync ( int index )
		{
			loading = new AsyncOperation { level = index };
			return loading;
		}
	}

	// The frame loop that the engine would run.
	public static class Engine
	{
		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due, repeat;
		}

		internal class Routine
		{
			public IEnumerator body;
			public int frame;
			public float until;
		}

		internal static List<GameObject> scene = new List<GameObject> ();
		internal static List<Invocation> invokes = new List<Invocation> ();
		static List<Routine> routines = new List<Routine> ();
		static HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour> ();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour> ();
		static int frame;

		internal static bool active ( GameObject go )
		{
			return go.activeSelf && ( go.transform.parent == null || active ( go.transform.parent.gameObject ) );
		}

		// Takes a built object and its children out of the scene, as a prefab asset is.
		public static void makeAsset ( GameObject prefab )
		{
			scene.Remove ( prefab );
			foreach ( Transform child in prefab.transform.children )
				makeAsset ( child.gameObject );
		}

		// Runs one frame of the given length in seconds.
		public static void runFrame ( float seconds )
		{
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			MonoBehaviour[] live = Object.FindObjectsOfType<MonoBehaviour> ();
			foreach ( MonoBehaviour behaviour in live )
				if ( awoken.Add ( behaviour ) )
					call ( behaviour, "Awake" );
			foreach ( MonoBehaviour behaviour in live )
				if ( started.Add ( behaviour ) )
					call ( behaviour, "Start" );
			foreach ( MonoBehaviour behaviour in live )
				call ( behaviour, "Update" );
			foreach ( Invocation invocation in invokes.ToArray () )
				while ( invokes.Contains ( invocation ) && invocation.due <= Time.time )
				{
					if ( invocation.repeat > 0 )
						invocation.due += invocation.repeat;
					else
						invokes.Remove ( invocation );
					call ( invocation.owner, invocation.method );
				}
			foreach ( Routine routine in routines.ToArray () )
				if ( routine.frame < frame && routine.until <= Time.time )
					step ( routine );
			foreach ( Rigidbody body in Object.FindObjectsOfType<Rigidbody> () )
				if ( !body.isKinematic )
					body.transform.position += body.velocity * Time.deltaTime;
			GUI.drawn.Clear ();
			// OnGUI runs once a frame here; Unity may call it several times a frame, once per GUI
			// event.
			foreach ( MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour> () )
				call ( behaviour, "OnGUI" );
			Input.keysDown.Clear ();
		}

		// Drops the whole scene with its invokes and coroutines.
		public static void dropScene ()
		{
			scene.Clear ();
			invokes.Clear ();
			routines.Clear ();
			awoken.Clear ();
			started.Clear ();
		}

		static void call ( MonoBehaviour behaviour, string message )
		{
			behaviour.GetType ().GetMethod ( message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes )?.Invoke ( behaviour, null );
		}

		// Runs a coroutine to its next yield: null waits a frame, WaitForSeconds waits scaled seconds.
		internal static void step ( Routine routine )
		{
			routines.Remove ( routine );
			if ( !routine.body.MoveNext () )
				return;
			routine.frame = frame;
			routine.until = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
			routines.Add ( routine );
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}
}

namespace UnityEngine.SceneManagement { }
