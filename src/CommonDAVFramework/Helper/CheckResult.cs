/*
 * Carries one validation finding: a message, a severity level that starts as Error, an optional
 * parent group and the reflected properties the finding concerns. GetWorst folds a set of levels
 * into the most severe one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CommonDAVFramework.Helper
{
    public class CheckResult
    {
        private string message;

        public CheckResult()
        {
            PropertyInfos = new ObservableCollection<System.Reflection.PropertyInfo>();

        }
        public string Message { get => message; set => message = value; }

        private CheckLevel _level = CheckLevel.Error;
        public CheckLevel Level { get => _level; set => _level = value; }
        public string ParentGroup { get; set; }
        public ObservableCollection<System.Reflection.PropertyInfo> PropertyInfos { get; set; }
        public static CheckLevel GetWorst(params CheckLevel[] ll)
        {
            return GetWorst(ll.ToList());
        }

        /// <summary>
        /// Scans in order and returns Error at the first Error it meets. Otherwise it returns Warn
        /// if any Warn was seen, else Ok. Levels other than Error and Warn leave the result
        /// unchanged, so an empty list gives Ok and {Ok, Warn, Ok} gives Warn.
        /// </summary>
        public static CheckLevel GetWorst(IEnumerable<CheckLevel> list)
        {
            CheckLevel ret = CheckLevel.Ok;
            foreach (var l in list)
            {
                if (l == CheckLevel.Error)
                {
                    return CheckLevel.Error;
                }
                else
                {
                    if (ret != CheckLevel.Warn && l == CheckLevel.Warn)
                    {
                        ret = CheckLevel.Warn;
                    }
                }
            }
            return ret;
        }
    }
}
