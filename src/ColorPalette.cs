/*
 * Turns 2-D chroma coordinates into RGB colours and renders palette bitmaps by sampling the square
 * from -1 to 1 on both axes. ChromaToColor picks one of six 60-degree hue sectors from the point's
 * angle and fades toward white as the point nears the centre. GenerateOldDefaultPalette samples
 * differently and uses a hexagon-based mapping that shares the cos30 constants. Every channel
 * passes through HelperFunctions.Clamp before the Color is built.
 */
using System;
using System.Drawing;
using System.Linq;

namespace BraroTec.Peldarel.CommonImaging
{
    public static class ColorPalette
    {
        internal const float cos30Sq = 0.75F;
        internal const float cos30 = ((float)0.866025404);
        internal const float cos30_2 = ((float)0.433012702);
        private const double Sqrt3 = 1.7320508075688772;

        public static Bitmap GenerateDefaultPalette(int width, int height)
        {
            Bitmap bm = new Bitmap(width, height);
            for (int j = 0; j < bm.Height; j++)
            {
                // Row 0 maps to y = 1 and the last row to y = -1, so up is positive. With a height
                // of 100, row 99 gives -1.
                float y = 1.0F - 2.0F * j / (bm.Height - 1);
                for (int i = 0; i < bm.Width; i++)
                {
                    // Column 0 maps to x = -1 and the last column to x = 1.
                    float x = 2.0F * i / (bm.Width - 1) - 1.0F;
                    bm.SetPixel(i, j, ChromaToColor(x, y));
                }
            }
            return bm;
        }

        public static Color ChromaToColor(double x, double y)
        {
            double fR = 0.0;
            double fG = 0.0;
            double fB = 0.0;

            double r = x * x + y * y;
            // The centre has no direction and is returned as pure white.
            if (r == 0.0)
                return Color.FromArgb(255, 255, 255);

            // x and y become a unit direction. fN, the radius capped at 1, sets saturation, so
            // every point on or outside the unit circle is fully saturated.
            r = Math.Sqrt(r);
            x /= r;
            y /= r;

            double d, h;
            double fN = Math.Min(r, 1.0);
            // The lines y = Sqrt3*x and y = -Sqrt3*x, at 60 and 120 degrees, split each half into
            // three sectors. In each sector one channel is 1, another is 1 - fN, and the third
            // blends between them by h.
            if (y >= 0)
            {
                if (y < /* cos30*2 */ Sqrt3 * x)
                {
                    // In every branch d is the point's polar angle, recovered with whichever of
                    // Asin or Acos is valid in that sector, and subtracting the sector index makes
                    // h run from 0 to 1. For example, x = 1, y = 0 gives d = 0 and h = 0: pure red
                    // at fN = 1. At 60 degrees h reaches 1 and green reaches 1, giving yellow.
                    d = Math.Asin(y);
                    h = 3.0 * d / Math.PI;
                    fR = 1.0;
                    fG = 1.0 - (1.0 - h) * fN;
                    fB = 1.0 - fN;
                }
                else if (y > -Sqrt3 * x)
                {
                    d = Math.Acos(x);
                    h = 3.0 * d / Math.PI - 1.0;
                    fR = 1.0 - h * fN;
                    fG = 1.0;
                    fB = 1.0 - fN;
                }
                else
                {
                    d = Math.PI - Math.Asin(y);
                    h = 3.0 * d / Math.PI - 2.0;
                    fR = 1.0 - fN;
                    fG = 1.0;
                    fB = 1.0 - (1.0 - h) * fN;
                }
            }
            else
            {
                // The lower half runs from cyan to blue, then blue to magenta, then magenta back
                // to red.
                if (y > Sqrt3 * x)
                {
                    d = Math.PI - Math.Asin(y);
                    h = 3.0 * d / Math.PI - 3.0;
                    fR = 1.0 - fN;
                    fG = 1.0 - h * fN;
                    fB = 1.0;
                }
                else if (y < -Sqrt3 * x)
                {
                    d = 2 * Math.PI - Math.Acos(x);
                    h = 3.0 * d / Math.PI - 4.0;
                    fR = 1.0 - (1.0 - h) * fN;
                    fG = 1.0 - fN;
                    fB = 1.0;
                }
                else
                {
                    d = 2 * Math.PI + Math.Asin(y);
                    h = 3.0 * d / Math.PI - 5.0;
                    fR = 1.0;
                    fG = 1.0 - fN;
                    fB = 1.0 - h * fN;
                }
            }

            // The cast truncates, so a channel value of 0.999 becomes 254, not 255.
            int _red = HelperFunctions.Clamp((int)(fR * 255.0), 0, 255);
            int _green = HelperFunctions.Clamp((int)(fG * 255.0), 0, 255);
            int _blue = HelperFunctions.Clamp((int)(fB * 255.0), 0, 255);

            return Color.FromArgb(_red, _green, _blue);
        }

        /// <summary>
        /// This is the original color mapping, it is no longer actively used
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static Bitmap GenerateOldDefaultPalette(int width, int height)
        {
            Bitmap bm = new Bitmap(width, height);
            for (int j = 0; j < bm.Height; j++)
            {
                // Divides by the full size rather than size minus one, and y grows downward. Row 0
                // maps to -1 and the last row to 1 - 2/Height; x works the same way.
                float y = ((float)(2.0 * j)) / bm.Height - 1;
                for (int i = 0; i < bm.Width; i++)
                {
                    float x = ((float)(2.0 * i)) / bm.Width - 1;
                    bm.SetPixel(i, j, OldChromaToColor(x, y));
                }
            }
            return bm;
        }

        /// <summary>
        /// Projects the point onto three axes 120 degrees apart (t, u, v). The largest projection
        /// picks a region in which one channel is fixed at 1, and the other two fall off with
        /// distance along that axis.
        /// </summary>
        private static Color OldChromaToColor(float x, float y)
        {
            float r, g, b;
            float s;
            float cos30_2MinusYDivSqrt3, cos30_2PlusYDivSqrt3;
            float t, u, v;
            float sydivCos30, cos30_2MinusYDivCos30;
            float sydivNegCos30, cos30_2MinusYDivNegCos30;

            /* gray-level mapping curves */
            t = x;
            u = -0.5F * x + cos30 * y;
            v = (-0.5F * x) - (cos30 * y);

            /* test color hexagon boundaries and normalize to r=1 */
            s = 1.0F;
            if (t > u && t > v)
            {  /* regions 0 and 5 */
                cos30_2PlusYDivSqrt3 = (x * cos30Sq) + y * cos30_2;
                cos30_2MinusYDivSqrt3 = (x * cos30Sq) - y * cos30_2;
                // Each test checks whether the point lies beyond that region's hexagon edge and
                // shrinks s so the scaled point sits on the edge; inside, s stays 1. For x = 2, y
                // = 0, the first value is 1.5 > 0.75, so s = 0.5 and g = b = 0, pure red.
                if (cos30_2PlusYDivSqrt3 > cos30Sq)
                    s = Math.Min(s, cos30Sq / cos30_2PlusYDivSqrt3);
                if (cos30_2MinusYDivSqrt3 > cos30Sq)
                    s = Math.Min(s, cos30Sq / cos30_2MinusYDivSqrt3);
                r = 1.0F;
                g = 1.0F + ((s * y) / (float)Sqrt3) - s * x;
                b = 1.0F - ((s * y) / (float)Sqrt3) - s * x;
            }
            else if (u > v)
            {  /* region 2 */
                sydivCos30 = y * cos30;
                cos30_2MinusYDivCos30 = (-x * cos30Sq) + y * cos30_2;
                if (sydivCos30 > cos30Sq)
                    s = Math.Min(s, cos30Sq / sydivCos30);
                if (cos30_2MinusYDivCos30 > cos30Sq)
                    s = Math.Min(s, cos30Sq / cos30_2MinusYDivCos30);
                r = 1.0F + s * x - ((s * y) / (float)Sqrt3);
                g = 1.0F;
                b = 1.0F - ((s * y) / (cos30));
            }
            else
            {  /* region 4 */
                sydivNegCos30 = y * -cos30;
                cos30_2MinusYDivNegCos30 = (-x * cos30Sq) - cos30_2 * y;
                if (sydivNegCos30 > cos30Sq)
                    s = Math.Min(s, cos30Sq / sydivNegCos30);
                if (cos30_2MinusYDivNegCos30 > cos30Sq)
                    s = Math.Min(s, cos30Sq / cos30_2MinusYDivNegCos30);
                r = 1.0F + s * x + ((s * y) / (float)Sqrt3);
                g = 1.0F + ((s * y) / (cos30));
                b = 1.0F;
            }

            int _red = HelperFunctions.Clamp((int)(r * 255.0F), 0, 255);
            int _green = HelperFunctions.Clamp((int)(g * 255.0F), 0, 255);
            int _blue = HelperFunctions.Clamp((int)(b * 255.0F), 0, 255);

            return Color.FromArgb(_red, _green, _blue);
        }
    }
}
