/*
 * Plain holder that pairs an action key with an arbitrary context object; the constructor sets
 * both, and either can be replaced later.
 */
using System;

namespace CommonDAVFramework.Attributes
{
    public class ActionHookEvent
    {
        private string _actionKey;
        private Object _context;
        public string ActionKey
        {
            get { return _actionKey; }
            set { _actionKey = value; }
        }

        public Object Context
        {
            get { return _context; }
            set { _context = value; }
        }

        public ActionHookEvent(string actionKey, Object context)
        {
            _actionKey = actionKey;
            _context = context;
        }
    }
}
