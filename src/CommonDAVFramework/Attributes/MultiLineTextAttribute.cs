/*
 * Property attribute flagging multi-line text; applying it without an argument means true.
 */
using System;

namespace CommonDAVFramework.Attributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class MultiLineTextAttribute : Attribute
	{
		public bool IsMultiLine {get;set;}
		
		public MultiLineTextAttribute(bool isMultiLine = true)
		{
			IsMultiLine = isMultiLine;
		}
	}
}
