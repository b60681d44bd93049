/*
 * Moves one invisible rigidbody along a randomised path and asks the ExplosionManager to emit
 * particles at its position each frame. Init must run before Update acts, and it launches the body
 * with an impulse. When life runs out, KillMe may spawn cCount children heading along the current
 * velocity, then destroys the body.
 */
using UnityEngine;

[System.Serializable]
public class TurtleManager : MonoBehaviour {
	
    private Vector3 startPos;
	private ExplosionManager expMgr;
	private float life;
	private float lifeMax;
	private float invLifeMax;
	private bool init = false;
	private int cCount;
	private float force;
	private float dirRnd;
	private int ri;
	private Transform tform;

	public void Init(ExplosionManager _expMgr, int _childCount, float _life, Vector3 _dir, float _dirRnd, float _force, int _ri){
		// A child count of 1 or less becomes 0, which makes this body a leaf whose bursts fade
		// with its remaining life.
		cCount = _childCount <= 1? 0: _childCount;
		expMgr = _expMgr;
		life = lifeMax = _life;
		invLifeMax = 1/lifeMax;
		force = _force;
		dirRnd = _dirRnd;
		tform = transform;
		startPos = tform.position;
		ri = _ri;
		tform.forward = _dir;
		
		// A random roll about the forward axis, followed by a pitch of up to _dirRnd degrees,
		// scatters the heading inside a cone around _dir.
		tform.Rotate(0, 0, Random.value*360, Space.Self);
		tform.Rotate(Random.value*_dirRnd, 0, 0, Space.Self);
		
		rigidbody.AddRelativeForce(0,0,_force, ForceMode.Impulse);
		init = true;
	}
	public void FixedUpdate(){
		rigidbody.AddForce(expMgr.turtleGravity);
	}
	public void Update () {
		if(!init)return;
		life -= Time.deltaTime;
		if(!(life > 0))KillMe();
		// Leaves scale bursts by life/lifeMax, so 1 second left of 2 gives 0.5, while branching
		// bodies always use 1.
		float factor = cCount <= 0? life*invLifeMax: 1f;
		expMgr.Burst(tform.position, 2,Mathf.Clamp01(factor));
	}
	public void KillMe(){
		if(ri < expMgr.maxRecursions){
			for(int i = 0; i < cCount; i ++){
				float life = (expMgr.turtleLife + Random.Range(-expMgr.turtleLifeRndPct,expMgr.turtleLifeRndPct)) * expMgr.turtleLifeMulti;
				// Children take their direction from this body's velocity and their impulse from
				// its momentum, and their cone spread is shrunk by turtleDirRndMulti.
				expMgr.SpawnTurtle(tform.position, rigidbody.velocity.normalized, expMgr.turtleDirRndMulti*dirRnd, (int)(cCount*expMgr.turtleCountMulti), rigidbody.velocity.magnitude*rigidbody.mass, ri+1, life);
			}
		}
		Destroy(gameObject);
	}
}
