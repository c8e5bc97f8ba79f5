// Stand-in for the Unity engine: the maths, camera, physics, input, audio, storage, log and UI types that the scripts use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public record struct Vector3(float x, float y, float z)
	{
		public static Vector3 zero => default;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 min => center - size * .5f;
		public Vector3 max => center + size * .5f;

		public void Encapsulate(Bounds bounds)
		{
			var low = Vector3.Min(min, bounds.min);
			var high = Vector3.Max(max, bounds.max);
			center = (low + high) * .5f;
			size = high - low;
		}
	}

	public record struct Color(float r, float g, float b, float a)
	{
		public static Color red => new Color(1, 0, 0, 1);
		public static Color white => new Color(1, 1, 1, 1);
		public static Color operator *(Color c, float d) => new Color(c.r * d, c.g * d, c.b * d, c.a * d);
	}

	public static class ColorUtility
	{
		public static bool TryParseHtmlString(string html, out Color color)
		{
			color = default;
			if (html?.Length is not (7 or 9) || html[0] != '#' || !uint.TryParse(html[1..], NumberStyles.AllowHexSpecifier, null, out var rgba))
				return false;
			if (html.Length == 7)
				rgba = rgba << 8 | 255;
			color = new Color((rgba >> 24) / 255f, (rgba >> 16 & 255) / 255f, (rgba >> 8 & 255) / 255f, (rgba & 255) / 255f);
			return true;
		}
	}

	// An orthographic camera looking straight down: screen x is world x, screen y is world z.
	public class Camera : Component
	{
		public float orthographicSize = 5;

		/// <summary>
		/// Gives the first live Camera of any name or tag, unlike Unity, which returns the first
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault();

		float UnitsPerPixel => 2 * orthographicSize / Screen.height;

		public Ray ScreenPointToRay(Vector3 point) => new Ray(transform.position + new Vector3(point.x - Screen.width / 2f, 0, point.y - Screen.height / 2f) * UnitsPerPixel, new Vector3(0, -1, 0));

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			var offset = (point - transform.position) * (1 / UnitsPerPixel);
			return new Vector3(offset.x + Screen.width / 2f, offset.z + Screen.height / 2f, transform.position.y - point.y);
		}
	}

	public record struct Ray(Vector3 origin, Vector3 direction);

	public struct RaycastHit
	{
		public Transform transform;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			// Only the ray origin's x and z are tested against Renderer bounds, the direction is
			// ignored, and the hit with the highest top wins, unlike Unity, which casts the ray
			// against Colliders.
			var found = Object.FindObjectsOfType(typeof(Renderer)).Cast<Renderer>()
				.Where(r => r.bounds.min.x <= ray.origin.x && ray.origin.x <= r.bounds.max.x && r.bounds.min.z <= ray.origin.z && ray.origin.z <= r.bounds.max.z)
				.OrderByDescending(r => r.bounds.max.y).FirstOrDefault();
			hit = new RaycastHit { transform = found?.transform };
			return found != null;
		}
	}

	public class Renderer : Component
	{
		public Bounds bounds;
		public Material material = new Material();
	}

	public class Material
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Color GetColor(string name) => colors.GetValueOrDefault(name);

		public void SetColor(string name, Color value) => colors[name] = value;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 800 by 600 screen, unlike Unity, which reports the real display size.
		/// </summary>
		public static int width => 800;
		public static int height => 600;
	}

	public static class Input
	{
		internal static bool clicked;

		public static Vector3 mousePosition { get; internal set; }

		/// <summary>
		/// Only the left button, 0, can report a press, and only in the frame of an Engine.Click,
		/// unlike Unity, which reports each mouse button.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && clicked;
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) => values.GetValueOrDefault(key) is int value ? value : defaultValue;

		public static string GetString(string key, string defaultValue = "") => values.GetValueOrDefault(key) as string ?? defaultValue;

		public static void SetInt(string key, int value) => values[key] = value;

		public static void SetString(string key, string value) => values[key] = value;

		public static void DeleteKey(string key) => values.Remove(key);

		public static void DeleteAll() => values.Clear();

		public static void Save() { }
	}

	// Every clip lasts one second of game time.
	public class AudioSource : Component
	{
		float end, pausedLeft;

		public bool isPlaying => pausedLeft == 0 && Time.time < end;

		public void Play()
		{
			end = Time.time + 1;
			pausedLeft = 0;
		}

		public void Pause()
		{
			if (isPlaying)
				pausedLeft = end - Time.time;
		}

		public void UnPause()
		{
			if (pausedLeft > 0)
				end = Time.time + pausedLeft;
			pausedLeft = 0;
		}

		public void Stop() => end = pausedLeft = 0;
	}

	public class Animator : Component
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) => bools[name] = value;

		public bool GetBool(string name) => bools.GetValueOrDefault(name);
	}

	// The device: vibrating is logged.
	public static class Handheld
	{
		public static void Vibrate() => Debug.Log("[Handheld] Vibrate");
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { name = Engine.scene };

		public static void LoadScene(string name) => Engine.loading = name;
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class InputField : Component
	{
		public string text = "";
	}

	public class Button : Component
	{
		public bool interactable = true;
	}

	public class Dropdown : Component
	{
		public int value;
	}

	public class Image : Component
	{
		public Color color = Color.white;
	}
}
