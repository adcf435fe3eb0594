using System.Collections.Generic;
using System.ComponentModel;

using CommonUIInterface.Ribbon;

namespace CommonDeviceInterface.DeviceFunctions
{
    /// <summary>
    /// Defines something with the feature to provide additional ribbon items by itself.
    /// </summary>
    public interface IAdditionalRibbonItems : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the additional ribbon items.
        /// 
        /// Provides ribbon items, which were created by the instance itself and not defined in the ribbon.xml
        /// </summary>
        IEnumerable<RibbonItem> AdditionalRibbonItems { get; }
    }
}
