/*
 * Property attribute holding one icon string, set through the constructor and writable afterwards.
 */
using System;

namespace CommonDAVFramework.Attributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class IconAttribute : Attribute
	{
		private string _icon;
		
		public IconAttribute(string icon)
		{
			Icon = icon;
		}
		
		public string Icon {
		get { return _icon; }
		set { _icon = value; }
	}
	}
}
