using UnityEngine.EventSystems;

namespace Nirvana
{
    public sealed class PassPointerClickEvent : PassEvent, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            // Only the click is passed down: a button beneath acts on a click and on a submit
            // alike, so passing both would fire it twice.
            PassEventDown(eventData, ExecuteEvents.pointerClickHandler);
        }
    }
}
