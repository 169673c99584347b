// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform and MonoBehaviour,
// with the Unity 3 life cycle (each object's own active flag, Awake / OnEnable / Start / Update / OnDisable),
// Destroy at the end of the frame, Instantiate as a copy of a hierarchy, SendMessage and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Object
	{
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		// A destroyed object compares equal to null and tests false, as in Unity.
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj)
		{
			if(!IsNull(obj) && !Engine.pendingDestroy.Contains(obj)) { Engine.pendingDestroy.Add(obj); }
		}

		/// <summary>
		/// Does nothing in this stub, unlike Unity, where the target is kept when a new scene
		/// loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			if(go == null) {
				TextAsset ta = original as TextAsset;
				// Any Object other than a GameObject or TextAsset gives null in this stub, unlike
				// Unity, which copies it (a component by copying its whole GameObject).
				return ta == null ? null : new TextAsset(ta.text) { name = ta.name + "(Clone)" };
			}
			return Engine.Clone(go, go.transform.position, go.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// A component passed here throws InvalidCastException in this stub, unlike Unity,
			// which copies the component's GameObject and returns the matching component.
			return Engine.Clone((GameObject)original, position, rotation);
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach(GameObject go in Engine.objects) {
				if(!go.destroyed && go.active) {
					Component c = go.GetComponent(type);
					if(c != null) { return c; }
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal bool isAsset;

		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		// Unity 3: the object's own flag; a component runs only while its own object's flag is set.
		public bool active {
			get { return selfActive; }
			set {
				if(selfActive == value) { return; }
				selfActive = value;
				if(value) { Engine.Activate(this); } else { Engine.Deactivate(this); }
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach(Transform child in transform.children.ToArray()) {
				child.gameObject.SetActiveRecursively(state);
			}
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Serialized(c);
			if(selfActive) { Engine.Activate(this); }
			return c;
		}

		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach(Component c in components) {
				if(!c.destroyed && type.IsInstanceOfType(c)) { return c; }
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach(Component c in components) {
				for(Type t = c.GetType(); t != null; t = t.BaseType) {
					if(!c.destroyed && t.Name == type) { return c; }
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponentInChildren(Type type)
		{
			Component c = GetComponent(type);
			foreach(Transform child in transform.children) {
				if(c != null) { break; }
				c = child.gameObject.GetComponentInChildren(type);
			}
			return c;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws.
			return Engine.objects.Where(go => !go.destroyed && go.active && go.tag == tag).ToArray();
		}

		// Calls the method on every MonoBehaviour of the object; a method with no parameter ignores the argument.
		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			foreach(Component c in components.ToArray()) {
				if(c is MonoBehaviour && !c.destroyed) {
					received |= Engine.Call(c, methodName, value, true);
				}
			}
			if(!received) {
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
			}
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }

		// What the screen's stand-in (the player's show command) prints for this component; null for nothing.
		internal virtual string Describe() { return null; }
	}

	public sealed class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 local;
		Quaternion rot = Quaternion.identity;

		public Vector3 localPosition { get { return local; } set { local = value; } }

		// No parent here rotates or scales: world position = parent's world position + localPosition.
		public Vector3 position {
			get { return parentTransform == null ? local : parentTransform.position + local; }
			set { local = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Quaternion rotation { get { return rot; } set { rot = value; } }

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				if(parentTransform != null) { parentTransform.children.Remove(this); }
				parentTransform = value;
				if(value != null) { value.children.Add(this); }
				position = world;
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void Translate(Vector3 translation) { position += rot * translation; }
		public void Rotate(Vector3 eulerAngles) { rot = rot * Quaternion.Euler(eulerAngles); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;
		internal int startFrame;
	}

	public class Behaviour : Component
	{
		internal bool awoken, enabledNow, started;
		internal Action startCall, updateCall;
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs the routine to its first yield at once; the player resumes it after the frame's Updates.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = this, routine = routine };
			if(Engine.Step(co)) { Engine.coroutines.Add(co); }
			return co;
		}

		public static void print(object message) { Debug.Log(message); }
	}

	static partial class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool loading;
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		internal static Type FindType(string name)
		{
			Type t;
			if(!types.TryGetValue(name, out t)) {
				t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
				types[name] = t;
			}
			return t;
		}

		// Calls a method of any visibility by name; false where the object has none that takes the argument.
		internal static bool Call(Component c, string methodName, object arg, bool withArg)
		{
			Type type = c.GetType();
			string key = type.FullName + "." + methodName + (withArg && arg != null ? ":" + arg.GetType().FullName : string.Empty);
			MethodInfo m;
			if(!messages.TryGetValue(key, out m)) {
				for(Type t = type; t != null && m == null; t = t.BaseType) {
					MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == methodName).ToArray();
					if(withArg && arg != null) {
						m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
					}
					if(m == null) { m = ms.FirstOrDefault(x => x.GetParameters().Length == 0); }
				}
				messages[key] = m;
			}
			if(m == null) { return false; }
			try {
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch(TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}

		// An engine callback: an exception is logged and the frame goes on, as in Unity.
		internal static void Callback(Behaviour b, string methodName)
		{
			try {
				Call(b, methodName, null, false);
			}
			catch(Exception e) {
				LogException(e);
			}
		}

		// Start and Update, bound once a component, for the frame loop.
		internal static void Callback(Behaviour b, bool update)
		{
			if(b.startCall == null) {
				b.startCall = Bind(b, "Start");
				b.updateCall = Bind(b, "Update");
			}
			try {
				(update ? b.updateCall : b.startCall)();
			}
			catch(Exception e) {
				LogException(e);
			}
		}

		static Action Bind(Behaviour b, string methodName)
		{
			for(Type t = b.GetType(); t != null; t = t.BaseType) {
				MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if(m != null) { return (Action)Delegate.CreateDelegate(typeof(Action), b, m); }
			}
			return delegate { };
		}

		// The exception and the game's own part of its stack.
		internal static void LogException(Exception e)
		{
			Debug.LogError(string.Join(Environment.NewLine, e.ToString().Split('\n').TakeWhile(l => !l.Contains("System.Reflection.")).ToArray()).TrimEnd());
		}

		static bool Live(GameObject go) { return !go.destroyed && !go.isAsset && !loading; }

		internal static void Activate(GameObject go)
		{
			if(!Live(go)) { return; }
			foreach(Component c in go.components.ToArray()) {
				Behaviour b = c as Behaviour;
				if(b == null || b.destroyed || !go.selfActive) { continue; }
				if(!b.awoken) { b.awoken = true; Callback(b, "Awake"); }
				if(!b.enabledNow && go.selfActive && !b.destroyed) { b.enabledNow = true; Callback(b, "OnEnable"); }
			}
		}

		internal static void Deactivate(GameObject go)
		{
			if(!Live(go)) { return; }
			coroutines.RemoveAll(co => co.owner.owner == go);
			foreach(Component c in go.components.ToArray()) {
				Behaviour b = c as Behaviour;
				if(b != null && b.enabledNow) { b.enabledNow = false; Callback(b, "OnDisable"); }
			}
		}

		// Advances a coroutine to its next yield; false when it has ended.
		internal static bool Step(Coroutine co)
		{
			bool more;
			try {
				more = co.routine.MoveNext();
			}
			catch(Exception e) {
				LogException(e);
				return false;
			}
			// Only WaitForSeconds delays the resume here. A yielded Coroutine sets no wait, unlike
			// Unity, which waits for that coroutine to finish.
			WaitForSeconds wait = more ? co.routine.Current as WaitForSeconds : null;
			co.startFrame = Time.frameCount;
			co.resumeAt = Time.exactTime + (wait != null ? wait.seconds : 0);
			return more;
		}

		// As Unity's serialiser: public and [SerializeField] arrays, Lists and strings are empty, never null.
		internal static void Serialized(Component c)
		{
			foreach(FieldInfo f in SerializedFields(c.GetType())) {
				if(f.GetValue(c) != null) { continue; }
				if(f.FieldType.IsArray) { f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0)); }
				else if(f.FieldType == typeof(string)) { f.SetValue(c, string.Empty); }
				else if(f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) { f.SetValue(c, Activator.CreateInstance(f.FieldType)); }
			}
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for(Type t = type; t != typeof(Component) && t != null; t = t.BaseType) {
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)) {
						yield return f;
					}
				}
			}
		}

		// Instantiate: the hierarchy is copied with new component instances and their serialized fields,
		// references into the copied hierarchy pointing at the copies.
		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, map);
			foreach(KeyValuePair<Object, Object> pair in map.ToArray()) {
				Component from = pair.Key as Component;
				if(from == null || from is Transform) { continue; }
				foreach(FieldInfo f in SerializedFields(from.GetType())) {
					f.SetValue(pair.Value, MapValue(f.GetValue(from), map));
				}
				Serialized((Component)pair.Value);
			}
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach(Object o in map.Values.ToArray()) {
				GameObject go = o as GameObject;
				if(go != null && go.selfActive) { Activate(go); }
			}
			return copy;
		}

		static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag, selfActive = original.selfActive };
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.rotation = original.transform.rotation;
			foreach(Component c in original.components.Skip(1)) {
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach(Transform child in original.transform.children) {
				Transform t = CopyTree(child.gameObject, map).transform;
				t.parentTransform = copy.transform;
				copy.transform.children.Add(t);
			}
			return copy;
		}

		static object MapValue(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if(!ReferenceEquals(o, null)) {
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if(array != null) {
				Array a = (Array)array.Clone();
				for(int i = 0; i < a.Length; i++) { a.SetValue(MapValue(a.GetValue(i), map), i); }
				return a;
			}
			IList list = value as IList;
			if(list != null) {
				IList l = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in list) { l.Add(MapValue(item, map)); }
				return l;
			}
			if(value != null && !(value is string) && value.GetType().IsClass && value.GetType().IsSerializable) {
				// A shallow copy: lists and objects held inside the copied class stay shared with
				// the original, unlike Unity's serializer, which copies them as well.
				return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
			}
			return value;
		}
	}
}
