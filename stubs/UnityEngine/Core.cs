// Stand-in for the Unity engine: its objects, components and player loop. It draws nothing, but keeps
// the state that the game's scripts read back and runs their lifecycle; only what src/ calls, plus
// the host's handles in Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {

	public class Object {
		public string name;

		/// <summary>
		/// A deep copy of original with its children and components under parent; fields that point
		/// inside the copied tree point at the copy's own parts.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Transform parent){
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = original.Copy(map);
			copy.transform.Reparent(parent);
			foreach (object clone in map.Values){
				for (Type type = clone.GetType(); clone is MonoBehaviour && type != null; type = type.BaseType){
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
						object value = field.GetValue(clone);
						if (value != null && map.TryGetValue(value, out object mapped)){
							field.SetValue(clone, mapped);
						}
					}
				}
			}
			Host.Wake(copy);
			return copy;
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		// Every transform is a RectTransform here, so UI and world objects share one type.
		public GameObject(string name){
			this.name = name;
			transform = Attach(new RectTransform());
		}

		internal T Attach<T>(T component) where T : Component {
			component.gameObject = this;
			components.Add(component);
			Host.components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component, new(){
			T component = Attach(new T());
			Host.Wake(this);
			return component;
		}

		public T GetComponent<T>(){
			foreach (Component component in components){
				if (component is T found){
					return found;
				}
			}
			return default(T);
		}

		public T GetComponentInChildren<T>(){
			T found = GetComponent<T>();
			foreach (Transform child in transform){
				if (found == null){
					found = child.gameObject.GetComponentInChildren<T>();
				}
			}
			return found;
		}

		public void SetActive(bool value){
			activeSelf = value;
			if (value){
				Host.Wake(this);
			}
		}

		internal GameObject Copy(Dictionary<object, object> map){
			GameObject copy = new GameObject(name);
			copy.activeSelf = activeSelf;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			map[this] = copy;
			map[transform] = copy.transform;
			foreach (Component component in components.Where(c => !(c is Transform))){
				Component clone = copy.Attach(component.Clone());
				if (clone is MonoBehaviour behaviour){
					behaviour.awoken = behaviour.started = false;
				}
				map[component] = clone;
			}
			foreach (Transform child in transform){
				child.gameObject.Copy(map).transform.Reparent(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal Component Clone() => (Component)MemberwiseClone();
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds){
			this.seconds = seconds;
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		internal void Call(string method){
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(this, null);
		}

		public void Invoke(string methodName, float time){
			StartCoroutine(CallLater(methodName, time));
		}

		IEnumerator CallLater(string methodName, float time){
			yield return new WaitForSeconds(time);
			Call(methodName);
		}

		/// <summary>
		/// Runs the routine at once up to its first yield; the player loop resumes it after that.
		/// </summary>
		public void StartCoroutine(IEnumerator routine){
			Host.Resume(routine);
		}
	}

	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		internal N.Quaternion localRotation = N.Quaternion.Identity;
		readonly List<Transform> children = new List<Transform>();

		internal Transform parent { get; private set; }
		public int childCount => children.Count;

		N.Quaternion rotation => parent == null ? localRotation : parent.rotation * localRotation;

		public Vector3 right => new Vector3(N.Vector3.Transform(N.Vector3.UnitX, rotation));

		public Vector3 position {
			get => parent == null ? localPosition : new Vector3(parent.TransformPoint(localPosition.n));
			set => localPosition = parent == null ? value : new Vector3(parent.InverseTransformPoint(value.n));
		}

		/// <summary>
		/// Unity's Euler order: z, then x, then y; read back in 0..360.
		/// </summary>
		public Vector3 localEulerAngles {
			get {
				N.Quaternion q = localRotation;
				double x = Math.Asin(Math.Clamp(2f * (q.W * q.X - q.Y * q.Z), -1f, 1f));
				double y = Math.Atan2(2f * (q.X * q.Z + q.W * q.Y), 1f - 2f * (q.X * q.X + q.Y * q.Y));
				double z = Math.Atan2(2f * (q.X * q.Y + q.W * q.Z), 1f - 2f * (q.X * q.X + q.Z * q.Z));
				return new Vector3(Degrees(x), Degrees(y), Degrees(z));
			}
			set => localRotation = Euler(value);
		}

		static float Degrees(double radians) => (float)((radians * 180d / Math.PI % 360d + 360d) % 360d);

		static N.Quaternion Euler(Vector3 angles) => N.Quaternion.CreateFromYawPitchRoll(angles.y * MathF.PI / 180f, angles.x * MathF.PI / 180f, angles.z * MathF.PI / 180f);

		public void Rotate(Vector3 eulers){
			localRotation *= Euler(eulers);
		}

		/// <summary>
		/// Keeps the world position and rotation, as Unity's SetParent does by default.
		/// </summary>
		public void SetParent(Transform newParent){
			Vector3 world = position;
			N.Quaternion worldRotation = rotation;
			Reparent(newParent);
			position = world;
			localRotation = newParent == null ? worldRotation : N.Quaternion.Inverse(newParent.rotation) * worldRotation;
		}

		internal void Reparent(Transform newParent){
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
		}

		internal bool IsUnder(Transform root) => this == root || (parent != null && parent.IsUnder(root));

		N.Vector3 TransformPoint(N.Vector3 point){
			N.Vector3 local = localPosition.n + N.Vector3.Transform(point * localScale.n, localRotation);
			return parent == null ? local : parent.TransformPoint(local);
		}

		N.Vector3 InverseTransformPoint(N.Vector3 point){
			if (parent != null){
				point = parent.InverseTransformPoint(point);
			}
			return N.Vector3.Transform(point - localPosition.n, N.Quaternion.Inverse(localRotation)) / localScale.n;
		}

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}

	public class RectTransform : Transform {
	}

	/// <summary>
	/// The host's handles: the player loop, and a reset that drops every object, for the tests.
	/// </summary>
	public static class Host {
		public static readonly List<Component> components = new List<Component>();
		public static bool quit;
		internal static readonly List<(IEnumerator routine, double due)> routines = new List<(IEnumerator, double)>();
		internal static double time;
		static bool running;

		/// <summary>
		/// Runs the routine up to its next yield and schedules it: after WaitForSeconds' seconds, else
		/// on the next frame.
		/// </summary>
		internal static void Resume(IEnumerator routine){
			if (routine.MoveNext()){
				routines.Add((routine, time + (routine.Current is WaitForSeconds wait ? wait.seconds : Time.deltaTime)));
			}
		}

		static MonoBehaviour[] Behaviours() => components.OfType<MonoBehaviour>().ToArray();

		/// <summary>
		/// Wakes, in the order they were added, the behaviours under root (all when null) that are
		/// active in their hierarchy and not yet awake; nothing wakes before the first frame.
		/// </summary>
		internal static void Wake(GameObject root){
			if (!running){
				return;
			}
			foreach (MonoBehaviour behaviour in Behaviours()){
				if (!behaviour.awoken && behaviour.gameObject.activeInHierarchy && (root == null || behaviour.transform.IsUnder(root.transform))){
					behaviour.awoken = true;
					behaviour.Call("Awake");
				}
			}
		}

		/// <summary>
		/// One frame of Time.deltaTime game seconds, which is also one physics step (FixedUpdate).
		/// </summary>
		public static void Frame(){
			running = true;
			Wake(null);
			time += Time.deltaTime;
			foreach (MonoBehaviour behaviour in Behaviours()){
				if (behaviour.awoken && !behaviour.started && behaviour.gameObject.activeInHierarchy){
					behaviour.started = true;
					behaviour.Call("Start");
				}
			}
			foreach (string message in new[] { "FixedUpdate", "Update" }){
				foreach (MonoBehaviour behaviour in Behaviours()){
					if (behaviour.started && behaviour.gameObject.activeInHierarchy){
						behaviour.Call(message);
					}
				}
			}
			foreach ((IEnumerator routine, double due) entry in routines.ToArray()){
				if (time >= entry.due - 1e-4){
					routines.Remove(entry);
					Resume(entry.routine);
				}
			}
			LeanTween.Update();
			foreach (Rigidbody body in components.OfType<Rigidbody>()){
				if (body.gameObject.activeInHierarchy){
					body.transform.position += body.velocity * Time.deltaTime;
				}
			}
			Input.keysDown.Clear();
		}

		public static void Reset(){
			components.Clear();
			routines.Clear();
			LeanTween.tweens.Clear();
			time = 0d;
			running = quit = false;
			Application.targetFrameRate = 30;
			Random.source = new System.Random(0);
			PlayerPrefs.Open(null);
			Input.touches.Clear();
			Input.keysDown.Clear();
			Input.mouseButton = false;
		}
	}
}
