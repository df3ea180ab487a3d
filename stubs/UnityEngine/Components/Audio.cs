// Stand-in for UnityEngine.AudioSource and AudioClip: only the members this project calls. A source
// holds its values and plays no sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public void Play()
        {
        }

        public void Pause()
        {
        }

        public void UnPause()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
