// Stand-in for the Unity engine's services as the scripts use them: Time, Application, Screen, Input, Resources,
// Physics, Camera, Debug, TextAsset, AudioSource (the sound device's stand-in: it keeps which clip plays, makes no
// sound), ParticleSystem, colliders and the small enums and helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Menu = 319 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Debug
	{
		public static void Log(object message) { Player.Out.WriteLine(message); }
		public static void LogError(object message) { Player.Out.WriteLine("Error: " + message); }
	}

	public static class Time
	{
		internal static double exactTime;
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
		public static float time { get { return (float)exactTime; } }
		/// <summary>
		/// Fixed at timeScale divided by the frame rate (30 while targetFrameRate is unset), unlike
		/// Unity, which measures each frame.
		/// </summary>
		public static float deltaTime { get { return timeScale / Application.frameRate; } }
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		internal static int frameRate { get { return targetFrameRate > 0 ? targetFrameRate : 30; } }
		internal static bool quitRequested;
		internal static string folder { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); } }

		// A desktop player: FileIO saves beside dataPath and Escape is the back key.
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string dataPath { get { return folder + "/Data"; } }
		public static string persistentDataPath { get { return folder + "/files"; } }
		public static NetworkReachability internetReachability { get; internal set; }

		// The browser's stand-in prints the URL.
		public static void OpenURL(string url) { Player.Out.WriteLine("OpenURL " + url); }
		public static void Quit() { quitRequested = true; }
		public static void CancelQuit() { }
	}

	public static class Screen
	{
		/// <summary>
		/// Always 540 x 960 here, unlike Unity, which reports the real screen.
		/// </summary>
		public static int width { get { return 540; } }
		public static int height { get { return 960; } }
		public static ScreenOrientation orientation { get; set; }
		public static int sleepTimeout { get; set; }
	}

	public static class Input
	{
		internal static Vector3 mouse;
		internal static bool held, down, up;
		internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Always 0 here, unlike Unity, which counts current touches, so only the mouse gives
		/// input.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}

	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		static Dictionary<string, string> files;

		// A prefab the scene registered under the path, else a TextAsset from Resources/<path>.txt or .csv in the
		// program's folder; the path is case-insensitive.
		public static Object Load(string path)
		{
			GameObject prefab;
			if(prefabs.TryGetValue(path, out prefab)) { return prefab; }
			if(files == null) {
				string root = Path.Combine(Application.folder, "Resources");
				files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				if(Directory.Exists(root)) {
					foreach(string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories).Where(x => x.EndsWith(".txt") || x.EndsWith(".csv"))) {
						string key = f.Substring(root.Length + 1, f.Length - root.Length - 5).Replace('\\', '/');
						files[key] = f;
					}
				}
			}
			string file;
			return files.TryGetValue(path, out file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) } : null;
		}

		public static void UnloadUnusedAssets() { }
	}

	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Collision
	{
	}

	public static class Physics
	{
		// The front-most (smallest z) box of an active object whose world rectangle holds the ray's x, y.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			// Distance and the ray's direction are ignored, and only the object's own active flag
			// is checked, unlike Unity, which casts along the ray up to distance and skips
			// colliders whose parents are inactive.
			hitInfo = new RaycastHit();
			float front = float.PositiveInfinity;
			foreach(GameObject go in Engine.objects) {
				if(go.destroyed || !go.selfActive) { continue; }
				foreach(BoxCollider box in go.components.OfType<BoxCollider>()) {
					Vector3 c = go.transform.position + box.center;
					if(Math.Abs(ray.origin.x - c.x) <= box.size.x / 2 && Math.Abs(ray.origin.y - c.y) <= box.size.y / 2 && c.z < front) {
						front = c.z;
						hitInfo.collider = box;
					}
				}
			}
			return hitInfo.collider != null;
		}
	}

	// A pixel camera: screen x, y = world x, y.
	public class Camera : Behaviour
	{
		public static Camera mainCamera { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }
		/// <summary>
		/// Returns the first Camera found, unlike Unity, which returns the enabled camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main { get { return mainCamera; } }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, position.y, -1000f), Vector3.forward); }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		AudioClip playing;

		public bool isPlaying { get { return playing != null; } }
		public void Play() { playing = clip; }
		/// <summary>
		/// Starts at once and ignores delay, unlike Unity, which waits delay seconds.
		/// </summary>
		public void PlayDelayed(float delay) { playing = clip; }
		public void Stop() { playing = null; }
		public void PlayOneShot(AudioClip oneShot, float volumeScale) { playing = oneShot; }

		internal override string Describe() { return playing == null ? null : "audio " + playing.name; }
	}

	public class ParticleSystem : Component
	{
		public int particleCount { get; set; }
	}

	public class WWW
	{
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}
}
