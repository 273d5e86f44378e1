/*
 * Drives a springy 2D rotation of the space. While rotating, after a 0.18 s delay, the target
 * follows the hand's movement from where rotation began. When stopped, the target returns to zero
 * at 15 units per second and the spring follows it. UpdatePrevState and GetInterpolatedRot let
 * rendering blend between steps.
 */
using UnityEngine;


public class SpaceControlEffect
{
	private const float kCanStartRotatingTimeInterval = 0.18f;
	private const float kBackToNormalDestSpeed = 15f;
	
	private Vector2 _rot;
	private Vector2 _prevRot;
	private Vector2 _destRot;
	private Vector2 _vel;
	private Vector2 _startRot;
	private bool _rotating;
	private float canStartRotatingTimer;
	
	private Vector3 touchesCenterStartWorldPos;
	private bool initialValuesSet;
	
	
	public SpaceControlEffect()
	{
	
	}
	
	
	public void StartRotation()
	{
		_rotating = true;
	}
	
	public void StopRotation()
	{
		_rotating = false;
	}
	
	public void FixedUpdate(float deltaTime, Vector3 touchesCenterWorldPos)
	{
		if(_rotating)
		{
			canStartRotatingTimer += deltaTime;
			// The delay timer counts back down when rotation stops, so a quick re-grab resumes
			// sooner.
			if(canStartRotatingTimer >= kCanStartRotatingTimeInterval)
			{
				canStartRotatingTimer = kCanStartRotatingTimeInterval;
				
				// Captures the hand position and rotation once per grab as the reference.
				if(!initialValuesSet)
				{
					initialValuesSet = true;
					touchesCenterStartWorldPos = touchesCenterWorldPos;
					_startRot = _rot;
				}
				
				// Half the hand displacement, inverted: moving the hand 4 units toward negative x
				// sets the target x 2 above the start.
				_destRot.x = (touchesCenterStartWorldPos.x-touchesCenterWorldPos.x)*0.5f + _startRot.x;
				_destRot.y = (touchesCenterStartWorldPos.y-touchesCenterWorldPos.y)*0.5f + _startRot.y;
			}
			
			// Spring while held: stiffness 30 and damping 0.91, against 20 and 0.95 on release.
			_vel += (_destRot - _rot)*deltaTime*30f;
			
			_vel *= 0.91f;
			
			_rot += _vel*deltaTime;
		}
		else
		{
			canStartRotatingTimer -= deltaTime;
			if(canStartRotatingTimer < 0f) canStartRotatingTimer = 0f;
			
			initialValuesSet = false;
			
			// Each axis steps toward zero and clamps there, so it never overshoots.
			if(_destRot.x != 0f)
			{
				if(_destRot.x > 0)
				{
					_destRot.x -= deltaTime*kBackToNormalDestSpeed;
					
					if(_destRot.x < 0f) _destRot.x = 0f;
				}
				else
				{
					_destRot.x += deltaTime*kBackToNormalDestSpeed;
					
					if(_destRot.x > 0f) _destRot.x = 0f;
				}
			}
			
			if(_destRot.y != 0f)
			{
				if(_destRot.y > 0)
				{
					_destRot.y -= deltaTime*kBackToNormalDestSpeed;
					
					if(_destRot.y < 0f) _destRot.y = 0f;
				}
				else
				{
					_destRot.y += deltaTime*kBackToNormalDestSpeed;
					
					if(_destRot.y > 0f) _destRot.y = 0f;
				}
			}
			
			_vel += (_destRot - _rot)*deltaTime*20f;
			
			_vel *= 0.95f;
			
			_rot += _vel*deltaTime;
		}
	}
	
	public void UpdatePrevState()
	{
		_prevRot = _rot;
	}
	
	public Vector2 GetInterpolatedRot(float interpolationFactor)
	{
		return Vector2.Lerp(_prevRot, _rot, interpolationFactor);
	}
}
