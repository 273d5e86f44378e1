/*
 * Keeps particles inside a box. In x and y they wrap to the opposite side once they pass half the
 * size plus a margin that grows with depth. In z they get a velocity push back that grows with how
 * far they overshoot.
 */
using UnityEngine;

public class ParticlesBounds
{
	public bool enabled;

	readonly MidnightParticle[] _midnightParticles;
	readonly Vector3 _spaceSize;

	public float kReturnToSpaceVelocity = 20f;

	public ParticlesBounds(MidnightParticle[] midnightParticles, Vector3 spaceSize)
	{
		_midnightParticles = midnightParticles;
		_spaceSize = spaceSize;
	}

	public void FixedUpdate (float deltaTime)
	{
		if (!enabled) {
			return;
		}

		for (int i = 0; i < _midnightParticles.Length; ++i)
		{
			bool particleChanged = false;
			Vector3 particleOldPos = _midnightParticles[i].pos;
			
			// The margin is 40% of |z|: with size.x 100 and z 10 the margin is 4, so x 55 passes
			// 54 and moves by 108 to -53, just inside the other edge.
			float kReusableBorder = Mathf.Abs(particleOldPos.z) * 0.4f;

			if (particleOldPos.x > _spaceSize.x * 0.5f + kReusableBorder) {
				particleOldPos.x -= _spaceSize.x + kReusableBorder * 2;
				particleChanged = true;
			}
			if (particleOldPos.x < -_spaceSize.x * 0.5f - kReusableBorder) {
				particleOldPos.x += _spaceSize.x + kReusableBorder * 2;
				particleChanged = true;
			}
			if (particleOldPos.y > _spaceSize.y * 0.5f + kReusableBorder) {
				particleOldPos.y -= _spaceSize.y + kReusableBorder * 2;
				particleChanged = true;
			}
			if (particleOldPos.y < -_spaceSize.y * 0.5f - kReusableBorder) {
				particleOldPos.y += _spaceSize.y + kReusableBorder * 2;
				particleChanged = true;
			}

			// The z limit is the full spaceSize.z, and only velocity changes, so a particle
			// returns over several steps.
			if (particleOldPos.z > _spaceSize.z) {
				_midnightParticles[i].velocity.z -= Mathf.Abs(particleOldPos.z - _spaceSize.z) * kReturnToSpaceVelocity * deltaTime;
			}
			if (particleOldPos.z < -_spaceSize.z) {
				_midnightParticles[i].velocity.z += Mathf.Abs(particleOldPos.z + _spaceSize.z) * kReturnToSpaceVelocity * deltaTime;
			}

			if (particleChanged) {
				_midnightParticles[i].pos = particleOldPos;
			}
		}
	}
}
