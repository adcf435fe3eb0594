/*
 * Reflection helpers for view-model properties. They read DisplayName and Group metadata from
 * property expressions, translate keys through a shared i18n manager, and map enum values to
 * cached display names. They also flag string properties whose encoded byte count is too large and
 * re-assign numeric values so that change logic runs. A DisplayName text beginning with "!" is
 * resolved on the model through MagicMark; any other text is used as a resource key.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.ViewModel;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace CommonDAVFramework.Helper
{
    public class PropertyHelper
    {
        /// <summary>
        /// Keyed by boxed enum value, so both type and value are compared. Entries are never
        /// removed, and only GetEnumItemDisplayName touches the cache, under its lock.
        /// </summary>
        private static readonly Dictionary<Enum, string> EnumItemDisplayNameCache = new Dictionary<Enum, string>();

        /// <summary>
        /// Resolved once through the global ServiceLocator when the class is initialised, so the
        /// locator must be configured before that.
        /// </summary>
        private static Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        /// <summary>
        /// A text such as "!Caption" runs scr's parameterless Caption method or its Caption
        /// property through MagicMark. If no such member exists, the text itself is returned, and a
        /// field with that name makes MagicMark throw.
        /// </summary>
        public static string GetDisplayName<T>(object scr, Expression<Func<T>> propertyExpression, string moduleKey)
        {
            var value = GetDisplayAttributeValue(propertyExpression);
            if (value.StartsWith("!"))
            {
                var f = MagicMark.HandleMagicMark<string>(((MemberExpression)propertyExpression.Body).Member.DeclaringType, value, value);
                if (!string.IsNullOrEmpty(value))
                {
                    return f(scr);
                }
            }
            return GetDisplayName(propertyExpression, moduleKey);
        }
        public static string GetDisplayName<T>(Expression<Func<T>> propertyExpression, string moduleKey)
        {
            var value = GetDisplayAttributeValue(propertyExpression);
            if (!string.IsNullOrEmpty(value))
            {
                return i18nManager.GetResourceDictionary(moduleKey)[value] as string;
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Reads attribute metadata only. The first DisplayNameAttribute must have been built with
        /// its string constructor, because its first argument is returned.
        /// </summary>
        public static string GetDisplayName(IEnumerable<CustomAttributeData> attributes)
        {
            var dispattr = attributes.Where(x => x.AttributeType == typeof(System.ComponentModel.DisplayNameAttribute)).ToList();
            if (dispattr.Count > 0)
            {
                return dispattr.First().ConstructorArguments.First().Value as string;
            }
            return "";
        }
        public static string GetDisplayAttributeValue<T>(
        Expression<Func<T>> propertyExpression)
        {
            // The expression body must be a member access such as () => Name; anything else fails
            // the cast.
            var dispattr = CustomAttributeData.GetCustomAttributes(((MemberExpression)propertyExpression.Body).Member).Where(x => x.AttributeType == typeof(System.ComponentModel.DisplayNameAttribute)).ToList();
            if (dispattr.Count > 0)
            {
                return dispattr.First().ConstructorArguments.First().Value as string;
            }
            return "";
        }

        public static PropertyInfo GetProperty<TValue>(Expression<Func<TValue>> selector)
        {
            Expression body = selector;
            if (body is LambdaExpression)
            {
                body = ((LambdaExpression)body).Body;
            }
            // A value-type property read as object arrives wrapped in a Convert node and throws
            // InvalidOperationException. A field fails the cast to PropertyInfo.
            switch (body.NodeType)
            {
                case ExpressionType.MemberAccess:
                    return (PropertyInfo)((MemberExpression)body).Member;
                default:
                    throw new InvalidOperationException();
            }
        }
        public static string GetGroupAttributeValue(PropertyInfo pi)
        {
            return pi.GetAttributeValue<GroupAttribute, string>(attr => attr.Group, null);
        }

        public static string GetLocalizedString(string key, string moduleKey)
        {
            string translatedString = key;
            // The key itself is the fallback when there is no manager or no dictionary, or when
            // the lookup gives null or a non-string.
            if (i18nManager != null && i18nManager.GetResourceDictionary(moduleKey) != null)
            {
                translatedString = i18nManager.GetResourceDictionary(moduleKey)[key] as string;
            }
            return translatedString ?? key;
        }

        public static string GetEnumItemDisplayName(Enum value)
        {
            lock (EnumItemDisplayNameCache)
            {
                if (!EnumItemDisplayNameCache.ContainsKey(value))
                {
                    // The attributes sit on the enum type, so they are matched by the value's name
                    // text. The first match wins, otherwise ToString is used, and either result is
                    // cached.
                    var displayNameAttribute = value.GetType().GetCustomAttributes<EnumItemDisplayNameAttribute>().Where(a => a.EnumValue.ToString() == value.ToString()).FirstOrDefault();

                    EnumItemDisplayNameCache[value] = displayNameAttribute != null ? displayNameAttribute.DisplayName : value.ToString();
                   
                }

                return EnumItemDisplayNameCache[value];
            }
        }

        public static void CheckPropLength<TValue>(Expression<Func<TValue>> prop, int byteLength, CheckResult cr, Object model)
        {          
            PropertyInfo pi = GetProperty(prop);
            var enc = Encoding.GetEncoding(pi.GetAttributeValue<CardinalityAttribute, string>(attr => attr.Encoding) ?? "ascii");
            // A byteLength of zero or less, or a null value, skips the check; otherwise the value
            // must be a string. For example, "äb" counts 2 bytes in ascii but 3 in utf-8, so a
            // limit of 2 flags it only under utf-8.
            if (byteLength > 0 && pi.GetValue(model) != null)
            {
                if (enc.GetByteCount(pi.GetValue(model) as string) > byteLength)
                {
                    cr.PropertyInfos.Add(pi);
                }
            }

        }
        public static void ForcePropertyChange(Action<double> setter, double valueToSet)
        {
            // Assigning value + 1 first makes the final assignment differ from the one before it,
            // so a setter that ignores equal values still reacts. The integer overloads wrap, so
            // int.MaxValue first sets int.MinValue.
            setter(valueToSet + 1);
            setter(valueToSet);
        }
        public static void ForcePropertyChange(Action<float> setter, float valueToSet)
        {
            // At large magnitudes the + 1 is lost to rounding: 1e8f + 1 equals 1e8f, so both calls
            // pass the same value.
            setter(valueToSet + 1);
            setter(valueToSet);
        }
        public static void ForcePropertyChange(Action<int> setter, int valueToSet)
        {
            setter(valueToSet + 1);
            setter(valueToSet);
        }
        public static void ForcePropertyChange(Action<short> setter, short valueToSet)
        {
            setter((short)(valueToSet + 1));
            setter(valueToSet);
        }
        /// <summary>
        /// The same with the value type named by the caller (ForcePropertyChange<int>(...)).
        /// </summary>
        public static void ForcePropertyChange<T>(Action<T> setter, T valueToSet)
        {
            // T must be IConvertible, and the bumped value must fit in T. For example,
            // ForcePropertyChange<byte>(s, 255) builds 256.0 and throws OverflowException before
            // any assignment.
            setter((T)Convert.ChangeType(Convert.ToDouble(valueToSet) + 1, typeof(T)));
            setter(valueToSet);
        }
        public static void ForcePropertyChange(Action<uint> setter, uint valueToSet)
        {
            setter(valueToSet + 1);
            setter(valueToSet);
        }
        public static void ForcePropertyChange(Action<ushort> setter, ushort valueToSet)
        {
            setter((ushort)(valueToSet + 1));
            setter(valueToSet);
        }
    }

}
