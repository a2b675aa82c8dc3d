using UnityEngine.EventSystems;

namespace Nirvana
{
    public sealed class PassPointerClickEvent : PassEvent, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            // Submit goes first so a button beneath acts as if activated, then the click itself is
            // passed down.
            PassEventDown(eventData, ExecuteEvents.submitHandler);
            PassEventDown(eventData, ExecuteEvents.pointerClickHandler);
        }
    }
}
