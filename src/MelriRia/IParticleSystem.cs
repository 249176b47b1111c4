/*
 * Minimal particle control: play, stop and ask whether it is playing.
 */
namespace MelriRia {
    public interface IParticleSystem {
        void Play();
        void Stop();
        bool isPlaying();
    }
}
