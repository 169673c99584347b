// Stand-in for the Unity player, the engine's main loop: it loads a scene given as a method that builds its
// objects, runs frames (input, Start / Update, coroutines, destruction) and reads commands from standard input.
// The `show` command is the screen's stand-in.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Player
	{
		public static TextWriter Out = Console.Out;
		public static bool HasQuit { get; private set; }

		// Builds a scene as a scene load does: nothing awakes while build runs; then Awake and OnEnable run for
		// every active object in creation order.
		public static void LoadScene(Action build)
		{
			foreach(GameObject go in Engine.objects) {
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			Engine.objects.Clear();
			Engine.pendingDestroy.Clear();
			Engine.coroutines.Clear();
			Resources.prefabs.Clear();
			Time.exactTime = 0;
			Time.timeScale = 1f;
			Application.targetFrameRate = -1;
			Application.quitRequested = false;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Input.held = Input.down = Input.up = false;
			Input.keysHeld.Clear();
			GoogleIAB.Reset();
			WebMediator.Install();
			HasQuit = false;
			Engine.loading = true;
			try {
				build();
			}
			finally {
				Engine.loading = false;
			}
			foreach(GameObject go in Engine.objects.ToArray()) {
				if(go.selfActive) { Engine.Activate(go); }
			}
		}

		// The prefab and its children become an asset under the path: it never runs and is never found; its copies run.
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			foreach(Transform t in prefab.GetComponentsInTree()) {
				t.gameObject.isAsset = true;
				Engine.objects.Remove(t.gameObject);
			}
			Resources.prefabs[path] = prefab;
		}

		public static void Frame()
		{
			if(HasQuit) { return; }
			Time.frameCount++;
			Time.exactTime += Time.deltaTime;
			GameObject[] live = Engine.objects.ToArray();
			for(int pass = 0; pass < 2; pass++) {
				foreach(GameObject go in live) {
					for(int i = 0; i < go.components.Count; i++) {
						MonoBehaviour b = go.components[i] as MonoBehaviour;
						if(b == null || go.destroyed || !go.selfActive || b.destroyed || !b.enabledNow || b.started != (pass == 1)) { continue; }
						b.started = true;
						Engine.Callback(b, pass == 1);
					}
				}
			}
			foreach(Coroutine co in Engine.coroutines.ToArray()) {
				if(!Engine.coroutines.Contains(co) || co.startFrame >= Time.frameCount || Time.exactTime < co.resumeAt - 1E-06) { continue; }
				if(!Engine.Step(co)) { Engine.coroutines.Remove(co); }
			}
			Engine.DestroyPending();
			Input.down = Input.up = false;
			Input.keysDown.Clear();
			Input.keysUp.Clear();
			if(Application.quitRequested) {
				foreach(GameObject go in Engine.objects.ToArray()) {
					foreach(Behaviour b in go.components.OfType<MonoBehaviour>().ToArray()) { Engine.Callback(b, "OnApplicationQuit"); }
				}
				HasQuit = true;
			}
		}

		public static void Frames(int count)
		{
			for(int i = 0; i < count; i++) { Frame(); }
		}

		// Reads commands, one a line, until quit; the end of input quits.
		public static void Run(TextReader input)
		{
			string line;
			while(!HasQuit && (line = input.ReadLine()) != null) {
				Execute(line);
			}
			if(!HasQuit) {
				Application.Quit();
				Frame();
			}
		}

		// One command, followed by at least one frame; false once the player has quit.
		public static bool Execute(string command)
		{
			string[] a = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if(HasQuit || a.Length == 0) { return !HasQuit; }
			switch(a[0]) {
			case "wait":
				Frames(Math.Max(1, (int)Math.Round(Num(a[1]) * Application.frameRate)));
				return !HasQuit;
			case "tap":
				Tap(new Vector3(Num(a[1]), Num(a[2]), 0));
				return !HasQuit;
			case "press":
				GameObject go = Engine.objects.FirstOrDefault(x => x.name == a[1] && x.selfActive && !x.destroyed);
				BoxCollider box = go == null ? null : go.GetComponentsInTree().Where(t => t.gameObject.selfActive)
					.SelectMany(t => t.gameObject.components.OfType<BoxCollider>()).FirstOrDefault();
				if(box == null) {
					Out.WriteLine("press: no active " + a[1]);
					break;
				}
				Tap(box.transform.position + box.center);
				return !HasQuit;
			case "drag":
				Vector3 from = new Vector3(Num(a[1]), Num(a[2]), 0), to = new Vector3(Num(a[3]), Num(a[4]), 0);
				Mouse(from, true, true, false);
				int steps = (int)Math.Ceiling((to - from).magnitude / 16f);
				for(int i = 1; i <= steps; i++) {
					Mouse(from + (to - from) * ((float)i / steps), true, false, false);
				}
				Mouse(to, false, false, true);
				Frame();
				return !HasQuit;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), a[1], true);
				Input.keysHeld.Add(key);
				Input.keysDown.Add(key);
				Frame();
				Input.keysHeld.Remove(key);
				Input.keysUp.Add(key);
				Frame();
				break;
			case "net":
				Application.internetReachability = a[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				break;
			case "show":
				Show(a.Length > 1 ? a[1] : null);
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Out.WriteLine("unknown command: " + command);
				break;
			}
			Frame();
			return !HasQuit;
		}

		static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		static void Mouse(Vector3 at, bool held, bool down, bool up)
		{
			Input.mouse = at;
			Input.held = held;
			Input.down = down;
			Input.up = up;
			Frame();
		}

		// Button down, up, then one frame with the button up; the position is kept after release.
		static void Tap(Vector3 at)
		{
			Mouse(at, true, true, false);
			Mouse(at, false, false, true);
			Frame();
		}

		// The screen's stand-in: the active objects, one a line, indented under their parents.
		static void Show(string name)
		{
			StringBuilder sb = new StringBuilder();
			foreach(GameObject go in Engine.objects) {
				bool root = name == null ? go.transform.parent == null : go.name == name;
				if(root && go.selfActive && !go.destroyed) {
					Show(go, 0, sb);
					if(name != null) { break; }
				}
			}
			Out.Write(sb.ToString());
		}

		static void Show(GameObject go, int depth, StringBuilder sb)
		{
			if(go.selfActive && !go.destroyed) {
				sb.Append(' ', depth * 2).Append(go.name).Append(' ').Append(go.transform.position);
				foreach(Component c in go.components) {
					string text = c.Describe();
					if(text != null) { sb.Append(' ').Append(text); }
				}
				sb.AppendLine();
			}
			foreach(Transform child in go.transform.children) {
				Show(child.gameObject, depth + 1, sb);
			}
		}
	}

	static partial class Engine
	{
		// Destroy takes effect at the end of the frame: a GameObject with its children and components, OnDisable
		// going first to the components that were enabled.
		internal static void DestroyPending()
		{
			while(pendingDestroy.Count > 0) {
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				if(o.destroyed) { continue; }
				GameObject go = o as GameObject;
				Component c = o as Component;
				if(go != null) {
					foreach(Transform t in go.GetComponentsInTree()) {
						if(t.gameObject.selfActive) { Deactivate(t.gameObject); }
						coroutines.RemoveAll(co => co.owner.owner == t.gameObject);
					}
					if(go.transform.parent != null) { go.transform.parent.children.Remove(go.transform); }
					foreach(Transform t in go.GetComponentsInTree()) {
						t.gameObject.destroyed = true;
						t.gameObject.components.ForEach(x => x.destroyed = true);
						objects.Remove(t.gameObject);
					}
				}
				else if(c != null) {
					Behaviour b = c as Behaviour;
					if(b != null && b.enabledNow) { b.enabledNow = false; Callback(b, "OnDisable"); }
					coroutines.RemoveAll(co => co.owner == c);
					c.destroyed = true;
					c.owner.components.Remove(c);
				}
				else {
					o.destroyed = true;
				}
			}
		}

		internal static Transform[] GetComponentsInTree(this GameObject go)
		{
			return new[] { go.transform }.Concat(go.transform.children.SelectMany(t => t.gameObject.GetComponentsInTree())).ToArray();
		}
	}
}
