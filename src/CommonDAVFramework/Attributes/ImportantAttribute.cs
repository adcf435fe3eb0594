/*
 * Property attribute keeping both the raw text of an importance flag and its parsed bool.
 */
using System;

namespace CommonDAVFramework.Attributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class ImportantAttribute : Attribute
	{
		private string _isImportantInternal;
		public string IsImportantInternal {
			get { return _isImportantInternal; }
			set { _isImportantInternal = value; }
		}
		
		private bool _isImportant = true;
		public bool IsImportant
		{
			get { return _isImportant; }
			
			set 
			{ 
				_isImportant = value;
			}
		}
		
		public ImportantAttribute(bool isImportant = true)
		{
		    IsImportantInternal = isImportant ? "true" : "false" ;
		    IsImportant = isImportant;
		}
		/// <summary>
		/// IsImportant is true only for "true" in any letter case, so "True" gives true while "yes"
		/// or null gives false; the raw text is kept in IsImportantInternal.
		/// </summary>
		public ImportantAttribute(string value)
		{
			IsImportantInternal = value;
			IsImportant = "true".Equals(value, StringComparison.OrdinalIgnoreCase);			
		}

   
		
	}
	
}
