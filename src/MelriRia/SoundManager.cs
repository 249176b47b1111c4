using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace MelriRia
{
    
    [RequireComponent(typeof(AudioSource))]
    public class SoundManager : MonoBehaviour
{
    public static SoundManager sharedManager()
    {
        return instance;
    }

    /// <summary>
    /// Also drives the mixer "Volume" in decibels: 0 mutes at -80, otherwise 40*c-40, so 1 gives 0
    /// dB, 0.5 gives -20 dB and 0.25 gives -30 dB.
    /// </summary>
    public float musicValueCoefficient
    {
        get { return musicCoefficient; }
        set
        {
			musicCoefficient = value;
			if(backgroundSource.outputAudioMixerGroup != null && backgroundSource.outputAudioMixerGroup.audioMixer != null)
			{
				if(musicCoefficient == 0)
				{
					backgroundSource.outputAudioMixerGroup.audioMixer.SetFloat ("Volume", -80);
				}
				else
				{
					backgroundSource.outputAudioMixerGroup.audioMixer.SetFloat("Volume", 40 * musicCoefficient - 40);
				}
			}
        }
    }

    public float effectsValueCoefficient
    {
        get { return effectsCoefficient; }
        set 
		{ 	
			this.effectsCoefficient = value;
		}
    }


    /// <summary>
    /// Defaults apply until a setter runs; the music default is not pushed to the mixer at start.
    /// </summary>
    private float musicCoefficient =0.5f;
    private float effectsCoefficient = 0.25f;

    public AudioSource secondarySource;
    private AudioSource backgroundSource;
	
	/// <summary>
	/// Effect tags currently blocked; entries are removed in Update once their interval has passed.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, BlockingSoundForIntervalEntry> blockedSoundsForIntervals = new Dictionary<string, BlockingSoundForIntervalEntry>();

    private static SoundManager instance;
	private float backgroundVolume;
    private float secondaryVolume;
	private float audioListenerVolume = 0;

	private bool isPaused;
	
	private Dictionary <AudioSource, AudioSourceTweenHelper> _audioSourceHelpersDictionary = new Dictionary <AudioSource, AudioSourceTweenHelper>();

    void Awake()
    {
        instance = this;
        audioListenerVolume = AudioListener.volume;
        backgroundSource = GetComponent<AudioSource>();
        // Requires PauseManager to exist before this Awake runs, otherwise the subscription fails.
        PauseManager.sharedManager().OnPause += OnPause;
        PauseManager.sharedManager().OnUnPause += OnUnPase;
		
		this.audioListenerVolume = AudioListener.volume;
    }


    // Use this for initialization
    void Start()
    {
    }
	
	public void LoadSpinSound(string resourceTag, string spinSound = "spin_sound")
	{
		this.backgroundSource.clip = ResourceManager.sharedManager.LoadSound (spinSound, resourceTag);
	}


    void OnPause()
    {
        isPaused = true;
        AudioListener.pause = true;     
    }

    void OnUnPase()
    {
        isPaused = false;
        AudioListener.pause = false;
    }
    /// <summary>
    /// Method performs cross fade In using backgoundSource, this overwrites secondary audio source if existing in favor of backgroundSource, 
	/// apropiate when playing spin sound with background music playing
    /// </summary>
    public void crossInSpinSound()
    {
        playSpinSound(1f);
        fadeOutSecondryBackgroundMusic();
    }

    /// <summary>
    /// Method performs cross fade In using secondaryBackgroundSource,apropiate when changing background music
    /// </summary>
    /// <param name="backgroundMusic">New background music clip</param>
    public void crossInBackgroundMusic(AudioClip backgroundMusic)
    {
        crossInBackgroundMusic(backgroundMusic, 0.05f);
    }
    

    public void crossInBackgroundMusic(AudioClip backgroundMusic, float time)
    {
        stopSpinSound(time);
        // The new clip starts silent and fades in while the spin sound fades out over the same
        // time.
        secondarySource.volume = 0f;
        secondarySource.loop = true;
        secondarySource.clip = backgroundMusic;
        secondarySource.Play();
        fadeSource(secondarySource, time, 1);
    }

    public void fadeOutSecondryBackgroundMusic()
    {
        fadeSource(secondarySource, 1f, 0);
    }

    public void StopSecondryBackgroundMusic()
    {
        fadeSource(secondarySource, 0.05f, 0);
    }

    public void playLevelUpSound(string resourceRequestTag)
    {
        stopSpinSound(0.1f);
        secondarySource.loop = false;
        secondarySource.volume = 0f;
        secondarySource.clip = ResourceManager.sharedManager.LoadSound("levelup_sound", resourceRequestTag);
        secondarySource.Play();
        fadeSource(secondarySource, 0.1f, 1);
    }

	
	/// <summary>
	/// Private method for composing tweens.
	/// </summary>
	/// <param name="source"></param>
	/// <param name="duration"></param>
	/// <param name="newVolume"></param>
	private void fadeSource(AudioSource source, float duration, int newVolume)
	{
		fadeSource(source, duration, newVolume, null);
	}
	
	public void FadeSource(AudioSource source, float duration, int newVolume)
	{
		fadeSource(source, duration, newVolume);
	}
	
	private void fadeSource(AudioSource source, float duration, int newVolume, System.Action<AbstractGoTween> onComplete)
	{
		AudioSourceTweenHelper helper = null;
		
		// One tween helper per source, so a new fade on the same source replaces the running one.
		if (_audioSourceHelpersDictionary.ContainsKey(source)){
			helper = _audioSourceHelpersDictionary[source];
		}else{
			helper = new AudioSourceTweenHelper(source);
			_audioSourceHelpersDictionary.Add( source,helper);
		}
		fadeSourceHelper(helper, duration,newVolume,onComplete);
	}
	private void fadeSourceHelper(AudioSourceTweenHelper source, float duration, int newVolume, System.Action<AbstractGoTween> onComplete)
	{
		// Kills any running fade on this helper so two fades never fight over the volume.
		Go.killAllTweensWithTarget(source);
		GoTweenConfig config = new GoTweenConfig();
		FloatTweenProperty volumeProp = new FloatTweenProperty("volumeProp",newVolume,false);
		config.addTweenProperty(volumeProp);

		GoTween tween = new GoTween(source,duration,config,onComplete: (t)=>
		                            			{
			// The helper is forgotten when its fade ends; the next fade on that source builds a
			// new one.
			_audioSourceHelpersDictionary.Remove(source._audioSource);
			if(onComplete != null) onComplete(t);
			return;
		});
		
		Go.addTween(tween);
	}

	/// <summary>
	/// Convenient method to play spin sound with backgoround source. This method shouldn't be mixed with cross fade that are playing with a secondary backgorund audio source
	/// </summary>
	public void playSpinSound()
	{
		playSpinSound(1f);
	}
	
	/// <summary>
	/// IMP :doesn't check if sound already loaded, hence loads it again every time.
	/// </summary>
	/// <param name="resourceTag">Resource tag.</param>
	/// <param name="randomSpinSounds">Random spin sounds.</param>
	public void playSpinSound(string resourceTag, List<string> randomSpinSounds = null)
	{
		if(randomSpinSounds != null && randomSpinSounds.Count > 0)
		{
			// Random.Range with ints excludes the upper bound, so any index from 0 to Count-1 can
			// be picked.
			string spinSound = randomSpinSounds[UnityEngine.Random.Range(0,randomSpinSounds.Count)];
			LoadSpinSound(resourceTag, spinSound);
		}
		playSpinSound(1f);
	}

	/// <summary>
	/// Convinient method to play spin sound with any desired fade duration, pretty usefull for more customed slots sounds configuration
	/// </summary>
	/// <param name="fadeDuration"></param>
	public void playSpinSound(float fadeDuration)
	{
		
		if(this.backgroundSource != null)
		{
			this.backgroundSource.loop = true;
			// Pause then Play restarts the looping clip from the start.
			this.backgroundSource.Pause();
			this.backgroundSource.Play();
			fadeSource(this.backgroundSource, fadeDuration, 1);
		}
	}
	
    public void stopSpinSound()
    {
        stopSpinSound(2f);
    }
	
	/// <summary>
	/// Convinient method to stop spin sound with any desired fade duration, pretty usefull for more customed slots sounds configuration
	/// </summary>
	/// <param name="fadeDuration"></param>
	public void stopSpinSound(float fadeDuration)
	{
		AudioSource source = this.backgroundSource;
		fadeSource(source, fadeDuration, 0, tween =>
		{
			// Pauses instead of stopping after the fade, so a later Play restarts the clip.
			source.Pause();          
		});
	}

    public void playEffect(string soundPath)
    {
        AudioClip soundEffect  = (AudioClip) Resources.Load( soundPath);
		this.playEffectAndDestroy(soundEffect);
       
    }
	
	public void playEffect(string soundPath, string resourceRequestTag)
    {
        AudioClip soundEffect  = (AudioClip) Resources.Load( soundPath);
		this.playEffectAndDestroy(soundEffect);
       
    }

    public void PlayEffect(AudioClip soundEffect, float pitch)
    {
		playEffectAndDestroy(soundEffect, pitch);
    }
	
    public void playEffect(AudioClip soundEffect, Action onClipEnd=null)
    {
		this.playEffectAndDestroy(soundEffect);
    }


	/// <summary>
	/// Plays the effect using PlayClipAtPoint. This method should be used more frequently becaue it instantiantes a new auio source play and destroys it. 
	/// </summary>
	/// <param name="soundEffect"></param>
    public void playEffectAndDestroy(AudioClip soundEffect)
    {
        if (soundEffect != null)
        {
            // The volume passed is the effects coefficient, so a coefficient of 0 makes effects
            // silent.
            AudioSource.PlayClipAtPoint(soundEffect, Vector3.zero, effectsValueCoefficient);
        }
        else
        {
            LogManager.sharedManager.LogWarnning("Tried to play null sound effect");
        }
    }
	
    public void playEffectAndDestroy(AudioClip soundEffect, float pitch)
    {
        if (soundEffect != null)
        {
            AudioSource currentAudioSource = playEffectFromClip(soundEffect, pitch);
            // The source component is removed once the clip has played through at this pitch.
            Destroy(currentAudioSource, soundEffect.length / Mathf.Abs(pitch));

        }
        else
        {
            LogManager.sharedManager.LogWarnning("Tried to play null sound effect");
        }
    }


	/// <summary>
    /// This will instantiate the clip to play without caring when it's destroyed, the user should take care of that.
    /// </summary>
	/// <param name="soundEffect"></param>
    /// <returns></returns>
    public AudioSource playEffectFromClip(AudioClip soundEffect)
    {
       return playEffectFromClip(soundEffect, 1f);
    }
    public AudioSource playEffectFromClip(AudioClip soundEffect, float pitch)
    {

        AudioSource source;
        // Each call adds a new AudioSource to this object; the caller must stop or destroy it.
        source = gameObject.AddComponent<AudioSource>();
        source.clip = soundEffect;
        source.pitch = pitch;
        source.volume = effectsValueCoefficient;
        source.Play();
        return source;
     
            
    }

    public void StopEffect(AudioSource audioSource)
    {
        audioSource.Stop();
        DestroyImmediate(audioSource);
    }

    public AudioSource PlayEffectLooped(AudioClip soundEffect)
    {
        AudioSource source;
        source = gameObject.AddComponent<AudioSource>();
        source.clip = soundEffect;
        source.loop = true;
        source.volume = effectsValueCoefficient;
        source.Play();
		
		// Routes looped effects through the music mixer group, so the music volume also scales
		// them.
		source.outputAudioMixerGroup = this.backgroundSource.outputAudioMixerGroup;
		
        return source;
    }

    public void StopEffectLooped(AudioSource audioSource)
    {
        audioSource.Stop();
        audioSource.loop = false;
        Destroy(audioSource);
    }

    public void changeBackgroundMusic(AudioClip newClip)
    {
        backgroundSource.clip = newClip;
    }


    /// <summary>
    /// Plays effect, and blocks it for customed interval
    /// </summary>
    /// <param name="sound"></param>
    /// <param name="effectTag"></param>
    /// <param name="interval"></param>
    public bool playEffectAndBlockForInterval(AudioClip sound, string effectTag, float interval)
    {
    
        // While a tag is blocked the call plays nothing and returns false.
        if (this.blockedSoundsForIntervals.ContainsKey(effectTag))
        {
            return false;
        }
        else
        {
			BlockingSoundForIntervalEntry entry = new BlockingSoundForIntervalEntry(effectTag, interval);
            this.blockedSoundsForIntervals.Add(effectTag, entry);
            playEffectAndDestroy(sound);
            return true;
        }
        
    }

    public void playEffectAndBlockForInterval(string soundPath, string effectTag, float interval)
    {
        AudioClip soundClip = (AudioClip)Resources.Load(soundPath);
        playEffectAndBlockForInterval(soundClip, effectTag, interval);
    }

    // Update is called once per frame
    void Update()
    {
        DateTime now = DateTime.Now;
        List<string> keysToRemove = new List<string>();
        foreach (KeyValuePair<string, BlockingSoundForIntervalEntry> pair in this.blockedSoundsForIntervals)
        {
            // Uses wall-clock time, so the block lasts for real seconds, even while the game is
            // paused.
            if (now.Subtract(pair.Value.lastPlayed).TotalSeconds > pair.Value.secondsInterval)
            {
                keysToRemove.Add(pair.Key);
            }
        }
        // Removal happens after iterating because a Dictionary cannot change during foreach.
        foreach (string key in keysToRemove)
        {
            this.blockedSoundsForIntervals.Remove(key);
        }

    }

    void OnApplicationFocus(bool focusStatus)
    {  
        if (focusStatus)
        {
            AudioListener.volume = this.audioListenerVolume;
        }
        else
        {
            // Saves the listener volume on focus loss and restores it on regain, muting the app
            // while it is in the background.
            this.audioListenerVolume = AudioListener.volume;

            AudioListener.volume = 0f;
        }
    }

}
}
