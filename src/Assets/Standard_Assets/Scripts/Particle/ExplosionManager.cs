/*
 * Drives a branching particle explosion. Awake spawns turtleCount invisible physics bodies, each
 * given a TurtleManager one frame later, and those bodies call Burst every frame to emit particles
 * from this object's emitter along their paths. When a body expires it can spawn children through
 * SpawnTurtle, so the explosion branches up to maxRecursions levels. CheckParticles polls the
 * emitter and destroys this GameObject once no particles remain. Every TurtleManager reads the
 * public tuning fields live.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ExplosionManager : MonoBehaviour {

	public int turtleCount = 5;
	public float turtleCountMulti = 0.5f;
	public int maxRecursions = 3;
	public float turtleLife = 2.0f;
	public float turtleLifeRndPct = 0.25f;
	public float turtleLifeMulti = 1.0f;
	public float turtleForce = 10.0f;
	public Vector3 turtleDirection = Vector3.up;
	public float tutleDirectionRndAngle = 90.0f;
	public float turtleDirRndMulti = 0.5f;
	public Vector3 turtleGravity = new Vector3(0, -1, 0);
	public float pSizeMin = 0.3f;
	public float pSizeMax = 0.8f;
	public int turtleDistribution = 0;
	public float burstFrequency = 0.75f;
	private int turtleIndex = 0;
	private float pLife;
	private bool paused = false;

	public void Awake (){
		// Every emitted particle uses the emitter's minimum energy as its lifetime.
		pLife = particleEmitter.minEnergy;
		for(var i = 0; i < turtleCount; i++){
			// Top-level bodies start at recursion index 1 with turtleCount*turtleCountMulti
			// children each, for example 5*0.5 truncates to 2. Their life varies by up to plus or
			// minus turtleLifeRndPct seconds around turtleLife.
			SpawnTurtle(transform.position + Random.insideUnitSphere*turtleDistribution, turtleDirection, tutleDirectionRndAngle, (int) (turtleCount*turtleCountMulti), turtleForce, 1, turtleLife + Random.Range(-turtleLifeRndPct,turtleLifeRndPct));
		}
		StartCoroutine(CheckParticles());
	}
	public void DidPause(bool pause){
		paused = pause;
	}
	public void Burst(Vector3 _pos, int _pCount, float _lifeFactor){
		// Nothing is emitted while time is stopped, and otherwise a call emits only with
		// probability burstFrequency.
		if(Time.timeScale > 0 && Random.value < burstFrequency){
			for(var i = 0; i < _pCount; i++){
				// The velocity has length 0.2*_lifeFactor, so fading bodies emit slower particles.
				// The size also scales with the factor: 0.5 gives 0.7 times a random value in
				// pSizeMin..pSizeMax.
				Vector3 dir = new Vector3(Random.Range(-1f,1f),Random.Range(-1f,1f),Random.Range(-1f,1f)).normalized*_lifeFactor*0.2f;
				float size = Random.Range(pSizeMin, pSizeMax)* (_lifeFactor+0.2f);
				particleEmitter.Emit(_pos,dir,size,pLife,Color.white);
			}
		}
	}

	public IEnumerator CheckParticles(){
		// After a one-second grace period, the emitter is polled every 2.4*pSizeMax/pLife seconds
		// until its particle count reaches zero.
		float pSizeMax = this.pSizeMax*2;
		yield return new WaitForSeconds(1);
		while(particleEmitter.particleCount > 0){
			yield return new WaitForSeconds(pSizeMax*1.2f/pLife);
		}
		Destroy(gameObject);
		yield return null;
	}
	public void SpawnTurtle(Vector3 _pos, Vector3 _dir, float _dirRnd, int _childCount, float _force, int _ri, float _life){
		// turtleIndex only makes each body's name distinct.
		var clone = new GameObject("turtle"+turtleIndex);
		clone.transform.position = _pos;
		clone.AddComponent(typeof(Rigidbody));
		clone.rigidbody.drag = 0.5f;
		// Built-in gravity is off because TurtleManager applies turtleGravity itself in
		// FixedUpdate.
		clone.rigidbody.useGravity = false;
		StartCoroutine(InitTurtle(clone, _dir, _dirRnd, _childCount, _force, _ri, _life));
		turtleIndex++;
	}
	public IEnumerator InitTurtle(GameObject _turtle, Vector3 _dir, float _dirRnd, int _childCount, float _force, int _ri, float _life){
		// The component is added on the next frame, after SpawnTurtle has returned.
		yield return null;
		TurtleManager tm = (TurtleManager)_turtle.AddComponent("TurtleManager");
		tm.Init((ExplosionManager)transform.GetComponent("ExplosionManager"), _childCount, _life, _dir, _dirRnd, _force, _ri);
		yield return null;
	}
}
