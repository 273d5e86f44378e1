/*
 * Timers that act on a cross-promotion object once an interval has passed. The base class measures
 * unscaled real time between frames and calls ApplyTrigger when the interval is reached. It
 * restarts the count only if that call returns true. One subclass alternates between opening and
 * closing promotions, and the other opens one promotion and removes itself; each subclass's Init
 * sets the object and the interval.
 */
using UnityEngine;

public abstract class CCrossPromoTriggerBase : MonoBehaviour 
{
	protected CCrossPromo m_CrossPromo;
	protected float m_TriggerTime;
	protected float m_Time = 0f;

    void Start() 
	{
		// Starting from the current time keeps the first delta from counting all the time since
		// startup.
		m_GameTime = Time.realtimeSinceStartup;
    }

	private float m_GameTime = 0f;
	private float m_GameDeltaTime = 0f;
	void Update() 
	{
		// realtimeSinceStartup ignores Time.timeScale, so the timer keeps running when game time
		// is slowed or stopped.
		m_GameDeltaTime = Time.realtimeSinceStartup - m_GameTime; 
		m_GameTime = Time.realtimeSinceStartup;
		
		m_Time += m_GameDeltaTime;
		if(m_Time >= m_TriggerTime)
		{
			if(ApplyTrigger())
			{
				m_Time = 0f;
			}
		}
    }

	protected abstract bool ApplyTrigger();
	
    protected void Init(CCrossPromo crossPromo, float time)
    {
		m_Time = 0f;
		m_TriggerTime = time;
		m_CrossPromo = crossPromo;
    }
}

public class CCrossPromoTriggerChange : CCrossPromoTriggerBase
{
	ECrossPromoApplication[] m_Applications;
	ECrossPromoVersion m_Version;
	int m_CurrentIndex;
	bool m_IsOpenPhase;
	float m_TimeToOpen;
	float m_TimeToChange;

	protected override bool ApplyTrigger() 
	{
		// While the promotion has focus nothing changes, and returning false keeps the timer past
		// its interval, so the trigger retries each frame.
		if(!m_CrossPromo.HasFocus())
		{
			if(m_IsOpenPhase)
			{
				m_CrossPromo.OpenCrossPromo(m_Applications[m_CurrentIndex], m_Version);
				m_CurrentIndex++;
				if(m_CurrentIndex >= m_Applications.Length)
				{
					m_CurrentIndex = 0;
				}
				// After an open, the next wait is timeToChange; after a close it is timeToOpen.
				m_TriggerTime = m_TimeToChange;
			}
			else
			{
				m_CrossPromo.CloseCrossPromo();
				m_TriggerTime = m_TimeToOpen;
			}
			m_IsOpenPhase = !m_IsOpenPhase;
			return true;
		}
		return false;
    }
    
	public void Init(CCrossPromo crossPromo, float timeToOpen, float timeToChange, ECrossPromoApplication[] applications, ECrossPromoVersion version)
    {
		Init(crossPromo, timeToOpen);	    
		
		m_TimeToOpen = timeToOpen;
	    m_TimeToChange = timeToChange;
		m_Applications = applications;
        m_Version = version;
        m_CurrentIndex = 0;
		m_IsOpenPhase = true;
    }
}

public class CCrossPromoTriggerLaunch : CCrossPromoTriggerBase
{
	ECrossPromoApplication m_Application;
	ECrossPromoVersion m_Version;

	protected override bool ApplyTrigger() 
	{
		m_CrossPromo.OpenCrossPromo(m_Application, m_Version);
		Destroy(this);
		return true;
    }

	public void Init(CCrossPromo crossPromo, float time, ECrossPromoApplication application, ECrossPromoVersion version)
    {
		Init(crossPromo, time);	    
	    m_Application = application;
        m_Version = version;
    }
}
