/*
 * Pulls every particle toward each touch point, with the force faded in and out through strength
 * and falling off with squared distance.
 */
using UnityEngine;

public class ParticlesGravity
{
	public bool enabled;
	
	readonly MidnightParticle[] _midnightParticles;
	
	float strength;
	float destStrength;
	
	const float kNormalStrength = 1.3f;
	
	float kSpaceSeparation = 50f;

	public ParticlesGravity(MidnightParticle[] midnightParticles)
	{
		_midnightParticles = midnightParticles;
	}

	public void FixedUpdate (float deltaTime, Vector3 touchesCenterWorldPos, Vector3[] touchesWorldPosArray, int numberOfTouches)
	{
		strength = Mathf.Lerp(strength, destStrength, deltaTime * 5f);
		
		if (!enabled) {
			strength = 0;
			destStrength = 0;
			return;
		}
		
		destStrength = kNormalStrength;
		
		for (int i = 0; i < _midnightParticles.Length; i++) 
		{
			for (int j = 0; j < numberOfTouches; ++j) {
			
				Vector3 touchWorldPos = touchesWorldPosArray[j];

				if (numberOfTouches > 1) {
					// Several touches are spread along z starting at -25 in steps of 50/n; for
					// example, two touches sit at z -25 and 0.
					touchWorldPos.z = -kSpaceSeparation * 0.5f + (kSpaceSeparation / numberOfTouches) * j;
				}
				
				Vector3 delta = touchWorldPos - _midnightParticles[i].pos;
				
				float magnitude = delta.sqrMagnitude;
				// Particles within distance 4 of a touch get no pull. x and y fall off with
				// 1/(d²+1) and z more slowly, and each higher index adds 0.2 to the 500 scale.
				if (magnitude > 16f)
				{
					delta.x /= magnitude + 1;
					delta.y /= magnitude + 1;
					delta.z /= magnitude * 0.1f + 1;

					_midnightParticles[i].velocity += strength * delta * deltaTime * (500 + i * 0.2f);
				}
			}
		}
	}
}
