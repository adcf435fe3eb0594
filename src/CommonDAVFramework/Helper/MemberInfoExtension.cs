/*
 * Extension methods that fetch attributes from members or parameters and pass them through a
 * selector, so callers get back plain values instead of attribute objects. The single-value forms
 * return the fallback when the attribute is absent. The list forms return one selected entry for
 * each attribute found.
 */
using CommonDAVFramework.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CommonDAVFramework.Helper
{
    public static class MemberInfoExtension
    {
        public static Treturn GetAttributeValue<Tattr, Treturn>(this MemberInfo me, Func<Tattr, Treturn> f, Treturn fallback = default(Treturn))
            where Tattr : Attribute
        {
            // GetCustomAttribute throws AmbiguousMatchException when more than one Tattr is
            // present, so the single form suits attributes that are not AllowMultiple.
            var a = me.GetCustomAttribute<Tattr>();
            if (a != null)
            {
                return f(a);
            }
            else
            {
                return fallback;
            }
        }
        public static List<Treturn> GetAttributeValues<Tattr, Treturn>(this MemberInfo me, Func<Tattr, Treturn> f)
            where Tattr : Attribute
        {
            var a = me.GetCustomAttributes<Tattr>();
            if (a != null)
            {
                // ToList runs the selector right away, once per attribute, in the order reflection
                // returns the attributes.
                return a.Select(x => f(x)).ToList();
            }
            else
            {
                return new List<Treturn>();
            }
        }
        public static Treturn GetAttributeValue<Tattr, Treturn>(this ParameterInfo me, Func<Tattr, Treturn> f, Treturn fallback = default(Treturn))
            where Tattr : Attribute
        {
            var a = me.GetCustomAttribute<Tattr>();
            if (a != null)
            {
                return f(a);
            }
            else
            {
                return fallback;
            }
        }
        public static List<Treturn> GetAttributeValues<Tattr, Treturn>(this ParameterInfo me, Func<Tattr, Treturn> f)
            where Tattr : Attribute
        {
            var a = me.GetCustomAttributes<Tattr>();
            if (a != null)
            {
                return a.Select(x => f(x)).ToList();
            }
            else
            {
                return new List<Treturn>();
            }
        }

    }
}
