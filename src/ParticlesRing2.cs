/*
 * Runs the quadrant swirl of ParticlesRing on two halves of the particle array, each with its own
 * direction set, so the halves can circle differently. The first half uses axis1–4 and the same
 * pull as ParticlesRing. The second half uses the b axes with a pull that starts closer and is
 * stronger for the same touchesSize. Both halves get a -z velocity push of 50·dt per step, scaled
 * by strength.
 */
using UnityEngine;

public class ParticlesRing2
{
	public bool enabled;
	
	readonly MidnightParticle[] _midnightParticles;
	
	float strength;
	float destStrength;
	
	const float kNormalStrength = 1.3f;
	
	public ParticlesRing2(MidnightParticle[] midnightParticles)
	{
		_midnightParticles = midnightParticles;
	}
	
	public void FixedUpdate (float deltaTime, Vector3 touchesCenterWorldPos, float touchesSize, int alternative)
	{
		Vector3 axis1;
		Vector3 axis2;
		Vector3 axis3;
		Vector3 axis4;
		
		Vector3 axis1b;
		Vector3 axis2b;
		Vector3 axis3b;
		Vector3 axis4b;
		// In alternative 0 the second set sends upper-right particles along +x at twice the usual
		// rate.
		switch (alternative) {
		case 1: {
			axis1 = new Vector3(0, -1, 0.1f);
			axis2 = new Vector3(1, 0, 0.1f);
			axis3 = new Vector3(-1, 0, 0.1f);
			axis4 = new Vector3(0, 1, 0.1f);
			axis1b = new Vector3(0, -1, 0.1f);
			axis2b = new Vector3(-1, 0, 0.1f);
			axis3b = new Vector3(1, 0, 0.1f);
			axis4b = new Vector3(0, 1, 0.1f);
			break;
		}
		case 0: {
			axis1 = new Vector3(0, -1, -0.5f);
			axis2 = new Vector3(-1, 0, -0.5f);
			axis3 = new Vector3(1, 0, 1f);
			axis4 = new Vector3(0, 1, 0.5f);
			axis1b = new Vector3(0, -1, -0.5f);
			axis2b = new Vector3(2, 0, -0.5f);
			axis3b = new Vector3(1, 0, 0.5f);
			axis4b = new Vector3(0, 1, 0.5f);
			break;
		}
		case 3: {
			axis1 = new Vector3(0, -1, -0.5f);
			axis2 = new Vector3(-1, 0, -0.5f);
			axis3 = new Vector3(1, 0, 0.7f);
			axis4 = new Vector3(0, -1, 0.7f);
			axis1b = new Vector3(0, 1, -0.5f);
			axis2b = new Vector3(-1, 0, -0.5f);
			axis3b = new Vector3(1, 0, 0.5f);
			axis4b = new Vector3(0, 1, 0.5f);
			break;
		}
		default: {
			axis1 = new Vector3(1, 0, -0.5f);
			axis2 = new Vector3(0, -1, -0.5f);
			axis3 = new Vector3(0, 1, 0.5f);
			axis4 = new Vector3(-1, 0, 0.5f);
			axis1b = new Vector3(0, -1, -0.5f);
			axis2b = new Vector3(-1, 0, -0.5f);
			axis3b = new Vector3(1, 0, 0.5f);
			axis4b = new Vector3(0, 1, 0.5f);
			break;
		}
		}

		// Easing runs before the enabled check, so after a re-enable strength starts from 0 and
		// approaches 1.3 by dt*10 per step.
		strength = Mathf.Lerp(strength, destStrength, deltaTime * 10f);
		
		if (!enabled) {
			strength = 0;
			destStrength = 0;
			return;
		}
		
		destStrength = kNormalStrength;

		touchesCenterWorldPos *= 1.2f;

		Vector3 axis;

		// Integer halving gives the extra particle of an odd count to the second loop; for
		// example, 101 particles split into 0–49 and 50–100.
		for (int i = 0; i < _midnightParticles.Length/2; ++i) {
			Vector3 delta = touchesCenterWorldPos - _midnightParticles[i].pos;
			float distance = delta.sqrMagnitude;

			if (_midnightParticles[i].pos.y > touchesCenterWorldPos.y) { // top or bottom
				if (_midnightParticles[i].pos.x > touchesCenterWorldPos.x) { // right or left top
					axis = axis2;
				}
				else {
					axis = axis1;
				}
			}
			else {
				if (_midnightParticles[i].pos.x > touchesCenterWorldPos.x) { // right or left top
					axis = axis4;
				}
				else {
					axis = axis3;
				}
			}
			
			if (distance > 80) { // > 8 
				axis += delta * deltaTime * 500000f / Mathf.Max(touchesSize * touchesSize * 2, 144) / (distance + 1f);
			}

			axis += new Vector3(0, 0, -deltaTime * 50);
			
			_midnightParticles[i].velocity += axis * strength;
		}
		for (int i = _midnightParticles.Length/2; i < _midnightParticles.Length; ++i) {
			Vector3 delta = touchesCenterWorldPos - _midnightParticles[i].pos;
			float distance = delta.sqrMagnitude;

			if (_midnightParticles[i].pos.y > touchesCenterWorldPos.y) { // top or bottom
				if (_midnightParticles[i].pos.x > touchesCenterWorldPos.x) { // right or left top
					axis = axis2b;
				}
				else {
					axis = axis1b;
				}
			}
			else {
				if (_midnightParticles[i].pos.x > touchesCenterWorldPos.x) { // right or left top
					axis = axis4b;
				}
				else {
					axis = axis3b;
				}
			}
			
			// Compared with the first half, the pull starts at a squared distance of 40 instead of
			// 80 and divides by touchesSize² floored at 80. At size 10 that is 100 against 200, so
			// the pull is doubled.
			if (distance > 40) {
				axis += delta * deltaTime * 500000f / Mathf.Max(touchesSize * touchesSize, 80) / (distance + 1f);
			}
			
			axis += new Vector3(0, 0, -deltaTime * 50);

			_midnightParticles[i].velocity += axis * strength;
		}
	}
}
