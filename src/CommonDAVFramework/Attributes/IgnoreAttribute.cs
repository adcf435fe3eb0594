using System;

namespace CommonDAVFramework.Attributes
{
	/// <summary>
	/// Marks a property that is not part of the view model's generated settings; a marker only.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class IgnoreAttribute : Attribute
	{
	}
}
