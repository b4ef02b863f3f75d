/*
 * Small numeric helpers shared by the imaging code.
 */
namespace BraroTec.Peldarel.CommonImaging
{
    public static class HelperFunctions
    {
        /// <summary>
        /// Limits value to the range from min to max, both included.
        /// </summary>
        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }
    }
}
