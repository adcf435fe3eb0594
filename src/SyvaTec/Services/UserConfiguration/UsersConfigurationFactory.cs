/*
 * Creates the user configuration extension, exported through MEF, for qualifying parent systems
 * and returns null for all others.
 */
using System.ComponentModel.Composition;
using WendyBaseInterface.WendySystem;

namespace SyvaTec.Services.UserConfiguration
{
    [Export(typeof(IWendySystemExtensionFactory))]
    public class UsersConfigurationFactory : IWendySystemExtensionFactory
    {
        public int UiOrder => 31;
        public IWendySystemExtension CreateService(IWendySystem parent)
        {
            if (parent != null
             && !parent.Key.IsVirtual
             && parent.InterfaceVersion != null
             && parent.InterfaceVersion.Major == 2 && parent.InterfaceVersion.Minor == 0 && parent.InterfaceVersion.Build == 0 && parent.InterfaceVersion.Revision == 0)
            {
                return new UserConfigurationImpl(parent);
            }
            else
            {
                return null;
            }
        }
    }
}
