// Stand-in for the Unity engine's UnityEngine.Audio.AudioMixerGroup: a mixer channel that AudioSources route to.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}
