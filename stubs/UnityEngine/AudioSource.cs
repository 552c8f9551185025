// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip): silent; a clip "plays" for its
// length (placeholder clips 1 s) as Time moves, forever when looping.
namespace UnityEngine
{
    /// <summary>
    /// AudioClip.length is read-only in Unity; here it is a writable field, and it sets how long a
    /// clip plays.
    /// </summary>
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        float startTime, offset;
        bool playing, paused;

        public AudioClip clip;
        public float volume = 1f;
        public float spread;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;

        float Length { get { return clip != null && clip.length > 0f ? clip.length : 1f; } }

        public float time
        {
            get
            {
                if (!playing) return offset;
                float t = paused ? offset : offset + Time.time - startTime;
                return loop ? t % Length : Mathf.Min(t, Length);
            }
            set { offset = value; startTime = Time.time; }
        }

        public bool isPlaying
        {
            get
            {
                if (!playing || paused) return false;
                if (!loop && offset + Time.time - startTime >= Length) { playing = false; offset = 0f; }
                return playing;
            }
        }

        public void Play() { playing = true; paused = false; offset = 0f; startTime = Time.time; }
        public void Stop() { playing = false; paused = false; offset = 0f; }
        public void Pause()
        {
            if (!isPlaying) return;
            offset += Time.time - startTime;
            paused = true;
        }
        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startTime = Time.time;
        }
        /// <summary>
        /// Unity plays the clip on this source; here both overloads do nothing and change no state.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) { }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { }
    }
}
