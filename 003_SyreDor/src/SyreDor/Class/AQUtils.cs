using System;

namespace SyreDor.Class
{
    public static class AQUtils
    {
        /// <summary>
        /// Both bounds are inclusive: CheckLimits(5, 0, 5) is true.
        /// </summary>
        public static bool CheckLimits(int value, int lower, int upper)
        {
            if(value >= lower && value <= upper)
                return true;
            return false;
        }
        public static bool CheckLimits(uint value, uint lower, uint upper)
        {
            if (value >= lower && value <= upper)
                return true;
            return false;
        }
        /// <summary>
        /// return the value when it's in the limits, otherwise returns 
        /// the upper or the lower limit according to its value.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="lower"></param>
        /// <param name="upper"></param>
        /// <returns></returns>
        public static int SetInLimits(int value, int lower, int upper)
        {
            // Example: SetInLimits(20, 0, 10) gives 10 and SetInLimits(-3, 0, 10) gives 0.
            return Math.Max(Math.Min(value, upper), lower);
        }
        /// <summary>
        /// The upper bound is applied after the lower one, so with minValue above maxValue a value
        /// below minValue still returns minValue.
        /// </summary>
        public static T Limits<T>(this T value, T minValue, T maxValue) where T : System.IComparable
        {
            if (value.CompareTo(minValue) < 0)
                return minValue;
            else if (value.CompareTo(maxValue) > 0)
                return maxValue;
            else
                return value;
        }
    }
}
