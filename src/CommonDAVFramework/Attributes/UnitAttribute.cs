using System;

namespace CommonDAVFramework.Attributes
{
    /// <summary>
    /// Attribute to determine the unit of a parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UnitAttribute : Attribute
    {
        private string _unit;

        /// <summary>
        /// Soll Relativ sein und nicht Absolut z.B 1.245 mm/μm und nicht 1245 nm 
        /// </summary>
        private string _isRelativ = "false";

        /// <summary>
        /// Initializes a new instance of the UnitAttribute class.
        /// </summary>
        /// <param name="unit">
        /// name of the unit
        /// </param>
        /// <param name="isRelativ">
        /// isRelativ Should not Absolut 
        /// </param>
        public UnitAttribute(string unit, string isRelativ = "false")
        {
            Unit = unit;
            IsRelativ = isRelativ;
        }

        /// <summary>
        /// The unit of the parameter.
        /// </summary>
        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        /// <summary>
        /// IsRelativ
        /// </summary>
        public string IsRelativ
        {
            get { return _isRelativ; }
            set { _isRelativ = value; }
        }
    }
}
