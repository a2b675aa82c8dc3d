/*
 * Passes a pointer-up event on to the first object found beneath this one.
 */
using UnityEngine.EventSystems;

namespace Nirvana
{
    public sealed class PassPointerUpEvent : PassEvent, IPointerUpHandler
    {
        public void OnPointerUp(PointerEventData eventData)
        {
            PassEventDown(eventData, ExecuteEvents.pointerUpHandler);
        }
    }
}
