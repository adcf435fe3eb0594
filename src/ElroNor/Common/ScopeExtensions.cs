using System;

namespace ElroNor.Common
{
    /// <summary>
    /// Runs an action on an object and hands the same object on, so that an object initializer can
    /// be followed by a call on the new object in one expression.
    /// </summary>
    public static class ScopeExtensions
    {
        public static T Also<T>(this T obj, Action<T> action)
        {
            action(obj);
            return obj;
        }
    }
}
