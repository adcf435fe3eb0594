/*
 * Numeric conversions for configured getters and setters. The scaled overloads widen any number to
 * double, apply or undo a linear scale and offset, and then convert to the requested type. The
 * extension overloads convert one value with System.Convert.ChangeType after special-casing bool
 * targets, int/DateTime seconds and bool sources. Results out of range surface as ChangeType
 * exceptions and are not clamped.
 */
using System;

namespace CommonDAVFramework.Helper
{
    public static class StandartConversion
    {
        //Default Converters
        public static Tout Convert<Tout>(byte value, double scale, double offset, bool invers) => Convert<Tout>((double)value, scale, offset, invers);
        public static Tout Convert<Tout>(short value, double scale, double offset, bool invers) => Convert<Tout>((double)value, scale, offset, invers);
        public static Tout Convert<Tout>(ushort value, double scale, double offset, bool invers) => Convert<Tout>((double)value, scale, offset, invers);
        public static Tout Convert<Tout>(int value, double scale, double offset, bool invers) => Convert<Tout>((double)value, scale, offset, invers);
        public static Tout Convert<Tout>(uint value, double scale, double offset, bool invers) => Convert<Tout>((double)value, scale, offset, invers);
        /// <summary>
        /// Above 2^53 the widening to double loses digits, so 9007199254740993 becomes
        /// 9007199254740992.
        /// </summary>
        public static Tout Convert<Tout>(long value, double scale, double offset, bool invers) => Convert<Tout>((double)value, scale, offset, invers);
        public static Tout Convert<Tout>(ulong value, double scale, double offset, bool invers) => Convert<Tout>((double)value, scale, offset, invers);
        public static Tout Convert<Tout>(float value, double scale, double offset, bool invers) => Convert<Tout>((double)value, scale, offset, invers);
        /// <summary>
        /// Forward is value * scale + offset, and the inverse is (value - offset) / scale. For
        /// example, raw 250 with scale 0.1 and offset -40 gives -15, and inverting -15 gives 250
        /// again. A zero scale in the inverse gives infinity or NaN, which an integer Tout rejects.
        /// </summary>
        public static Tout Convert<Tout>(double value, double scale, double offset, bool invers)
        {
            if (invers)
            {
                value -= offset;
                value /= scale;
            }
            else
            {
                value *= scale;
                value += offset;
            }
            // Integer targets round to the nearest value with ties to even, so 2.5 becomes 2 and
            // 3.5 becomes 4.
            return Convert<Tout>(value);
        }
        public static Tout Convert<Tout>(this byte value)
        {
            object retval = value;
            if (typeof(Tout) == typeof(bool))
            {
                // Any non-zero value maps to true.
                retval = value != 0;
            }
            return (Tout)System.Convert.ChangeType(retval, typeof(Tout));
        }
        public static Tout Convert<Tout>(this short value)
        {
            object retval = value;
            if (typeof(Tout) == typeof(bool))
            {
                retval = value != 0;
            }
            // A target that cannot hold the value throws OverflowException; for example, a short
            // -1 converted to byte.
            return (Tout)System.Convert.ChangeType(retval, typeof(Tout));
        }
        public static Tout Convert<Tout>(this ushort value)
        {
            object retval = value;
            if (typeof(Tout) == typeof(bool))
            {
                retval = value != 0;
            }
            return (Tout)System.Convert.ChangeType(retval, typeof(Tout));
        }
        public static Tout Convert<Tout>(this int value)
        {
            object retval = value;
            if (typeof(Tout) == typeof(bool))
            {
                retval = value != 0;
            }
            // ChangeType cannot turn an int into a DateTime, so the int is read as seconds after
            // the fixed epoch built here, and 86400 gives the day after it. The result has an
            // unspecified DateTimeKind.
            if (typeof(Tout) == typeof(DateTime))
            {
                retval = new DateTime(1970, 1, 1).AddSeconds(value);
            }
            return (Tout)System.Convert.ChangeType(retval, typeof(Tout));
        }
        //Needed ParameterType for Configured getter/setter
        public static Tout Convert<Tout>(this DateTime value)
        {
            // This is the inverse of the int rule: whole seconds since the same epoch, with
            // fractions dropped by the int cast. The result then goes through the int overload, so
            // Convert<DateTime> returns the date truncated to whole seconds.
            return Convert<Tout>((int)value.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
        }
        public static Tout Convert<Tout>(this uint value)
        {
            object retval = value;
            if (typeof(Tout) == typeof(bool))
            {
                retval = value != 0;
            }
            return (Tout)System.Convert.ChangeType(retval, typeof(Tout));
        }
        public static Tout Convert<Tout>(this long value)
        {
            object retval = value;
            if (typeof(Tout) == typeof(bool))
            {
                retval = value != 0;
            }
            return (Tout)System.Convert.ChangeType(retval, typeof(Tout));
        }
        public static Tout Convert<Tout>(this ulong value)
        {
            object retval = value;
            if (typeof(Tout) == typeof(bool))
            {
                retval = value != 0;
            }
            return (Tout)System.Convert.ChangeType(retval, typeof(Tout));
        }
        public static Tout Convert<Tout>(this float value)
        {
            object retval = value;
            if (typeof(Tout) == typeof(bool))
            {
                // NaN also counts as non-zero, so it maps to true.
                retval = value != 0;
            }
            return (Tout)System.Convert.ChangeType(retval, typeof(Tout));
        }
        public static Tout Convert<Tout>(this double value)
        {
            object retval = value;
            if (typeof(Tout) == typeof(bool))
            {
                retval = value != 0;
            }
            return (Tout)System.Convert.ChangeType(retval, typeof(Tout));
        }
        public static Tout Convert<Tout>(this bool value)
        {
            object retval = value;
            // Numeric targets get an explicit 1 or 0 of the exact type. Any other target, such as
            // string, passes the bool itself to ChangeType, which gives "True" or "False".
            if (typeof(Tout) == typeof(byte))
                retval = value ? (byte)1 : (byte)0;
            else if (typeof(Tout) == typeof(short))
                retval = value ? (short)1 : (short)0;
            else if (typeof(Tout) == typeof(ushort))
                retval = value ? (ushort)1 : (ushort)0;
            else if (typeof(Tout) == typeof(int))
                retval = value ? (int)1 : (int)0;
            else if (typeof(Tout) == typeof(uint))
                retval = value ? (uint)1 : (uint)0;
            else if (typeof(Tout) == typeof(long))
                retval = value ? (long)1 : (long)0;
            else if (typeof(Tout) == typeof(ulong))
                retval = value ? (ulong)1 : (ulong)0;
            else if (typeof(Tout) == typeof(float))
                retval = value ? 1f : 0f;
            else if (typeof(Tout) == typeof(double))
                retval = value ? 1.0 : 0.0;

            return (Tout)System.Convert.ChangeType(retval, typeof(Tout));
        }
    }
}
