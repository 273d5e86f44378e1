/*
 * Lazily created singleton that fades wind audio sources. Only the chosen source gets a nonzero
 * target volume; every source shares the pan and pitch targets. The mute flag is stored in
 * PlayerPrefs.
 */
using UnityEngine;

public class WindSoundsManager : MonoBehaviour
{
	private const float kMaxVolume = 0.5f;
	/// <summary>
	/// PlayerPrefs key for the mute flag.
	/// </summary>
	private const string kMutePreferencesKey = "WindSoundsManager.mute";
	
	public AudioSource[] windAudioSources = new AudioSource[0];
	
	private static WindSoundsManager _instance;
	
	private bool _mute;
	
	/// <summary>
	/// Target volumes, one per source; sized in Start.
	/// </summary>
	private float[] windAudioDestVolumes;
	private float panDest;
	private float pitchDest;
	
	
	/// <summary>
	/// Sets the instance in the constructor; calling new on a MonoBehaviour does not give a working
	/// component, so the getter adds one to a new GameObject when none is live.
	/// </summary>
	public WindSoundsManager()
	{
		_instance = this;
	}
	
	
	public static WindSoundsManager instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new GameObject("WindSoundsManager").AddComponent<WindSoundsManager>();
			}
			
			return _instance;
		}
	}
	
	public bool mute
	{
		get
		{
			return _mute;
		}
		set
		{
			_mute = value;
			PlayerPrefs.SetInt(kMutePreferencesKey, _mute?1:0);
		}
	}
	
	void Start()
	{
		// A missing key reads as 0, so the default is unmuted.
		_mute = (PlayerPrefs.GetInt(kMutePreferencesKey)==0) ? false : true;
		
		windAudioDestVolumes = new float[windAudioSources.Length];
		
		for(int i=0; i<windAudioSources.Length; i++)
		{
			// Sources start silent and fade toward their targets.
			windAudioSources[i].volume = 0f;
		}
	}
	
	void FixedUpdate()
	{
		for(int i=0; i<windAudioSources.Length; i++)
		{
			// Mute only changes the target, so sounds fade out over time.
			float v = _mute ? 0f : windAudioDestVolumes[i];
			
			windAudioSources[i].volume = Mathf.Lerp(windAudioSources[i].volume, v, Time.fixedDeltaTime*6f);
			windAudioSources[i].pan = Mathf.Lerp(windAudioSources[i].pan, panDest, Time.fixedDeltaTime*6f);
			windAudioSources[i].pitch = Mathf.Lerp(windAudioSources[i].pitch, pitchDest, Time.fixedDeltaTime*6f);
		}
	}
	
	public void SetActiveWindVolumePanAndPitch(int activeWindIdx, float volume, float pan, float pitch)
	{
		for(int i=0; i<windAudioSources.Length; i++)
		{
			if(i == activeWindIdx)
			{
				// Volume is halved: 1 becomes 0.5 and 0.4 becomes 0.2; an index outside the array
				// silences every source.
				windAudioDestVolumes[i] = volume * kMaxVolume;
			}
			else
			{
				windAudioDestVolumes[i] = 0f;
			}
			
			panDest = pan;
			pitchDest = pitch;
		}
	}
}
