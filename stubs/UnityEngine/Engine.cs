// Stand-in for the Unity engine, not Unity itself: the host side, what Unity's player does around
// the scripts. The host registers level builders, loads a level and runs frames, one typed key a
// frame. No rendering, no sound, no physics beyond trigger boxes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal const BindingFlags Messages = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>The live objects: the loaded level's and those kept across loads.</summary>
		public static readonly List<GameObject> objects = new List<GameObject>();
		/// <summary>The builders that place each level's objects, by level name.</summary>
		public static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		/// <summary>What the last frame's OnGUI drew.</summary>
		public static readonly List<string> texts = new List<string>();
		public static readonly List<(Rect position, Texture2D image)> textures = new List<(Rect, Texture2D)>();
		/// <summary>The clips played, in order, until the host clears the list.</summary>
		public static readonly List<AudioClip> played = new List<AudioClip>();

		internal static readonly List<Object> destroyed = new List<Object>();
		internal static string pendingLevel;
		internal static double time, levelStart;
		private static int frame;
		private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>Destroys every object not kept across loads, then builds the named level.</summary>
		public static void Load(string name)
		{
			foreach (var gameObject in objects.Where(o => !o.kept).ToList())
				Remove(gameObject);
			levelStart = time;
			Application.loadedLevelName = name;
			levels[name]();
		}

		/// <summary>One frame of deltaTime seconds in which key, if any, is typed.</summary>
		public static void Frame(float deltaTime, string key = null)
		{
			Time.deltaTime = deltaTime;
			time += deltaTime;
			frame++;
			Input.key = key;
			foreach (var behaviour in Behaviours())
				Begin(behaviour);
			Triggers();
			foreach (var behaviour in Behaviours())
			{
				Begin(behaviour);
				Send(behaviour, "Update");
			}
			foreach (var behaviour in Behaviours())
				foreach (var routine in behaviour.routines.ToList())
					if (!routine.stopped && routine.frame < frame && routine.due <= time)
						Step(behaviour, routine);
			texts.Clear();
			textures.Clear();
			foreach (var behaviour in Behaviours())
				Send(behaviour, "OnGUI");
			foreach (var obj in destroyed)
			{
				if (obj is GameObject gameObject)
					Remove(gameObject);
				else if (obj is Component component)
					component.gameObject.components.Remove(component);
			}
			destroyed.Clear();
			Input.key = null;
			if (pendingLevel != null)
			{
				var name = pendingLevel;
				pendingLevel = null;
				Load(name);
			}
		}

		/// <summary>Runs a coroutine to its next yield and notes when it is due again.</summary>
		internal static void Step(MonoBehaviour behaviour, Routine routine)
		{
			if (routine.steps.MoveNext() && !routine.stopped)
			{
				routine.frame = frame;
				routine.due = time + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0);
			}
			else
				behaviour.routines.Remove(routine);
		}

		private static List<MonoBehaviour> Behaviours() =>
			objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

		private static void Begin(MonoBehaviour behaviour)
		{
			if (behaviour.started)
				return;
			behaviour.started = true;
			Send(behaviour, "Start");
		}

		private static void Send(MonoBehaviour behaviour, string message, params object[] args) =>
			behaviour.GetType().GetMethod(message, Messages)?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);

		private static void Remove(GameObject gameObject)
		{
			objects.Remove(gameObject);
			foreach (var child in gameObject.transform.children)
				Remove(child.gameObject);
		}

		/// <summary>Sends enter, stay and exit messages for the pairs of boxes that begin, go on or
		/// stop overlapping. A destroyed object gets no exit.</summary>
		private static void Triggers()
		{
			var colliders = objects.SelectMany(o => o.components.OfType<Collider>()).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if (Overlap(colliders[i], colliders[j]))
						now.Add((colliders[i], colliders[j]));
			foreach (var pair in now)
				Touch(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var pair in touching)
				if (!now.Contains(pair) && colliders.Contains(pair.Item1) && colliders.Contains(pair.Item2))
					Touch(pair, "OnTriggerExit");
			touching = now;
		}

		private static bool Overlap(Collider a, Collider b)
		{
			Vector3 gap = a.transform.position - b.transform.position, reach = a.size + b.size;
			return Math.Abs(gap.x) * 2 < reach.x && Math.Abs(gap.y) * 2 < reach.y && Math.Abs(gap.z) * 2 < reach.z;
		}

		private static void Touch((Collider a, Collider b) pair, string message)
		{
			foreach (var behaviour in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList())
				Send(behaviour, message, pair.b);
			foreach (var behaviour in pair.b.gameObject.components.OfType<MonoBehaviour>().ToList())
				Send(behaviour, message, pair.a);
		}
	}
}
