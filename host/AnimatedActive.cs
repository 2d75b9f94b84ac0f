using UnityEngine;

namespace Host
{
    /// <summary>
    /// An animation that ends by switching its object off: the animator state's message.
    /// </summary>
    public class AnimatedActive : MonoBehaviour
    {
        public void SetInactive()
        {
            gameObject.SetActive(false);
        }
    }
}
