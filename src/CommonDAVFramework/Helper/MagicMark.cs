using CommonDAVFramework.ViewModel;
using System;
using System.Reflection;
using System.Globalization;

namespace CommonDAVFramework.Helper
{
    public static class MagicMark
    {
        public static void Peek<T>(Func<T> f)
        {
#if DEBUG
            try
            {
                var t = f();
            }
            catch
            {
            }
#endif
        }
        public static void Peek<Tin, Tout>(Func<Tin, Tout> f)
        {
        }
        public static Func<object, T> HandleMagicMark<T>(Type objType, string inputString, T defaultValue = default)
        {
            Func<object, T> retval = null;
            if (objType != null && inputString != null && inputString.StartsWith("!"))
            {
                if (objType.GetField(inputString.Substring(1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) != null)
                {
                    throw new Exception("Obsolete");
                }
                else if (retval == null)
                {
                    var mi = objType.GetMethod(inputString.Substring(1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    if (mi != null)
                    {
                        retval = (scr) => (T)mi.Invoke(scr, new object[] { });
                    }
                }
                if (retval == null)
                {
                    var pi = objType.GetProperty(inputString.Substring(1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    if (pi != null)
                    {
                        try
                        {
                            retval = (obj) => (T)Convert.ChangeType(pi.GetValue(obj), typeof(T), CultureInfo.InvariantCulture);
                        }
                        catch { throw; }
                    }
                }
            }
            //Default
            return retval ?? ((x) => defaultValue);
        }
    }
}
