using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Slide animations: each listed animator state puts its object at its position (the menu
    /// slides the panel of that state onto the screen and the others off it).
    /// </summary>
    public class AnimatedSlide : MonoBehaviour
    {
        public string[] states;
        public Vector2[] positions;

        void LateUpdate()
        {
            int i = Array.IndexOf(states, GetComponent<Animator>().currentState);
            if (i >= 0)
                ((RectTransform)transform).anchoredPosition = positions[i];
        }
    }
}
