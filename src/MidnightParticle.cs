/*
 * Holds one particle's position, velocity and color for a fixed-step simulation. FixedUpdate moves
 * and damps the particle, then derives its color from speed and depth and shifts it in HSV space
 * by the static offsets that every particle shares. UpdatePrevState must run before a step so that
 * GetInterpolatedPos and GetDrawableVelocity can blend the previous and current states at render
 * time.
 */
using UnityEngine;


public class MidnightParticle
{
	public const float kVelocityMultiplicator = 3f;
	public const float kMaxSpeed = 40f;
	public const float kDefaultLength = 0.2f;
	
	/// <summary>
	/// Static fields are shared by every particle; the engine sets them once per step before
	/// updating any particle.
	/// </summary>
	public static float alpha;
	public static float hueOffset;
	public static float saturationOffset;
	public static float valueOffset;
	public static Vector3 spaceSize;
	public static bool disableMovement;
	
	
	public Vector3 pos;
	public Vector3 velocity;
	public Color color;
	
	
	private Vector3 _prevPos;
	private Vector3 _prevVelocity;
	
	private float length;
	private float[] originalColor;
	
	
	public MidnightParticle()
	{
		length = 0f;
		originalColor = new float[3];
	}
	
	
	public void FixedUpdate(float deltaTime)
	{
		float sqrVelocity = velocity.sqrMagnitude;
		
		if(!disableMovement)
		{
			pos += velocity*deltaTime*kVelocityMultiplicator;
			
			// Above speed 40 (kMaxSpeed squared is 1600) the speed becomes
			// speed*1585.6/(speed²+1), for example 50 drops to about 31.7; at the boundary the
			// factor is close to the 0.991 of the normal damping.
			if(sqrVelocity > 1600f)
			{
				velocity *= (1585.6f/(sqrVelocity + 1f));
			}
			else
			{
				velocity *= 0.991f;
			}
		}
		

		// Brightness factor grows with speed: at rest it is 0.2, at speed 40 it is about 0.224,
		// and it never passes 1.
		float t = kDefaultLength + 0.05f*Mathf.Pow(sqrVelocity, 0.4f) / kMaxSpeed;
		if(t>1f) t=1f;
		
		originalColor[0] = (t*0.8f + kDefaultLength)*0.6f;
		// Green and blue depend on depth relative to spaceSize.z, so that static must be set and
		// non-zero before the first step.
		originalColor[1] = (0.1f*(pos.z*1.2f + spaceSize.z*0.5f) / spaceSize.z * 0.4f + 0.6f)*(t*0.9f + 0.1f);
		originalColor[2] = (((pos.z*1.2f + spaceSize.z*0.5f) / spaceSize.z * 0.3f + 0.7f)*1f + 0f)*(t*0.9f + 0.1f);
		
		color.a = (t*0.8f + 0.4f)*alpha;
		
		
		// RGB 2 HSV
		
		float h, s, v;
		float colorMin = Mathf.Min(originalColor);
		float colorMax = Mathf.Max(originalColor);
		v = colorMax;
		float colorDelta = colorMax - colorMin;
		
		if(colorMax != 0f)
		{
			s = colorDelta / colorMax;
		}
		else
		{
			s = 0f;
			h = -1f;
		}
		
		// Hue sector is chosen by the largest channel, as in the usual RGB to HSV conversion;
		// multiplying by 60 turns it into degrees.
		if(originalColor[0] == colorMax)
		{
			h = (originalColor[1] - originalColor[2]) / colorDelta;
		}
		else if(originalColor[1] == colorMax)
		{
			h = 2f + (originalColor[2] - originalColor[0]) / colorDelta;
		}
		else
		{
			h = 4f + (originalColor[0] - originalColor[1]) / colorDelta;
		}
		h *= 60f;
		
		if(h < 0f) h += 360f;
		
		
		// OFFSETS
		
		h = (h + hueOffset)%360f;
		// A negative offset larger than h leaves a negative remainder; it is moved into 0 to 360 too.
		if(h < 0f) h += 360f;
		// After the offsets are added, saturation and value are clamped to 0..1; an offset of -10
		// forces saturation to 0 and gives gray.
		s = Mathf.Max(0f, Mathf.Min(1f, s + saturationOffset));
		v = Mathf.Max(0f, Mathf.Min(1f, v + valueOffset));
		
		
		// HSV 2 RGB
		
		if(s == 0)
		{
			color.r = color.g = color.b = v;
		}
		else
		{
			// Dividing by 60 gives sectors 0 to 5; the default case covers sector 5.
			h /= 60f;
			int i = Mathf.FloorToInt(h);
			float f = h - i;
			float p = v*(1f-s);
			float q = v*(1f-(s*f));
			float t2 = v*(1f-(s*(1f-f)));
			switch(i)
			{
			case 0:
				color.r = v;
				color.g = t2;
				color.b = p;
				break;
			case 1:
				color.r = q;
				color.g = v;
				color.b = p;
				break;
			case 2:
				color.r = p;
				color.g = v;
				color.b = t2;
				break;
			case 3:
				color.r = p;
				color.g = q;
				color.b = v;
				break;
			case 4:
				color.r = t2;
				color.g = p;
				color.b = v;
				break;
			default:
				color.r = v;
				color.g = p;
				color.b = q;
				break;
			}
		}
		
		
		// Length
		
		length += deltaTime*2f;
		// Streak length grows at 2 units per scaled second and caps at 0.2 after 0.1 s;
		// ResetLength starts it again from zero.
		if(length > kDefaultLength)
		{
			length = kDefaultLength;
		}
	}
	
	
	public void UpdatePrevState()
	{
		_prevPos = pos;
		_prevVelocity = velocity;
	}
	
	public void ResetLength()
	{
		length = 0f;
	}
	
	public Vector3 GetInterpolatedPos(float interpolationFactor)
	{
		return Vector3.Lerp(_prevPos, pos, interpolationFactor);
	}
	
	public Vector3 GetDrawableVelocity(float interpolationFactor)
	{
		// Drawn velocity is scaled by the streak length, so it is at most a fifth of the blended
		// velocity.
		return Vector3.Lerp(_prevVelocity, velocity, interpolationFactor)*length;
	}
}
