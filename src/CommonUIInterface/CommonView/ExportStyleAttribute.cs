/*
 * Marks a class as a MEF export under the ResourceDictionary contract. Because of
 * MetadataAttribute, the public StyleId property travels with the export as metadata.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Markup;

namespace CommonUIInterface.CommonView
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ExportStyleAttribute : ExportAttribute, IStyleId
    {
        private string _styleId;

        /// <summary>
        /// The contract type is fixed to ResourceDictionary, so importers match on that type and on
        /// the StyleId metadata.
        /// </summary>
        public ExportStyleAttribute(string styleId)
            : base(typeof(ResourceDictionary))
        {
            StyleId = styleId;
        }

        public string StyleId
        {
            get { return _styleId; }
            set { _styleId = value; }
        }
    }
}
