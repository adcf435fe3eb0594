/*
 * Reads an attribute of a given type from the field that declares an enum value.
 */
using CommonDAVFramework.Attributes;
using System;
using System.Linq;
using System.Reflection;

namespace CommonDAVFramework.Helper
{
    public static class EnumExtensions
    {
        public static TAttribute GetAttribute<TAttribute>(this Enum value)
        where TAttribute : Attribute
        {
            if (value != null)
            {
                var type = value.GetType();
                var name = Enum.GetName(type, value);

                // SingleOrDefault yields null when the field has no attribute of that type, and
                // throws InvalidOperationException when the field carries several.
                return type.GetField(name)
                           .GetCustomAttributes(false)
                           .OfType<TAttribute>()
                           .SingleOrDefault();
            }
            return default(TAttribute);
        }
    }
}
