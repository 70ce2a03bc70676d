// Stand-in for the Unity engine (plain, written for this project): audio clips, audio sources, the low-pass filter and the listener's volume; these hold their values and draw or play nothing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        float clipLength;

        // For the stand-in's loader: a clip with a name and a length in seconds.
        public AudioClip(string name, float length)
        {
            this.name = name;
            clipLength = length;
        }

        public float length { get { return clipLength; } }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public float pitch = 1;
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float minDistance = 1;
        public float maxDistance = 500;

        bool playing;
        float startTime;

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop() { playing = false; }

        // After Play: true while looping, or until the clip's length has passed in game time.
        // No clip: false.
        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null) return false;
                return loop || Time.time - startTime < clip.length;
            }
        }
    }

    // Filters the sources on its object: frequencies above the cutoff (10 to 22000 Hz) are taken out.
    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }
}
