/*
 * Pushes particles near the scaled touch center with a force whose sign and size depend on
 * alternative. Particles that reach the edge margin are moved back to the center with a random
 * sideways velocity.
 */
using UnityEngine;

public class ParticlesFountain
{
	public bool enabled;

	readonly MidnightParticle[] _midnightParticles;
	readonly Vector3 _spaceSize;

	float strength;
	float destStrength;

	const float kNormalStrength = 1.3f;

	const float kEffectRadius = 15;
	const float kSpeed = 15;
	const float kReusableBorder = 2;

	public ParticlesFountain(MidnightParticle[] midnightParticles, Vector3 spaceSize)
	{
		_midnightParticles = midnightParticles;
		_spaceSize = spaceSize;
	}

	public void FixedUpdate (float deltaTime, Vector3 touchesCenterWorldPos, int alternative)
	{
		float f = 0;
		// Alternatives 1, 0 and 3 give -0.2, -0.05 and 0.05; any other value gives 1.
		switch (alternative) {
		case 1:
			f = -0.2f;
			break;
		case 0:
			f = -0.05f;
			break;
		case 3:
			f = 0.05f;
			break;
		default:
			f = 1f;
			break;
		}

		// Easing runs before the enabled check, and destStrength is set after it, so on the first
		// enabled step strength is still 0; it then rises toward 1.3 at dt*10 per step.
		strength = Mathf.Lerp(strength, destStrength, deltaTime * 10f);

		if (!enabled) {
			strength = 0;
			destStrength = 0;
			return;
		}
		
		destStrength = kNormalStrength;
		
		touchesCenterWorldPos *= 1.1f;
		
		for (int i = 0; i < _midnightParticles.Length; ++i)
		{
			Vector3 diff = _midnightParticles[i].pos - touchesCenterWorldPos;
			// z is fixed at -spaceSize.z/2, so it adds a constant to the squared distance. A
			// particle feels the force only if its xy distance is under sqrt(225 -
			// (spaceSize.z/2)²).
			diff.z = -_spaceSize.z * 0.5f;
			
			float distance = diff.sqrMagnitude;

			if (distance < (kEffectRadius * kEffectRadius)) {
				_midnightParticles[i].velocity += f * (strength * diff * 4) / ((distance + 1f) / 15f + 0.1f);
			}
			else {
				float kReusableBorder = Mathf.Abs(_midnightParticles[i].pos.z) * 0.4f;
				
				// Uses the same |z|*0.4 margin formula ParticlesBounds wraps at, pulled in by 2
				// units, so particles are sent back here before reaching it.
				if (_midnightParticles[i].pos.x > _spaceSize.x * 0.5f + kReusableBorder - 2 || _midnightParticles[i].pos.x < -_spaceSize.x * 0.5f - kReusableBorder + 2 ||
				    _midnightParticles[i].pos.y > _spaceSize.y * 0.5f + kReusableBorder - 2 || _midnightParticles[i].pos.y < -_spaceSize.y * 0.5f - kReusableBorder + 2) {
					float angle = Random.Range(0, Mathf.PI * 2);
					_midnightParticles[i].pos = new Vector3(touchesCenterWorldPos.x, touchesCenterWorldPos.y, -_spaceSize.z);
					_midnightParticles[i].velocity = new Vector3(
						Mathf.Sin(angle) * kSpeed,
						Mathf.Cos(angle) * kSpeed,
						-_spaceSize.z * 0.5f);
					
					_midnightParticles[i].UpdatePrevState();
					_midnightParticles[i].ResetLength();
				}
			}
		}
	}
}
