using System;

namespace CommonDeviceInterface
{
    /// <summary>
    /// Compares float values that went through conversions (double to float, stored in a block) and
    /// so may differ in their last digits.
    /// </summary>
    public static class FloatHelper
    {
        /// <summary>
        /// True when a and b differ by no more than epsilon; equal values, infinities included,
        /// always compare equal.
        /// </summary>
        public static bool CompareAlmostEqual(this float a, float b, float epsilon = 0.00001f)
        {
            return a == b || Math.Abs(a - b) <= epsilon;
        }
    }
}
