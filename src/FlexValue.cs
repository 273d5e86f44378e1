/*
 * Eases a float toward a target: callers set destValue, and each FixedUpdate lerps actualValue
 * toward it by deltaTime times speed, starting from zero, so a factor of 1 or more reaches the
 * target in one step.
 */
using UnityEngine;


public class FlexValue
{
	public float speed;
	
	private float _val;
	private float _dest;
	
	
	public FlexValue(float initSpeed)
	{
		speed = initSpeed;
	}
	
	
	public float destValue
	{
		get
		{
			return _dest;
		}
		set
		{
			_dest = value;
		}
	}
	
	public float actualValue
	{
		get
		{
			return _val;
		}
	}
	
	public void FixedUpdate(float deltaTime)
	{
		_val = Mathf.Lerp(_val, _dest, deltaTime * speed);
	}
}
