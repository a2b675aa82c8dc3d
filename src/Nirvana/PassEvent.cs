/*
 * Forwards a pointer event from the object that received it to an object lying underneath it. Each
 * subclass implements one pointer handler and calls PassEventDown with the matching ExecuteEvents
 * function.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Nirvana
{
    public abstract class PassEvent : MonoBehaviour
    {
        /// <summary>
        /// Shared by all instances and cleared on each call, so no new list is created per event.
        /// </summary>
        private static List<RaycastResult> ms_Raycasts = new List<RaycastResult>();

        /// <summary>
        /// Raycasts at the event's position and skips hits on the object the pointer currently
        /// points at. It sends the event to the first other hit in RaycastAll's order, then stops;
        /// with no other hit the event goes nowhere.
        /// </summary>
        protected void PassEventDown<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function) where T : IEventSystemHandler
        {
            ms_Raycasts.Clear();
            EventSystem.current.RaycastAll(data, ms_Raycasts);
            GameObject go = data.pointerCurrentRaycast.gameObject;
            for (int i = 0; i < ms_Raycasts.Count; i++)
            {
                if (ms_Raycasts[i].gameObject != go)
                {
                    ExecuteEvents.Execute(ms_Raycasts[i].gameObject, data, function);
                    break;
                }
            }
        }
    }
}
