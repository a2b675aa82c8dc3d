/*
 * Passes a pointer-down event on to the first object found beneath this one.
 */
using UnityEngine.EventSystems;

namespace Nirvana
{
    public sealed class PassPointerDownEvent : PassEvent, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            PassEventDown(eventData, ExecuteEvents.pointerDownHandler);
        }
    }
}
