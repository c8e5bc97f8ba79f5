// Stand-in for the Unity engine: objects, components, scenes and the frame loop that calls the scripts.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		public static void Destroy(Object o) => Engine.destroying.Add(o);

		public static GameObject Instantiate(GameObject original, Transform parent)
		{
			var copies = new Dictionary<object, object>();
			var copy = original.Copy(copies);
			foreach (var component in copies.Values.OfType<Component>())
				for (var type = component.GetType(); type != null; type = type.BaseType)
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var value = field.GetValue(component);
						if (value != null && copies.TryGetValue(value, out var mapped))
							field.SetValue(component, mapped);
						else if (value is Object[] array)
						{
							var remapped = (Object[])array.Clone();
							for (var i = 0; i < array.Length; i++)
								if (array[i] != null && copies.TryGetValue(array[i], out var element))
									remapped[i] = (Object)element;
							field.SetValue(component, remapped);
						}
					}
			copy.transform.parent = parent;
			Engine.Wake(copy);
			return copy;
		}

		public static Object[] FindObjectsOfType(Type type) => Engine.Live().Where(type.IsInstanceOfType).ToArray();

		internal Object Clone() => (Object)MemberwiseClone();
	}

	public class GameObject : Object
	{
		public Transform transform;
		internal List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this, name = name };
			Engine.objects.Add(this);
		}

		internal bool activeInHierarchy => this && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			activeSelf = value;
			Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this, name = name };
			components.Add(component);
			Engine.Wake(this);
			return component;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// Children are searched whether active or not, unlike Unity, whose GetComponentInChildren
		/// by default skips components on inactive objects.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component =>
			GetComponent<T>() ?? transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);

		internal GameObject Copy(Dictionary<object, object> copies)
		{
			var copy = new GameObject(name) { activeSelf = activeSelf };
			copies[this] = copy;
			copies[transform] = copy.transform;
			copy.transform.position = transform.position;
			copy.transform.eulerAngles = transform.eulerAngles;
			foreach (var component in components)
			{
				var clone = (Component)component.Clone();
				if (clone is MonoBehaviour script)
					script.awake = script.started = false;
				copies[component] = clone;
				copy.components.Add(clone);
			}
			foreach (var child in transform.children)
				child.gameObject.Copy(copies).transform.parent = copy.transform;
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 position, eulerAngles;
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public void Rotate(Vector3 eulers) => eulerAngles += eulers;

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class MonoBehaviour : Component
	{
		internal bool awake, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { routine = routine, owner = this };
			Engine.Resume(coroutine);
			return coroutine;
		}

		public static void print(object message) => Debug.Log(message);
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal float resumeAt;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public static class Time
	{
		/// <summary>
		/// deltaTime is always Step, 0.05 s by default, unlike Unity, where it is the measured
		/// length of the last frame.
		/// </summary>
		public static float deltaTime => Engine.Step;
		public static float time { get; internal set; }
		/// <summary>
		/// fixedTime equals time here, unlike Unity, where it advances in fixed timesteps.
		/// </summary>
		public static float fixedTime => time;
	}

	// The host's part: scene builders, clicks, and one frame a call, paced at Step seconds.
	public static class Engine
	{
		public static float Step = .05f;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroying = new List<Object>();
		internal static string scene = "", loading;
		static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Context context = new Context();
		static Stopwatch clock = Stopwatch.StartNew();
		static bool building;

		public static void AddScene(string name, Action build) => scenes[name] = build;

		public static void Click(Vector3 screenPoint)
		{
			Input.mousePosition = screenPoint;
			Input.clicked = true;
			Frame();
		}

		public static void Frame()
		{
			SynchronizationContext.SetSynchronizationContext(context);
			var wait = Step * 1000 - clock.ElapsedMilliseconds;
			if (wait > 0)
				Thread.Sleep((int)wait);
			clock.Restart();
			Time.time += Step;
			var scripts = Live().OfType<MonoBehaviour>().ToList();
			Call(scripts, "Start");
			Call(scripts, "Update");
			foreach (var coroutine in coroutines.ToList())
			{
				if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
					coroutines.Remove(coroutine);
				else if (Time.time >= coroutine.resumeAt)
				{
					coroutines.Remove(coroutine);
					Resume(coroutine);
				}
			}
			Call(scripts, "LateUpdate");
			while (context.queue.TryDequeue(out var work))
				Run(() => work.callback(work.state));
			Input.clicked = false;
			destroying.ToList().ForEach(Kill);
			destroying.Clear();
			if (loading == null)
				return;
			objects.ToList().ForEach(Kill);
			coroutines.Clear();
			scene = loading;
			loading = null;
			building = true;
			// An unknown scene name still becomes the active scene, left empty of objects, with an
			// error logged, unlike Unity, which logs an error and keeps the current scene.
			if (scenes.TryGetValue(scene, out var build))
				build();
			else
				Debug.LogError($"Scene '{scene}' couldn't be loaded");
			building = false;
			objects.Where(o => o.transform.parent == null).ToList().ForEach(Wake);
		}

		internal static List<Component> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();

		internal static void Wake(GameObject go)
		{
			if (building || !go.activeInHierarchy)
				return;
			foreach (var script in go.components.OfType<MonoBehaviour>().Where(s => !s.awake).ToList())
			{
				script.awake = true;
				Call(script, "Awake");
			}
			foreach (var child in go.transform.children.ToList())
				Wake(child.gameObject);
		}

		internal static void Resume(Coroutine coroutine)
		{
			Run(() =>
			{
				if (!coroutine.routine.MoveNext())
					return;
				// Anything yielded other than WaitForSeconds, a nested coroutine included, waits a
				// single frame here, unlike Unity, which waits until a yielded coroutine finishes.
				coroutine.resumeAt = Time.time + ((coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0) + .001f;
				coroutines.Add(coroutine);
			});
		}

		static void Call(List<MonoBehaviour> scripts, string method)
		{
			// Start only for scripts not started yet, the other messages only for started ones
			var isStart = method == "Start";
			foreach (var script in scripts.Where(s => s && s.gameObject.activeInHierarchy && s.started != isStart))
			{
				script.started = true;
				Call(script, method);
			}
		}

		static void Call(MonoBehaviour script, string method) =>
			Run(() => script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, null));

		static void Run(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
			}
		}

		static void Kill(Object o)
		{
			if (o is GameObject go)
			{
				go.transform.children.ToList().ForEach(child => Kill(child.gameObject));
				go.components.ForEach(component => component.destroyed = true);
				go.transform.parent = null;
				objects.Remove(go);
			}
			else if (o is Component component)
				component.gameObject.components.Remove(component);
			o.destroyed = true;
		}

		class Context : SynchronizationContext
		{
			internal ConcurrentQueue<(SendOrPostCallback callback, object state)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

			public override void Post(SendOrPostCallback callback, object state) => queue.Enqueue((callback, state));
		}
	}
}
