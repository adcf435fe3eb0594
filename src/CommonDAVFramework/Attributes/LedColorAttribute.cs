/*
 * Attribute for enum members giving either a LedColorEnum or a brush string; ReportItemCreator
 * reads Color from enum values.
 */
using System;

namespace CommonDAVFramework.Attributes
{
	[AttributeUsage(AttributeTargets.Field)]
	public class LedColorAttribute : Attribute
	{
		LedColorEnum _color;
		string _ledBrush;

		public LedColorEnum Color {
			get { return _color; }
			set { _color = value; }
		}

		public string LedBrush {
			get { return _ledBrush; }
			set { _ledBrush = value; }
		}

		
		/// <summary>
		/// Each constructor sets one member, and the other stays at its default.
		/// </summary>
		public LedColorAttribute(String ledBrush)
		{
			LedBrush = ledBrush;
		}
		public LedColorAttribute(LedColorEnum color)
		{
			Color = color;
		}
	}
}
