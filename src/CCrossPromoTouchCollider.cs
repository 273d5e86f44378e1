/*
 * Tests whether a touch point falls inside a 2D shape centred on the object: an axis-aligned box,
 * a box turned with the object's rotation, or a circle. Awake copies the base size and radius, and
 * SetScale rescales them. IsTouched refreshes the cached inverse rotation before it tests. Only
 * the x and y of the touch are compared.
 */
using UnityEngine;

public enum ECrossPromoTouchColliderType
{
	AABB = 0,
	OBB,
	CIRCLE,
	UNKNOWN
}

public class CCrossPromoTouchCollider : MonoBehaviour
{
	public bool						m_Touchable;
	public ECrossPromoTouchColliderType	m_Type;
	public Vector2					m_BaseSize;
	public float					m_BaseRadius;
	private Vector2					m_Size;
	/// <summary>
	/// Kept squared so the circle test needs no square root.
	/// </summary>
	private float					m_RadiusSqr;
	private Quaternion				m_LastOrientation;
	private Matrix4x4				m_InverseTRS;


    void Awake()
	{
		m_Size = m_BaseSize;
		m_RadiusSqr = m_BaseRadius * m_BaseRadius;
	}
	
	private void UpdateOrientation()
	{
		// The inverse matrix is rebuilt only for OBB and only when the rotation has changed since
		// the last call.
		if(m_Type == ECrossPromoTouchColliderType.OBB && m_LastOrientation != transform.rotation)
		{
			m_LastOrientation = transform.rotation;
			m_InverseTRS = Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(transform.rotation), Vector3.one);
		}
	}
	
	void OnDrawGizmosSelected() 
	{
		Gizmos.color = Color.yellow;
		if(m_Type == ECrossPromoTouchColliderType.CIRCLE)
		{
			Vector3 start = transform.position + m_BaseRadius * new Vector3(Mathf.Cos(0f), Mathf.Sin(0f), 0f);
			for(int i = 0; i <= 32; i++)
			{
				float angle = i * 2f * Mathf.PI / 32;
				Vector3 end = transform.position + m_BaseRadius * new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);
				Gizmos.DrawLine(start, end);
				start = end;
			}
		}
		else
		{
			Matrix4x4 trs = Matrix4x4.TRS(Vector3.zero, transform.rotation, Vector3.one);
			// The gizmo uses the base size, not the scaled size.
			Vector3 topRight = transform.position + trs.MultiplyPoint(0.5f * new Vector3(m_BaseSize.x, m_BaseSize.y, 0f));
			Vector3 bottomRight = transform.position + trs.MultiplyPoint(0.5f * new Vector3(m_BaseSize.x, -m_BaseSize.y, 0f));
			Vector3 bottomLeft = transform.position + trs.MultiplyPoint(0.5f * new Vector3(-m_BaseSize.x, -m_BaseSize.y, 0f));
			Vector3 topLeft =  transform.position + trs.MultiplyPoint(0.5f * new Vector3(-m_BaseSize.x, m_BaseSize.y, 0f));
			Gizmos.DrawLine(topRight, bottomRight);
			Gizmos.DrawLine(bottomRight, bottomLeft);
			Gizmos.DrawLine(bottomLeft, topLeft);
			Gizmos.DrawLine(topLeft, topRight);
		}
    }
	
	public bool IsTouched(Ray ray)
	{
		// Only the ray's origin is tested, and the touchable flag is honoured.
		return IsTouched(ray.origin, false);
	}
	
	public bool IsTouched(Vector3 touchPosition, bool ignoreTouchable = false)
	{
        UpdateOrientation();
		if((!m_Touchable && !ignoreTouchable) || !gameObject.activeSelf)
		{
			return false;
		}
		switch(m_Type)
		{
			case ECrossPromoTouchColliderType.AABB:
					if(transform.position.x - m_Size.x * 0.5f <= touchPosition.x && transform.position.x + m_Size.x * 0.5f >= touchPosition.x && 
					   transform.position.y - m_Size.y * 0.5f <= touchPosition.y && transform.position.y + m_Size.y * 0.5f >= touchPosition.y)
					{
						return true;
					}
					return false;
			case ECrossPromoTouchColliderType.OBB: 
			{
					Vector3 relativePos = touchPosition - transform.position;
					relativePos.z = 0f;
					// Rotating the offset back by the inverse rotation puts it in the box's own
					// axes, so the same half-size test as AABB applies.
					Vector3 touchPos = m_InverseTRS.MultiplyPoint(relativePos); 
					if(-m_Size.x * 0.5f <= touchPos.x && m_Size.x * 0.5f >= touchPos.x && 
					   -m_Size.y * 0.5f <= touchPos.y && m_Size.y * 0.5f >= touchPos.y)
					{
						return true;
					}
					return false;
			}
			case ECrossPromoTouchColliderType.CIRCLE:
			{
					Vector2 dif = touchPosition - transform.position;
					return dif.sqrMagnitude <= m_RadiusSqr;
			}
			default: return false;
		}
	}
	
	public void SetScale(float x, float y)
	{
		m_Size = new Vector2(m_BaseSize.x * x, m_BaseSize.y * y);
		// The radius scales by the mean of x and y: a base radius of 2 with x 1 and y 3 gives 4,
		// stored as 16.
		m_RadiusSqr = m_BaseRadius * 0.5f * (x + y);
		m_RadiusSqr *= m_RadiusSqr;
	}
}
