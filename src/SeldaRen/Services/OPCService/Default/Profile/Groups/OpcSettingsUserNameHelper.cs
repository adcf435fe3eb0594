/*
 * Flags a user-name property whose value is an empty string while the password value is anything
 * but an empty string, including null or a non-string, by adding the user-name property to
 * cr.PropertyInfos.
 */
using CommonDAVFramework.Helper;
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace SeldaRen.Services.OPCService.Default.Profile.Groups
{
	public class OpcSettingsUserNameHelper
	{
		public static void CheckPropUserName<TValue, T>(object model, Expression<Func<TValue>> propUser, Expression<Func<T>> propPassword, CheckResult cr)
		{
			PropertyInfo piUser = PropertyHelper.GetProperty<TValue>(propUser);
			PropertyInfo piPassword = PropertyHelper.GetProperty<T>(propPassword);
			if (piUser.GetValue(model) as string == "" && piPassword.GetValue(model) as string != "")
			{
				cr.PropertyInfos.Add(piUser);
			}
		}
	}
}
