// Stands in for UnityEngine.ParticleSystem: a state holder (playing, emission rate, seed); no particles are simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float v) => new MinMaxCurve(v);
        }

        /// <summary>Writes through to its system, so a copied module still changes it.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => ps.rate; set => ps.rate = value; }
            public float rateOverTimeMultiplier { get => ps.rate.constant; set => ps.rate.constant = value; }
        }

        bool emissionEnabled = true;
        MinMaxCurve rate = 10f;
        bool playing, paused;

        public uint randomSeed { get; set; }
        public EmissionModule emission => new EmissionModule(this);
        public bool isPlaying => playing;
        public bool isPaused => paused;
        public bool isStopped => !playing && !paused;

        /// <summary>Like Unity, Play/Stop/Pause also act on child particle systems.</summary>
        public void Play(bool withChildren = true) { foreach (var p in Family(withChildren)) { p.playing = true; p.paused = false; } }
        /// <summary>
        /// stopBehavior is ignored. In Unity, StopEmittingAndClear also removes the live particles.
        /// Here both values just set playing and paused to false.
        /// </summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { foreach (var p in Family(withChildren)) { p.playing = false; p.paused = false; } }
        public void Pause(bool withChildren = true) { foreach (var p in Family(withChildren)) if (p.playing) { p.playing = false; p.paused = true; } }
        ParticleSystem[] Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
}
