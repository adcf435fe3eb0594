/*
 * Parses command-line arguments into one static name-to-value map shared by the process; Parse
 * clears it first, so call it before GetParam or FlagEnabled.
 */
using System;
using System.Collections.Generic;

namespace CommonUIInterface.Parameter
{
    public class ParameterParser
    {
        private static Dictionary<string, string> _paramDic = new Dictionary<string, string>();

        public const string MainParameter = "MainParameter";

        public static void Parse(string[] args)
        {
            _paramDic.Clear();
            string previousArg = MainParameter;
            foreach (var item in args)
            {
                // Example: "file.txt -v -port 80" gives MainParameter="file.txt", v=null and
                // port="80"; after a value is taken, later plain arguments go to MainParameter
                // again.
                if (item.Length >= 2 && item.StartsWith("-"))
                {
                    previousArg = item.Substring(1);
                    _paramDic[previousArg] = null;
                }
                else if (previousArg != null)
                {
                    _paramDic[previousArg] = item;
                    previousArg = MainParameter;
                }
            }
        }

        public static T GetParam<T>(string paramName)
        {
            // A missing name, a flag without a value, or a failed conversion all return
            // default(T).
            if (_paramDic.ContainsKey(paramName) == false || _paramDic[paramName] == null)
            {
                return default(T);
            }

            try
            {
                return (T)Convert.ChangeType(_paramDic[paramName], typeof(T));
            }
            catch
            {
                return default(T);
            }
        }

        public static bool FlagEnabled(string paramName)
        {
            // True for any parsed name, even one with no value.
            return _paramDic.ContainsKey(paramName);
        }
    }
}
