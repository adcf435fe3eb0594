using System;
using System.Reflection;

namespace Common.Library
{
    /// <summary>
    /// Reflection helpers.
    /// </summary>
    public static class ReflectionTools
    {
        /// <summary>
        /// The assembly that declares the type.
        /// </summary>
        public static Assembly GetAssembly(Type type)
        {
            return type.Assembly;
        }
    }
}
