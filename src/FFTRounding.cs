/*
 * Rounds integers up to a multiple. A Size is padded to a square whose side is the larger of its
 * two dimensions after rounding up to a multiple of 2048.
 */
using System.Drawing;

namespace BraroTec.Peldarel.CommonImaging
{
    public static class FFTRounding
    {
        /// <summary>
        /// Aligns value up to the specified rounding multiple.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="rounding"></param>
        /// <returns>Integer value, padded up to a multple of the specified rounding factor.</returns>
        public static int AlignUp(int value, int rounding)
        {
            // For example, AlignUp(3000, 2048) = 3000 - 952 + 2048 = 4096. A rounding of 0 throws
            // DivideByZeroException.
            if (value % rounding == 0)
                return value;
            else
                return value - value % rounding + rounding;
        }

        /// <summary>
        /// Alignes both the Width and height to be a multiple of the rounding constant.
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public static Size AlignSizeUp(Size size)
        {
            int alignedWidth = AlignUp(size.Width, 2048);
            int alignedHeight = AlignUp(size.Height, 2048);
            // Both sides take the larger aligned value, so 3000x1000 becomes 4096x4096.
            int side = System.Math.Max(alignedWidth, alignedHeight);
            return new Size(side, side);
        }
    }
}
