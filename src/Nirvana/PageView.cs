/*
 * Lays out fixed-size pages in a single row or column. It sizes the scroll content so that the
 * first and last pages can each sit in the middle of the view. From the scroll position it works
 * out which pages are visible and which one is in the middle. Every override of ListView branches
 * on pageDirection and repeats the same arithmetic on the x or y axis. Pages away from the centre
 * shrink towards pageScale, and when snapping is on the content eases towards the nearest page.
 */
using UnityEngine;

namespace Nirvana
{
    public sealed class PageView : ListView
    {
        public enum PageDirectionEnum
        {
            Horizontal,
            Vertical
        }
        
        /// <summary>
        /// Chooses the axis for every calculation below: Horizontal uses x and width, Vertical uses
        /// y and height.
        /// </summary>
        [SerializeField] 
        [Tooltip("The page scroll direction.")]
        private PageDirectionEnum pageDirection;
        
        /// <summary>
        /// Width and height given to every page cell; the step from one page to the next along the
        /// scroll axis is the page size on that axis plus spacing.
        /// </summary>
        [SerializeField]
        [Tooltip("The size of each page.")]
        private Vector2 pageSize;
        
        /// <summary>
        /// Gap between neighbouring pages; n pages get n - 1 gaps in the content size.
        /// </summary>
        [Tooltip("The space between each page.")]
        [SerializeField]
        private float spacing;

        /// <summary>
        /// Index of the page under the middle of the view, found by placing the view's middle in
        /// the same padded coordinates as CalculateCurrentActiveCellRange and passing it to the
        /// start-index helper. Example, horizontal, view 600, page 400, spacing 20, five pages:
        /// content 2280, hidden 1680. At x = 0 the middle is 400, and (400 - 190) / 420 = 0.5
        /// floors to 0. At x = 1 the middle is 2080, giving 4.5 and so page 4.
        /// </summary>
        public int ActiveCellsMiddleIndex
        {
            get
            {
                Vector2 scrollPosition = ScrollRect.normalizedPosition;
                
                if (pageDirection == PageDirectionEnum.Horizontal)
                {
                    float hiddenLength = ScrollContent.rect.width - ScrollView.rect.width;
                    // normalizedPosition runs from 0 to 1 across the part of the content that does
                    // not fit, so this is how far the view has scrolled.
                    float offset = scrollPosition.x * hiddenLength;
                    float padding = (ScrollView.rect.width - pageSize.x) / 2f;
                    float viewStart = padding + offset;
                    float viewEnd = viewStart + ScrollView.rect.width;
                    float viewMiddle = (viewStart + viewEnd) / 2f;
                    return Mathf.FloorToInt(CalculateStartIndex(viewMiddle));
                }
                else
                {
                    float hiddenLength = ScrollContent.rect.height - ScrollView.rect.height;
                    float offset = scrollPosition.y * hiddenLength;
                    float padding = (ScrollView.rect.height - pageSize.y) / 2f;
                    float viewStart = padding + offset;
                    float viewEnd = viewStart + ScrollView.rect.height;
                    float viewMiddle = (viewStart + viewEnd) / 2f;
                    return Mathf.FloorToInt(CalculateStartIndexV(viewMiddle));
                }
            }
        }

        /// <summary>
        /// Lower bound on a page's scale in UpdateCell; pages far from the centre never shrink
        /// below it.
        /// </summary>
        [SerializeField]
        [Tooltip("The scale when page not in the center.")]
        private float pageScale = 0.7f;
        
        /// <summary>
        /// Distance from the view centre at which the falloff 1 / (1 + d / scaleRange) reaches 0.5;
        /// zero or below turns scaling off.
        /// </summary>
        [Tooltip("The range for the scale animation.")]
        [SerializeField]
        private float scaleRange = 200f;

        /// <summary>
        /// When false, UpdateSnapping returns at once and the content stays where it was left.
        /// </summary>
        [SerializeField]
        [Tooltip("Whether snapping the page in the center.")]
        private bool snapping;

        /// <summary>
        /// Sets both the lerp factor per second and the size of the final jump in UpdateSnapping.
        /// </summary>
        [SerializeField]
        [Tooltip("The snap animation speed.")]
        private float snapSpeed = 1f;

        /// <summary>
        /// Content length is every page, plus a gap between each pair, plus one view length minus
        /// one page length. That last part is split, half before the first page and half after the
        /// last, so either end page can be centred. Example: view 600, page 400, spacing 20, five
        /// pages gives 2000 + 80 + 200 = 2280. With zero pages, Max keeps the gap term at 0. The
        /// cross axis is just the page size.
        /// </summary>
        protected override Vector2 CalculateContentSize(int cellCount)
        {
            Rect rect = ScrollView.rect;
            
            if (pageDirection == PageDirectionEnum.Horizontal)
            {
                float contentWidth = pageSize.x * cellCount;
                float spacingWidth = spacing * Mathf.Max(cellCount - 1, 0);
                float paddingWidth = rect.width - pageSize.x;
                float calculatedWidth = contentWidth + spacingWidth + paddingWidth;
                return new Vector2(calculatedWidth, pageSize.y);
            }
            else
            {
                float contentHeight = pageSize.y * cellCount;
                float spacingHeight = spacing * Mathf.Max(cellCount - 1, 0);
                float paddingHeight = rect.height - pageSize.y;
                float calculatedHeight = contentHeight + spacingHeight + paddingHeight;
                return new Vector2(pageSize.x, calculatedHeight);
            }
        }

        /// <summary>
        /// Turns the scroll position into the first and last page index touching the view. With the
        /// numbers above at x = 0, view start 100 gives (100 - 190) / 420, which floors to -1. View
        /// end 700 gives (700 - 210) / 420 + 1, which floors to 2. So the range is -1 to 2.
        /// </summary>
        protected override void CalculateCurrentActiveCellRange(Vector2 scrollPosition, out int startIndex,
            out int endIndex)
        {
            Rect rect = ScrollView.rect;
            if (pageDirection == PageDirectionEnum.Horizontal)
            {
                float hiddenLength = ScrollContent.rect.width - ScrollView.rect.width;
                float offset = scrollPosition.x * hiddenLength;
                float padding = (rect.width - pageSize.x) / 2f;
                float viewStart = padding + offset;
                float viewEnd = viewStart + ScrollView.rect.width;
                startIndex = Mathf.FloorToInt(CalculateStartIndex(viewStart));
                endIndex = Mathf.FloorToInt(CalculateEndIndex(viewEnd));
            }
            else
            {
                float hiddenLength = ScrollContent.rect.height - ScrollView.rect.height;
                float offset = scrollPosition.y * hiddenLength;
                float padding = (rect.height - pageSize.y) / 2f;
                float viewStart = padding + offset;
                float viewEnd = viewStart + ScrollView.rect.height;
                startIndex = Mathf.FloorToInt(CalculateStartIndexV(viewStart));
                endIndex = Mathf.FloorToInt(CalculateEndIndexV(viewEnd));
            }
        }

        /// <summary>
        /// Anchors the cell at the content's lower-left corner with a centred pivot, so
        /// anchoredPosition is the page centre. Page i sits at i steps plus half a page plus the
        /// half padding; index 2 with the numbers above is 840 + 200 + 100 = 1140. The cross-axis
        /// coordinate is half the page size.
        /// </summary>
        protected override void LayoutCell(GameObject cell, int index)
        {
            Rect rect = ScrollView.rect;
            RectTransform rectTransform = cell.transform as RectTransform;
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.zero;
            rectTransform.sizeDelta = pageSize;
            if (pageDirection == PageDirectionEnum.Horizontal)
            {
                float padding = (rect.width - pageSize.x) / 2f;
                float posX = index * (pageSize.x + spacing);
                posX += 0.5f * pageSize.x;
                posX += padding;
                rectTransform.pivot = new Vector2(0.5f, 0.5f);
                rectTransform.anchoredPosition = new Vector2(posX, 0.5f * pageSize.y);
            }
            else
            {
                float padding = (rect.height - pageSize.y) / 2f;
                float posY = index * (pageSize.y + spacing);
                posY += 0.5f * pageSize.y;
                posY += padding;
                rectTransform.pivot = new Vector2(0.5f, 0.5f);
                rectTransform.anchoredPosition = new Vector2(0.5f * pageSize.x, posY);
            }
        }

        /// <summary>
        /// Returns only the leading offset, index times step, without the padding or half-page
        /// shift used in LayoutCell; index 2 gives 840 with the numbers above.
        /// </summary>
        protected override Vector2 GetCellPositionAtIndex(int index)
        {
            if (pageDirection == PageDirectionEnum.Horizontal)
            {
                float posX = index * (pageSize.x + spacing);
                return new Vector2(posX, 0);
            }
            else
            {
                float posY = index * (pageSize.y + spacing);
                return new Vector2(0, posY);
            }
        }

        /// <summary>
        /// Scales the page by the distance d between its centre and the view's centre on the scroll
        /// axis: scale = max(pageScale, 1 / (1 + d / scaleRange)). With scaleRange 200 and
        /// pageScale 0.7: d = 0 gives 1, d = 50 gives 0.8, and d = 100 gives 0.67, raised to 0.7.
        /// </summary>
        protected override void UpdateCell(GameObject cell, int index)
        {
            // Also keeps the division below from dividing by zero; the cell keeps whatever scale
            // it already had.
            if (scaleRange <= 0 )
            {
                return;
            }
            RectTransform rectTransform = (RectTransform) cell.transform;
            if (pageDirection == PageDirectionEnum.Horizontal)
            {
                float cellPosX = rectTransform.GetWorldCenterX();
                float contentPosX = ScrollView.GetWorldCenterX();
                float distance = Mathf.Abs(cellPosX - contentPosX);
                float distanceScale = Mathf.Max(pageScale, 1 / (1 + distance / scaleRange));
                rectTransform.localScale = new Vector3(distanceScale, distanceScale, distanceScale);
            }
            else
            {
                float cellPosY = rectTransform.GetWorldCenterY();
                float contentPosY = ScrollView.GetWorldCenterY();
                float distance = Mathf.Abs(cellPosY - contentPosY);
                float distanceScale = Mathf.Max(pageScale, 1 / (1 + distance / scaleRange));
                rectTransform.localScale = new Vector3(distanceScale, distanceScale, distanceScale);
            }
        }

        /// <summary>
        /// Each call moves the content part of the way towards the anchored position that centres
        /// the nearest page, so the snap completes over repeated calls.
        /// </summary>
        protected override void UpdateSnapping()
        {
            if (!snapping)
            {
                return;
            }
            RectTransform contentRectTransform = ScrollContent;
            Rect contentRect = contentRectTransform.rect;
            Rect rect = ScrollView.rect;
            Vector2 scrollPosition = ScrollRect.normalizedPosition;
            if (pageDirection == PageDirectionEnum.Horizontal)
            {
                float hiddenLength = contentRect.width - rect.width;
                float offset = scrollPosition.x * hiddenLength;
                // The nearest page is the scrolled offset divided by the page step, rounded.
                // Example: hidden 1680 and x = 0.3 give offset 504, and 504 / 420 = 1.2 rounds to
                // page 1. Then nearestPos is 420 and the target anchored x is 840 - 420 = 420.
                int pageIndex = Mathf.RoundToInt(offset / (pageSize.x + spacing));
                float nearestPos = pageIndex * (pageSize.x + spacing);
                float centerPosX = hiddenLength / 2f;
                float leftSafeArea = centerPosX - nearestPos;
                Vector2 anchoredPosition = contentRectTransform.anchoredPosition;
                float distance = Mathf.Abs(leftSafeArea - anchoredPosition.x);
                // Mathf.Lerp clamps its factor to 1, so a large deltaTime * snapSpeed lands on the
                // target in one call. Inside the 0.03 * snapSpeed threshold the position is set
                // exactly, so the lerp does not keep creeping.
                if (distance > 0.03f * snapSpeed)
                {
                    float newX = Mathf.Lerp(anchoredPosition.x, leftSafeArea, Time.deltaTime * snapSpeed);
                    contentRectTransform.anchoredPosition = new Vector2(newX, anchoredPosition.y);
                }
                else
                {
                    contentRectTransform.anchoredPosition = new Vector2(leftSafeArea, anchoredPosition.y);
                }
            }
            else
            {
                float hiddenLength = contentRect.height - rect.height;
                float offset = scrollPosition.y * hiddenLength;
                // Same rounding as the horizontal branch, applied to y.
                int pageIndex = Mathf.RoundToInt(offset / (pageSize.y + spacing));
                float nearestPos = pageIndex * (pageSize.y + spacing);
                float centerPosY = hiddenLength / 2f;
                float topSafeArea = centerPosY - nearestPos;
                Vector2 anchoredPosition = contentRectTransform.anchoredPosition;
                float distance = Mathf.Abs(topSafeArea - anchoredPosition.y);
                if (distance > 0.03f * snapSpeed)
                {
                    float newY = Mathf.Lerp(anchoredPosition.y, topSafeArea, Time.deltaTime * snapSpeed);
                    contentRectTransform.anchoredPosition = new Vector2(anchoredPosition.x, newY);
                }
                else
                {
                    contentRectTransform.anchoredPosition = new Vector2(anchoredPosition.x, topSafeArea);
                }
            }
        }

        /// <summary>
        /// Maps a position in the padded coordinates used above to a fractional page index. It
        /// subtracts view length minus page length minus half a gap, then divides by the page step;
        /// callers floor the result.
        /// </summary>
        private float CalculateStartIndex(float position)
        {
            Rect rect = ScrollView.rect;
            float start = rect.width - pageSize.x - 0.5f * spacing;
            return (position - start) / (pageSize.x + spacing);
        }
        
        /// <summary>
        /// Like CalculateStartIndex, but the origin is half a gap later and 1 is added. For a view
        /// end of 700 (view 600, page 400, spacing 20) the result is 490 / 420 + 1 = 2.17.
        /// </summary>
        private float CalculateEndIndex(float position)
        {
            Rect rect = ScrollView.rect;
            float start = rect.width - pageSize.x + 0.5f * spacing;
            return (position - start) / (pageSize.x + spacing) + 1;
        }
        
        /// <summary>
        /// Vertical counterpart of CalculateStartIndex, using height and y.
        /// </summary>
        private float CalculateStartIndexV(float position)
        {
            Rect rect = ScrollView.rect;
            float start = rect.height - pageSize.y - 0.5f * spacing;
            return (position - start) / (pageSize.y + spacing);
        }
        
        /// <summary>
        /// Vertical counterpart of CalculateEndIndex, using height and y.
        /// </summary>
        private float CalculateEndIndexV(float position)
        {
            Rect rect = ScrollView.rect;
            float start = rect.height - pageSize.y + 0.5f * spacing;
            return (position - start) / (pageSize.y + spacing) + 1;
        }
    }
}
