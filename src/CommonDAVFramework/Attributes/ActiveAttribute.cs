/*
 * Property attribute holding one string under Active, stored as given without any parsing.
 */
using System;

namespace CommonDAVFramework.Attributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class ActiveAttribute : Attribute
	{
		private string _active;
		public string Active
    {
            get { return _active; }
            set { _active = value; }
        }

		public ActiveAttribute(string value)
		{
			Active = value;			
		}
	}
}
