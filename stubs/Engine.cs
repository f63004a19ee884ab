// Stand-in for the Unity engine's devices, GUI, resources, renderer and physics (Unity is the
// scripts' host and is not on this machine). The host sets input, screen, time step and levels;
// GUI.drawn and Debug.lines record what was drawn. The renderer, audio and physics solver are plain.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { LeftShift, RightShift, LeftControl, LeftAlt, Home, UpArrow, DownArrow, LeftArrow, RightArrow, PageUp, PageDown, Escape, E, F, G, H, J, Q, R, T, W, Z }

	public static class Time
	{
		public static float deltaTime = 0.02f;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	/// <summary>The host sets it; keysUp, buttonsUp and axes hold this frame's events and are cleared after it.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static Vector3 acceleration;
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		public static readonly bool[] buttons = new bool[3];
		public static readonly bool[] buttonsUp = new bool[3];
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
		public static bool GetMouseButton(int button) => buttons[button];
		public static bool GetMouseButtonUp(int button) => buttonsUp[button];
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
	}

	public static class Application
	{
		public static readonly List<string> levels = new List<string>();
		/// <summary>The host builds the named level into the emptied scene.</summary>
		public static Action<string> buildLevel;
		public static bool quitting;
		internal static string pending;
		public static string loadedLevelName { get; set; } = "";
		public static int loadedLevel { get; set; }
		/// <summary>The scene is emptied and the level built at the end of the frame.</summary>
		public static void LoadLevel(string name) => pending = name;
		public static void LoadLevel(int index) => pending = levels[index];
		public static void Quit() => quitting = true;
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		public static int GetInt(string key) => values.TryGetValue(key, out int v) ? v : 0;
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void SetInt(string key, int value) => values[key] = value;
	}

	public static class Debug
	{
		public static readonly List<(Vector3 from, Vector3 to, Color color)> lines = new List<(Vector3, Vector3, Color)>();
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) => lines.Add((start, end, color));
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) => lines.Add((start, start + dir, color));
	}

	public static class RenderSettings
	{
		public static float fogDensity;
	}

	public class GUIStyle { }

	/// <summary>Nonzero from a frame in which mouse button 0 is held on a button until the frame it is released.</summary>
	public static class GUIUtility
	{
		public static int hotControl;
	}

	/// <summary>
	/// drawn records each Button, Label and scroll view of this frame's OnGUI. A button is hit when
	/// mouse button 0 was released this frame inside it (origin top left).
	/// </summary>
	public static class GUI
	{
		public static readonly List<(string kind, Rect rect, string text)> drawn = new List<(string, Rect, string)>();
		static readonly Stack<(Rect view, Vector2 scroll)> views = new Stack<(Rect, Vector2)>();

		public static bool Button(Rect position, string text) => Button(position, text, null);
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			drawn.Add(("Button", position, text));
			Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			foreach ((Rect view, Vector2 scroll) in views)
			{
				if (!view.Contains(mouse))
					return false;
				mouse = new Vector2(mouse.x - view.x + scroll.x, mouse.y - view.y + scroll.y);
			}
			bool inside = position.Contains(mouse);
			if (Input.buttons[0] && inside)
				GUIUtility.hotControl = drawn.Count;
			return Input.buttonsUp[0] && inside;
		}
		public static void Label(Rect position, string text) => drawn.Add(("Label", position, text));
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			drawn.Add(("ScrollView", position, ""));
			views.Push((position, scrollPosition));
			return scrollPosition;
		}
		public static void EndScrollView() => views.Pop();
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public static Camera main =>
			Host.objects.Where(o => o && o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault();
		/// <summary>Pixels from the bottom left, through a perspective camera of aspect width / height.</summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
			Vector3 d = new Vector3((2f * p.x / Screen.width - 1f) * t * aspect, (2f * p.y / Screen.height - 1f) * t, 1f);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("Play " + (clip ? clip.name : "null") + " at " + position);
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Shader shader;
	}

	/// <summary>Files under Assets/Resources/ of the current folder.</summary>
	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = "Assets/Resources/" + path;
			if (systemTypeInstance == typeof(TextAsset) && File.Exists(file + ".txt"))
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
			if (systemTypeInstance == typeof(Material) && File.Exists(file + ".mat"))
				return new Material { name = Path.GetFileName(path) };
			return null;
		}
		public static void UnloadAsset(Object assetToUnload)
		{
			if (assetToUnload is TextAsset t)
				t.text = null;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }
		public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
		public void SetTriangles(List<int> inTriangles, int submesh) => triangles = inTriangles.ToArray();
		public void SetUVs(int channel, List<Vector2> uvs) => uv = uvs.ToArray();
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
		public void Optimize() { }
		public void MarkDynamic() { }
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		public Mesh sharedMesh { get => shared; set => shared = value; }
		/// <summary>Reading it where none is set makes an empty mesh.</summary>
		public Mesh mesh { get => shared ??= new Mesh(); set => shared = value; }
	}

	public class Renderer : Component
	{
		public Material material;
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer
	{
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public bool receiveShadows = true;
		public bool useLightProbes = true;
		public Rendering.ReflectionProbeUsage reflectionProbeUsage = Rendering.ReflectionProbeUsage.BlendProbes;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
	}

	public class Collider : Component
	{
		public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	/// <summary>Adds up the forces and their torque about its position for the host to read.</summary>
	public class Rigidbody : Component
	{
		public Vector3 force, torque;
		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			this.force += force;
			torque += Vector3.Cross(position - transform.position, force);
		}
	}

	public struct WheelHit
	{
		public Vector3 point;
	}

	/// <summary>Finds the ground plane y = 0 straight below within radius + suspensionDistance.</summary>
	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public float suspensionDistance = 0.3f;
		public bool GetGroundHit(out WheelHit hit)
		{
			Vector3 p = transform.position;
			hit = new WheelHit { point = new Vector3(p.x, 0f, p.z) };
			return p.y >= 0f && p.y <= radius + suspensionDistance;
		}
	}

	/// <summary>Moves its transform and stops on the ground plane y = 0.</summary>
	public class CharacterController : Collider
	{
		public bool isGrounded;
		public Vector3 velocity;
		public void Move(Vector3 motion)
		{
			Vector3 from = transform.position, to = from + motion;
			isGrounded = to.y <= 0f;
			if (isGrounded)
				to.y = 0f;
			transform.position = to;
			velocity = (to - from) / Time.deltaTime;
		}
	}

	/// <summary>Filled in by the host, which sends it with OnCollisionEnter.</summary>
	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Vector3 relativeVelocity;
		public Vector3 impactForceSum;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public CharacterController controller;
	}

	public class TerrainData : Object
	{
		public int heightmapWidth, heightmapHeight;
		public Vector3 heightmapScale;
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData;
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
	public enum ReflectionProbeUsage { Off, BlendProbes }
}
