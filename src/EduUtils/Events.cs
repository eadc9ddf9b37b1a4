using System;
using EduUtils.Visual;
using UnityEngine;

namespace EduUtils.Events
{
    public enum MouseEventType
    {
        /// <summary>The mouse was released after pressing the object.</summary>
        MOUSE_UP,
        /// <summary>The object was clicked: pressed and released over it.</summary>
        CLICKED,
        Click = CLICKED
    }

    /// <summary>Turns Unity's mouse messages for its object into MouseEvent.</summary>
    public class MouseEventSystem : MonoBehaviour
    {
        public event Action<GameObject, MouseEventType> MouseEvent;

        void OnMouseUp()
        {
            MouseEvent?.Invoke(gameObject, MouseEventType.MOUSE_UP);
        }

        void OnMouseUpAsButton()
        {
            MouseEvent?.Invoke(gameObject, MouseEventType.CLICKED);
        }
    }

    /// <summary>Reports a click on an ObjectSequence or on any of its children with the sequence.</summary>
    public class SequenceMouseEvent : MonoBehaviour
    {
        public event Action<ObjectSequence, MouseEventType> MouseEvent;

        void Awake()
        {
            ObjectSequence sequence = GetComponent<ObjectSequence>();
            gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += (target, type) => MouseEvent?.Invoke(sequence, type);
            foreach (GameObject child in sequence.children)
            {
                child.GetOrAddComponent<MouseEventSystem>().MouseEvent += (target, type) => MouseEvent?.Invoke(sequence, type);
            }
        }
    }

    /// <summary>Turns Unity's 2D trigger enters for its object into TriggerEntered.</summary>
    public class ColliderEventSystem : MonoBehaviour
    {
        public event Action<ColliderEventSystem, Collider2D> TriggerEntered;

        void OnTriggerEnter2D(Collider2D other)
        {
            TriggerEntered?.Invoke(this, other);
        }
    }

    /// <summary>Raises ParticleSystemDone once, when the object's particle system has finished.</summary>
    public class ParticleSystemEvent : MonoBehaviour
    {
        public event Action<ParticleSystemEvent> ParticleSystemDone;
        private bool done;

        void Update()
        {
            if (done || GetComponent<ParticleSystem>().IsAlive()) return;
            done = true;
            OnParticleSystemDone();
        }

        protected virtual void OnParticleSystemDone()
        {
            ParticleSystemDone?.Invoke(this);
        }
    }
}
