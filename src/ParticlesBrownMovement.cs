/*
 * While enabled, adds a random velocity kick to every particle each step, with each axis drawn
 * uniformly from plus or minus brownSpeedFactor times the time step.
 */
using UnityEngine;

public class ParticlesBrownMovement
{
	float brownSpeedFactor;
	
	readonly MidnightParticle[] _midnightParticles;

	const float kNormalBrownSpeedFactor = 20f;
	const float kExtraBrownSpeedFactor = 40f;

	public bool enabled;

	public ParticlesBrownMovement(MidnightParticle[] midnightParticles)
	{
		_midnightParticles = midnightParticles;

		brownSpeedFactor = kNormalBrownSpeedFactor;
	}

	public void setExtraSpeed(bool extraSpeed)
	{
		// Extra speed doubles the range; at a 0.02 s step each axis gets up to 0.8 instead of 0.4.
		if (extraSpeed) {
			brownSpeedFactor = kExtraBrownSpeedFactor;
		}
		else {
			brownSpeedFactor = kNormalBrownSpeedFactor;
		}
	}

	public void FixedUpdate (float deltaTime)
	{
		if (!enabled) {
			return;
		}
		
		for (int i = 0; i < _midnightParticles.Length; ++i)
		{
			_midnightParticles[i].velocity += new Vector3(
				Random.Range(-brownSpeedFactor, brownSpeedFactor) * deltaTime,
				Random.Range(-brownSpeedFactor, brownSpeedFactor) * deltaTime,
				Random.Range(-brownSpeedFactor, brownSpeedFactor) * deltaTime
				);
		}
	}
}
