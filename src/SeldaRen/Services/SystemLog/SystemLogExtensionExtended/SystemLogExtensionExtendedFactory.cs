/*
 * Exported factory that builds the extended system log extension for a system, or returns null
 * when the system does not qualify.
 */
namespace SeldaRen.Services.SystemLog.SystemLogExtensionExtended;

using System.ComponentModel.Composition;

using WendyBaseInterface.WendySystem;

[Export(typeof(IWendySystemExtensionFactory))]
public class SystemLogExtensionExtendedFactory : IWendySystemExtensionFactory
{
    /// <summary>
    /// Position of this extension among the others in the UI.
    /// </summary>
    public int UiOrder => 30;

    public IWendySystemExtension? CreateService(IWendySystem parent)
    {
        if(parent is not null && !parent.Key.IsVirtual && parent.InterfaceVersion is not null 
            && parent.InterfaceVersion.Major == 1 && parent.InterfaceVersion.Minor >= 3 && parent.InterfaceVersion.Minor <= 5 && parent.InterfaceVersion.Build == 0 && parent.InterfaceVersion.Revision == 0)
        {
            return new SystemLogExtensionExtendedImpl(parent);
        }
        return null;
    }
}
