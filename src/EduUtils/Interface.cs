using System.Linq;
using UnityEngine;

namespace EduUtils.Interface
{
    /// <summary>Shows the lives left, one icon a life.</summary>
    public class LifeHUD : MonoBehaviour
    {
        /// <summary>Set by the scene.</summary>
        public GameObject[] lifeIcons;

        /// <summary>Hides one life icon; returns the lives left.</summary>
        public int decreaseLifes()
        {
            lifeIcons.LastOrDefault(icon => icon.activeSelf)?.SetActive(false);
            return lifeIcons.Count(icon => icon.activeSelf);
        }
    }
}
