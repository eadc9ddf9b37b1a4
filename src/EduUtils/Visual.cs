using EduUtils.Events;
using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>Shows one of its children at a time; the scene starts it with its first child showing.</summary>
    public class ObjectSequence : MonoBehaviour
    {
        /// <summary>Set by the scene, in order.</summary>
        public GameObject[] children;
        private int currentChildIndex;

        public int CurrentChildIndex => currentChildIndex;
        public GameObject CurrentChild => children[currentChildIndex];

        /// <summary>Shows child index and hides the others.</summary>
        public void setCurrentChildIndex(int index)
        {
            currentChildIndex = index;
            for (int i = 0; i < children.Length; i++)
            {
                children[i].SetActive(i == index);
            }
        }
    }

    /// <summary>A particle effect that destroys its object once it has finished.</summary>
    public class ParticleSystemCleaner : ParticleSystemEvent
    {
        protected override void OnParticleSystemDone()
        {
            base.OnParticleSystemDone();
            Destroy(gameObject);
        }
    }
}
