using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// Gives GoKit a float property, volumeProp, to tween an AudioSource's volume through.
    /// </summary>
    public class AudioSourceTweenHelper
    {
        public AudioSource _audioSource;

        public AudioSourceTweenHelper(AudioSource audioSource)
        {
            _audioSource = audioSource;
        }

        public float volumeProp
        {
            get { return _audioSource.volume; }
            set { _audioSource.volume = value; }
        }
    }
}
