using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EduUtils.Sound
{
    public enum SoundType { SFX, VOICE, BACKGROUND }

    /// <summary>A clip added to the SoundManager, with its type and volume.</summary>
    public class SoundClip
    {
        public AudioClip clip;
        public SoundType type;
        public float RelativeVolume = 1;
    }

    /// <summary>A clip being played, which can be played again.</summary>
    public class AudibleSound
    {
        private readonly AudioSource source;

        internal AudibleSound(AudioSource source)
        {
            this.source = source;
        }

        public bool loop { get => source.loop; set => source.loop = value; }
        public bool isPlaying => source.isPlaying;

        public void Play()
        {
            source.Play();
        }
    }

    /// <summary>Plays the game's sounds, each on an AudioSource of its own.</summary>
    public class SoundManager
    {
        private static SoundManager instance;
        private readonly GameObject holder = new GameObject("SoundManager");

        /// <summary>Drops the manager and its sounds; the next getInstance makes a new one.</summary>
        public static void reset()
        {
            if (instance != null) Object.Destroy(instance.holder);
            instance = null;
        }

        public static SoundManager getInstance() => instance ??= new SoundManager();

        public SoundClip addSound(AudioClip clip) => addSound(clip, SoundType.SFX);

        public SoundClip addSound(AudioClip clip, string type) => addSound(clip, Enum.Parse<SoundType>(type));

        public SoundClip addSound(AudioClip clip, SoundType type) => new SoundClip { clip = clip, type = type };

        public AudibleSound Play(SoundClip sound)
        {
            AudioSource source = holder.AddComponent<AudioSource>();
            source.clip = sound.clip;
            source.volume = sound.RelativeVolume;
            source.Play();
            return new AudibleSound(source);
        }
    }
}
