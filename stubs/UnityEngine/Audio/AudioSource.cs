// Stand-in for the Unity engine's AudioSource: keeps its clip, settings and play state; nothing is heard.
// A played clip counts as playing until its length has passed in game time (unless looping).
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_StartTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying => m_Playing && clip != null && (loop || (Time.time - m_StartTime) * pitch < clip.length);

        public void Play() { m_Playing = true; m_StartTime = Time.time; }
        public void Pause() => m_Playing = false;
        public void Stop() => m_Playing = false;

        // Plays a clip on a temporary object at the point, destroyed when the clip ends.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, (clip != null ? clip.length : 0f) * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }
    }
}
