using System;

namespace CommonDAVFramework.Attributes
{
	/// <summary>
	/// Attribute for isPassword
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class IsPasswordAttribute : Attribute
	{
		/// <summary>
		/// Enables or disables Validation
		/// </summary>
		public bool ValidationEnabled {get;set;}
			
		/// <summary>
		/// Regex pattern for Password checks
		/// </summary>
		public string Pattern {get;set;}
		
		/// <summary>
		/// Validation simplifier: True => !?(IgnoreValidationIfEmpty) => Ignore if Empty
		/// </summary>
		public string IgnoreValidationIfEmpty {get;set;}

		/// <summary>
		/// Maximum permittet Password length
		/// </summary>
		public UInt16 MaxPasswordLength {get;set;}
		
		/// <summary>
		/// Validation is off by default; the length limit defaults to 30.
		/// </summary>
		public IsPasswordAttribute(bool validationEnabled = false, string pattern = null, string ignoreValidationIfEmpty =null, UInt16 maxPasswordLength = 30)
		{
			ValidationEnabled = validationEnabled;
			Pattern = pattern;
			// A null value becomes "false", so the property is never null.
			IgnoreValidationIfEmpty = ignoreValidationIfEmpty == null ? "false" : ignoreValidationIfEmpty;
			MaxPasswordLength = maxPasswordLength;
		}	

    }
}
