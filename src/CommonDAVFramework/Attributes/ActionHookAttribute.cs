/*
 * Property attribute carrying an action key, a display name and an optional tooltip. The
 * constructor takes the key first and the name second, and all three properties stay writable
 * afterwards.
 */
using System;

namespace CommonDAVFramework.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ActionHookAttribute : Attribute
    {
        private string _actionName;
        private string _actionKey;
        private string _actionTooltip;
        public string ActionName
        {
            get { return _actionName; }
            set { _actionName = value; }
        }
        public string ActionKey
        {
            get { return _actionKey; }
            set { _actionKey = value; }
        }
        public string ActionTooltip
        {
            get { return _actionTooltip; }
            set { _actionTooltip = value; }
        }
        /// <summary>
        /// When the tooltip is omitted it defaults to an empty string, not null.
        /// </summary>
        public ActionHookAttribute(string actionKey, string actionName, string actionTooltip = "")
        {
            ActionName = actionName;
            ActionKey = actionKey;
            ActionTooltip = actionTooltip;
        }

    }
}
