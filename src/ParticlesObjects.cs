/*
 * Steers every particle toward its own target on a moving shape around the touch center;
 * alternative picks the shape and touchesSize scales it. Each step advances animationTime,
 * computes each particle's target and adds a steering velocity scaled by strength. Strength eases
 * toward 1.3 while enabled and is zeroed when disabled. Far particles are pulled at a fixed speed,
 * while near ones get a proportional pull plus damping, so they settle on their targets.
 */
using UnityEngine;

public class ParticlesObjects
{
	public bool enabled;

	readonly MidnightParticle[] _midnightParticles;

	float animationTime = 0;
	float strength;
	float destStrength;

	const float kNormalStrength = 1.3f;
	
	const float kSwitchSize = 10;
	const float kCanSwitchSize = 15;
	
	const float kMoveSpeed = 0.03f;
	
	const float kPushDownMasterVelocity = 500f;
	const float kPushDownVelocity = 20;
	
	const float kEffectRadius2 = 200;
	
	const float kPushOutVelocity = 20;

	public ParticlesObjects(MidnightParticle[] midnightParticles)
	{
		_midnightParticles = midnightParticles;
	}
	
	public void FixedUpdate (float deltaTime, Vector3 touchesCenterWorldPos, float touchesSize, int alternative)
	{
		// kSwitchSize also serves as the easing rate, so strength moves toward destStrength by
		// dt*10 per step.
		strength = Mathf.Lerp(strength, destStrength, deltaTime * kSwitchSize);
		
		if (!enabled) {
			strength = 0;
			destStrength = 0;
			return;
		}
	
		destStrength = kNormalStrength;

		switch (alternative) {
		case 0:
		{
			animationTime += deltaTime;
			Vector3 pos;

			const int kNumber = 15;

			for (int i = 0, maxValue = _midnightParticles.Length; i < maxValue; ++i) {
				// Particles are grouped in rings of 15. a1 runs from 0 toward π by ring index, so
				// with 150 particles ring k gets a1 = k/10·π, and a2 spins each ring over time.
				float a1 = Mathf.Floor(i / (float)kNumber) / (maxValue / (float)kNumber) * Mathf.PI;
				float a2 = (i % kNumber) / (float)kNumber * 2  * Mathf.PI - animationTime * 2.2f + i;

				// x and y use half of touchesSize and z the full size, so the shape is stretched
				// along z.
				pos.x = touchesSize * Mathf.Sin(a1) * Mathf.Cos(a2) * 0.5f;
				pos.y = touchesSize * Mathf.Sin(a1) * Mathf.Sin(a2) * 0.5f;
				pos.z = touchesSize * Mathf.Cos(a1) * 1;
				pos += touchesCenterWorldPos;
				
				Vector3 toObjCenter = pos - _midnightParticles[i].pos;
				
				float distance = toObjCenter.sqrMagnitude;
				if (distance > 80) { // > 8 
					// Beyond the threshold the pull is normalized to length 150*dt whatever the
					// distance. Inside it, the pull is 40*dt times the offset and the old velocity
					// decays by 0.91, so particles slow as they reach the target.
					toObjCenter *= deltaTime * 150/ Mathf.Sqrt(distance);
				}
				else {
					toObjCenter *= deltaTime * 40;
					_midnightParticles[i].velocity *= 0.91f;
				}

				_midnightParticles[i].velocity += toObjCenter * strength;
			}
			
			break;
		}
		case 3:
		{
			animationTime += deltaTime;
			Vector3 pos;
			
			const int kNumber = 5;
			
			for (int i = 0, maxValue = _midnightParticles.Length; i < maxValue; ++i) {
				float a1 = Mathf.Floor(i / (float)kNumber) / (maxValue / (float)kNumber) * Mathf.PI;
				// Same ring layout with rings of 5, spinning the other way. z uses sin(a1), which
				// is never negative here, so targets stay on the +z side of the center.
				float a2 = (i % kNumber) / (float)kNumber * 2  * Mathf.PI + animationTime * 2.2f + i;
				
				pos.x = touchesSize * Mathf.Sin(a1) * Mathf.Cos(a2) * 0.5f;
				pos.y = touchesSize * Mathf.Sin(a1) * Mathf.Sin(a2) * 0.5f;
				pos.z = touchesSize * Mathf.Sin(a1) * 1;
				pos += touchesCenterWorldPos;
				
				Vector3 toObjCenter = pos - _midnightParticles[i].pos;
				
				float distance = toObjCenter.sqrMagnitude;
				if (distance > 80) { // > 8 
					toObjCenter *= deltaTime * 150/ Mathf.Sqrt(distance);
				}
				else {
					toObjCenter *= deltaTime * 40;
					_midnightParticles[i].velocity *= 0.91f;
				}
				
				_midnightParticles[i].velocity += toObjCenter * strength;
			}
			
			break;
		}
		case 1:
		{
			animationTime += deltaTime * 2.5f;
			float sinValue = Mathf.Sin(animationTime * 1);
			float cosValue = Mathf.Cos(animationTime * 1);
			Vector3 pos;
			pos = new Vector3();
			
			int numberOfParticles = _midnightParticles.Length;
			float factor = Mathf.PI * 2f / numberOfParticles;
			
			float angle = animationTime;
			
			for (int i = 0; i < numberOfParticles; ++i) {
				angle += factor;
				
				// Targets lie on the curve (sin t + 2 sin 2t, cos t − 2 cos 2t) with z from sin
				// 3t. They are spread evenly in t across the particles and rotated in xy by
				// animationTime.
				float angleX = (Mathf.Sin(angle) + 2 * Mathf.Sin(2 * angle)) * touchesSize * 0.2f;
				float angleY = (Mathf.Cos(angle) - 2 * Mathf.Cos(2 * angle)) * touchesSize * 0.2f;
				
				pos.z = Mathf.Sin(angle * 3f) * (touchesSize * 0.5f);
				
				pos.x = angleX * sinValue - angleY * cosValue;
				pos.y = angleX * cosValue + angleY * sinValue;

				pos += touchesCenterWorldPos;
				
				Vector3 delta = pos - _midnightParticles[i].pos;
				
				float distance = delta.sqrMagnitude;
				if (distance > 80) { // > 8 
					delta *= deltaTime * 150/ Mathf.Sqrt(distance);
				}
				else {
					delta *= deltaTime * 40;
					_midnightParticles[i].velocity *= 0.91f;
				}
				
				_midnightParticles[i].velocity += delta * strength;
			}
			
			break;
		}
		default:
		{
			animationTime += deltaTime;
			float sinValue = Mathf.Sin(animationTime * 2.2f);
			float cosValue = Mathf.Cos(animationTime * 2.2f);
			Vector3 pos;
			pos = new Vector3();

			int numberOfParticles = _midnightParticles.Length;
			// The grid side is the integer cube root; for example, 30 particles give 3, and
			// indices past side³ go to extra layers along z.
			int cubeSize = Mathf.FloorToInt(Mathf.Pow(numberOfParticles, 1/3f));

			for (int i = 0; i < numberOfParticles; ++i) {
				
				float angleX = (i / cubeSize % cubeSize - cubeSize * 0.5f) * touchesSize * 0.08f;
				float angleY = (i % cubeSize - cubeSize * 0.5f) * touchesSize * 0.08f;
				// z spacing is 0.15 of the x and y spacing, so the grid is flattened in depth.
				pos.z = (i / (cubeSize * cubeSize) - cubeSize * 0.5f) * touchesSize * 0.08f * 0.15f;
				
				pos.x = angleX * sinValue - angleY * cosValue;
				pos.y = angleX * cosValue + angleY * sinValue;
				
				pos += touchesCenterWorldPos;
				
				Vector3 delta = pos - _midnightParticles[i].pos;
				
				float distance = delta.sqrMagnitude;
				if (distance > 80) { // > 8 
					// The far pull here uses 200 instead of 150.
					delta *= deltaTime * kEffectRadius2/ Mathf.Sqrt(distance);
				}
				else {
					delta *= deltaTime * 40;
					_midnightParticles[i].velocity *= 0.91f;
				}
				
				_midnightParticles[i].velocity += delta * strength;
			}
			
			break;
		}
		}
	}
}
