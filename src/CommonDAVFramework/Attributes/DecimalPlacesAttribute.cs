/*
 * Property attribute storing a decimal-place count as a string, "3" when omitted; callers must
 * parse it themselves.
 */
using System;

namespace CommonDAVFramework.Attributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class DecimalPlacesAttribute : Attribute
	{
		private string _decimalplaces;
		public string DecimalPlaces
    {
            get { return _decimalplaces; }
            set { _decimalplaces = value; }
        }

		public DecimalPlacesAttribute(string decimalPlaces = "3")
		{
			_decimalplaces = decimalPlaces;
		}
	}
}
