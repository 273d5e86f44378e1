/*
 * Eases a speed multiplier toward its target. While frozen it eases toward zero instead, at rate
 * 10 against 8, and isFrozen reports true once it is below 0.01. Reset changes only the target.
 */
using UnityEngine;


public class SpeedMultiplicator
{
	public const float kDefaultSpeedMultiplicator = 0.8f;
	
	
	private float _val;
	private float _dest;
	
	private bool freeze;
	
	
	public SpeedMultiplicator()
	{
		_dest = kDefaultSpeedMultiplicator;
		_val = kDefaultSpeedMultiplicator;
	}
	
	
	public float destMultiplicator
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
	
	public float multiplicator
	{
		get
		{
			return _val;
		}
	}
	
	public bool isFrozen
	{
		get
		{
			return _val < 0.01f;
		}
	}
	
	
	public void Freeze()
	{
		freeze = true;
	}
	
	public void UnFreeze()
	{
		freeze = false;
	}
	
	public void Reset()
	{
		_dest = kDefaultSpeedMultiplicator;
	}
	
	public void FixedUpdate(float deltaTime)
	{
		if(freeze)
		{
			_val = Mathf.Lerp(_val, 0f, deltaTime*10f);
		}
		else
		{
			_val = Mathf.Lerp(_val, _dest, deltaTime*8f);
		}
	}
}
