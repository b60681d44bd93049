/*
 * Builds a scene in the stub engine and drives it with simulated clicks and frames. Setup must run
 * first, Click and Engine.Step advance the scene, and Find and Particles read state back from
 * active objects only.
 */
using System;
using System.Linq;
using UnityEngine;

public static class Example {
	public static void Setup() {
		Engine.objects.Clear();
		var camera = new GameObject("Camera");
		camera.AddComponent(typeof(Camera));
		camera.AddComponent(typeof(CubemapLightUpdater));
		// Inactive, so the stub engine neither sends it Awake nor runs its Update.
		var prefab = new GameObject("Explosion") { activeSelf = false };
		((ParticleEmitter)prefab.AddComponent(typeof(ParticleEmitter))).minEnergy = 1;
		prefab.AddComponent(typeof(ExplosionManager));
		((InitExp)new GameObject("Init").AddComponent(typeof(InitExp))).expPrefab = prefab.transform;
	}
	public static void Click(float x, float y) {
		Input.mousePosition = new Vector3(x, y, 0);
		// Button 0 counts as pressed for exactly one Step, which then resets it to -1.
		Input.buttonDown = 0;
		Engine.Step();
	}
	public static T[] Find<T>() where T : Component =>
		Engine.objects.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().ToArray();
	public static int Particles() => Find<ParticleEmitter>().Sum(p => p.particleCount);

	static void Main(string[] args) {
		Setup();
		foreach(var point in args){
			var xy = point.Split(',');
			Click(float.Parse(xy[0]), float.Parse(xy[1]));
			Console.WriteLine($"explosion at {Find<ExplosionManager>().Last().transform.position:F2}");
		}
		// 600 frames of one sixtieth of a second each make ten seconds at timeScale 1, reported
		// once a second.
		for(int frame = 1; frame <= 600; frame++){
			Engine.Step();
			if(frame % 60 == 0)
				Console.WriteLine($"{frame / 60}s: {Find<TurtleManager>().Length} turtles, {Particles()} particles, {Find<ExplosionManager>().Length} explosions");
		}
		Console.WriteLine($"_ViewToWorld {Shader.globals["_ViewToWorld"]}");
	}
}
