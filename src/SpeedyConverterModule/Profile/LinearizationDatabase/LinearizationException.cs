/*
 * Exception type for linearization-specific failures; it carries only a text message and adds no
 * fields.
 */
using System;

namespace SpeedyConverterModule.Profile.LinearizationDatabase
{
	/// <summary>
	///		Linearization specific exceptions
	/// </summary>
	public class LinearizationException : Exception
	{
		public LinearizationException(string message) : base(message)
		{
		}
	}
}
