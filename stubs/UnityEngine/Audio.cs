// Stand-in for the Unity engine (not the engine itself): the speaker. Clips have a name and a
// length; playing prints "[sound] <clip name>" on standard output. No sound is made.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length = 0) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;
        bool playing;
        double startTime, endTime = double.MaxValue;

        public void Play()
        {
            if (clip is null || !enabled || !Alive || !go.ActiveInHierarchy) return;
            Console.Out.WriteLine("[sound] " + clip.name);
            playing = true;
            startTime = AudioSettings.dspTime;
            endTime = double.MaxValue;
        }

        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public void SetScheduledEndTime(double time) => endTime = time;

        /// <summary>Until Stop/Pause, the scheduled end, or (not looping) the end of the clip.</summary>
        public bool isPlaying
        {
            get
            {
                double now = AudioSettings.dspTime;
                return playing && !(clip is null) && now < endTime && (loop || now < startTime + clip.length);
            }
        }

        internal override void OnWake() { if (playOnAwake) Play(); }
        internal override void Fresh() { base.Fresh(); playing = false; endTime = double.MaxValue; }
    }

    public static class AudioSettings
    {
        /// <summary>Simulated seconds (the same clock as Time.time).</summary>
        public static double dspTime => Engine.time;
    }
}
