// Stand-in of the Unity engine (not the engine itself): rect layout, the scroll rect and pointer
// events. World space is screen space, as on a screen-space overlay canvas.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchoredPosition { get; set; }

        private RectTransform ParentRect { get { return this.parent as RectTransform; } }

        /// <summary>The rect in local space, relative to the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = this.sizeDelta;
                if (this.ParentRect != null)
                {
                    Rect p = this.ParentRect.rect;
                    size += Vector2.Scale(this.anchorMax - this.anchorMin, new Vector2(p.width, p.height));
                }
                return new Rect(-this.pivot.x * size.x, -this.pivot.y * size.y, size.x, size.y);
            }
        }

        private Vector2 AnchorReference
        {
            get
            {
                Rect p = this.ParentRect.rect;
                Vector2 anchor = new Vector2(
                    this.anchorMin.x + (this.anchorMax.x - this.anchorMin.x) * this.pivot.x,
                    this.anchorMin.y + (this.anchorMax.y - this.anchorMin.y) * this.pivot.y);
                return new Vector2(p.x + p.width * anchor.x, p.y + p.height * anchor.y);
            }
        }

        public override Vector3 localPosition
        {
            get { return this.ParentRect == null ? base.localPosition : (Vector3)(this.AnchorReference + this.anchoredPosition); }
            set
            {
                if (this.ParentRect == null)
                    base.localPosition = value;
                else
                    this.anchoredPosition = (Vector2)value - this.AnchorReference;
            }
        }

        /// <summary>Bottom-left, top-left, top-right and bottom-right corners in world space.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = this.rect;
            fourCornersArray[0] = this.TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            fourCornersArray[1] = this.TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            fourCornersArray[2] = this.TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            fourCornersArray[3] = this.TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }
    }
}

namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }

        /// <summary>Where the content sits in the viewport, 0 to 1 on each axis (0 is left and bottom).</summary>
        public Vector2 normalizedPosition
        {
            get
            {
                // A null viewport throws here; Unity's ScrollRect falls back to its own
                // RectTransform when no viewport is set.
                Rect view = this.viewport.rect;
                Rect bounds = this.ContentBounds();
                return new Vector2(Ratio(view.xMin - bounds.xMin, bounds.width - view.width), Ratio(view.yMin - bounds.yMin, bounds.height - view.height));
            }
            set
            {
                Rect view = this.viewport.rect;
                Rect bounds = this.ContentBounds();
                float dx = bounds.width > view.width ? view.xMin - value.x * (bounds.width - view.width) - bounds.xMin : 0f;
                float dy = bounds.height > view.height ? view.yMin - value.y * (bounds.height - view.height) - bounds.yMin : 0f;
                this.content.anchoredPosition += new Vector2(dx, dy);
            }
        }

        private static float Ratio(float offset, float hidden)
        {
            return hidden > 0f ? offset / hidden : 0f;
        }

        private Rect ContentBounds()
        {
            Vector3[] corners = new Vector3[4];
            this.content.GetWorldCorners(corners);
            Vector3 min = this.viewport.InverseTransformPoint(corners[0]);
            Vector3 max = this.viewport.InverseTransformPoint(corners[2]);
            return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped; Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        private void OnEnable()
        {
            // The last enabled system becomes current and stays current after it is disabled;
            // Unity keeps a list of enabled systems and reports the first one.
            current = this;
        }

        /// <summary>The active rect objects under the pointer, topmost first.</summary>
        public void RaycastAll(PointerEventData eventDataPointer, List<RaycastResult> raycastResults)
        {
            // Results are appended without clearing the list, and each object is tested by its
            // rect alone; Unity clears the list first and asks the scene's raycasters.
            List<GameObject> order = Host.DrawOrder();
            Vector3[] corners = new Vector3[4];
            for (int i = order.Count - 1; i >= 0; i--)
            {
                ((RectTransform)order[i].transform).GetWorldCorners(corners);
                Rect area = new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
                if (area.Contains(eventDataPointer.position))
                    raycastResults.Add(new RaycastResult { gameObject = order[i] });
            }
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);

        /// <summary>Calls the handler on every enabled component of the target that has it.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            bool handled = false;
            foreach (Component c in target.components.ToArray())
            {
                if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    // An exception from a handler escapes and skips the remaining components;
                    // Unity logs it and carries on.
                    functor(handler, eventData);
                    handled = true;
                }
            }
            return handled;
        }
    }
}
