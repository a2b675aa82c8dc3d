using System;

using UnityEngine;

namespace Diagnostics
{
    /// <summary>
    /// Opens the diagnostics bench from configured hot keys, or from repeated taps or clicks on
    /// screen regions within short intervals.
    /// </summary>
    [Serializable]
    internal sealed class HotSpotTrigger
    {
        [Tooltip("The hot keys to show the diagnostics bench on device which has keyboard.")] [SerializeField] private KeyCode[] hotKeys;
        /// <summary>
        /// Regions use fractions of the larger screen side for every component, so squares stay
        /// square; 0.1 on a 1920x1080 screen is 192 pixels.
        /// </summary>
        [Tooltip("The hot spots with thrice click to show the diagnostics bench on device which has touch screen.")] [SerializeField] private Rect[] hotSpots;

        private Single hotSpotActiveTime;
        private Int32 hotSpotActiveClickCount;

        /// <summary>
        /// Cached texture for control hot spots tips.
        /// </summary>
        private Texture2D texture;

        /// <summary>
        /// Draws the hot spots pulsing red, as a tip that an error was logged.
        /// </summary>
        internal void DrawRedPulse()
        {
            // Alpha is zero whenever sin is at or below 0.5, which gives short pulses; the 4x
            // factor makes the red pulse four times faster than the white one.
            float a = 0.6f * Mathf.Clamp01(Mathf.Sin(4f * Time.time) - 0.5f);
            Color color = new Color(1f, 0f, 0f, a);
            DrawHotSpotTips(color);
        }

        /// <summary>
        /// Draws the hot spots pulsing white, as a tip where they are.
        /// </summary>
        internal void DrawWhitePulse()
        {
            float a = 0.6f * Mathf.Clamp01(Mathf.Sin(Time.time) - 0.5f);
            Color color = new Color(1f, 1f, 1f, a);
            DrawHotSpotTips(color);
        }

        /// <summary>
        /// Detects key down events for showing diagnostics panel.
        /// </summary>
        /// <returns><c>true</c>, if the hot spot is or the hot keys was pressed, <c>false</c> otherwise.</returns>
        internal Boolean IsTriggered()
        {
            foreach (KeyCode hotKey in hotKeys)
            {
                if (Input.GetKeyDown(hotKey))
                {
                    return true;
                }
            }

            // The first hit only records the time. The second and third hits must each follow the
            // previous one within 0.5 seconds, so the third one triggers.
            if (DetectHotSpots())
            {
                float delta = Time.unscaledTime - hotSpotActiveTime;

                if (delta < 0.5f)
                {
                    if (++hotSpotActiveClickCount >= 2)
                    {
                        return true;
                    }
                }
                else
                {
                    // A slow hit restarts the count, and that hit counts as a new first hit
                    // because its time is recorded below.
                    hotSpotActiveClickCount = 0;
                }

                // The count is not reset after a trigger, so the next hit in quick succession
                // triggers again.
                hotSpotActiveTime = Time.unscaledTime;
            }

            return false;
        }

        /// <summary>
        /// Draws the hot spot.
        /// </summary>
        /// <param name="color">The hot sport texture color.</param>
        private void DrawHotSpotTips(Color color)
        {
            if (texture == null)
            {
                // Uses Unity's built-in white texture so GUI.color alone sets the tint.
                texture = Texture2D.whiteTexture;
            }

            Color oldColor = GUI.color;
            GUI.color = color;

            foreach (Rect region in hotSpots)
            {
                // Rect values are in GUI space with the origin at the top-left.
                GUI.DrawTexture(ScreenSpace(region), texture);
            }

            GUI.color = oldColor;
        }

        /// <summary>
        /// Detects the hot spot is touch down or mouse button up.
        /// </summary>
        /// <returns><c>true</c>, if active detected, <c>false</c> otherwise.</returns>
        private Boolean DetectHotSpots()
        {
            for (Int32 i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);

                if (touch.phase == TouchPhase.Ended)
                {
                    foreach (Rect region in hotSpots)
                    {
                        Rect rect = ScreenSpace(region);
                        // Touch positions use a bottom-left origin and regions the top-left GUI
                        // origin, so y is flipped as in the mouse branch below.
                        if (rect.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y)))
                        {
                            return true;
                        }
                    }
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                // Flips y from the bottom-left origin used by Input to the top-left GUI origin
                // used by the regions.
                Vector2 position = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
                foreach (var region in hotSpots)
                {
                    Rect rect = ScreenSpace(region);
                    if (rect.Contains(position))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private Rect ScreenSpace(Rect rect)
        {
            // Scaling by the larger side means regions near the far edge of the shorter axis can
            // extend past the screen.
            int maximum = Mathf.Max(Screen.width, Screen.height);
            return new Rect(rect.x * maximum, rect.y * maximum, rect.width * maximum, rect.height * maximum);
        }
    }
}
