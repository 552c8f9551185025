// Stand-in for the Unity engine (UnityEngine.ParticleSystem, ParticleCollisionEvent): nothing is emitted; a system
// plays for its duration (1 s) as Time moves, forever when looping.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 velocity { get; internal set; }
    }

    public class ParticleSystem : Component
    {
        float startTime;
        bool playing;

        const float duration = 1f;
        public bool loop;

        public bool isPlaying
        {
            get
            {
                if (playing && !loop && Time.time - startTime >= duration) playing = false;
                return playing;
            }
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            playing = true;
            startTime = Time.time;
            if (withChildren) foreach (ParticleSystem p in ChildSystems()) { p.playing = true; p.startTime = Time.time; }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            playing = false;
            if (withChildren) foreach (ParticleSystem p in ChildSystems()) p.playing = false;
        }
        public void Clear() { }
        public bool IsAlive() { return isPlaying; }

        /// <summary>
        /// No collision events are ever reported in this stub, unlike Unity, which fills the array
        /// with the particles' collisions and returns their count.
        /// </summary>
        public int GetSafeCollisionEventSize() { return 0; }
        public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] collisionEvents) { return 0; }

        IEnumerable<ParticleSystem> ChildSystems()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) yield return p;
        }
    }
}
