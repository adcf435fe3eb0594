using System;
using System.ComponentModel.Composition;

namespace CommonUIInterface.Ribbon
{
    /// <summary>
    /// Exportiert eine neue RibbonItem-Instanz in den Parent-Container
    /// Durch das Erben von ExportAttribute können die Klassen mit [InheritedExport] ausgezeichnet werden um Subclassing bei der Ribbon-Menü-Erzeugung zu erlauben
    /// </summary>
    [MetadataAttribute, AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class RibbonExport : ExportAttribute, IRibbonParent
    {
        /// <summary>
        /// MEF export under contract type t. Because this is a MetadataAttribute, ParentName and
        /// Order are published as export metadata; Order defaults to 0.
        /// </summary>
        public RibbonExport(Type t, string parentName, int order = 0) : base(t)
        {
            this.ParentName = parentName;

            this.Order = order;
        }

        public string ParentName { get; set; }
        public int Order { get; set; }
    }
}
