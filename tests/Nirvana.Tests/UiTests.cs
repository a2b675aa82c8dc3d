/*
 * Tests for PageView layout and snapping, for the components that pass pointer events on, and for
 * UINameBind lookups. NewPageView builds a ScrollRect view in code, sets PageView's private fields
 * with Host.Set, and names each page after its index so that ShownPages can map the active pages
 * back to indices. With 400-wide pages and 20 spacing, page centres lie 420 apart. In an 800-wide
 * view the content is 2480 wide: 200 of padding on each side plus 5 × 400 + 4 × 20. That leaves
 * 1680 to scroll, so a normalized step of 0.25 moves exactly one page.
 */
using System.Collections.Generic;
using System.Linq;
using Nirvana;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Nirvana.Tests
{
    /// <summary>
    /// Records the pointer events and submits its object gets.
    /// </summary>
    public sealed class PointerRecorder : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, ISubmitHandler
    {
        /// <summary>
        /// The names of the events received, in the order they arrived.
        /// </summary>
        public readonly List<string> Received = new List<string>();

        public void OnPointerDown(PointerEventData eventData) { this.Received.Add("down"); }
        public void OnPointerUp(PointerEventData eventData) { this.Received.Add("up"); }
        public void OnPointerClick(PointerEventData eventData) { this.Received.Add("click"); }
        public void OnSubmit(BaseEventData eventData) { this.Received.Add("submit"); }
    }

    public class UiTests
    {
        public UiTests()
        {
            Host.LoadScene();
        }

        private static RectTransform NewRect(string name, Vector2 size, Transform parent)
        {
            // Creating the object with typeof(RectTransform) makes its transform a RectTransform,
            // so the cast holds.
            RectTransform rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            rect.sizeDelta = size;
            rect.SetParent(parent);
            return rect;
        }

        /// <summary>
        /// Five pages of 400x400 with 20 between them, in a view whose bottom-left is at the screen origin.
        /// </summary>
        private static PageView NewPageView(Vector2 viewSize, PageView.PageDirectionEnum direction, bool snapping)
        {
            RectTransform view = NewRect("PageView", viewSize, null);
            // A RectTransform's default pivot is its centre, so placing it at half its size puts
            // its bottom-left corner on the screen origin.
            view.position = new Vector3(viewSize.x / 2f, viewSize.y / 2f, 0f);
            RectTransform content = NewRect("Content", Vector2.zero, view);
            // The page template stays inactive and outside the content, so ShownPages never counts
            // it.
            GameObject page = new GameObject("Page", typeof(RectTransform));
            page.SetActive(false);
            ScrollRect scroll = view.gameObject.AddComponent<ScrollRect>();
            scroll.viewport = view;
            scroll.content = content;
            PageView pageView = view.gameObject.AddComponent<PageView>();
            Host.Set(pageView, "scrollRect", scroll);
            Host.Set(pageView, "cellPrefab", page);
            Host.Set(pageView, "pageDirection", direction);
            Host.Set(pageView, "pageSize", new Vector2(400f, 400f));
            Host.Set(pageView, "spacing", 20f);
            Host.Set(pageView, "snapping", snapping);
            Host.Set(pageView, "snapSpeed", 5f);
            // Naming each cell by its index is what ShownPages later parses back.
            pageView.CellFiller = (cell, index) => cell.name = index.ToString();
            pageView.CellCount = 5;
            // One frame lets the view lay out the cells before the test moves the scroll position.
            Host.RunFrame(0.1f);
            return pageView;
        }

        private static Dictionary<int, RectTransform> ShownPages(PageView pageView)
        {
            Dictionary<int, RectTransform> shown = new Dictionary<int, RectTransform>();
            RectTransform content = pageView.ScrollContent;
            for (int i = 0; i < content.childCount; i++)
            {
                RectTransform page = (RectTransform)content.GetChild(i);
                // Inactive children are left out. int.Parse depends on the names that CellFiller
                // gave.
                if (page.gameObject.activeSelf)
                    shown.Add(int.Parse(page.name), page);
            }
            return shown;
        }

        [Fact]
        public void PageViewShowsThePagesInViewScaledByTheirDistanceFromTheCentre()
        {
            PageView pageView = NewPageView(new Vector2(800f, 400f), PageView.PageDirectionEnum.Horizontal, false);
            // At 0 the content's left edge lines up with the view's left edge.
            pageView.ScrollRect.normalizedPosition = Vector2.zero;
            Host.RunFrame(0.1f);

            Dictionary<int, RectTransform> shown = ShownPages(pageView);
            Assert.Equal(new[] { 0, 1 }, shown.Keys.OrderBy(i => i));
            Assert.Equal(0, pageView.ActiveCellsMiddleIndex);
            // Page 0's centre is 200 of padding plus half a page, which is 400, the view's centre.
            // Page 1 is one step further, at 400 + 420 = 820.
            Assert.Equal(400f, shown[0].GetWorldCenterX(), 3);
            Assert.Equal(820f, shown[1].GetWorldCenterX(), 3);
            Assert.Equal(1f, shown[0].localScale.x, 3);
            // Page 0 sits on the centre and keeps scale 1. Page 1 is 420 away and is expected at
            // 0.7.
            Assert.Equal(0.7f, shown[1].localScale.x, 3);

            // One page further: the content is 2480 wide, so 420 of its 1680 hidden.
            pageView.ScrollRect.normalizedPosition = new Vector2(0.25f, 0f);
            Host.RunFrame(0.1f);

            shown = ShownPages(pageView);
            // Page 1 is now centred. Page 0 spans -220 to 180 and page 2 spans 620 to 1020, and
            // both still overlap the view's 0 to 800.
            Assert.Equal(new[] { 0, 1, 2 }, shown.Keys.OrderBy(i => i));
            Assert.Equal(1, pageView.ActiveCellsMiddleIndex);
            Assert.Equal(400f, shown[1].GetWorldCenterX(), 3);
            Assert.Equal(1f, shown[1].localScale.x, 3);
        }

        [Fact]
        public void SnappingEasesTheContentToTheNearestPageAlongEitherAxis()
        {
            // The same steps run for both page directions, swapping which axis of the view and of
            // normalizedPosition is used.
            foreach (bool vertical in new[] { false, true })
            {
                Vector2 viewSize = vertical ? new Vector2(400f, 800f) : new Vector2(800f, 400f);
                PageView pageView = NewPageView(viewSize, vertical ? PageView.PageDirectionEnum.Vertical : PageView.PageDirectionEnum.Horizontal, true);
                // 500 of 1680 lies between page 1 (420) and page 2 (840), nearer page 1.
                float offset = 500f / 1680f;
                pageView.ScrollRect.normalizedPosition = vertical ? new Vector2(0f, offset) : new Vector2(offset, 0f);

                // After one frame the position has moved toward 0.25 but not reached it. It must
                // lie strictly between 0.25 and the starting offset.
                Host.RunFrame(0.1f);
                Vector2 eased = pageView.ScrollRect.normalizedPosition;
                float moved = vertical ? eased.y : eased.x;
                Assert.InRange(moved, 0.25f + 1e-3f, offset - 1e-3f);
                // Thirty more frames of 0.1 s at snap speed 5 are expected to settle exactly on
                // page 1.
                for (int i = 0; i < 30; i++)
                    Host.RunFrame(0.1f);

                Vector2 landed = pageView.ScrollRect.normalizedPosition;
                Assert.Equal(0.25f, vertical ? landed.y : landed.x, 4);
                Assert.Equal(1, pageView.ActiveCellsMiddleIndex);
                // The view is destroyed so it cannot interfere with the one built for the other
                // axis.
                Object.Destroy(pageView.gameObject);
            }
        }

        [Fact]
        public void PassedPointerEventsReachOnlyTheFirstElementBeneath()
        {
            // The EventSystem supplies EventSystem.current, which the event data is built with.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            // Panel, Button and Overlay are all centred on the origin, so the point (10, 10) lies
            // inside each of them.
            PointerRecorder panel = NewRect("Panel", new Vector2(200f, 200f), null).gameObject.AddComponent<PointerRecorder>();
            PointerRecorder button = NewRect("Button", new Vector2(100f, 100f), null).gameObject.AddComponent<PointerRecorder>();
            GameObject overlay = NewRect("Overlay", new Vector2(100f, 100f), null).gameObject;
            overlay.AddComponent<PassPointerDownEvent>();
            overlay.AddComponent<PassPointerUpEvent>();
            overlay.AddComponent<PassPointerClickEvent>();
            PointerEventData data = new PointerEventData(EventSystem.current) { position = new Vector2(10f, 10f) };
            // The raycast result names Overlay as the object that was hit.
            data.pointerCurrentRaycast = new RaycastResult { gameObject = overlay };

            // Events are executed on Overlay directly, not through an input module, so only the
            // pass components can forward them.
            ExecuteEvents.Execute(overlay, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(overlay, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(overlay, data, ExecuteEvents.pointerClickHandler);

            // Button gets each event in order and Panel gets none, so forwarding stops at the
            // first receiver.
            Assert.Equal(new[] { "down", "up", "click" }, button.Received);
            Assert.Empty(panel.Received);
        }

        [Fact]
        public void NameBindFindsSortsAndSearchesItsWidgets()
        {
            GameObject ok = new GameObject("OK");
            GameObject title = new GameObject("Title");
            UINameBind bind = new GameObject("Window").AddComponent<UINameBind>();
            // The pairs are given out of name order, so the test also checks what Sort changes.
            Host.Set(bind, "binds", new[]
            {
                new UINameBind.BindPair { Name = "title", Widget = title },
                new UINameBind.BindPair { Name = "ok_button", Widget = ok },
                new UINameBind.BindPair { Name = "cancel_button", Widget = new GameObject("Cancel") }
            });

            // After Sort the keys come back in name order: cancel_button, ok_button, title.
            bind.Sort();
            Assert.Equal(new[] { "cancel_button", "ok_button", "title" }, bind.GetAllKeys().Select(p => p.Name));
            Assert.Equal(new[] { "ok_button" }, bind.Search("ok").Select(p => p.Name));
            Assert.Same(ok, bind.Find("ok_button"));
            Assert.Same(title, bind.Find("title"));
            // An unknown name gives null, not an exception.
            Assert.Null(bind.Find("missing"));
            Assert.Equal(new[] { "cancel_button" }, bind.Search("can").Select(p => p.Name));
        }
    }
}
