/*
 * Each public method gives Make a test on pixel coordinates, and Make paints the pixels that pass
 * with the color and all others with the background. Monochromatic's test always passes, so the
 * background never shows, and Gray is a one-pixel Monochromatic.
 */
using System;
using UnityEngine;

namespace Nirvana
{
    /// <summary>
    /// Builds small textures in code, so the diagnostics GUI needs no texture assets. Texture rows
    /// start at the bottom, so "top" means the high rows.
    /// </summary>
    public static class TextureMaker
    {
        public static Texture2D Monochromatic(int size, Color color)
        {
            return Make(size, (x, y) => true, color, color);
        }

        public static Texture2D Gray(float level)
        {
            return Monochromatic(1, new Color(level, level, level, 1f));
        }

        /// <summary>
        /// Two diagonal strokes of the given thickness, like a close icon.
        /// </summary>
        public static Texture2D Cross(int size, int thickness, Color color, Color background)
        {
            // A pixel is a stroke if it lies within half the thickness of the line where x equals
            // y, or of the line where x plus y equals size minus 1.
            float half = 0.5f * thickness;
            return Make(size, (x, y) => Mathf.Abs(x - y) < half || Mathf.Abs(x + y - (size - 1)) < half, color, background);
        }

        public static Texture2D CornerTopLeft(int size, Color color, Color background)
        {
            // size / 2 is integer division, and the top rows begin at size minus size / 2. For
            // size 5 the corner is x 0..1 and y 3..4, so the middle row and column stay
            // background.
            return Make(size, (x, y) => x < size / 2 && y >= size - size / 2, color, background);
        }

        public static Texture2D CornerTopRight(int size, Color color, Color background)
        {
            return Make(size, (x, y) => x >= size - size / 2 && y >= size - size / 2, color, background);
        }

        public static Texture2D CornerBottomLeft(int size, Color color, Color background)
        {
            return Make(size, (x, y) => x < size / 2 && y < size / 2, color, background);
        }

        public static Texture2D CornerBottomRight(int size, Color color, Color background)
        {
            return Make(size, (x, y) => x >= size - size / 2 && y < size / 2, color, background);
        }

        /// <summary>
        /// A round dot filling the texture.
        /// </summary>
        public static Texture2D Dot(int size, Color color, Color background)
        {
            float radius = 0.5f * size;
            // Distance is taken from each pixel's centre. For size 4 the radius is 2, and pixel
            // (0,0) is 2.12 away, so it stays background.
            return Make(size, (x, y) => new Vector3(x + 0.5f - radius, y + 0.5f - radius, 0).magnitude <= radius, color, background);
        }

        private static Texture2D Make(int size, Func<int, int, bool> inside, Color color, Color background)
        {
            Texture2D texture = new Texture2D(size, size);
            texture.hideFlags = HideFlags.DontSave;
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                    texture.SetPixel(x, y, inside(x, y) ? color : background);
            }
            // SetPixel changes do not show on the texture until Apply is called.
            texture.Apply();
            return texture;
        }
    }
}
