// Stand-in for the Unity engine, not Unity itself: scene objects, their components and the
// coroutines of their behaviours, with only the members that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>Removes a component, or an object with its children, at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			Engine.destroyed.Add(obj);
		}

		/// <summary>A live copy of a prefab object, with copies of its components, at position.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var prefab = (GameObject)original;
			var copy = new GameObject { tag = prefab.tag };
			copy.transform.position = position;
			foreach (var component in prefab.components.Skip(1))
				copy.Attach(component.Copy());
			return copy;
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			((GameObject)obj).kept = true;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;

		/// <summary>An object of the loaded level, or with prefab set a template that only
		/// Instantiate brings to life.</summary>
		public GameObject(bool prefab = false)
		{
			transform = Attach(new Transform());
			if (!prefab)
				Engine.objects.Add(this);
		}

		internal T Attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component, new() => Attach(new T());

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>() where T : Component =>
			components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public AudioSource audio => GetComponent<AudioSource>();
		public Renderer renderer => GetComponent<Renderer>();

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();

		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class Transform : Component
	{
		private Vector3 place;
		private Transform above;
		internal readonly List<Transform> children = new List<Transform>();

		/// <summary>World position; children move along with it.</summary>
		public Vector3 position
		{
			get => place;
			set
			{
				foreach (var child in children)
					child.position += value - place;
				place = value;
			}
		}

		public Transform parent
		{
			get => above;
			set
			{
				above?.children.Remove(this);
				above = value;
				value?.children.Add(this);
			}
		}

		public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		internal List<Routine> routines = new List<Routine>();

		/// <summary>Runs the named method up to its first yield; the value, if any, is converted to
		/// its parameter's type.</summary>
		public void StartCoroutine(string methodName, object value = null)
		{
			var method = GetType().GetMethod(methodName, Engine.Messages);
			var args = method.GetParameters().Select(p => value == null ? p.DefaultValue : Convert.ChangeType(value, p.ParameterType)).ToArray();
			var routine = new Routine { name = methodName, steps = (IEnumerator)method.Invoke(this, args) };
			routines.Add(routine);
			Engine.Step(this, routine);
		}

		/// <summary>Stops every running coroutine of that name on this behaviour.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (var routine in routines)
				if (routine.name == methodName)
					routine.stopped = true;
			routines.RemoveAll(routine => routine.stopped);
		}

		internal override Component Copy()
		{
			var copy = (MonoBehaviour)base.Copy();
			copy.started = false;
			copy.routines = new List<Routine>();
			return copy;
		}
	}

	internal class Routine
	{
		public string name;
		public IEnumerator steps;
		public double due;
		public int frame;
		public bool stopped;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>A trigger box centred on its object's position.</summary>
	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Material
	{
		public Texture2D mainTexture;
		public Color color = Color.white;
	}

	/// <summary>Makes no sound: what it plays is listed in Engine.played.</summary>
	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;

		public void Play() => PlayOneShot(clip);

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null)
				Engine.played.Add(clip);
		}

		/// <summary>Nothing sounds, so there is nothing to stop.</summary>
		public void Stop()
		{
		}
	}

	/// <summary>A blank clip: a name and a length in seconds.</summary>
	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length = 0)
		{
			this.name = name;
			this.length = length;
		}
	}

	/// <summary>Blank placeholder art.</summary>
	public class Texture2D : Object
	{
	}

	/// <summary>Blank placeholder font.</summary>
	public class Font : Object
	{
	}

	public class GUIText : Component
	{
		public string text;
	}
}
