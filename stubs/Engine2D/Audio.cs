// Stand-in for Unity's sound (UnityEngine): AudioClip, AudioSource. Nothing is heard; each sound that starts is printed.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool playing;
        bool paused;

        public bool isPlaying
        {
            get { return playing && !paused; }
        }

        public void Play()
        {
            playing = clip != null;
            paused = false;
            Print(clip);
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }

        /// <summary>
        /// Leaves isPlaying unchanged here; in Unity, isPlaying is true while a one-shot sounds.
        /// </summary>
        public void PlayOneShot(AudioClip shot)
        {
            Print(shot);
        }

        static void Print(AudioClip c)
        {
            if (c != null)
            {
                Engine.Print("sound: " + c.name);
            }
        }
    }
}
