/*
 * Swirls particles around a touch center scaled by 1.2. Each particle gets a fixed direction
 * chosen by its quadrant around the center, a pull toward the center once far enough, and a
 * constant push toward -z.
 */
using UnityEngine;

public class ParticlesRing
{
	public bool enabled;
	
	readonly MidnightParticle[] _midnightParticles;

	float strength;
	float destStrength;
	
	const float kNormalStrength = 1.3f;
	
	public ParticlesRing(MidnightParticle[] midnightParticles)
	{
		_midnightParticles = midnightParticles;
	}

	public void FixedUpdate (float deltaTime, Vector3 touchesCenterWorldPos, float touchesSize, int alternative)
	{
		Vector3 axis1;
		Vector3 axis2;
		Vector3 axis3;
		Vector3 axis4;
		// Each alternative maps the four quadrants to a direction. With the default, upper-left
		// moves +x, upper-right -y, lower-right -x and lower-left +y, which turns clockwise.
		switch (alternative) {
		case 1: {
			axis1 = new Vector3(0, -1, 0);
			axis2 = new Vector3(1, 0, 0);
			axis3 = new Vector3(-1, 0, 0);
			axis4 = new Vector3(0, 1, 0);
			break;
		}
		case 0: {
			axis1 = new Vector3(0, -1, -0.5f);
			axis2 = new Vector3(-1, 0, -0.5f);
			axis3 = new Vector3(1, 0, 0.5f);
			axis4 = new Vector3(0, 1, 0.5f);
			break;
		}
		case 3: {
			axis1 = new Vector3(0, -1, -0.5f);
			axis2 = new Vector3(-1, 0, -0.5f);
			axis3 = new Vector3(1, 0, 0.5f);
			axis4 = new Vector3(0, -1, 0.5f);
			break;
		}
		default: {
			axis1 = new Vector3(1, 0, -0.5f);
			axis2 = new Vector3(0, -1, -0.5f);
			axis3 = new Vector3(0, 1, 0.5f);
			axis4 = new Vector3(-1, 0, 0.5f);
			break;
		}
		}

		// Easing runs before the enabled check, so strength ramps up from 0 after each re-enable.
		strength = Mathf.Lerp(strength, destStrength, deltaTime * 10f);
		
		if (!enabled) {
			strength = 0;
			destStrength = 0;
			return;
		}
		
		destStrength = kNormalStrength;

		touchesCenterWorldPos *= 1.2f;

		Vector3 axis;
		Vector3 changeZVector = new Vector3(0, 0, -deltaTime * 50);

		for (int i = 0, maxValue = _midnightParticles.Length; i < maxValue; ++i) {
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
				// The pull falls with 1/(d²+1) and is divided by twice touchesSize squared,
				// floored at 144; for example, size 10 gives 200.
				axis += delta * deltaTime * 500000f / Mathf.Max(touchesSize * touchesSize * 2, 144) / (distance + 1f);
			}
			
			axis += changeZVector;
			
			_midnightParticles[i].velocity += axis * strength;
		}
	}
}
