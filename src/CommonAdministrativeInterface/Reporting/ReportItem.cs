/*
 * Serializable row of report data: grouping and ordering numbers, a description, a string or
 * numeric value with unit, an optional image, an enum value and LED color text.
 */
using System;
using System.Xml.Serialization;

namespace CommonAdministrativeInterface.Reporting
{
    [XmlRoot]
    public class ReportItem
    {
        public ReportItem() { }

        /// <summary>
        /// Shallow copy: every property is copied by assignment, so the copy shares the same
        /// CustomImageSource and Enum references; a null ri throws.
        /// </summary>
        public ReportItem(ReportItem ri)
        {
            Group = ri.Group;
            GroupKey = ri.GroupKey;
            GroupOrder = ri.GroupOrder;
            GroupHierarchie = ri.GroupHierarchie;
            PropsOrder = ri.PropsOrder;
            Description = ri.Description;
            StringValue = ri.StringValue;
            NumericValue = ri.NumericValue;
            Unit = ri.Unit;
            Image = ri.Image;
            EnumValue = ri.EnumValue;
            LedColor = ri.LedColor;
        }

        public string Group { get; set; }
        public string GroupKey { get; set; }
        public int GroupOrder { get; set; }
        public int GroupHierarchie { get; set; }
        public int PropsOrder { get; set; }
        public string Description { get; set; }
        public string StringValue { get; set; }
        public double? NumericValue { get; set; }
        public string Unit { get; set; }
        public CustomImageSource Image { get; set; }

        /// <summary>
        /// Left out of XML, so an item read back from XML has a null EnumValue.
        /// </summary>
        [XmlIgnore]
        public Enum EnumValue { get; set; }
        public string LedColor { get; set; }


    }
}
