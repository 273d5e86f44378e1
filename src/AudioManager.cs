/*
 * Plays background music and short sound effects at a volume that eases toward a target, and keeps
 * the mute choice in PlayerPrefs. The instance property returns the one instance. Other code sets
 * volume and mute, and FixedUpdate then fades both sources toward that target, or toward zero
 * while muted. playEffect limits how often effects play and rotates the clip order so that recent
 * clips are not picked again straight away.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

	private const float kMinimumEffectsTimeInterval = 0.3f;
	
    public AudioSource      musicSource;
	public AudioClip[]      effects;
	public AudioLowPassFilter lowPassFilter;
	
	private AudioSource     _soundSource;
	private AudioLowPassFilter _soundLowPassFilter;
	private AudioLowPassFilter _musicLowPassFilter;
	
	private float lastEffectTimeInterval;
	
	private List<int> playedEffectsIndexes;
	
	private float volumeDest;
	
	private const string kMutePreferencesKey = "AudioManager.mute";
	
	private bool _mute;
	
	
	private static AudioManager _instance;
	
	
	private AudioManager() {
		_instance = this;
	}
	
	public static AudioManager instance {
		get {
			if (!_instance) {
				// auto-create if not set; useful for testing. A MonoBehaviour made with new is not a
				// working component, so it is added to a new GameObject as the engine makes them.
				_instance = new GameObject("AudioManager").AddComponent<AudioManager>();
			}	
			
			return _instance;
		}
	}
	
	public float lowPassFrequency {
        set {
			lowPassFilter.cutoffFrequency = value;
		}
    }
    
    public float volume {
		set {
			volumeDest = value;
		}
	}
	
	public bool mute {
	    get {
	        return _mute;   
	    }
	    set {
	        _mute = value;
            PlayerPrefs.SetInt(kMutePreferencesKey, (_mute) ? 1 : 0);
	    }
	}
	
	void Start () {
	    // GetInt gives 0 for a key that was never saved, so music starts unmuted on a first run.
	    _mute = (PlayerPrefs.GetInt(kMutePreferencesKey) == 0) ? false : true;
		_soundSource = this.gameObject.AddComponent<AudioSource>();
		
		playedEffectsIndexes = new List<int>();
	    for (int i = 0; i < effects.Length; i++) { 
			playedEffectsIndexes.Add(i);	
		}	
		
		// Both sources start silent and fade in through FixedUpdate.
		musicSource.volume = 0;
	    _soundSource.volume = 0;
	}
	
	void Update () {
		lastEffectTimeInterval += Time.deltaTime;
	}

    void FixedUpdate () {	
		float volume = 0;
		if (!_mute) {
			volume = volumeDest;
		}
		
        // Each step closes a Time.deltaTime*4 fraction of the remaining gap, so the change slows
        // as the volume nears its target.
        musicSource.volume = Mathf.Lerp(musicSource.volume, volume, Time.deltaTime * 4f);
        _soundSource.volume = Mathf.Lerp(_soundSource.volume, volume, Time.fixedDeltaTime * 4f);
    }
	
	public void playEffect() {
		// Update adds each frame's time to the interval, so effects are at least 0.3 s apart.
		if (lastEffectTimeInterval > kMinimumEffectsTimeInterval) {
		    
		    lastEffectTimeInterval = 0; 
		    // The integer Range excludes its upper bound, so only list positions 0 to Length-3 can
		    // be drawn; with five clips that is 0, 1 or 2, which leaves out the last two entries.
		    int newIndex = Random.Range(0, effects.Length - 2);
			_soundSource.PlayOneShot(effects[playedEffectsIndexes[newIndex]], 0.5f);
			
			// The chosen entry moves to the end of the list, so the two most recently played clips
			// fill the positions that cannot be drawn.
			int temp = playedEffectsIndexes[newIndex];
			playedEffectsIndexes.RemoveAt(newIndex);
			playedEffectsIndexes.Add(temp);
			
		}
	}
	
}
