/*
 * Pulls particles toward points on an ellipsoid around the hand center that spin over time.
 * Strength eases toward 1.3 while enabled and drops to zero at once when disabled.
 */
using UnityEngine;

public class ParticlesSphere
{	
	private const float kNormalStrength = 1.3f;

	public bool enabled;
	
	private MidnightParticle[] _midnightParticles;
	private float strength;
	private float destStrength;
	private float animationTime;
	

	public ParticlesSphere(MidnightParticle[] midnightParticles)
	{
		_midnightParticles = midnightParticles;
	}
	
	
	public void FixedUpdate(float deltaTime, Vector3 touchesCenterWorldPos, float touchesSize)
	{
		strength = Mathf.Lerp(strength, destStrength, deltaTime*10f);
		
		if(!enabled)
		{
			strength = 0f;
			destStrength = 0f;
			return;
		}
		
		destStrength = kNormalStrength;
		
		animationTime += deltaTime;

		Vector3 temp;
		int h = 15;
		int count = _midnightParticles.Length;
		for(int i=0; i<count; i++)
		{
			// Rows of 15 particles set the polar angle from 0 to π. The azimuth spins at 3.5 rad/s
			// and is offset per particle by i.
			float r = Mathf.Floor((float)i/h) / ((float)count/h) * Mathf.PI;
			float r2 = ((float)(i%h)) / h * Mathf.PI *2f - animationTime*3.5f + i;
			temp.x = touchesSize * Mathf.Sin(r) * Mathf.Cos(r2) * 0.5f;
			temp.y = touchesSize * Mathf.Sin(r) * Mathf.Sin(r2) * 0.5f;
			temp.z = touchesSize * Mathf.Cos(r) * 1f;
			temp += touchesCenterWorldPos;
			
			
			Vector3 offset = temp - _midnightParticles[i].pos;
			float l = offset.sqrMagnitude;
			// Beyond a distance of about 8.9 (squared 80), the pull has fixed size 150*dt; closer
			// in, it is proportional to the offset and velocity is damped.
			if(l > 80f)
			{
				offset *= deltaTime * 150f / Mathf.Sqrt(l);
			}
			else
			{
				offset *= deltaTime * 40f;
				_midnightParticles[i].velocity *= 0.91f;
			}
			
			_midnightParticles[i].velocity += offset*strength;
		}
	}
}
