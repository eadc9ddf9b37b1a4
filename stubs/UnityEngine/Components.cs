// Stand-in for the Unity engine (UnityEngine), not Unity itself: the components the games, EduUtils
// and the example call, doing the plain part of their work (nothing is drawn or heard; a sound that
// starts is printed).
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>An orthographic camera of pixelWidth x pixelHeight pixels; the first one made is main.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth => 1280;
        public int pixelHeight => 720;

        public static Camera main { get; internal set; }

        internal override void Created()
        {
            if (main == null) main = this;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / pixelHeight;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - pixelWidth / 2f) * unit, c.y + (position.y - pixelHeight / 2f) * unit, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / pixelHeight;
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) / unit + pixelWidth / 2f, (position.y - c.y) / unit + pixelHeight / 2f, position.z - c.z);
        }
    }

    /// <summary>A blank sprite: only its colour is kept.</summary>
    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays nothing aloud: Play prints the clip's name, and isPlaying holds for its length.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        [NonSerialized] private float startTime = -1;

        public bool isPlaying => startTime >= 0 && !gameObject.destroyed && (loop || Time.time < startTime + clip.length);

        public void Play()
        {
            startTime = Time.time;
            Console.WriteLine("sound: " + clip.name);
        }
    }

    /// <summary>Records the state last played.</summary>
    public class Animator : Behaviour
    {
        public string state { get; private set; }

        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    /// <summary>Plays from its creation for duration seconds.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        [NonSerialized] private float startTime;

        internal override void Created()
        {
            startTime = Time.time;
        }

        public bool IsAlive() => Time.time < startTime + duration;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wakeTime;
    }
}

namespace UnityEngine.UI
{
    /// <summary>The games import UnityEngine.UI but use nothing from it.</summary>
    internal static class Namespace { }
}
