// A plain stand-in for the Unity engine; Engine.Step is the host's frame.
global using Vector3 = System.Numerics.Vector3;
global using Vector4 = System.Numerics.Vector4;
global using Quaternion = System.Numerics.Quaternion;
global using Matrix4x4 = System.Numerics.Matrix4x4;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public static class UnityNames {
	extension(Vector3 v) {
		public static Vector3 up => Vector3.UnitY;
		public Vector3 normalized => Vector3.Normalize(v);
		public float magnitude => v.Length();
	}
	extension(Quaternion) { public static Quaternion identity => Quaternion.Identity; }
	extension(ref Matrix4x4 m) {
		public void SetColumn(int index, Vector4 column) { for(int i = 0; i < 4; i++) m[i, index] = column[i]; }
	}
}
public struct Color { public static Color white; }
public record struct Ray(Vector3 origin, Vector3 direction);
public record WaitForSeconds(float seconds);
public enum Space { Self }
public enum ForceMode { Impulse }
public class RequireComponent : Attribute { public RequireComponent(Type type) {} }

public static class Random {
	public static float value => System.Random.Shared.NextSingle();
	/// <summary>
	/// Unity includes max in a float Range; here max is excluded, since value never reaches 1.
	/// </summary>
	public static float Range(float min, float max) => min + (max - min) * value;
	public static Vector3 insideUnitSphere { get {
		Vector3 p; do p = new(Range(-1, 1), Range(-1, 1), Range(-1, 1)); while(p.LengthSquared() > 1); return p;
	} }
}
public static class Time { public static float deltaTime, time, timeScale = 1; }
public static class Mathf { public static float Clamp01(float value) => Math.Clamp(value, 0, 1); }
public static class Input {
	public static Vector3 mousePosition;
	public static int buttonDown = -1;
	public static bool GetMouseButtonDown(int button) => button == buttonDown;
}
public static class Shader {
	public static Dictionary<string, Matrix4x4> globals = new();
	public static void SetGlobalMatrix(string name, Matrix4x4 value) => globals[name] = value;
}

public static class Engine {
	public static List<GameObject> objects = new();
	static List<(GameObject owner, IEnumerator routine, float wake)> routines = new();

	public static void Step() {
		var waiting = routines;
		routines = new();
		// Every Step is one FixedUpdate plus one Update, with deltaTime fixed at timeScale/60.
		// Unity's frame time varies, and its FixedUpdate may run zero or several times in a frame.
		Time.time += Time.deltaTime = Time.timeScale / 60;
		Send("FixedUpdate");
		foreach(var g in objects) g.rigidbody?.Move();
		Send("Update");
		foreach(var r in waiting)
			if(objects.Contains(r.owner))
				if(Time.time >= r.wake) Run(r.owner, r.routine);
				else routines.Add(r);
		Send("OnPreRender");
		Input.buttonDown = -1;
	}
	internal static void Run(GameObject owner, IEnumerator routine) {
		if(routine.MoveNext()) routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
	}
	static void Send(string message) {
		foreach(var g in objects.ToArray())
			if(g.activeSelf)
				foreach(var c in g.components) Message(c, message);
	}
	internal static void Message(Component c, string message) =>
		c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, null);
}

public class Object {
	/// <summary>
	/// Unlike Unity, this returns nothing, ignores rotation and always activates the clone, even
	/// when the original is inactive.
	/// </summary>
	public static void Instantiate(Object original, Vector3 position, Quaternion rotation) {
		var copy = new GameObject("clone") { activeSelf = false };
		foreach(var s in ((Component)original).gameObject.components[1..]){
			var c = copy.AddComponent(s.GetType());
			foreach(var f in s.GetType().GetFields()) f.SetValue(c, f.GetValue(s));
		}
		copy.transform.position = position;
		copy.activeSelf = true;
		foreach(var c in copy.components) Engine.Message(c, "Awake");
	}
	/// <summary>
	/// Removal happens at once here, while Unity delays destruction to the end of the frame.
	/// </summary>
	public static void Destroy(Object obj) => Engine.objects.Remove((GameObject)obj);
}
public class GameObject : Object {
	public bool activeSelf = true;
	internal List<Component> components = new();
	public GameObject(string name) { AddComponent(typeof(Transform)); Engine.objects.Add(this); }
	public Transform transform => (Transform)components[0];
	public Rigidbody rigidbody => GetComponent<Rigidbody>();
	public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);
	public Component AddComponent(Type type) {
		var c = (Component)Activator.CreateInstance(type);
		c.gameObject = this;
		components.Add(c);
		if(activeSelf) Engine.Message(c, "Awake");
		return c;
	}
	public Component AddComponent(string type) => AddComponent(Type.GetType(type));
}
public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public Rigidbody rigidbody => gameObject.rigidbody;
	public Camera camera => gameObject.GetComponent<Camera>();
	public ParticleEmitter particleEmitter => gameObject.GetComponent<ParticleEmitter>();
	public Component GetComponent(string type) => gameObject.components.Find(c => c.GetType().Name == type);
}
public class MonoBehaviour : Component {
	public void StartCoroutine(IEnumerator routine) => Engine.Run(gameObject, routine);
}

public class Transform : Component {
	public Vector3 position;
	public Quaternion rotation = Quaternion.Identity;
	public Vector3 forward { set {
		var d = Vector3.Normalize(value);
		rotation = d.Z < -0.99999f ? new(0, 1, 0, 0) : Quaternion.Normalize(new(Vector3.Cross(Vector3.UnitZ, d), 1 + d.Z));
	} }
	public void Rotate(float x, float y, float z, Space relativeTo) {
		var r = new Vector3(x, y, z) * MathF.PI / 180;
		rotation *= Quaternion.CreateFromYawPitchRoll(r.Y, r.X, r.Z);
	}
}
public class Rigidbody : Component {
	public float drag, mass = 1;
	/// <summary>
	/// Never read here, so no gravity is applied, unlike Unity.
	/// </summary>
	public bool useGravity;
	public Vector3 velocity;
	public void AddRelativeForce(float x, float y, float z, ForceMode mode) =>
		velocity += Vector3.Transform(new Vector3(x, y, z), transform.rotation) / mass;
	public void AddForce(Vector3 force) => velocity += force / mass * Time.deltaTime;
	internal void Move() {
		var dt = Time.deltaTime;
		velocity *= 1 - drag * dt;
		transform.position += velocity * dt;
	}
}
public class ParticleEmitter : Component {
	public float minEnergy;
	List<float> deaths = new();
	public int particleCount => deaths.Count;
	public void Emit(Vector3 position, Vector3 velocity, float size, float energy, Color color) => deaths.Add(Time.time + energy);
	void Update() => deaths.RemoveAll(t => t <= Time.time);
}
public class Camera : Component {
	public static Camera main;
	public Camera() => main = this;
	// 640x480 pixels seen at a 60-degree field of view
	public Ray ScreenPointToRay(Vector3 point) => new(transform.position, Vector3.Normalize(
		Vector3.Transform(new Vector3(point.X - 320, point.Y - 240, 240 * MathF.Sqrt(3)), transform.rotation)));
	public Matrix4x4 cameraToWorldMatrix => Matrix4x4.Transpose(Matrix4x4.CreateScale(1, 1, -1)
		* Matrix4x4.CreateFromQuaternion(transform.rotation) * Matrix4x4.CreateTranslation(transform.position));
}
