/*
 * Each test gets a fresh instance whose constructor resets timeScale and rebuilds the scene
 * through Setup, which clears every earlier object.
 */
using System.Collections.Generic;
using System.Numerics;
using UnityEngine;
using Xunit;

public class ExplosionTests {
	public ExplosionTests() {
		Time.timeScale = 1;
		Example.Setup();
	}

	[Fact]
	public void ClickSpawnsOneExplosionSevenUnitsAhead() {
		Camera.main.transform.position = new Vector3(1, 2, 3);
		// The centre pixel gives ray direction (0, 0, 240√3), normalized to (0, 0, 1) under the
		// default identity rotation. That points straight along +Z from (1, 2, 3), so the expected
		// point lies seven units on.
		Example.Click(320, 240);
		Engine.Step();
		Assert.Equal(new Vector3(1, 2, 10), Assert.Single(Example.Find<ExplosionManager>()).transform.position);
	}

	[Fact]
	public void ExplosionSplitsIntoFifteenTurtlesThenGoes() {
		Example.Click(320, 240);
		var turtles = new HashSet<TurtleManager>();
		bool emitted = false;
		for(int i = 0; i < 600; i++){
			Engine.Step();
			turtles.UnionWith(Example.Find<TurtleManager>());
			emitted |= Example.Particles() > 0;
		}
		Assert.Equal(15, turtles.Count);
		Assert.True(emitted);
		Assert.Empty(Example.Find<ExplosionManager>());
	}

	[Fact]
	public void PausedTurtlesEmitNoParticles() {
		// timeScale 0 makes deltaTime 0, so Time.time never advances during these frames.
		Time.timeScale = 0;
		Example.Click(320, 240);
		for(int i = 0; i < 60; i++) Engine.Step();
		Assert.Equal(0, Example.Particles());
	}

	[Fact]
	public void ShadersGetTheCameraAxesWithoutItsPosition() {
		Camera.main.transform.position = new Vector3(4, 5, 6);
		Engine.Step();
		Assert.Equal(Matrix4x4.CreateScale(1, 1, -1), Shader.globals["_ViewToWorld"]);
	}
}
