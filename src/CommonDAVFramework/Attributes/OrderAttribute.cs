/*
 * Property attribute holding an integer position, set through the constructor and writable later.
 */
using System;

namespace CommonDAVFramework.Attributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class OrderAttribute : Attribute
	{
		private int _order;
		public int Order
    {
            get { return _order; }
            set { _order = value; }
        }

		public OrderAttribute(int pos)
		{
			_order = pos;
		}
	}
}
