using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Host
{
    /// <summary>
    /// What an inspector-set event trigger does in the missing scenes: pointer down, up and click
    /// call their listeners with the event data.
    /// </summary>
    public class PointerHook : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [Serializable]
        public class HookEvent : UnityEvent<BaseEventData>
        {
        }

        public HookEvent down = new HookEvent();
        public HookEvent up = new HookEvent();
        public HookEvent click = new HookEvent();

        public void OnPointerDown(PointerEventData data)
        {
            down.Invoke(data);
        }

        public void OnPointerUp(PointerEventData data)
        {
            up.Invoke(data);
        }

        public void OnPointerClick(PointerEventData data)
        {
            click.Invoke(data);
        }
    }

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
